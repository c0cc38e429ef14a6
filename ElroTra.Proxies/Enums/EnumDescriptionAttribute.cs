/*
 * Attaches a fixed description text to an enum member; AttributeUsage limits it to fields.
 */
using System;

namespace ElroTra.Proxies.Enums
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }
}
