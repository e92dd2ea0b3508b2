using Android.Accounts;
using Android.Content;

namespace ValroLio.Mobile.Authentication.Platforms.Android.Authentication.PhoneAccount;

/// <summary>
/// The authenticator behind the shared "jaldeno.sollazo" account, which serves only as a settings
/// store; the service binds to it.
/// </summary>
public class AccountAuthenticator(Context context) : AbstractAccountAuthenticator(context)
{
}
