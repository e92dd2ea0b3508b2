/*
 * Mutable record of Azure B2C settings (hostname, client, tenant and policy names), each nullable
 * and null until set.
 */
namespace ValroLio.Config.Models;

public record AzureConfig
{
    public string? B2CHostname { get; set; }
    public string? ClientId { get; set; }
    public string? PolicySignUpSignIn { get; set; }
    public string? PolicyEditProfile { get; set; }
    public string? PolicyResetPassword { get; set; }
    public string? Tenant { get; set; }
}
