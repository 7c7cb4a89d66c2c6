/*
 * Small date helpers: a same-day test on calendar dates that ignores the time of day, and the
 * local current time.
 */
using System;
using UnityEngine;

namespace Gravity
{
    public static class TimeUtility
    {
        public static bool IsSameDay(DateTime lhs, DateTime rhs)
        {
            return Math.Abs((lhs.Date - rhs.Date).Days) < 1;
        }

        public static DateTime Now()
        {
            return DateTime.Now;
        }
    }
}
