/*
 * Android bound service that hands the system's account manager the binder of an account
 * authenticator. The attributes register it for the authenticator intent and metadata, OnCreate
 * builds the authenticator, and OnBind returns its binder.
 */
using Android.App;
using Android.Content;
using Android.OS;

namespace ValroLio.Mobile.Authentication.Platforms.Android.Authentication.PhoneAccount;



[Service(Exported = true, Name = "com.sollazo.AuthenticatorService")]
[IntentFilter(new[] { "android.accounts.AccountAuthenticator" })]
[MetaData("android.accounts.AccountAuthenticator", Resource = "@xml/authenticator")]
public class AccountAuthenticatorService : Service
{
    // Static, so one instance is shared across service instances, and each OnCreate replaces it.
    private static AccountAuthenticator _accountAuthenticator;

    public override void OnCreate()
    {
        _accountAuthenticator = new AccountAuthenticator(this);
    }

    public override IBinder OnBind(Intent intent)
    {
        return GetAuthenticator().IBinder;
    }

    private AccountAuthenticator GetAuthenticator()
    {
        // Lazily creates the authenticator if OnBind arrives while the field is still null.
        if (_accountAuthenticator == null)
        {
            _accountAuthenticator = new AccountAuthenticator(this);
        }

        return _accountAuthenticator;
    }


}
