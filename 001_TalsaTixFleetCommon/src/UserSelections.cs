/*
 * Holds serializable enums for admin menu positions and asset label choices, plus a one-property
 * interface for dropdown items.
 */
using System;

namespace TalsaTix.Fleet.Common
{
    [Serializable]
    public enum AdminIndex
    {
        Selections,
        NotificationSetup,
        Settings,
        Logout
    }

    [Serializable]
    public enum AssetsLabelsOptions
    {
        AssetDescription,
        RegistrationNumber,
        FleetNumber,
        AssetID,
        DriverName,
        DriverID,
        EmployeeNumber,
        Speed,
        IgnitionStatus,
        Name,
        ThirdPartyId,
        /// <summary>
        /// FleetNo, Driver, Registration, Ignition and Id are values distinct from FleetNumber,
        /// DriverName, RegistrationNumber, IgnitionStatus and AssetID.
        /// </summary>
        FleetNo,
        ThirdPartyIdDriver,
        Driver,
        Registration,
        MaxSpeed,
        Id,
        Ignition
    }

    public interface IDropdownItem
    {
        string Name { get; set; }
    }
}
