/*
 * Empty subclass of Android's AccountAuthenticatorActivity that adds no behaviour.
 */
using Android.Accounts;

namespace ValroLio.Mobile.Authentication.Platforms.Android.Authentication.PhoneAccount;


public class AuthenticatorActivity : AccountAuthenticatorActivity
{
}
