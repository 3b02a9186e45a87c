/*
 * Checks that the next and the last occurrence of a weekday, counted from a Wednesday, lie one to
 * seven days away and keep the time of day.
 */
using Helper;
using System;
using Xunit;

namespace Tests
{
    public class DateTimeHelperTests
    {
        [Fact]
        public void Naechster_und_letzter_Wochentag_liegen_ein_bis_sieben_Tage_entfernt()
        {
            var mittwoch = new DateTime(2026, 12, 16, 9, 30, 0);

            Assert.Equal(new DateTime(2026, 12, 21, 9, 30, 0), DateTimeHelper.GetNextDayDate(mittwoch, DayOfWeek.Monday));
            // Asking for the same weekday skips a full week, so Wednesday the 16th yields the 23rd
            // and not the input date.
            Assert.Equal(new DateTime(2026, 12, 23, 9, 30, 0), DateTimeHelper.GetNextDayDate(mittwoch, DayOfWeek.Wednesday));
            Assert.Equal(new DateTime(2026, 12, 18, 9, 30, 0), DateTimeHelper.GetNextDayDate(mittwoch, DayOfWeek.Friday));

            Assert.Equal(new DateTime(2026, 12, 14, 9, 30, 0), DateTimeHelper.GetLastDayDate(mittwoch, DayOfWeek.Monday));
            // Going backwards works the same way: the last Wednesday is the 9th, seven days
            // earlier.
            Assert.Equal(new DateTime(2026, 12, 9, 9, 30, 0), DateTimeHelper.GetLastDayDate(mittwoch, DayOfWeek.Wednesday));
            Assert.Equal(new DateTime(2026, 12, 11, 9, 30, 0), DateTimeHelper.GetLastDayDate(mittwoch, DayOfWeek.Friday));
        }
    }
}
