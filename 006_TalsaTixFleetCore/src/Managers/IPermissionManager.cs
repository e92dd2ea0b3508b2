/*
 * Contract for checking int permission ids against long group ids, either one-to-one, one-to-many
 * or many-to-many. It returns dictionaries or bools. It also exposes a global permission
 * dictionary.
 */
using TalsaTix.Fleet.Core.Helpers.Dictionary;

namespace TalsaTix.Fleet.Core.Managers
{
    using Helpers;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IPermissionManager
    {
        /// <summary>
        /// The result's keys share the int type of permissionIds, and its values are lists of the
        /// same long type as groupIds.
        /// </summary>
        Task<Dictionary<int, List<long>>> AuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> groupIds);

        Task<Dictionary<int, bool>> AuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId);

        Task<Dictionary<long, bool>> AuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> groupIds);

        Task<bool> AuthorizeByPermissionIdAsync(int permissionId, long groupId);

        /// <summary>
        /// Synchronous, unlike the other checks, and takes no group id, only the permission and the
        /// isLight flag.
        /// </summary>
        bool AuthorizeByPermissionId(int permissionId, bool isLight);

        Task<bool> HasPermissionForAnySiteAsync(int permissionId);

        Task<List<long>> GetAuthorizedSiteCollectionByPermissionTypeAsync(int permissionId);

        /// <summary>
        /// Read-only reference; the dictionary has the same int to bool shape as the result of
        /// AuthorizeByPermissionIdsAndGroupAsync.
        /// </summary>
        ObservableDictionary<int, bool> GlobalPermissions { get; }
    }
}
