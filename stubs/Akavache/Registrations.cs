// Stands in for Akavache's Registrations (start-up set-up of the caches).
namespace Akavache
{
    public static class Registrations
    {
        /// <summary>
        /// The file store needs no set-up; it opens at first use.
        /// </summary>
        public static void Start(string applicationName)
        {
        }
    }
}
