using System;
using System.Collections.Generic;

namespace ValnoLio.Frameworks.Commons.Utility
{
    public static class CloneFactory
    {
        /// <summary>A new list holding the same items.</summary>
        public static List<T> ShallowCloneCollection<T>(List<T> list)
        {
            return new List<T>(list);
        }
    }

    public static class EnumHelper
    {
        /// <summary>The enum value of a member name.</summary>
        public static object StringValueToEnum(Type enumType, string value)
        {
            return Enum.Parse(enumType, value);
        }
    }
}
