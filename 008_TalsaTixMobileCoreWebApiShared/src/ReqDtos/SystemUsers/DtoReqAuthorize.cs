/*
 * Authorization request with a user type, a permission id and group ids. Without its own
 * GetParameters, the parameter text shows only OrgId.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers
{
    public sealed class DtoReqAuthorize : DtoRequestBase
    {
        public DtoReqAuthorize()
        {
            SystemUserType = SystemUserType.None;
            GroupIds = new List<long>();
        }

        public SystemUserType SystemUserType { get; set; }

        public int PermissionId { get; set; }

        public List<long> GroupIds { get; set; }
    }
}
