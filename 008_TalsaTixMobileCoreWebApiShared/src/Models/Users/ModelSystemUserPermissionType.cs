/*
 * Pairs a CoreEnums.SystemUserType value with description text. ModelSystemUser.PermissionType
 * uses a different enum.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Users
{
	public class ModelSystemUserPermissionType : ModelBase
	{
        public CoreEnums.SystemUserType PermissionType { get; set; }
        public string PermissionDescription { get; set; }
	}
}
