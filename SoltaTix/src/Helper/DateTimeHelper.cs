/*
 * Weekday jumps for UDDateTimePicker: the next date after a given one that falls on a weekday
 * (1 to 7 days later), and the last one before it (1 to 7 days earlier). The time of day is kept.
 */
using System;

namespace Helper
{
    public static class DateTimeHelper
    {
        public static DateTime GetNextDayDate(DateTime date, DayOfWeek day)
        {
            int days = ((int)day - (int)date.DayOfWeek + 7) % 7;
            return date.AddDays(days == 0 ? 7 : days);
        }

        public static DateTime GetLastDayDate(DateTime date, DayOfWeek day)
        {
            int days = ((int)date.DayOfWeek - (int)day + 7) % 7;
            return date.AddDays(-(days == 0 ? 7 : days));
        }
    }
}
