// Stands in for Android's Bundle (an activity's saved state; none is ever saved here).
namespace Android.OS
{
    public class Bundle
    {
    }
}
