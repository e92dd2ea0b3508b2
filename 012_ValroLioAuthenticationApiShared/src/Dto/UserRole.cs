/*
 * Gives each user role an explicit numeric value, from 0 to 2.
 */
namespace ValroLio.Authentication.Api.Shared.Dto
{
    public enum UserRole {
        User = 0,
        Driver =1,
        Other = 2
    }
}
