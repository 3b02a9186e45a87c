/*
 * Event data that carries one Day, which is set once in the constructor.
 */
using System;

namespace SoltaTix
{
    public class DayChangedEventArgs : EventArgs
    {
        public Day Day { get; private set; }

        public DayChangedEventArgs(Day day)
        {
            Day = day;
        }
    }
}
