/*
 * Uses reflection to read the DescriptionAttribute text on an enum member, and returns null when
 * the member or the attribute is missing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Bill.Extensions
{
    public static class EnumHelper
    {
        public static String GetDescription(this Enum value)
        {
            // Get the Description attribute value for the enum value
            MemberInfo memberInfo = value.GetType().GetMember(value.ToString()).FirstOrDefault();
            // Undefined or combined values have no member with that exact name, e.g. a cast 99
            // formats as "99", so the lookup returns null.
            if (null == memberInfo) return null;

            DescriptionAttribute attribute = memberInfo.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description;
        }
    }
}
