/*
 * The day that a DayChangedEventArgs carries.
 */
namespace SoltaTix
{
    public class Day
    {
    }
}
