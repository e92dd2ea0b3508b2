/*
 * Pairs one site id with a list of driver ids. A new instance has SiteId 0 and an empty list, so
 * the list is not null until it is replaced.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers
{
    public class ModelSiteDriverCollection : ModelBase
    {
        public ModelSiteDriverCollection()
        {
            SiteId = 0;
            DriverIdCollection = new List<long>();
        }

        public long SiteId { get; set; }

        public List<long> DriverIdCollection { get; set; }
    }
}
