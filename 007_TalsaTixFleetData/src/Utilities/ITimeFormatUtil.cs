namespace TalsaTix.Fleet.Utilities
{
    /// <summary>
    /// The device's clock setting, read by the time formatting in Utility.
    /// </summary>
    public interface ITimeFormatUtil
    {
        bool Is24HourFormat();
    }
}
