/*
 * Counts two doubles as equal when they differ by less than 0.01, e.g. 1.005 and 1.0 match but
 * 1.02 does not.
 */
using System;

namespace Bill.Extensions
{
    public static class NumberExtensions
    {
        public static bool IsAlmost(this double left, double right)
        {
            return Math.Abs(left - right) < 0.01;
        }
    }
}
