/*
 * Extends the WPF DatePicker so the selected date can be driven by keys: a KeyDown handler steps
 * it by a day, resets it to now, or jumps to a weekday computed by DateTimeHelper. A Loaded
 * handler sets the display format and, when MinEighteen is true, narrows the range to an adult
 * birth-date window. IsShift carries state between key presses: a Shift press toggles it, and the
 * next F1 to F7 press reads it and, if set, clears it. Both handlers are attached in the
 * constructor and detached only by Dispose.
 */
using Helper;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace SoltaTix
{
    /// <summary>
    /// An implementation of an DateTimePicker.
    /// Enthält folgende Funktionen:
    ///  - Auf Tastendruck im DatentimePicker wird Datum eine Tag weiter oder früher je nach taste
    ///  - H wird auf Heute gesetzt
    /// </summary>
    public class UDDateTimePicker : DatePicker, IDisposable
    {
        /// <summary>
        /// Defaults to false. It is read only in the Loaded handler, so changing it after the
        /// control has loaded has no effect until the next Loaded event.
        /// </summary>
        public static DependencyProperty MinEighteenProperty = DependencyProperty.Register("MinEighteen", typeof(bool), typeof(UDDateTimePicker), new PropertyMetadata(false));
        /// <summary>
        /// Acts as a latch rather than a live key state: it flips on every Shift press, not on the
        /// repeats of a held key, and is cleared only when a shifted F-key uses it, so two Shift
        /// presses cancel each other.
        /// </summary>
        internal bool IsShift;

        public UDDateTimePicker()
        {
            this.Loaded += UDDateTimePicker_Loaded;
            this.KeyDown += UDDateTimePicker_KeyDown;
            // A MaxWidth given in XAML is applied after the constructor runs, so it replaces this
            // value.
            this.MaxWidth = 150;
        }

        /// <summary>
        /// Only detaches the two handlers; the control stays usable but no longer reacts to these
        /// keys or reapplies its load-time settings.
        /// </summary>
        public void Dispose()
        {
            this.Loaded -= UDDateTimePicker_Loaded;
            this.KeyDown -= UDDateTimePicker_KeyDown;
        }

        private void UDDateTimePicker_KeyDown(object sender, KeyEventArgs e)
        {
            // This runs before the key is inspected, so any key, even one that falls to the
            // default branch, fills an empty picker with the current date and time.
            if (this.SelectedDate == null)
            {
                this.SelectedDate = DateTime.Now;
            }

            switch (e.Key)
            {
                // Up, plus, V, M and Page Up (Key.Prior) move forward one day, and DateTime rolls
                // over months and years, so stepping from 31 December gives 1 January of the next
                // year.
                case Key.Add:
                case Key.Up:
                case Key.OemPlus:
                case Key.V:
                case Key.M:
                case Key.Prior:
                    this.SelectedDate = ((DateTime)this.SelectedDate).AddDays(1);
                    e.Handled = true;
                    break;
                // Minus, Down, Z, G and Page Down (Key.Next) move back one day.
                case Key.Subtract:
                case Key.OemMinus:
                case Key.Down:
                case Key.Z:
                case Key.Next:
                case Key.G:
                    this.SelectedDate = ((DateTime)this.SelectedDate).AddDays(-1);
                    e.Handled = true;
                    break;
                case Key.Home:
                case Key.H:
                    // Unlike the birth-date range set on load, this keeps the time of day from
                    // DateTime.Now.
                    this.SelectedDate = DateTime.Now;
                    e.Handled = true;
                    break;
                case Key.LeftShift:
                case Key.RightShift:
                    // e.Handled is left false, so the Shift press still reaches other handlers. A
                    // held key repeats its KeyDown, and only the first one toggles.
                    if (!e.IsRepeat)
                        this.IsShift = !this.IsShift;
                    break;
                case Key.F1:
                    // F1 to F7 map to Monday through Sunday. With the latch set the date comes
                    // from GetLastDayDate, otherwise from GetNextDayDate, both measured from now
                    // rather than from the selected date, and only the shifted branch clears the
                    // latch.
                    if (this.IsShift)
                    {
                        this.SelectedDate = DateTimeHelper.GetLastDayDate(DateTime.Now, DayOfWeek.Monday);
                        this.IsShift = false;
                    }
                    else
                    {
                        this.SelectedDate = DateTimeHelper.GetNextDayDate(DateTime.Now, DayOfWeek.Monday);
                    }

                    e.Handled = true;
                    break;
                case Key.F2:
                    if (this.IsShift)
                    {
                        this.SelectedDate = DateTimeHelper.GetLastDayDate(DateTime.Now, DayOfWeek.Tuesday);
                        this.IsShift = false;
                    }
                    else
                    {
                        this.SelectedDate = DateTimeHelper.GetNextDayDate(DateTime.Now, DayOfWeek.Tuesday);
                    }

                    e.Handled = true;
                    break;
                case Key.F3:
                    if (this.IsShift)
                    {
                        this.SelectedDate = DateTimeHelper.GetLastDayDate(DateTime.Now, DayOfWeek.Wednesday);
                        this.IsShift = false;
                    }
                    else
                    {
                        this.SelectedDate = DateTimeHelper.GetNextDayDate(DateTime.Now, DayOfWeek.Wednesday);
                    }

                    e.Handled = true;
                    break;
                case Key.F4:
                    if (this.IsShift)
                    {
                        this.SelectedDate = DateTimeHelper.GetLastDayDate(DateTime.Now, DayOfWeek.Thursday);
                        this.IsShift = false;
                    }
                    else
                    {
                        this.SelectedDate = DateTimeHelper.GetNextDayDate(DateTime.Now, DayOfWeek.Thursday);
                    }

                    e.Handled = true;
                    break;
                case Key.F5:
                    if (this.IsShift)
                    {
                        this.SelectedDate = DateTimeHelper.GetLastDayDate(DateTime.Now, DayOfWeek.Friday);
                        this.IsShift = false;
                    }
                    else
                    {
                        this.SelectedDate = DateTimeHelper.GetNextDayDate(DateTime.Now, DayOfWeek.Friday);
                    }

                    e.Handled = true;
                    break;
                case Key.F6:
                    if (this.IsShift)
                    {
                        this.SelectedDate = DateTimeHelper.GetLastDayDate(DateTime.Now, DayOfWeek.Saturday);
                        this.IsShift = false;
                    }
                    else
                    {
                        this.SelectedDate = DateTimeHelper.GetNextDayDate(DateTime.Now, DayOfWeek.Saturday);
                    }

                    e.Handled = true;
                    break;
                case Key.F7:
                    if (this.IsShift)
                    {
                        this.SelectedDate = DateTimeHelper.GetLastDayDate(DateTime.Now, DayOfWeek.Sunday);
                        this.IsShift = false;
                    }
                    else
                    {
                        this.SelectedDate = DateTimeHelper.GetNextDayDate(DateTime.Now, DayOfWeek.Sunday);
                    }

                    e.Handled = true;
                    break;
                default:
                    // Unlisted keys pass through to the text box, but the letters V, M, Z, G and H
                    // are consumed above and so cannot be typed into it.
                    e.Handled = false;
                    break;
            }
        }

        private void UDDateTimePicker_Loaded(object sender, RoutedEventArgs e)
        {
            // Short format is forced on every Loaded event and overrides any SelectedDateFormat
            // set in XAML.
            this.SelectedDateFormat = System.Windows.Controls.DatePickerFormat.Short;
            if (this.MinEighteen == true)
            {
                // Uses only the date part. The window runs from 118 years ago to 18 years ago, and
                // its latest day is preselected, so a date chosen before loading is replaced.
                this.DisplayDateStart = DateTime.Now.Date.AddYears(-118);
                this.DisplayDateEnd = DateTime.Now.Date.AddYears(-18);
                this.SelectedDate = this.DisplayDateEnd;
            }
        }

        /// <summary>
        /// This is the CLR wrapper for MinEighteenProperty; XAML and bindings set the dependency
        /// property directly, so logic added to this setter would be skipped.
        /// </summary>
        public bool MinEighteen
        {
            get { return (bool)GetValue(MinEighteenProperty); }
            set { SetValue(MinEighteenProperty, value); }
        }
    }
}
