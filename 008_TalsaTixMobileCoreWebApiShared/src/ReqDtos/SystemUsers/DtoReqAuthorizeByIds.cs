/*
 * Authorization request listing group ids and integer permission ids. Both lists start empty.
 */
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers
{
    public sealed class DtoReqAuthorizeByIds : DtoRequestBase
    {
        public DtoReqAuthorizeByIds()
        {
            GroupIds = new List<long>();
            PermissionIds = new List<int>();
        }

        public List<long> GroupIds { get; set; }

        public List<int> PermissionIds { get; set; }
    }
}
