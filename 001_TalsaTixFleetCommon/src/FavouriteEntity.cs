/*
 * Holds a favourite for either a driver or an asset, with its site, linked id, last known address
 * and time, map position and status fields, and asset details such as fleet number, registration,
 * type and default driver.
 */
using System;

namespace TalsaTix.Fleet.Common
{
    public class FavouriteEntity
    {
        public long Id { get; set; }
        public long SiteId { get; set; }
        public long AssociatedId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public DateTime TimeStamp{ get; set; }
        public string LastSeen { get; set; }
        public string ImageUrl { get; set; }
        public bool IsDriver { get; set; }

        public bool IsAssociated { get; set; }
        public string Icon { get; set; }
        public string IconColor { get; set; }
        public string Direction { get; set; }
        public string MovementStatus { get; set; }
        public string MaxSpeed { get; set; }
        public string IgnitionStatus { get; set; }
        /// <summary>
        /// Latitude and Longitude below are non-nullable doubles that default to zero, so only this
        /// flag marks them as unset rather than a real position at zero, zero.
        /// </summary>
        public bool HasPosition { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string FleetNumber { get; set; }
        public bool IsTabsBeacon { get; set; }
        public bool IsMbsPosition { get; set; }

        public string RegistrationNo { get; set; }
        public AssetTypeEntity AssetType { get; set; }
        public bool IsCommissioned { get; set; }
        public long DefaultDriverId { get; set; }
        public string DefaultDriverName { get; set; }
    }
}
