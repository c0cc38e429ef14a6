/*
 * Exposes one method that returns a string identifying the current device.
 */
namespace ElroTra.Mobile.Client.Code
{
    public interface IDeviceProperties
    {
        string GetDeviceId();
    }
}
