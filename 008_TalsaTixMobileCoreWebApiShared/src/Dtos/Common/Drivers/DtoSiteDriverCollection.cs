/*
 * Pairs one site id with the ids of its drivers. A new instance has SiteId zero and an empty,
 * non-null driver id list.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Drivers
{
    [Serializable]
    public class DtoSiteDriverCollection : DtoBase
    {
        public DtoSiteDriverCollection()
        {
            SiteId = 0;
            DriverIdCollection = new List<Int64>();
        }

        public Int64 SiteId { get; set; }
        public List<Int64> DriverIdCollection { get; set; }
    }
}
