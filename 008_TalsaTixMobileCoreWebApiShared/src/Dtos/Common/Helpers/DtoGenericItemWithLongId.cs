/*
 * A general id and description pair scoped to an organisation. The three-argument constructor sets
 * all fields, while the empty one leaves both ids at zero and the description null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoGenericItemWithLongId : DtoBase
    {
        public DtoGenericItemWithLongId()
        {
        }

        public DtoGenericItemWithLongId(long orgId, long id, string description)
        {
            OrgId = orgId;
            Id = id;
            Description = description;
        }

        public long OrgId { get; set; }
        public long Id { get; set; }
        public String Description { get; set; }

    }
}
