/*
 * Carries an optional payload and error text; success means no error text.
 */
namespace ElroTra.Mobile.Services
{
    public class TaskResult
    {
        public bool Success => string.IsNullOrWhiteSpace(ErrorMessage);
        public string ErrorMessage { get; set; }
        public object Data { get; set; }
    }
}
