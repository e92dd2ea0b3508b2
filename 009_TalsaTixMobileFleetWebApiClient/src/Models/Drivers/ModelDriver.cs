/*
 * Describes a driver with string ids, a name, an image URL, an employee number and an FM driver
 * id. It has both a single SiteId and a site id list that starts empty, and nothing here keeps the
 * two in step.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers
{
    public class ModelDriver : ModelBase
    {
        public ModelDriver()
        {
            SiteIdCollection = new List<long>();
        }
        
        public string Id { get; set; }

        public string OrgId { get; set; }
        
        public List<long> SiteIdCollection { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }

        public string EmployeeNumber { get; set; }

        public string FmDriverId { get; set; }

        public long SiteId { get; set; }
    }
}
