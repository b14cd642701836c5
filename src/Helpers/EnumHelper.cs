/*
 * Extension methods that read the Description or Display attribute from the field behind an enum
 * value, through reflection on the enum's type.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace ScanWinUi.Helpers
{
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    public static class EnumHelper
    {
        public static string GetDescription(this Enum value)
        {
            // A null enum gives an empty string, while the failure cases below give null.
            if (value == null)
            {
                return string.Empty;

            }

            var type = value.GetType();
            // GetName returns null for a value with no member of its own, such as a cast integer
            // or a combination of flag bits.
            var name = Enum.GetName(type, value);

            if (name == null)
            {
                return null;
            }

            var field = type.GetField(name);
            if (field == null)
            {
                return null;
            }

            var description = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;

            // Null when the member carries no Description attribute.
            return description?.Description;
        }

        public static string GetDisplayName(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;

            }

            var type = value.GetType();
            var name = Enum.GetName(type, value);

            if (name == null)
            {
                return null;
            }

            var field = type.GetField(name);
            if (field == null)
            {
                return null;
            }

            var display = Attribute.GetCustomAttribute(field, typeof(DisplayAttribute)) as DisplayAttribute;

            // Null when the member has no Display attribute or no Name set on it.
            return display?.Name;
        }
    }
}
