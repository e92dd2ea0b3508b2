using System.Threading.Tasks;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Mobile.Fleet.WebApi.Client;

namespace TalsaTix.Fleet.Core.Managers
{
    /// <summary>
    /// The signed-in user's profile and picture, and the password reset email.
    /// </summary>
    public class UserManager : BaseManager, IUserManager
    {
        private readonly IDataController _dataContext;
        private readonly ITalsaTixFleetMobileApiClient _apiClient;

        public UserManager(IDataController dataContext, ITalsaTixFleetMobileApiClient apiClient, IAuthenticationManager authManager) : base(authManager)
        {
            _dataContext = dataContext;
            _apiClient = apiClient;
        }

        public async Task<ModelSystemUserPicture> GetUserPicture(long userId)
        {
            return await CheckForErrorsAsync(async () => await _apiClient.GetSystemUserPictureByIdAsync(userId), LanguageResolver.GetUserPictureError);
        }

        /// <summary>
        /// Saves through the data controller, which also keeps a session token the save hands out.
        /// </summary>
        public async Task<ModelSystemUser> UpdateUserProfile(ModelSystemUser profile)
        {
            return await CheckForErrorsAsync(async () =>
            {
                await _dataContext.SaveSettings(profile);
                return profile;
            }, LanguageResolver.SaveSettingsError);
        }

        /// <summary>
        /// Sent without a session; a failure reaches the caller, which reports it.
        /// </summary>
        public Task<bool> SendForgotPasswordEmailAsync(string email) => _apiClient.SendForgotPasswordEmailAsync(email);
    }
}
