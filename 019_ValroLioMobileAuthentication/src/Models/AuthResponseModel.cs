namespace ValroLio.Mobile.Authentication.Models;

/// <summary>
/// The sign-in result; the token times are Unix seconds as text, read from the id token claims.
/// </summary>
public class AuthResponseModel
{
    public string IdToken { get; set; }
    public string Name { get; set; }
    public string FamilyName { get; set; }
    public string TokenExpirationTime { get; set; }
    public string TokenAuthenticationTime { get; set; }
    public string TokenIssuedTime { get; set; }
    public string TokenNotBeforeTime { get; set; }
    public string AccountId { get; set; }
    public bool IsSignedIn { get; set; }
}
