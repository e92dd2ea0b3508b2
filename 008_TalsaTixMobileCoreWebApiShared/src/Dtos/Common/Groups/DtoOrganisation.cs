/*
 * Summarises one organisation with its parent id. The constructor sets nothing, so numbers start
 * at zero and strings start null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups
{
    [Serializable]
    public class DtoOrganisation : DtoBase
    {
        public DtoOrganisation()
        {
            //Default empty constructor
        }

        public Int64 Id { get; set; }
        public Int64 ParentId { get; set; }
        public String Name { get; set; }
        public String EnvironmentName {get; set; }
        public Byte PlatformType {get; set; }
        public Byte RsoType {get; set; }
    }
}
