/*
 * Substring test with a chosen StringComparison. A null substring or an undefined comparison gives
 * false, and an empty substring gives true because IndexOf returns 0.
 */
using System;

namespace Assets.SampleScene
{
    public static class StringExtensions
    {
        public static bool Contains(this string str, string substring, StringComparison comp)
        {
            if (substring == null)
                return false;
            if (!Enum.IsDefined(typeof(StringComparison), comp))
                return false;
            return str.IndexOf(substring, comp) >= 0;
        }
    }
}
