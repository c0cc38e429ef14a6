/*
 * Attaches a name text to an enum member; usable only on fields.
 */
using System;

namespace ElroTra.Proxies.Enums
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumNameAttribute : Attribute
    {
        public EnumNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
