// Stands in for Java's Locale (the phone's language and country).
using System.Globalization;

namespace Java.Util
{
    public class Locale
    {
        readonly string name;

        Locale(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The phone's locale follows this machine's culture, written as Java writes it (en_US); en_US when it has none.
        /// </summary>
        public static Locale Default =>
            new Locale(CultureInfo.CurrentCulture.Name == "" ? "en_US" : CultureInfo.CurrentCulture.Name.Replace('-', '_'));

        public override string ToString() => name;
    }
}
