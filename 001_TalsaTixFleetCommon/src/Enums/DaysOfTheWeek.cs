namespace TalsaTix.Fleet.Common.Enums
{
    public enum DaysOfTheWeek
    {
        // Please do not change the order of enum elements as this is the order they appear in the notification setup widget.
        Monday = 0,
        /// <summary>
        /// Monday is 0, unlike System.DayOfWeek where Sunday is 0.
        /// </summary>
        Tuesday = 1,
        Wednesday = 2,
        Thursday = 3,
        Friday = 4,
        Saturday = 5,
        Sunday = 6
    }
}
