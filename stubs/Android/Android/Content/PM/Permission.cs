// Stands in for Android's Permission (a permission request's result).
namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1
    }
}
