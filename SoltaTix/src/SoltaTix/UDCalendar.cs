/*
 * Calendar that lets several separate date ranges be selected and gives focus back to the
 * surrounding UI after a day is clicked. Binding StartRange adds a range to whatever is already
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SoltaTix
{
    public class UDCalendar : Calendar
    {
      

        public UDCalendar()
        {
            this.SelectionMode = CalendarSelectionMode.MultipleRange;
            this.GotMouseCapture += UDCalendar_GotMouseCapture;
            this.GotFocus += UDCalendar_GotFocus;
        }

        /// <summary>
        /// GotFocus is routed, so this also runs when an element inside the calendar takes focus,
        /// and it always drops any mouse capture.
        /// </summary>
        private void UDCalendar_GotFocus(object sender, RoutedEventArgs e)
        {
            Mouse.Capture(null);
        }

        private void UDCalendar_GotMouseCapture(object sender, MouseEventArgs e)
        {
            base.OnGotMouseCapture(e);

            // Only buttons whose text parses to a number up to 31 get the focus hand-off, which
            // are the day cells. A month name fails the parse and a four-digit year exceeds 31, so
            // those buttons keep normal capture handling.
            if(e !=null && e.OriginalSource !=null && e.OriginalSource is Button && ((Button)e.OriginalSource).Content != null && !string.IsNullOrEmpty(((Button)e.OriginalSource).Content.ToString()))
            {
                int day = 0;
                if (int.TryParse(((Button)e.OriginalSource).Content.ToString(), out day))
                {
                    if(day <= 31)
                    {
                        var parent = (FrameworkElement)this.Parent;
                        // Climbs the logical tree to the first focusable ancestor, or to null when
                        // there is none.
                        while(parent != null && !parent.Focusable)
                        {
                            parent = (FrameworkElement)parent.Parent;
                        }

                        // Focus moves to that ancestor within the calendar's focus scope and
                        // capture is released, so later clicks go to whatever is under the mouse.
                        FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), parent);
                        Mouse.Capture(null);
                    }
                    else
                    {
                        base.OnGotMouseCapture(e);
                        return;
                    }
                }
                else
                {
                    base.OnGotMouseCapture(e);
                    return;
                }
               
            }
            else
            {
                base.OnGotMouseCapture(e);
                return;
            }
            
        }

        public static DependencyProperty StartRangeProperty = DependencyProperty.Register("StartRange", typeof(CalendarDateRange), typeof(UDCalendar), new PropertyMetadata(null, CommandPropertyChanged ));

        public CalendarDateRange StartRange
        {
            get { return(CalendarDateRange) this.GetValue(StartRangeProperty); }
            set { this.SetValue(StartRangeProperty, value); }
        }



        /// <summary>
        /// Adds to SelectedDates without clearing earlier ranges. A null value, or a range starting
        /// at DateTime.MinValue, is ignored.
        /// </summary>
        private static void CommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                if(((CalendarDateRange)e.NewValue).Start == DateTime.MinValue)
                {
                    return;
                }
                ((UDCalendar)d).SelectedDates.AddRange(((CalendarDateRange)e.NewValue).Start, ((CalendarDateRange)e.NewValue).End);
            }
     
        }



    }
}
