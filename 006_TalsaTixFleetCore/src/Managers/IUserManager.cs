/*
 * Contract for getting a user's picture by long id, updating a profile, and sending a password
 * reset email.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
    using System.Threading.Tasks;

    public interface IUserManager
    {
        Task<ModelSystemUserPicture> GetUserPicture(long userId);
        /// <summary>
        /// Returns a ModelSystemUser, distinct from the argument passed in.
        /// </summary>
        Task<ModelSystemUser> UpdateUserProfile(ModelSystemUser profile);
        Task<bool> SendForgotPasswordEmailAsync(string email);
    }
}
