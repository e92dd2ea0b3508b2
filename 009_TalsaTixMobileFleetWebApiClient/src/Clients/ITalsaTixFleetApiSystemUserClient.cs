/*
 * Declares the internal contract for managing system users over ITalsaTixMobileHttpClient:
 * listing, loading, saving and deleting users, handling their pictures, changing usernames and
 * checking permissions. Reads and deletes address a user by a long id, while the two saves take a
 * whole model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients {
    internal interface ITalsaTixFleetApiSystemUserClient :
        ITalsaTixMobileHttpClient {
        Task<ITalsaTixHttpResponseModel<List<ModelSystemUser>>> GetSystemUserCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<ModelSystemUser>> GetSystemUserByIdAsync(long userId);

        /// <summary>
        /// SaveSystemUserAsync returns a ModelSystemUser, whereas SaveSystemUserPictureAsync
        /// returns only a string, so only the user save gives a model back.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelSystemUser>> SaveSystemUserAsync(ModelSystemUser model);

        Task<ITalsaTixHttpResponseModel<ModelSystemUserPicture>> GetSystemUserPictureByIdAsync(long userId);

        Task<ITalsaTixHttpResponseModel<string>> SaveSystemUserPictureAsync(ModelSystemUserPicture model);

        Task<ITalsaTixHttpResponseModel<string>> DeleteSystemUserAsync(long userId);

        Task<ITalsaTixHttpResponseModel<string>> GetSystemUserStatusByIdAsync(long userId);

        /// <summary>
        /// Takes the current password, id and username together with the new username. The result
        /// is a string rather than an updated user model.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> UpdateSystemUsernameByIdAsync(string userPassword,
                                                                           long currentUserId,
                                                                           string currentUsername,
                                                                           string newUsername);

        Task<ITalsaTixHttpResponseModel<List<ModelSystemUserPermissionType>>> GetSystemUserPermissionTypeCollectionAsync();

        /// <summary>
        /// Returns a dictionary keyed by int, the same type as the permissionType parameters below,
        /// with each key holding a list of long ids.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<Dictionary<int, List<long>>>> AuthorizeByGroupIdsAsync(DtoReqAuthorizeByIds carrier);

        /// <summary>
        /// Both permission checks pair a CoreEnums.SystemUserType with a raw int permission type
        /// rather than an enum, so any int value compiles here.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> HasAuthorizedPermissionTypeAsync(CoreEnums.SystemUserType systemUserType,
                                                                              int permissionType);

        Task<ITalsaTixHttpResponseModel<List<long>>> GetAuthorizedSiteCollectionByPermissionTypeAsync(CoreEnums.SystemUserType systemUserType,
                                                                                                 int permissionType);
    }
}
