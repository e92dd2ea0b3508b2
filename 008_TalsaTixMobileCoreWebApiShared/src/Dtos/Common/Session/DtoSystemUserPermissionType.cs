/*
 * Pairs a byte PermissionType code with its description text; these default to 0 and null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session
{
    [Serializable]
    public class DtoSystemUserPermissionType : DtoBase
    {
        public DtoSystemUserPermissionType()
        {
        }
        public byte PermissionType { get; set; }
        public string PermissionDescription { get; set; }
    }
}
