using Xamarin.Forms;

namespace ElroTra.Mobile.Client.Code
{
    /// <summary>
    /// Resolved by the platform head when it provides the effect; without one it does nothing.
    /// </summary>
    public class NoDoneButtonEffect : RoutingEffect
    {
        public NoDoneButtonEffect() : base("ElroTra.NoDoneButtonEffect")
        {
        }
    }
}
