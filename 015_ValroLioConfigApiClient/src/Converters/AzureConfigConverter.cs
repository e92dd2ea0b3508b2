/*
 * Copies the B2C settings from the shared DTO into the client's AzureConfig model, field for
 * field, through an extension method.
 */
using ValroLio.Config.Api.Shared.Dto;
using ValroLio.Config.Models;

namespace ValroLio.Config.Api.Client.Converters
{
    public static class AzureConfigConverter
    {
        public static AzureConfig ToAzureConfig(this AzureB2CConfig config)
        {
            // Six fields are copied by name; a null config throws when its first property is read.
            return new AzureConfig()
            {
                ClientId = config.ClientId,
                PolicyEditProfile = config.PolicyEditProfile,
                B2CHostname = config.B2CHostname,
                PolicyResetPassword = config.PolicyResetPassword,
                PolicySignUpSignIn = config.PolicySignUpSignIn,
                Tenant = config.Tenant
            };
        }
    }
}
