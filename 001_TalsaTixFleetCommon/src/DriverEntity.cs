/*
 * Describes a driver with organisation and site ids, display details, an employee number and a
 * string driver id, plus the flags used when drivers appear in selectable lists.
 */
using System.Collections.Generic;

namespace TalsaTix.Fleet.Common
{
    public class DriverEntity
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        /// <summary>
        /// Holds several site ids alongside the single SiteId and stays null until assigned.
        /// </summary>
        public List<long> SiteIdCollection { get; set; }
        public long SiteId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public string EmployeeNumber { get; set; }
        public string FmDriverId { get; set; }

        //  Common
        public bool Selected { get; set; }
        public string AssociatedName { get; set; }
        public string CardName { get; set; }
    }
}
