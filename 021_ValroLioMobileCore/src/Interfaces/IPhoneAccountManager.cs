/*
 * Reads and writes string settings by key.
 */
namespace ValroLio.Mobile.Core.Interfaces
{
    public interface IPhoneAccountManager
    {
        string GetSetting(string key);
        void SetSetting(string key, string value);
    }
}
