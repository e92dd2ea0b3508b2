/*
 * Authorization request for a single permission id.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers
{
    public sealed class DtoReqAuthorizeByPermissionId : DtoRequestBase
    {
        public int PermissionId { get; set; }
    }
}
