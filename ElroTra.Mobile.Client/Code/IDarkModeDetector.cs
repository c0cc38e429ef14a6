/*
 * Asynchronously reports whether the device is currently using a dark theme.
 */
using System.Threading.Tasks;

namespace ElroTra.Mobile.Client.Code
{
    public interface IDarkModeDetector
    {
        Task<bool> IsInDarkMode();
    }
}
