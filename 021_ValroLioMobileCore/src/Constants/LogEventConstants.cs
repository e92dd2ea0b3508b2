/*
 * Gives the integer event id that tags startup log entries.
 */
namespace ValroLio.Mobile.Core.Constants
{
    public static class LogEventConstants
    {
        public const int Startup = 10;
    }
}
