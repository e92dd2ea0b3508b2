/*
 * Maps an optional Windows time zone id to an IANA id or a short name.
 */
namespace ValroLio.Mobile.Core.Services.Interfaces
{
    public interface ITimeZoneService
    {
        string ConvertToIANA(string windowsZoneId = null);
        string ShortName(string windowsZoneId = null);
    }
}
