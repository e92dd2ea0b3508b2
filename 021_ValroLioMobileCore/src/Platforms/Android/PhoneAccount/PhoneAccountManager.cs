/*
 * Stores key/value settings as user data on an Android account of a fixed type through the system
 * AccountManager. The account is resolved lazily on first use: the first existing account of that
 * type is reused, or else one named Settings is created and registered. Both GetSetting and
 * SetSetting go through that cached account.
 */
using Android.Accounts;
using static Android.Accounts.AccountManager;
using ValroLio.Mobile.Core.Interfaces;

namespace ValroLio.Mobile.Core.Platforms.Android.PhoneAccount
{
    internal class PhoneAccountManager : IPhoneAccountManager
    {
        internal const string ACCOUNTTYPE = "jaldeno.sollazo";
        private const string AccountName = "Settings";

        private readonly AccountManager _accountManager = (AccountManager)global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.AccountService)!;
        private global::Android.Accounts.Account? _currentAccount;
        /// <summary>
        /// Resolved once per instance, so accounts added or removed on the device later are not
        /// seen.
        /// </summary>
        private global::Android.Accounts.Account? CurrentAccount
        {
            get
            {
                if (_currentAccount is null)
                {
                    var accounts = _accountManager.GetAccountsByType(ACCOUNTTYPE);
                    if (accounts != null && accounts.Any())
                    {
                        _currentAccount = accounts.First();
                    }

                    if (_currentAccount is null)
                    {
                        _currentAccount = new global::Android.Accounts.Account(AccountName, ACCOUNTTYPE);
                        _accountManager.AddAccountExplicitly(_currentAccount, null, null);
                    }
                }
                return _currentAccount;
            }
        }

        public string? GetSetting(string key)
        {
            // Returns null when no value is stored for the key.
            return _accountManager.GetUserData(CurrentAccount, key);
        }

        public void SetSetting(string key, string? value)
        {
            _accountManager.SetUserData(CurrentAccount, key, value);
        }
    }
}
