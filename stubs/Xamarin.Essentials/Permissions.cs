// Stands in for Xamarin.Essentials' Permissions: the phone has granted the app's permissions.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Always reports Granted without asking, unlike the library, which checks the real status and
    /// prompts the user.
    /// </summary>
    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);

        public abstract class BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }
    }
}
