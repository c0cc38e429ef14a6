/*
 * Describes a view model with a readable and settable busy flag, as Busy toggles.
 */
namespace ElroTra.Mobile.Client.Code.Interfaces
{
    public interface IBusyViewModel
    {
        bool IsBusy { get; set; }
    }
}
