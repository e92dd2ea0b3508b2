/*
 * Authorization request listing group ids and permission ids as strings. Both lists start empty.
 */
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers
{
    public sealed class DtoReqAuthorizeByIdString : DtoRequestBase
    {
        public DtoReqAuthorizeByIdString()
        {
            GroupIds = new List<long>();
            PermissionIds = new List<string>();
        }

        public List<long> GroupIds { get; set; }

        public List<string> PermissionIds { get; set; }
    }
}
