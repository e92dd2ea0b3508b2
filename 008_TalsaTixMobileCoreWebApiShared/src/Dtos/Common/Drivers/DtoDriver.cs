/*
 * Carries one driver's details between the web API and the mobile client. Only the site id list is
 * created up front, so it is empty rather than null on a new instance, while SiteId stays a
 * separate single value.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Drivers
{
    [Serializable]
    public class DtoDriver : DtoBase
    {
        public DtoDriver()
        {
            SiteIdCollection = new List<Int64>();
        }

        public String Id { get; set; }
        public String OrgId { get; set; }
        public List<Int64> SiteIdCollection { get; set; }
        public String Name { get; set; }
        public String ImageUrl { get; set; }
        public String EmployeeNumber { get; set; }
        public Int16? FmDriverId { get; set; }

        public Int64 SiteId { get; set; }
    }
}
