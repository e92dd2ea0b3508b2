/*
 * Copies an asset view model's editable values into fresh snapshot objects: one for the asset's
 * own details and one for its tracking unit, so each part can be checked for changes on its own.
 * Related selections are stored by id rather than as objects, and a missing selection becomes
 * null.
 */
using System;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    /// <summary>
    /// An asset is saved in two parts: its own details, and the tracking unit fitted to it (saved only once commissioned).
    /// </summary>
    public static class AssetDirtyCheckModelExtensions
    {
        /// <summary>
        /// Each call builds a new object. Strings and ids are copied by value, but
        /// SelectedAssetImage is the same array the view model holds.
        /// </summary>
        public static AssetDirtyCheckModel CreateAssetCheckModel(this AssetViewModel asset)
        {
            return new AssetDirtyCheckModel()
            {
                Name = asset.Name,
                Description = asset.Description,
                RegistrationNo = asset.RegistrationNo,
                FleetNumber = asset.FleetNumber,
                VinNumber = asset.VinNumber,
                Make = asset.Make,
                Model = asset.Model,
                Year = asset.Year,
                Colour = asset.Colour,
                EngineNumber = asset.EngineNumber,
                VehicleNo = asset.VehicleNo,
                Notes = asset.Notes,
                SiteId = asset.SiteId,
                AssetTypeId = asset.AssetType?.Id,
                FuelTypeId = asset.FuelType?.Id,
                CountryId = asset.Country?.Id,
                DriverId = asset.DriverId,
                Icon = asset.Icon,
                IconColour = asset.IconColour,
                TargetFuelConsumptionValue = asset.TargetFuelConsumptionValue,
                SelectedAssetImage = asset.SelectedAssetImage,
                IsDeletedAssetImage = asset.IsDeletedAssetImage
            };
        }

        /// <summary>
        /// MobileDeviceId and ConfigGroupId are both null when no unit type is chosen, even if a
        /// config group is still selected.
        /// </summary>
        public static AssetDeviceDirtyCheckModel CreateAssetDeviceCheckModel(this AssetViewModel asset)
        {
            return new AssetDeviceDirtyCheckModel()
            {
                Imei = asset.Imei,
                MobileDeviceId = asset.UnitType?.MobileDeviceId,
                ConfigGroupId = asset.UnitType != null ? asset.ConfigGroup?.Id : null,
                OdometerValue = asset.OdometerValue,
                Overspeeding = asset.Overspeeding,
                HarshBraking = asset.HarshBraking,
                HarshAcceleration = asset.HarshAcceleration
            };
        }

        [Serializable]
        public class AssetDirtyCheckModel : BaseDirtyCheckModel
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public string RegistrationNo { get; set; }
            public string FleetNumber { get; set; }
            public string VinNumber { get; set; }
            public string Make { get; set; }
            public string Model { get; set; }
            public string Year { get; set; }
            public string Colour { get; set; }
            public string EngineNumber { get; set; }
            public string VehicleNo { get; set; }
            public string Notes { get; set; }
            public long SiteId { get; set; }
            /// <summary>
            /// AssetTypeId and FuelTypeId are null when nothing is selected, while SiteId and
            /// DriverId are copied as they are.
            /// </summary>
            public int? AssetTypeId { get; set; }
            public int? FuelTypeId { get; set; }
            /// <summary>
            /// Country ids are strings, unlike the numeric type ids.
            /// </summary>
            public string CountryId { get; set; }
            public long DriverId { get; set; }
            public string Icon { get; set; }
            public string IconColour { get; set; }
            /// <summary>
            /// Kept as a string, unparsed.
            /// </summary>
            public string TargetFuelConsumptionValue { get; set; }
            /// <summary>
            /// Only the reference is copied, so changing bytes in place in the view model's array
            /// also changes the snapshot; assign a new array instead.
            /// </summary>
            public byte[] SelectedAssetImage { get; set; }
            public bool IsDeletedAssetImage { get; set; }
        }

        [Serializable]
        public class AssetDeviceDirtyCheckModel : BaseDirtyCheckModel
        {
            public string Imei { get; set; }
            public long? MobileDeviceId { get; set; }
            /// <summary>
            /// Stored as a string id, like CountryId.
            /// </summary>
            public string ConfigGroupId { get; set; }
            /// <summary>
            /// The odometer and the three driving thresholds are kept as strings, unparsed.
            /// </summary>
            public string OdometerValue { get; set; }
            public string Overspeeding { get; set; }
            public string HarshBraking { get; set; }
            public string HarshAcceleration { get; set; }
        }
    }
}
