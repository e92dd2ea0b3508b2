/*
 * Converts between the web API client's model objects and the local entity classes used for
 * storage. Most types convert in both directions; some convert only from model to entity. Every
 * converter is an extension method, named Map except for the two named MapNotificationEntity,
 * whose type argument names the target. The receiver type picks the overload, and T is otherwise
 * only checked against its constraint, except in the event-item converter, which creates an
 * instance of T. Single-object converters return null for null input, list converters return an
 * empty list for a null list, and composite converters call the smaller ones for nested values
 * such as units, classifications, asset types and currencies. The trip and extended-position
 * converters also use caller-supplied cached driver and asset lists to fill in or clear the driver
 * id.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Fleet.Data.Mappings
{
    /// <summary>
    /// Holds only static extension methods and no fields, so no converter keeps state between
    /// calls; each result is a newly created object built from its argument.
    /// </summary>
    public static class MappingExtensions
    {
        /// <summary>
        /// Copies Unit and Value into a new ModelOdometer. T only has to be ModelOdometer or a
        /// subclass, and the result is a plain ModelOdometer whatever T is, so asking for a
        /// subclass does not produce one.
        /// </summary>
        public static ModelOdometer Map<T>(this ModelOdometerEntity source) where T : ModelOdometer
        {
            if (source == null)
            {
                return null;
            }

            return new ModelOdometer()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// Reverse of the odometer converter above, with the same two fields. The asset,
        /// device-detail and fuel-purchase converters route nested odometers through here, so a
        /// missing odometer stays null rather than becoming an empty entity.
        /// </summary>
        public static ModelOdometerEntity Map<T>(this ModelOdometer source) where T : ModelOdometerEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelOdometerEntity()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// Unit-of-measure counterpart of the odometer pair: the value and its unit string are
        /// copied as they are, with no unit conversion.
        /// </summary>
        public static ModelUnitOfMeasure Map<T>(this ModelUnitOfMeasureEntity source) where T : ModelUnitOfMeasure
        {
            if (source == null)
            {
                return null;
            }

            return new ModelUnitOfMeasure()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// Within this class it is reached from the fuel purchase converter, which casts Volume to
        /// ModelUnitOfMeasure so that this overload is the one bound.
        /// </summary>
        public static ModelUnitOfMeasureEntity Map<T>(this ModelUnitOfMeasure source) where T : ModelUnitOfMeasureEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelUnitOfMeasureEntity()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// The device event-threshold converters use this acceleration type for both
        /// HarshAcceleration and HarshBraking, so both thresholds pass through here.
        /// </summary>
        public static ModelAcceleration Map<T>(this ModelAccelerationEntity source) where T : ModelAcceleration
        {
            if (source == null)
            {
                return null;
            }

            return new ModelAcceleration()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// Entity side of the acceleration pair; a null threshold on the model side gives a null
        /// entity, never one with empty fields.
        /// </summary>
        public static ModelAccelerationEntity Map<T>(this ModelAcceleration source) where T : ModelAccelerationEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelAccelerationEntity()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// Carries the OverRevving threshold. Like the other unit pairs it copies Unit and Value
        /// unchanged, so a threshold stays in whatever unit the source used.
        /// </summary>
        public static ModelRevving Map<T>(this ModelRevvingEntity source) where T : ModelRevving
        {
            if (source == null)
            {
                return null;
            }

            return new ModelRevving()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// Model-to-entity half of the revving pair, called from the event-threshold converter for
        /// OverRevving.
        /// </summary>
        public static ModelRevvingEntity Map<T>(this ModelRevving source) where T : ModelRevvingEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelRevvingEntity()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// Speeding threshold; the value is not rescaled, so a speed stored in one unit is read
        /// back in that same unit.
        /// </summary>
        public static ModelSpeed Map<T>(this ModelSpeedEntity source) where T : ModelSpeed
        {
            if (source == null)
            {
                return null;
            }

            return new ModelSpeed()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// Entity side of the speed pair, used for the Speeding field when thresholds are stored.
        /// </summary>
        public static ModelSpeedEntity Map<T>(this ModelSpeed source) where T : ModelSpeedEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelSpeedEntity()
            {
                Unit = source.Unit,
                Value = source.Value
            };
        }

        /// <summary>
        /// One-way copy of the organisation's id, parent id, name, environment name and platform
        /// type into storage; no entity-to-model converter for organisations exists here.
        /// </summary>
        public static OrganisationEntity Map<T>(this ModelOrganisation source) where T : OrganisationEntity
        {
            if (source == null)
            {
                return null;
            }

            return new OrganisationEntity
            {
                Id = source.Id,
                ParentId = source.ParentId,
                Name = source.Name,
                EnvironmentName = source.EnvironmentName,
                PlatformType = source.PlatformType
            };
        }

        /// <summary>
        /// A null list yields an empty list, never null. A null element yields a null entry,
        /// because the single-item converter returns null, so the result has the same count and
        /// order as the input.
        /// </summary>
        public static List<OrganisationEntity> Map<T>(this IList<ModelOrganisation> source) where T : List<OrganisationEntity>
        {
            List<OrganisationEntity> entities = new List<OrganisationEntity>();

            if (source != null)
            {
                foreach (ModelOrganisation mapFrom in source)
                {
                    entities.Add(mapFrom.Map<OrganisationEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Copies the five site fields, including the IsDefaultSite flag and the BreadCrumb text,
        /// into a new storage entity.
        /// </summary>
        public static SiteEntity Map<T>(this ModelSite source) where T : SiteEntity
        {
            if (source == null)
            {
                return null;
            }

            return new SiteEntity
            {
                Id = source.Id,
                OrgId = source.OrgId,
                Name = source.Name,
                BreadCrumb = source.BreadCrumb,
                IsDefaultSite = source.IsDefaultSite
            };
        }

        /// <summary>
        /// Exact inverse of the site converter above: the same five fields, and null stays null.
        /// </summary>
        public static ModelSite Map<T>(this SiteEntity source) where T : ModelSite
        {
            if (source == null)
            {
                return null;
            }

            return new ModelSite
            {
                Id = source.Id,
                OrgId = source.OrgId,
                Name = source.Name,
                BreadCrumb = source.BreadCrumb,
                IsDefaultSite = source.IsDefaultSite
            };
        }

        /// <summary>
        /// Same list rules as the organisation list: empty for null input, with order and null
        /// entries kept.
        /// </summary>
        public static List<SiteEntity> Map<T>(this IList<ModelSite> source) where T : List<SiteEntity>
        {
            List<SiteEntity> entities = new List<SiteEntity>();

            if (source != null)
            {
                foreach (ModelSite mapFrom in source)
                {
                    entities.Add(mapFrom.Map<SiteEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// One-way copy of subscription availability: the next available component handle and
        /// subscription id for the self-install and tamper-proof kinds, plus their total and
        /// available quantities.
        /// </summary>
        public static ModelSubscriptionSummaryEntity Map<T>(this ModelSubscriptionSummary source) where T : ModelSubscriptionSummaryEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelSubscriptionSummaryEntity
            {
                OrgId = source.OrgId,
                NextAvailableSelfInstallComponentHandle = source.NextAvailableSelfInstallComponentHandle,
                NextAvailableTamperProofComponentHandle = source.NextAvailableTamperProofComponentHandle,
                NextAvailableSelfInstallSubscriptionId = source.NextAvailableSelfInstallSubscriptionId,
                NextAvailableTamperProofSubscriptionId = source.NextAvailableTamperProofSubscriptionId,
                TotalSelfInstallSubscriptionQuantity = source.TotalSelfInstallSubscriptionQuantity,
                TotalSelfInstallSubscriptionAvailableQuantity = source.TotalSelfInstallSubscriptionAvailableQuantity,
                TotalTamperProofSubscriptionQuantity = source.TotalTamperProofSubscriptionQuantity,
                TotalTamperProofSubscriptionAvailableQuantity = source.TotalTamperProofSubscriptionAvailableQuantity
            };
        }

        /// <summary>
        /// Classification id and name only. The trip converter calls this for its nested
        /// Classification, so a trip without one stores a null classification.
        /// </summary>
        public static TripClassificationEntity Map<T>(this ModelTripClassificationType source) where T : TripClassificationEntity
        {
            if (source == null)
            {
                return null;
            }

            return new TripClassificationEntity
            {
                Id = source.Id,
                Name = source.Name
            };
        }

        /// <summary>
        /// Builds the model through MvvmCross's IoC container (Mvx.IoCConstruct), which creates a
        /// new instance and supplies any registered constructor dependencies, instead of calling
        /// new. Id and Name are set after construction.
        /// </summary>
        public static ModelTripClassificationType Map<T>(this TripClassificationEntity source) where T : ModelTripClassificationType
        {
            if (source == null)
            {
                return null;
            }

            ModelTripClassificationType model = Mvx.IoCConstruct<ModelTripClassificationType>();
            model.Id = source.Id;
            model.Name = source.Name;

            return model;
        }

        /// <summary>
        /// Maps each classification in order; a null list gives an empty list.
        /// </summary>
        public static List<TripClassificationEntity> Map<T>(this IList<ModelTripClassificationType> source) where T : List<TripClassificationEntity>
        {
            List<TripClassificationEntity> entities = new List<TripClassificationEntity>();

            if (source != null)
            {
                foreach (ModelTripClassificationType mapFrom in source)
                {
                    entities.Add(mapFrom.Map<TripClassificationEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Flattens a trip into storage columns. Ids are parsed from strings, each zoned time is
        /// split into local ISO, time-zone short code and UTC ISO strings, each measure is split
        /// into value and unit, and each position becomes a presence flag plus timestamp,
        /// coordinates and text. Both cached lists must be non-null because their Count is read;
        /// either may be empty, which skips the matching driver step.
        /// </summary>
        public static TripEntity Map<T>(this ModelTrip src, List<DriverEntity> cachedDriverList, List<AssetEntity> cachedAssetList) where T : TripEntity
        {
            if (src == null)
            {
                return null;
            }

            // AssetId and DriverId treat null, empty and "-1" as no id (0); any other text goes
            // through long.Parse, which throws on non-numeric text. So "17" becomes 17, but "abc"
            // aborts the mapping. Missing start or end times leave null strings. Missing positions
            // give empty strings and 0 coordinates, and a position that is present must carry a
            // non-null TimeStamp. Notes is stored as Comments.
            TripEntity entity = new TripEntity()
            {
                TripId = src.TripId,
                AssetId = string.IsNullOrEmpty(src.AssetId) || src.AssetId == "-1" ? 0 : long.Parse(src.AssetId),
                DriverId = string.IsNullOrEmpty(src.DriverId) || src.DriverId == "-1" ? 0 : long.Parse(src.DriverId),
                Duration = src.Duration,
                StartTimeIsoDTStr = src.StartTime?.IsoDateTimeString,
                StartTimeTZShortCode = src.StartTime?.TimeZoneShortCode,
                StartTimeUtcIsoDTStr = src.StartTime?.UtcIsoDateTimeString,
                EndTimeIsoDTStr = src.EndTime?.IsoDateTimeString,
                EndTimeTZShortCode = src.EndTime?.TimeZoneShortCode,
                EndTimeUtcIsoDTStr = src.EndTime?.UtcIsoDateTimeString,
                Distance = src.Distance?.Value,
                DistanceUnit = src.Distance?.Unit,
                MaxSpeed = src.MaxSpeed?.Value,
                MaxSpeedUnit = src.MaxSpeed?.Unit,
                Odometer = src.Odometer?.Value,
                OdometerUnit = src.Odometer?.Unit,
                FuelConsumption = src.FuelConsumption?.Value,
                FuelConsumptionUnit = src.FuelConsumption?.Unit,
                HasStartPosition = src.StartPosition != null,
                StartTimeStampIsoDTStr = src.StartPosition == null ? string.Empty : src.StartPosition.TimeStamp.IsoDateTimeString,
                StartTimeStampTZShortCode = src.StartPosition == null ? string.Empty : src.StartPosition.TimeStamp.TimeZoneShortCode,
                StartTimeStampUtcIsoDTStr = src.StartPosition == null ? string.Empty : src.StartPosition.TimeStamp.UtcIsoDateTimeString,
                StartLatitude = src.StartPosition == null || src.StartPosition.LatLng == null ? 0 : src.StartPosition.LatLng.Latitude,
                StartLongitude = src.StartPosition == null || src.StartPosition.LatLng == null ? 0 : src.StartPosition.LatLng.Longitude,
                StartLocation = src.StartPosition == null ? string.Empty : src.StartPosition.Location,
                StartReverseGeo = src.StartPosition == null ? string.Empty : src.StartPosition.ReverseGeo,
                HasEndPosition = src.EndPosition != null,
                EndTimeStampIsoDTStr = src.EndPosition == null ? string.Empty : src.EndPosition.TimeStamp.IsoDateTimeString,
                EndTimeStampTZShortCode = src.EndPosition == null ? string.Empty : src.EndPosition.TimeStamp.TimeZoneShortCode,
                EndTimeStampUtcIsoDTStr = src.EndPosition == null ? string.Empty : src.EndPosition.TimeStamp.UtcIsoDateTimeString,
                EndLatitude = src.EndPosition == null || src.EndPosition.LatLng == null ? 0 : src.EndPosition.LatLng.Latitude,
                EndLongitude = src.EndPosition == null || src.EndPosition.LatLng == null ? 0 : src.EndPosition.LatLng.Longitude,
                EndLocation = src.EndPosition == null ? string.Empty : src.EndPosition.Location,
                EndReverseGeo = src.EndPosition == null ? string.Empty : src.EndPosition.ReverseGeo,
                Comments = src.Notes,
                NumberOfEvents = src.NumberOfEvents,
                NumberOfSubTrips = src.NumberOfSubTrips,
                Classification = src.Classification.Map<TripClassificationEntity>(),
                StartDate = src.StartTime
            };

            // This logic takes the Driver Id from the Asset's default driver when missing a valid one
            if (cachedAssetList.Count > 0 && entity.DriverId == 0)
            {
                // The first asset whose Id equals the trip's AssetId wins. Example: AssetId "42"
                // with DriverId "-1" gives DriverId 0, then asset 42 with DefaultDriverId 9 sets
                // DriverId to 9. If no asset matches, DriverId stays 0.
                AssetEntity assetEntity = cachedAssetList.FirstOrDefault(c => c.Id == entity.AssetId);

                if (assetEntity != null)
                {
                    entity.DriverId = assetEntity.DefaultDriverId;
                }
            }

            // This logic checks if the Driver Id is valid
            if (cachedDriverList.Count > 0 && entity.DriverId != 0)
            {
                // Because this runs after the fallback, a default driver taken from the asset is
                // checked too. Continuing the example, if driver 9 is missing from a non-empty
                // cached driver list, DriverId goes back to 0. With an empty driver list no check
                // happens and any id is kept.
                DriverEntity driverEntity = cachedDriverList.FirstOrDefault(c => c.Id == entity.DriverId);

                if (driverEntity == null)
                {
                    entity.DriverId = 0;
                }
            }

            return entity;
        }

        /// <summary>
        /// Every trip is checked against the same cached lists. A null trip list returns an empty
        /// list without reading them, and an exception from one trip's id parsing discards the
        /// partial result.
        /// </summary>
        public static List<TripEntity> Map<T>(this IList<ModelTrip> source, List<DriverEntity> cachedDriverList, List<AssetEntity> cachedAssetList) where T : List<TripEntity>
        {
            List<TripEntity> entities = new List<TripEntity>();

            if (source != null)
            {
                foreach (ModelTrip mapFrom in source)
                {
                    entities.Add(mapFrom.Map<TripEntity>(cachedDriverList, cachedAssetList));
                }
            }

            return entities;
        }

        /// <summary>
        /// Same flattening as the trip converter, using Depart and Halt times, but without driver
        /// or asset resolution, notes or classification. SubTripId is narrowed to int with an
        /// explicit cast. A non-null start or end position must carry a non-null TimeStamp, and a
        /// missing LatLng gives coordinates of 0.
        /// </summary>
        public static SubTripEntity Map<T>(this ModelSubTrip source) where T : SubTripEntity
        {
            if (source == null)
            {
                return null;
            }

            return new SubTripEntity()
            {
                TripId = source.TripId,
                SubTripId = (int)source.SubTripId,
                Duration = source.Duration,
                DepartIsoDTStr = source.Depart?.IsoDateTimeString,
                DepartTZShortCode = source.Depart?.TimeZoneShortCode,
                DepartUtcIsoDTStr = source.Depart?.UtcIsoDateTimeString,
                HaltIsoDTStr = source.Halt?.IsoDateTimeString,
                HaltTZShortCode = source.Halt?.TimeZoneShortCode,
                HaltUtcIsoDTStr = source.Halt?.UtcIsoDateTimeString,
                Distance = source.Distance?.Value,
                DistanceUnit = source.Distance?.Unit,
                MaxSpeed = source.MaxSpeed?.Value,
                MaxSpeedUnit = source.MaxSpeed?.Unit,
                Odometer = source.Odometer?.Value,
                OdometerUnit = source.Odometer?.Unit,
                FuelConsumption = source.FuelConsumption?.Value,
                FuelConsumptionUnit = source.FuelConsumption?.Unit,
                NumberOfEvents = source.NumberOfEvents,
                HasStartPosition = source.StartPosition != null,
                StartTimeStampIsoDTStr = source.StartPosition == null ? string.Empty : source.StartPosition.TimeStamp.IsoDateTimeString,
                StartTimeStampTZShortCode = source.StartPosition == null ? string.Empty : source.StartPosition.TimeStamp.TimeZoneShortCode,
                StartTimeStampUtcIsoDTStr = source.StartPosition == null ? string.Empty : source.StartPosition.TimeStamp.UtcIsoDateTimeString,
                StartLatitude = source.StartPosition == null || source.StartPosition.LatLng == null ? 0 : source.StartPosition.LatLng.Latitude,
                StartLongitude = source.StartPosition == null || source.StartPosition.LatLng == null ? 0 : source.StartPosition.LatLng.Longitude,
                StartLocation = source.StartPosition == null ? string.Empty : source.StartPosition.Location,
                StartReverseGeo = source.StartPosition == null ? string.Empty : source.StartPosition.ReverseGeo,
                HasEndPosition = source.EndPosition != null,
                EndTimeStampIsoDTStr = source.EndPosition == null ? string.Empty : source.EndPosition.TimeStamp.IsoDateTimeString,
                EndTimeStampTZShortCode = source.EndPosition == null ? string.Empty : source.EndPosition.TimeStamp.TimeZoneShortCode,
                EndTimeStampUtcIsoDTStr = source.EndPosition == null ? string.Empty : source.EndPosition.TimeStamp.UtcIsoDateTimeString,
                EndLatitude = source.EndPosition == null || source.EndPosition.LatLng == null ? 0 : source.EndPosition.LatLng.Latitude,
                EndLongitude = source.EndPosition == null || source.EndPosition.LatLng == null ? 0 : source.EndPosition.LatLng.Longitude,
                EndLocation = source.EndPosition == null ? string.Empty : source.EndPosition.Location,
                EndReverseGeo = source.EndPosition == null ? string.Empty : source.EndPosition.ReverseGeo
            };
        }

        /// <summary>
        /// Maps sub-trips in order; a null list gives an empty list.
        /// </summary>
        public static List<SubTripEntity> Map<T>(this IList<ModelSubTrip> source) where T : List<SubTripEntity>
        {
            List<SubTripEntity> entities = new List<SubTripEntity>();

            if (source != null)
            {
                foreach (ModelSubTrip mapFrom in source)
                {
                    entities.Add(mapFrom.Map<SubTripEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Builds a trip update from a stored trip, carrying only the id, asset, driver, notes and
        /// classification. The stored Comments return as Notes, mirroring the Notes-to-Comments
        /// step of the trip converter. The classification goes back through the IoC-constructed
        /// converter, and null stays null.
        /// </summary>
        public static ModelTripUpdate Map<T>(this TripEntity source) where T : ModelTripUpdate
        {
            if (source == null)
            {
                return null;
            }

            return new ModelTripUpdate
            {
                Id = source.TripId,
                AssetId = source.AssetId,
                DriverId = source.DriverId,
                Notes = source.Comments,
                Classification = source.Classification.Map<ModelTripClassificationType>()
            };
        }

        // Asset Type
        public static AssetTypeEntity Map<T>(this ModelAssetType source) where T : AssetTypeEntity
        {
            // Asset types arrive nested inside both asset converters; a null asset type ends here
            // and leaves the asset entity's AssetType null.
            if (source == null)
            {
                return null;
            }

            return new AssetTypeEntity
            {
                Id = source.Id,
                Name = source.Name,
                Image = source.Image,
            };
        }

        /// <summary>
        /// Reverse of the asset type copy (Id, Name, Image), used when an asset entity is turned
        /// back into a detail model.
        /// </summary>
        public static ModelAssetType Map<T>(this AssetTypeEntity source) where T : ModelAssetType
        {
            if (source == null)
            {
                return null;
            }

            return new ModelAssetType
            {
                Id = source.Id,
                Name = source.Name,
                Image = source.Image
            };
        }

        /// <summary>
        /// Maps asset types in order; a null list gives an empty list.
        /// </summary>
        public static List<AssetTypeEntity> Map<T>(this IList<ModelAssetType> source) where T : List<AssetTypeEntity>
        {
            List<AssetTypeEntity> entities = new List<AssetTypeEntity>();

            if (source != null)
            {
                foreach (ModelAssetType mapFrom in source)
                {
                    entities.Add(mapFrom.Map<AssetTypeEntity>());
                }
            }

            return entities;
        }

        // Asset
        public static ModelGenericImageEntity Map<T>(this ModelGenericImage source) where T : ModelGenericImageEntity
        {
            // Copies image metadata (name, URL, type, content type, width, height) together with
            // Data into a new storage entity.
            if (source == null)
            {
                return null;
            }

            return new ModelGenericImageEntity()
            {
                Id = source.Id,
                Data = source.Data,
                ImageName = source.ImageName,
                ImageUrl = source.ImageUrl,
                ImageType = source.ImageType,
                ContentType = source.ContentType,
                ImageWidth = source.ImageWidth,
                ImageHeight = source.ImageHeight,
            };
        }

        /// <summary>
        /// Inverse of the image converter above, copying the same eight fields back onto the model.
        /// </summary>
        public static ModelGenericImage Map<T>(this ModelGenericImageEntity source) where T : ModelGenericImage
        {
            if (source == null)
            {
                return null;
            }

            return new ModelGenericImage()
            {
                Id = source.Id,
                Data = source.Data,
                ImageName = source.ImageName,
                ImageUrl = source.ImageUrl,
                ImageType = source.ImageType,
                ContentType = source.ContentType,
                ImageWidth = source.ImageWidth,
                ImageHeight = source.ImageHeight,
            };
        }

        /// <summary>
        /// Summary asset converter. DriverId and DriverName are filled from the default driver, so
        /// DriverId holds the default driver id as text (9 becomes "9") and agrees with
        /// DefaultDriverId. The nested asset type is mapped through its own converter.
        /// </summary>
        public static AssetEntity Map<T>(this ModelAsset source) where T : AssetEntity
        {
            if (source == null)
            {
                return null;
            }

            AssetEntity assetEntity = new AssetEntity
            {
                Id = source.Id,
                OrgId = source.OrgId,
                SiteId = source.SiteId,
                Name = source.Name,
                ImageUrl = source.ImageUrl,
                Icon = source.Icon,
                IconColour = source.IconColour,
                FleetNumber = source.FleetNumber,
                IsTabsBeacon = source.IsTabsBeacon,
                TargetFuelConsumption = source.TargetFuelConsumption,
                AssetType = source.AssetType.Map<AssetTypeEntity>(),
                IsImageByteArray = source.IsImageByteArray,
                IsCommissioned = source.IsCommissioned,
                RegistrationNo = source.RegistrationNo,
                DefaultDriverId = source.DefaultDriverId,
                DefaultDriverName = source.DefaultDriverName,
                DriverId = source.DefaultDriverId.ToString(),
                DriverName = source.DefaultDriverName,
            };

            // FmVehicleId is kept only when the text parses as a 16-bit integer: "120" is stored
            // as 120, while null, "", "A12" or "40000" (above 32767) leave the entity's default
            // value without throwing.
            if (short.TryParse(source.FmVehicleId, out short fmVehicleId))
            {
                assetEntity.FmVehicleId = fmVehicleId;
            }

            return assetEntity;
        }

        /// <summary>
        /// Maps assets in order; a null list gives an empty list.
        /// </summary>
        public static List<AssetEntity> Map<T>(this IList<ModelAsset> source) where T : List<AssetEntity>
        {
            List<AssetEntity> entities = new List<AssetEntity>();

            if (source != null)
            {
                foreach (ModelAsset mapFrom in source)
                {
                    entities.Add(mapFrom.Map<AssetEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Fuller conversion for asset detail. It adds VIN, make, model, year, fuel type, odometer,
        /// image data and account fields, and takes DriverId and DriverName straight from the
        /// detail rather than from a default driver. Nested asset type, fuel type and odometer each
        /// go through their own converter, which returns null for null.
        /// </summary>
        public static AssetEntity Map<T>(this ModelAssetDetail source) where T : AssetEntity
        {
            if (source == null)
            {
                return null;
            }

            AssetEntity assetEntity = new AssetEntity
            {
                Id = source.Id,
                OrgId = source.OrgId,
                SiteId = source.SiteId,
                Name = source.Name,
                ImageUrl = source.ImageUrl,
                AssetImage = source.AssetImage,
                HasImage = source.HasImage,
                Icon = source.Icon,
                IconColour = source.IconColour,
                FleetNumber = source.FleetNumber,
                IsTabsBeacon = source.IsTabsBeacon,
                DriverId = source.DriverId,
                DriverName = source.DriverName,
                AssetType = source.AssetType.Map<AssetTypeEntity>(),
                VinNumber = source.VinNumber,
                RegistrationNo = source.RegistrationNo,
                Make = source.Make,
                Model = source.Model,
                Year = source.Year,
                FuelType = source.FuelType.Map<FuelTypeEntity>(),
                TargetFuelConsumption = source.TargetFuelConsumption,
                EngineNumber = source.EngineNumber,
                Country = source.Country,
                ConfigGroup = source.ConfigGroup,
                TalsaTixAccountNumber = source.TalsaTixAccountNumber,
                AdditionalMobileDevice = source.AdditionalMobileDevice,
                Notes = source.Notes,
                IsCommissioned = source.IsCommissioned,
                IsImageByteArray = source.IsImageByteArray,
                HasUSARulesetInUse = source.HasUSARulesetInUse,
                Colour = source.Colour,
                Odometer = source.Odometer.Map<ModelOdometerEntity>()
            };

            // Same 16-bit FmVehicleId parse as in the summary converter; a failed parse is not an
            // error.
            if (short.TryParse(source.FmVehicleId, out short fmVehicleId))
            {
                assetEntity.FmVehicleId = fmVehicleId;
            }

            return assetEntity;
        }

        /// <summary>
        /// Entity back to a detail model. The nested asset type, fuel type and odometer go through
        /// the reverse converters, so values that were null when stored come back null.
        /// </summary>
        public static ModelAssetDetail Map<T>(this AssetEntity source) where T : ModelAssetDetail
        {
            if (source == null)
            {
                return null;
            }

            return new ModelAssetDetail()
            {
                Id = source.Id,
                OrgId = source.OrgId,
                SiteId = source.SiteId,
                Name = source.Name,
                ImageUrl = source.ImageUrl,
                AssetImage = source.AssetImage,
                HasImage = source.HasImage,
                Icon = source.Icon,
                IconColour = source.IconColour,
                FleetNumber = source.FleetNumber,
                IsTabsBeacon = source.IsTabsBeacon,
                DriverId = source.DriverId,
                DriverName = source.DriverName,
                AssetType = source.AssetType.Map<ModelAssetType>(),
                VinNumber = source.VinNumber,
                RegistrationNo = source.RegistrationNo,
                Make = source.Make,
                Model = source.Model,
                Year = source.Year,
                FuelType = source.FuelType.Map<ModelFuelType>(),
                TargetFuelConsumption = source.TargetFuelConsumption,
                EngineNumber = source.EngineNumber,
                Country = source.Country,
                ConfigGroup = source.ConfigGroup,
                TalsaTixAccountNumber = source.TalsaTixAccountNumber,
                AdditionalMobileDevice = source.AdditionalMobileDevice,
                Notes = source.Notes,
                IsCommissioned = source.IsCommissioned,
                IsImageByteArray = source.IsImageByteArray,
                HasUSARulesetInUse = source.HasUSARulesetInUse,
                Colour = source.Colour,
                Odometer = source.Odometer.Map<ModelOdometer>()
            };
        }

        /// <summary>
        /// Id and OrgId are parsed with long.Parse, which throws for null, non-numeric or
        /// out-of-range text. Unlike the trip converter there is no "-1" or empty-string handling,
        /// so a driver with an empty Id makes the mapping fail.
        /// </summary>
        public static DriverEntity Map<T>(this ModelDriver source) where T : DriverEntity
        {
            if (source == null)
            {
                return null;
            }

            return new DriverEntity
            {
                Id = long.Parse(source.Id),
                OrgId = long.Parse(source.OrgId),
                SiteIdCollection = source.SiteIdCollection,
                Name = source.Name,
                ImageUrl = source.ImageUrl,
                EmployeeNumber = source.EmployeeNumber,
                FmDriverId = source.FmDriverId,
                SiteId = source.SiteId
            };
        }

        /// <summary>
        /// An exception from any driver propagates out of the loop, and the partly built list is
        /// discarded.
        /// </summary>
        public static List<DriverEntity> Map<T>(this IList<ModelDriver> source) where T : List<DriverEntity>
        {
            List<DriverEntity> entities = new List<DriverEntity>();

            if (source != null)
            {
                foreach (ModelDriver mapFrom in source)
                {
                    entities.Add(mapFrom.Map<DriverEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Like the driver converter, Id and OrgId must be numeric strings; the Selected and
        /// IsDeviceEvent flags are copied as given.
        /// </summary>
        public static EventEntity Map<T>(this ModelEvent source) where T : EventEntity
        {
            if (source == null)
            {
                return null;
            }

            return new EventEntity
            {
                Id = long.Parse(source.Id),
                OrgId = long.Parse(source.OrgId),
                Name = source.Name,
                Selected = source.Selected,
                IsDeviceEvent = source.IsDeviceEvent
            };
        }

        /// <summary>
        /// Maps events in order; a null list gives an empty list.
        /// </summary>
        public static List<EventEntity> Map<T>(this IList<ModelEvent> source) where T : List<EventEntity>
        {
            List<EventEntity> entities = new List<EventEntity>();

            if (source != null)
            {
                foreach (ModelEvent mapFrom in source)
                {
                    entities.Add(mapFrom.Map<EventEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Stores a position as timestamp strings, coordinates and text. A missing LatLng gives 0
        /// for both coordinates, and a timestamp judged invalid below gives null time strings.
        /// </summary>
        public static PositionEntity Map<T>(this ModelPosition source) where T : PositionEntity
        {
            if (source == null)
            {
                return null;
            }

            ModelZonedDateTime dateTime = source.TimeStamp;

            // A timestamp whose local or UTC year is 1900 or earlier counts as missing. For
            // example, 0001-01-01 (the DateTime default) has year 1 and is dropped, while
            // 1901-01-01 is kept; either component failing is enough.
            if (dateTime != null && (dateTime.DateTime.Year <= 1900 || dateTime.DateTimeUtc.Year <= 1900))
            {
                dateTime = null;
            }

            return new PositionEntity
            {
                TimeStampIsoDTStr = dateTime?.IsoDateTimeString,
                TimeStampTZShortCode = dateTime?.TimeZoneShortCode,
                TimeStampUtcIsoDTStr = dateTime?.UtcIsoDateTimeString,
                Latitude = source.LatLng?.Latitude ?? 0,
                Longitude = source.LatLng?.Longitude ?? 0,
                Location = source.Location,
                ReverseGeo = source.ReverseGeo
            };

        }

        /// <summary>
        /// Maps positions in order; a null list gives an empty list.
        /// </summary>
        public static List<PositionEntity> Map<T>(this IList<ModelPosition> source) where T : List<PositionEntity>
        {
            List<PositionEntity> entities = new List<PositionEntity>();

            if (source != null)
            {
                foreach (ModelPosition mapFrom in source)
                {
                    entities.Add(mapFrom.Map<PositionEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// String-id variant of the trip driver resolution, for positions that carry asset, driver,
        /// speed, heading and status data. A null cachedDriverList is replaced below, but
        /// cachedAssetList is read without a check and must be non-null.
        /// </summary>
        public static ExtendedPositionEntity Map<T>(this ModelPositionExtended src, List<DriverEntity> cachedDriverList, List<AssetEntity> cachedAssetList) where T : ExtendedPositionEntity
        {
            if (src == null)
            {
                return null;
            }

            // Reads the timestamp as declared on ModelPosition and applies the same year-1900
            // cutoff as the plain position converter.
            ModelZonedDateTime dateTime = ((ModelPosition)src).TimeStamp;

            if (dateTime != null && (dateTime.DateTime.Year <= 1900 || dateTime.DateTimeUtc.Year <= 1900))
            {
                dateTime = null;
            }

            // A null driver list becomes an empty one, which later just skips driver validation.
            if (cachedDriverList == null) cachedDriverList = new List<DriverEntity>();

            // "0" marks a missing asset or driver id. Ids stay strings here, so the checks below
            // are exact string matches: "00" or " 0" would not count as missing.
            string DEFAULT_NO_VALUE = "0";

            // Speed is filled only when both Value and Unit are non-blank. The value is converted
            // to double, rounded to two places with Math.Round's default to-even midpoint rule,
            // and written with the invariant culture, so a value read as 63.456 becomes "63.46"
            // even on a comma-decimal device. Null, blank and "-1" asset or driver ids become "0".
            // MovementStatus and IgnitionStatus are stored as their ToString text.
            ExtendedPositionEntity entity = new ExtendedPositionEntity
            {
                TimeStampIsoDTStr = dateTime?.IsoDateTimeString,
                TimeStampTZShortCode = dateTime?.TimeZoneShortCode,
                TimeStampUtcIsoDTStr = dateTime?.UtcIsoDateTimeString,
                Latitude = ((ModelPosition)src).LatLng?.Latitude ?? 0,
                Longitude = ((ModelPosition)src).LatLng?.Longitude ?? 0,
                Location = ((ModelPosition)src).Location,
                ReverseGeo = ((ModelPosition)src).ReverseGeo,
                AssetId = string.IsNullOrWhiteSpace(src.AssetId) || src.AssetId.Equals("-1") ? DEFAULT_NO_VALUE : src.AssetId,
                DriverId = string.IsNullOrWhiteSpace(src.DriverId) || src.DriverId.Equals("-1") ? DEFAULT_NO_VALUE : src.DriverId,
                Speed = !string.IsNullOrWhiteSpace(src?.Speed?.Value) && !string.IsNullOrWhiteSpace(src?.Speed?.Unit) ?
                    Math.Round(CoreExtensions.ToDouble(src.Speed.Value),2).ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty,
                SpeedUnit = string.IsNullOrWhiteSpace(src?.Speed?.Unit) ? string.Empty : src.Speed.Unit,
                HeadingDegrees = src.HeadingDegrees,
                HeadingDescription = src.HeadingDescription,
                MovementStatus = src.MovementStatus.ToString(),
                IgnitionStatus = src.IgnitionStatus.ToString(),
                viewMode = src.ViewMode,
            };

            // Keeps Speed and SpeedUnit consistent: whenever the unit is blank, the speed string
            // is blank too.
            if (string.IsNullOrWhiteSpace(entity.SpeedUnit)) entity.Speed = string.Empty;

            // This logic takes the Driver Id from the Asset's default driver when missing a valid one
            if (cachedAssetList.Count > 0 && entity.DriverId.Equals(DEFAULT_NO_VALUE))
            {
                // The AssetId text is turned into a number with ToLong for the comparison, and the
                // first matching asset wins. Example: AssetId "42" with DriverId "-1" gives "0";
                // asset 42 with DefaultDriverId 9 then makes DriverId "9", written with the
                // invariant culture.
                AssetEntity assetEntity = cachedAssetList.FirstOrDefault(c => c.Id == entity.AssetId.ToLong());

                if (assetEntity != null)
                {
                    entity.DriverId = assetEntity.DefaultDriverId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            // This logic checks if the Driver Id is valid
            if (cachedDriverList.Count > 0 && (entity.DriverId != DEFAULT_NO_VALUE))
            {
                // Because this runs after the fallback, a default driver taken from the asset is
                // validated too: if "9" matches no cached driver, the id returns to "0". A default
                // driver of 0 also yields "0" and skips this check.
                DriverEntity driverEntity = cachedDriverList.FirstOrDefault(c => c.Id == entity.DriverId.ToLong());

                if (driverEntity == null)
                {
                    entity.DriverId = DEFAULT_NO_VALUE;
                }
            }

            return entity;
        }

        /// <summary>
        /// Copies the locale's number and date/time pattern strings unchanged; no pattern is
        /// validated or rewritten here.
        /// </summary>
        public static DisplayFormatEntity Map<T>(this ModelLocaleEntry source) where T : DisplayFormatEntity
        {
            if (source == null)
            {
                return null;
            }

            return new DisplayFormatEntity
            {
                Id = source.Id,
                Name = source.Name,
                ShortName = source.ShortName,
                PositiveNumberPattern = source.PositiveNumberPattern,
                NegativeNumberPattern = source.NegativeNumberPattern,
                MonthDayPattern = source.MonthDayPattern,
                YearMonthPattern = source.YearMonthPattern,
                LongDatePattern = source.LongDatePattern,
                LongTimePattern = source.LongTimePattern,
                ShortDatePattern = source.ShortDatePattern,
                ShortTimePattern = source.ShortTimePattern,
                FullDateTimePattern = source.FullDateTimePattern
            };
        }

        /// <summary>
        /// Inverse of the locale copy above, with the same twelve fields and null for null.
        /// </summary>
        public static ModelLocaleEntry Map<T>(this DisplayFormatEntity source) where T : ModelLocaleEntry
        {
            if (source == null)
            {
                return null;
            }

            return new ModelLocaleEntry
            {
                Id = source.Id,
                Name = source.Name,
                ShortName = source.ShortName,
                PositiveNumberPattern = source.PositiveNumberPattern,
                NegativeNumberPattern = source.NegativeNumberPattern,
                MonthDayPattern = source.MonthDayPattern,
                YearMonthPattern = source.YearMonthPattern,
                LongDatePattern = source.LongDatePattern,
                LongTimePattern = source.LongTimePattern,
                ShortDatePattern = source.ShortDatePattern,
                ShortTimePattern = source.ShortTimePattern,
                FullDateTimePattern = source.FullDateTimePattern
            };
        }

        /// <summary>
        /// Maps locale entries in order; a null list gives an empty list.
        /// </summary>
        public static List<DisplayFormatEntity> Map<T>(this IList<ModelLocaleEntry> source) where T : List<DisplayFormatEntity>
        {
            List<DisplayFormatEntity> entities = new List<DisplayFormatEntity>();

            if (source != null)
            {
                foreach (ModelLocaleEntry mapFrom in source)
                {
                    entities.Add(mapFrom.Map<DisplayFormatEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Copies the language's id, code and name.
        /// </summary>
        public static LanguageEntity Map<T>(this ModelCountryLanguage source) where T : LanguageEntity
        {
            if (source == null)
            {
                return null;
            }

            return new LanguageEntity
            {
                Id = source.Id,
                Code = source.Code,
                Name = source.Name
            };
        }

        /// <summary>
        /// Reverse of the language copy, built with new.
        /// </summary>
        public static ModelCountryLanguage Map<T>(this LanguageEntity source) where T : ModelCountryLanguage
        {
            if (source == null)
            {
                return null;
            }

            return new ModelCountryLanguage
            {
                Id = source.Id,
                Code = source.Code,
                Name = source.Name
            };
        }

        /// <summary>
        /// Maps languages in order; a null list gives an empty list.
        /// </summary>
        public static List<LanguageEntity> Map<T>(this IList<ModelCountryLanguage> source) where T : List<LanguageEntity>
        {
            List<LanguageEntity> entities = new List<LanguageEntity>();

            if (source != null)
            {
                foreach (ModelCountryLanguage mapFrom in source)
                {
                    entities.Add(mapFrom.Map<LanguageEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Copies the consumption unit type's id and name.
        /// </summary>
        public static ConsumptionUnitTypeEntity Map<T>(this ModelConsumptionUnitType source) where T : ConsumptionUnitTypeEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ConsumptionUnitTypeEntity
            {
                Id = source.Id,
                Name = source.Name
            };
        }

        /// <summary>
        /// Like the trip classification converter, the model is created through Mvx.IoCConstruct so
        /// that container-registered dependencies are supplied, and Id and Name are assigned
        /// afterwards.
        /// </summary>
        public static ModelConsumptionUnitType Map<T>(this ConsumptionUnitTypeEntity source) where T : ModelConsumptionUnitType
        {
            if (source == null)
            {
                return null;
            }

            ModelConsumptionUnitType model = Mvx.IoCConstruct<ModelConsumptionUnitType>();
            model.Id = source.Id;
            model.Name = source.Name;

            return model;
        }

        /// <summary>
        /// Maps consumption unit types in order; a null list gives an empty list.
        /// </summary>
        public static List<ConsumptionUnitTypeEntity> Map<T>(this IList<ModelConsumptionUnitType> source) where T : List<ConsumptionUnitTypeEntity>
        {
            List<ConsumptionUnitTypeEntity> entities = new List<ConsumptionUnitTypeEntity>();

            if (source != null)
            {
                foreach (ModelConsumptionUnitType mapFrom in source)
                {
                    entities.Add(mapFrom.Map<ConsumptionUnitTypeEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Copies the measurement unit type's id and name.
        /// </summary>
        public static MeasurementUnitTypeEntity Map<T>(this ModelMeasurementUnitType source) where T : MeasurementUnitTypeEntity
        {
            if (source == null)
            {
                return null;
            }

            return new MeasurementUnitTypeEntity
            {
                Id = source.Id,
                Name = source.Name
            };
        }

        /// <summary>
        /// Unlike the consumption unit type, this model is built with new rather than through the
        /// IoC container.
        /// </summary>
        public static ModelMeasurementUnitType Map<T>(this MeasurementUnitTypeEntity source) where T : ModelMeasurementUnitType
        {
            if (source == null)
            {
                return null;
            }

            return new ModelMeasurementUnitType
            {
                Id = source.Id,
                Name = source.Name
            };
        }

        /// <summary>
        /// Maps measurement unit types in order; a null list gives an empty list.
        /// </summary>
        public static List<MeasurementUnitTypeEntity> Map<T>(this IList<ModelMeasurementUnitType> source) where T : List<MeasurementUnitTypeEntity>
        {
            List<MeasurementUnitTypeEntity> entities = new List<MeasurementUnitTypeEntity>();

            if (source != null)
            {
                foreach (ModelMeasurementUnitType mapFrom in source)
                {
                    entities.Add(mapFrom.Map<MeasurementUnitTypeEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Moves the picture payload together with its ContentType and owning UserId. Both
        /// directions copy the same three fields.
        /// </summary>
        public static ModelSystemUserPicture Map<T>(this UserPictureEntity source) where T : ModelSystemUserPicture
        {
            if (source == null)
            {
                return null;
            }

            return new ModelSystemUserPicture
            {
                UserId = source.UserId,
                Picture = source.Picture,
                ContentType = source.ContentType
            };
        }

        /// <summary>
        /// Model-to-entity half of the user picture pair; null gives null.
        /// </summary>
        public static UserPictureEntity Map<T>(this ModelSystemUserPicture source) where T : UserPictureEntity
        {
            if (source == null)
            {
                return null;
            }

            return new UserPictureEntity
            {
                UserId = source.UserId,
                Picture = source.Picture,
                ContentType = source.ContentType
            };
        }

        /// <summary>
        /// One-way copy of the mobile device type, including its config group and device ids and
        /// its description.
        /// </summary>
        public static ModelAssetMobileDeviceTypeEntity Map<T>(this ModelAssetMobileDeviceType source) where T : ModelAssetMobileDeviceTypeEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelAssetMobileDeviceTypeEntity
            {
                Id = source.Id,
                ConfigGroupId = source.ConfigGroupId,
                MobileDeviceId = source.MobileDeviceId,
                Description = source.Description
            };
        }

        /// <summary>
        /// Maps device types in order; a null list gives an empty list.
        /// </summary>
        public static List<ModelAssetMobileDeviceTypeEntity> Map<T>(this IList<ModelAssetMobileDeviceType> source) where T : List<ModelAssetMobileDeviceTypeEntity>
        {
            List<ModelAssetMobileDeviceTypeEntity> entities = new List<ModelAssetMobileDeviceTypeEntity>();

            if (source != null)
            {
                foreach (ModelAssetMobileDeviceType mapFrom in source)
                {
                    entities.Add(mapFrom.Map<ModelAssetMobileDeviceTypeEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// The odometer and the single event-threshold object map through their own converters, so
        /// either may be null. HasEventThresholds and UsingDefaultEventThresholds are copied as
        /// given, not derived from whether EventThresholds is null.
        /// </summary>
        public static ModelAssetDeviceDetail Map<T>(this AssetDeviceDetailEntity source) where T : ModelAssetDeviceDetail
        {
            if (source == null)
            {
                return null;
            }

            return new ModelAssetDeviceDetail
            {
                Id = source.Id,
                ConfigGroupId = source.ConfigGroupId,
                MobileDeviceId = source.MobileDeviceId,
                ImeiNumber = source.ImeiNumber,
                Odometer = source.Odometer.Map<ModelOdometer>(),
                HasEventThresholds = source.HasEventThresholds,
                UsingDefaultEventThresholds = source.UsingDefaultEventThresholds,
                EventThresholds = source.EventThresholds.Map<ModelAssetDeviceEventThreshold>()
            };
        }

        /// <summary>
        /// Mirror of the device detail converter above: the nested odometer and thresholds go
        /// through the entity-side converters.
        /// </summary>
        public static AssetDeviceDetailEntity Map<T>(this ModelAssetDeviceDetail source) where T : AssetDeviceDetailEntity
        {
            if (source == null)
            {
                return null;
            }

            return new AssetDeviceDetailEntity
            {
                Id = source.Id,
                ConfigGroupId = source.ConfigGroupId,
                MobileDeviceId = source.MobileDeviceId,
                ImeiNumber = source.ImeiNumber,
                Odometer = source.Odometer.Map<ModelOdometerEntity>(),
                HasEventThresholds = source.HasEventThresholds,
                UsingDefaultEventThresholds = source.UsingDefaultEventThresholds,
                EventThresholds = source.EventThresholds.Map<ModelAssetDeviceEventThresholdEntity>()
            };
        }

        /// <summary>
        /// HarshBraking shares the acceleration type with HarshAcceleration, so both go through the
        /// acceleration converter. Each of the four thresholds stays null when missing.
        /// </summary>
        public static ModelAssetDeviceEventThreshold Map<T>(this ModelAssetDeviceEventThresholdEntity source) where T : ModelAssetDeviceEventThreshold
        {
            if (source == null)
            {
                return null;
            }

            return new ModelAssetDeviceEventThreshold
            {
                Id = source.Id,
                Speeding = source.Speeding.Map<ModelSpeed>(),
                HarshAcceleration = source.HarshAcceleration.Map<ModelAcceleration>(),
                OverRevving = source.OverRevving.Map<ModelRevving>(),
                HarshBraking = source.HarshBraking.Map<ModelAcceleration>()
            };
        }

        /// <summary>
        /// Entity-side mirror of the threshold converter; Speeding, HarshAcceleration, OverRevving
        /// and HarshBraking are each converted independently.
        /// </summary>
        public static ModelAssetDeviceEventThresholdEntity Map<T>(this ModelAssetDeviceEventThreshold source) where T : ModelAssetDeviceEventThresholdEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelAssetDeviceEventThresholdEntity
            {
                Id = source.Id,
                Speeding = source.Speeding.Map<ModelSpeedEntity>(),
                HarshAcceleration = source.HarshAcceleration.Map<ModelAccelerationEntity>(),
                OverRevving = source.OverRevving.Map<ModelRevvingEntity>(),
                HarshBraking = source.HarshBraking.Map<ModelAccelerationEntity>()
            };
        }

        /// <summary>
        /// The entity's StartDate supplies the model's Date, while the reverse converter writes the
        /// model's Date into the entity's Date. Both currencies and the odometer map through their
        /// converters and stay null when absent.
        /// </summary>
        public static ModelFuelPurchaseEntry Map<T>(this FuelPurchaseEntity source) where T : ModelFuelPurchaseEntry
        {
            if (source == null)
            {
                return null;
            }

            return new ModelFuelPurchaseEntry
            {
                Id = source.Id,
                Amount = source.Amount,
                AssetId = source.AssetId,
                Date = source.StartDate,
                Type = source.Type,
                BaseCurrency = source.BaseCurrency.Map<ModelCurrencyTypeItem>(),
                Odometer = source.Odometer.Map<ModelOdometer>(),
                TransactionCurrency = source.TransactionCurrency.Map<ModelCurrencyTypeItem>(),
                ExchangeRate = source.ExchangeRate,
                Location = source.Location
            };
        }

        /// <summary>
        /// Volume is cast to ModelUnitOfMeasure so that the compiler binds the ModelUnitOfMeasure
        /// overload; a null Volume stays null. Currencies become entities whose ids are stored as
        /// strings.
        /// </summary>
        public static FuelPurchaseEntity Map<T>(this ModelFuelPurchaseEntry source) where T : FuelPurchaseEntity
        {
            if (source == null)
            {
                return null;
            }

            return new FuelPurchaseEntity
            {
                Id = source.Id,
                Amount = source.Amount,
                AssetId = source.AssetId,
                Date = source.Date,
                Type = source.Type,
                BaseCurrency = source.BaseCurrency.Map<ModelCurrencyTypeItemEntity>(),
                Odometer = source.Odometer.Map<ModelOdometerEntity>(),
                TransactionCurrency = source.TransactionCurrency.Map<ModelCurrencyTypeItemEntity>(),
                ExchangeRate = source.ExchangeRate,
                Location = source.Location,
                Volume = ((ModelUnitOfMeasure)source.Volume).Map<ModelUnitOfMeasureEntity>()
            };
        }

        /// <summary>
        /// Maps fuel purchases in order; a null list gives an empty list.
        /// </summary>
        public static List<FuelPurchaseEntity> Map<T>(this IList<ModelFuelPurchaseEntry> source) where T : List<FuelPurchaseEntity>
        {
            List<FuelPurchaseEntity> entities = new List<FuelPurchaseEntity>();

            if (source != null)
            {
                foreach (ModelFuelPurchaseEntry mapFrom in source)
                {
                    entities.Add(mapFrom.Map<FuelPurchaseEntity>());
                }
            }
            return entities;
        }

        /// <summary>
        /// The model's Id is cast to int for storage; the reverse converter assigns the int back
        /// directly.
        /// </summary>
        public static FuelTypeEntity Map<T>(this ModelFuelType source) where T : FuelTypeEntity
        {
            if (source == null)
            {
                return null;
            }

            return new FuelTypeEntity
            {
                Id = (int)source.Id,
                Name = source.Name
            };
        }

        /// <summary>
        /// Fuel type back to a model, used by the asset detail converter for its nested FuelType.
        /// </summary>
        public static ModelFuelType Map<T>(this FuelTypeEntity source) where T : ModelFuelType
        {
            if (source == null)
            {
                return null;
            }

            return new ModelFuelType
            {
                Id = source.Id,
                Name = source.Name
            };
        }

        /// <summary>
        /// Maps fuel types in order; a null list gives an empty list.
        /// </summary>
        public static List<FuelTypeEntity> Map<T>(this IList<ModelFuelType> source) where T : List<FuelTypeEntity>
        {
            List<FuelTypeEntity> entities = new List<FuelTypeEntity>();

            if (source != null)
            {
                foreach (ModelFuelType mapFrom in source)
                {
                    entities.Add(mapFrom.Map<FuelTypeEntity>());
                }
            }
            return entities;
        }

        /// <summary>
        /// Entity ids are strings and model ids are longs. Convert.ToInt64 turns "978" into 978 and
        /// a null Id into 0, but throws FormatException on text such as "EUR" and OverflowException
        /// beyond the long range.
        /// </summary>
        public static ModelCurrencyTypeItem Map<T>(this ModelCurrencyTypeItemEntity source) where T : ModelCurrencyTypeItem
        {
            if (source == null)
            {
                return null;
            }

            return new ModelCurrencyTypeItem
            {
                CurrencyCode = source.CurrencyCode,
                CurrencySymbol = source.CurrencySymbol,
                Id = Convert.ToInt64(source.Id),
                Name = source.Name
            };
        }

        /// <summary>
        /// The long id is written with ToString (978 becomes "978"), the form that the reverse
        /// converter parses back.
        /// </summary>
        public static ModelCurrencyTypeItemEntity Map<T>(this ModelCurrencyTypeItem source) where T : ModelCurrencyTypeItemEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ModelCurrencyTypeItemEntity
            {
                CurrencyCode = source.CurrencyCode,
                CurrencySymbol = source.CurrencySymbol,
                Id = source.Id.ToString(),
                Name = source.Name
            };
        }

        /// <summary>
        /// Maps currencies in order; a null list gives an empty list.
        /// </summary>
        public static List<ModelCurrencyTypeItemEntity> Map<T>(this IList<ModelCurrencyTypeItem> source) where T : List<ModelCurrencyTypeItemEntity>
        {
            List<ModelCurrencyTypeItemEntity> entities = new List<ModelCurrencyTypeItemEntity>();

            if (source != null)
            {
                foreach (ModelCurrencyTypeItem mapFrom in source)
                {
                    entities.Add(mapFrom.Map<ModelCurrencyTypeItemEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Same split as the currency pair: the numeric Id is stored as its string form.
        /// </summary>
        public static BasicEntity Map<T>(this ModelBasicSelectionItem source) where T : BasicEntity
        {
            if (source == null)
            {
                return null;
            }

            return new BasicEntity
            {
                Id = source.Id.ToString(),
                Name = source.Name
            };
        }

        /// <summary>
        /// Convert.ToInt64 maps a null Id to 0 and throws on non-numeric text.
        /// </summary>
        public static ModelBasicSelectionItem Map<T>(this BasicEntity source) where T : ModelBasicSelectionItem
        {
            if (source == null)
            {
                return null;
            }

            return new ModelBasicSelectionItem
            {
                Id = Convert.ToInt64(source.Id),
                Name = source.Name
            };
        }

        /// <summary>
        /// Maps selection items in order; a null list gives an empty list.
        /// </summary>
        public static List<BasicEntity> Map<T>(this IList<ModelBasicSelectionItem> source) where T : List<BasicEntity>
        {
            List<BasicEntity> entities = new List<BasicEntity>();

            if (source != null)
            {
                foreach (ModelBasicSelectionItem mapFrom in source)
                {
                    entities.Add(mapFrom.Map<BasicEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Copies the recurrence end, last-populated marker and end-of-month flag; the cost
        /// converters use this for their nested RecurringCostEntry.
        /// </summary>
        public static RecurringCostEntity Map<T>(this ModelRecurringCostEntry source) where T : RecurringCostEntity
        {
            if (source == null)
            {
                return null;
            }

            return new RecurringCostEntity()
            {
                Id = source.Id,
                RecurringUntil = source.RecurringUntil,
                LastPopulated = source.LastPopulated,
                EndOfTheMonth = source.EndOfTheMonth
            };
        }

        /// <summary>
        /// Reverse of the recurrence copy, with null for null.
        /// </summary>
        public static ModelRecurringCostEntry Map<T>(this RecurringCostEntity source) where T : ModelRecurringCostEntry
        {
            if (source == null)
            {
                return null;
            }

            return new ModelRecurringCostEntry()
            {
                Id = source.Id,
                RecurringUntil = source.RecurringUntil,
                LastPopulated = source.LastPopulated,
                EndOfTheMonth = source.EndOfTheMonth
            };
        }

        /// <summary>
        /// CostTypeId is stored as a string. Both currencies and the recurring-cost entry map
        /// through their converters and stay null when absent.
        /// </summary>
        public static CostEntity Map<T>(this ModelCostEntry source) where T : CostEntity
        {
            if (source == null)
            {
                return null;
            }

            return new CostEntity
            {
                Id = source.Id,
                AssetId = source.AssetId,
                Date = source.Date,
                CostTypeDescription = source.CostTypeDescription,
                CostTypeId = source.CostTypeId.ToString(),
                BaseCurrency = source.BaseCurrency.Map<ModelCurrencyTypeItemEntity>(),
                TransactionCurrency = source.TransactionCurrency.Map<ModelCurrencyTypeItemEntity>(),
                ExchangeRate = source.ExchangeRate,
                Amount = source.Amount,
                Comments = source.Comments,
                RecurringCostId = source.RecurringCostId,
                Frequency = source.Frequency,
                RecurringCostEntry = source.RecurringCostEntry.Map<RecurringCostEntity>()
            };
        }

        /// <summary>
        /// Convert.ToInt64 turns a null CostTypeId into 0 and throws on non-numeric text; the other
        /// fields mirror the model-to-entity converter.
        /// </summary>
        public static ModelCostEntry Map<T>(this CostEntity source) where T : ModelCostEntry
        {
            if (source == null)
            {
                return null;
            }
            return new ModelCostEntry
            {
                Id = source.Id,
                AssetId = source.AssetId,
                Date = source.Date,
                CostTypeDescription = source.CostTypeDescription,
                CostTypeId = Convert.ToInt64(source.CostTypeId),
                BaseCurrency = source.BaseCurrency.Map<ModelCurrencyTypeItem>(),
                TransactionCurrency = source.TransactionCurrency.Map<ModelCurrencyTypeItem>(),
                ExchangeRate = source.ExchangeRate,
                Amount = source.Amount,
                Comments = source.Comments,
                RecurringCostId = source.RecurringCostId,
                Frequency = source.Frequency,
                RecurringCostEntry = source.RecurringCostEntry.Map<ModelRecurringCostEntry>()
            };
        }

        /// <summary>
        /// Maps cost entries in order; a null list gives an empty list.
        /// </summary>
        public static List<CostEntity> Map<T>(this IList<ModelCostEntry> source) where T : List<CostEntity>
        {
            List<CostEntity> entities = new List<CostEntity>();

            if (source != null)
            {
                foreach (ModelCostEntry mapFrom in source)
                {
                    entities.Add(mapFrom.Map<CostEntity>());
                }
            }
            return entities;
        }

        /// <summary>
        /// Copies the country's id, name, code and dialing code.
        /// </summary>
        public static CountryEntity Map<T>(this ModelCountry source) where T : CountryEntity
        {
            if (source == null)
            {
                return null;
            }

            return new CountryEntity
            {
                Id = source.Id,
                Name = source.Name,
                Code = source.Code,
                DialingCode = source.DialingCode
            };
        }

        public static ModelCountry Map<T>(this CountryEntity source) where T : ModelCountry
        {
            if (source == null)
            {
                return null;
            }

            return new ModelCountry
            {
                Id = source.Id,
                Name = source.Name,
                DialingCode = source.DialingCode
            };
        }

        /// <summary>
        /// Maps countries in order; a null list gives an empty list.
        /// </summary>
        public static List<CountryEntity> Map<T>(this IList<ModelCountry> source) where T : List<CountryEntity>
        {
            List<CountryEntity> entities = new List<CountryEntity>();

            if (source != null)
            {
                foreach (ModelCountry mapFrom in source)
                {
                    entities.Add(mapFrom.Map<CountryEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Copies the config group's id, name and display name.
        /// </summary>
        public static ConfigGroupEntity Map<T>(this ModelConfigGroup source) where T : ConfigGroupEntity
        {
            if (source == null)
            {
                return null;
            }

            return new ConfigGroupEntity
            {
                Id = source.Id,
                Name = source.Name,
                DisplayName = source.DisplayName
            };
        }

        /// <summary>
        /// Reverse copy of the same three config group fields.
        /// </summary>
        public static ModelConfigGroup Map<T>(this ConfigGroupEntity source) where T : ModelConfigGroup
        {
            if (source == null)
            {
                return null;
            }

            return new ModelConfigGroup
            {
                Id = source.Id,
                Name = source.Name,
                DisplayName = source.DisplayName
            };
        }

        /// <summary>
        /// Maps config groups in order; a null list gives an empty list.
        /// </summary>
        public static List<ConfigGroupEntity> Map<T>(this IList<ModelConfigGroup> source) where T : List<ConfigGroupEntity>
        {
            List<ConfigGroupEntity> entities = new List<ConfigGroupEntity>();

            if (source != null)
            {
                foreach (ModelConfigGroup mapFrom in source)
                {
                    entities.Add(mapFrom.Map<ConfigGroupEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// The only converter that creates its target from T, through the new() constraint, so a
        /// caller asking for TripEventEntity or a subclass gets an instance of that exact type. The
        /// notification-event converter relies on this to reuse all of the field mapping. A null
        /// item returns default(T), which is null here.
        /// </summary>
        public static T Map<T>(this ModelEventItem source) where T : TripEventEntity, new()
        {
            if (source == null)
            {
                return default(T);
            }

            T entity = new T();
            // A null or empty EventId becomes 0; other text is parsed with long.Parse and throws
            // if it is not numeric. "-1" is not special here, unlike in the trip converter.
            entity.EventId = string.IsNullOrEmpty(source.EventId) ? 0 : long.Parse(source.EventId);
            entity.Description = source.Description;
            entity.Duration = source.Duration;
            entity.ReturnedValue = source.ReturnedValue;
            // Missing start or end times become empty strings, whereas the trip converter leaves
            // null in the same case.
            entity.StartTimeIsoDTStr = source.StartTime == null ? string.Empty : source.StartTime.IsoDateTimeString;
            entity.StartTimeTZShortCode = source.StartTime == null ? string.Empty : source.StartTime.TimeZoneShortCode;
            entity.StartTimeUtcIsoDTStr = source.StartTime == null ? string.Empty : source.StartTime.UtcIsoDateTimeString;
            entity.EndTimeIsoDTStr = source.EndTime == null ? string.Empty : source.EndTime.IsoDateTimeString;
            entity.EndTimeTZShortCode = source.EndTime == null ? string.Empty : source.EndTime.TimeZoneShortCode;
            entity.EndTimeUtcIsoDTStr = source.EndTime == null ? string.Empty : source.EndTime.UtcIsoDateTimeString;
            // HasPosition needs both Position and its LatLng, whereas the timestamp and text
            // fields below need only Position. A Position without a LatLng therefore has
            // HasPosition false and coordinates of 0, but still gets its timestamp strings. A
            // non-null Position must carry a non-null TimeStamp.
            entity.HasPosition = source.Position != null && source.Position.LatLng != null;
            entity.TimeStampIsoDTStr = source.Position == null ? string.Empty : source.Position.TimeStamp.IsoDateTimeString;
            entity.TimeStampTZShortCode = source.Position == null ? string.Empty : source.Position.TimeStamp.TimeZoneShortCode;
            entity.TimeStampUtcIsoDTStr = source.Position == null ? string.Empty : source.Position.TimeStamp.UtcIsoDateTimeString;
            entity.Latitude = source.Position == null || source.Position.LatLng == null ? 0 : source.Position.LatLng.Latitude;
            entity.Longitude = source.Position == null || source.Position.LatLng == null ? 0 : source.Position.LatLng.Longitude;
            entity.Location = source.Position == null ? string.Empty : source.Position.Location;
            entity.ReverseGeo = source.Position == null ? string.Empty : source.Position.ReverseGeo;
            // The driver image is only looked up when a PhotoId is present. In that case
            // TalsatixVisionLinks must be non-null and contain at least one link, because the
            // first link's Url is read directly.
            entity.DriverImageUrl = source.PhotoId == null ? null : source.TalsatixVisionLinks.FirstOrDefault().Url;
            entity.VideoId = source.VideoId;
            entity.PhotoId = source.PhotoId;
            // StartDate receives the zoned StartTime object itself, alongside the flattened
            // strings set above.
            entity.StartDate = source.StartTime;
            entity.CurrentPositionId = source.CurrentPositionId;
            entity.MovementPeriodStart = source.MovementPeriodStart;
            entity.MovementPeriodEnd = source.MovementPeriodEnd;
            entity.MovementDays = source.MovementDays;
            entity.ServerSideEventType = source.ServerSideEventType;
            entity.LibraryEventType = source.LibraryEventType;
            entity.IsServerSideEvent = source.IsServerSideEvent;
            entity.HideEventValues = source.HideEventValues;
            entity.VideoProviderType = source.ProviderType;
            // VideoUrls is null when VideoId is null. Otherwise TalsatixVisionLinks must be
            // non-null, and only links whose Format equals CathexisVideoFormat.Audio are kept,
            // each reduced to Url and VideoIndex in their original order. No matching link gives
            // an empty list, not null.
            entity.VideoUrls = source.VideoId == null ? null :
                source.TalsatixVisionLinks.Where(link => link.Format == CoreEnums.CathexisVideoFormat.Audio).Select(
                    link => new EventVideoLink()
                    {
                        Url = link.Url,
                        VideoIndex = link.VideoIndex
                    }).ToList();
            return entity;

        }

        /// <summary>
        /// T is TripEventEntity here, so each element is built as a plain TripEventEntity; a null
        /// item becomes a null entry.
        /// </summary>
        public static List<TripEventEntity> Map<T>(this IList<ModelEventItem> source) where T : List<TripEventEntity>
        {
            List<TripEventEntity> result = new List<TripEventEntity>();
            if (source != null)
            {
                foreach (ModelEventItem item in source)
                {
                    result.Add(item.Map<TripEventEntity>());
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a notification event from the shared event-item fields and adds the
        /// NotificationId.
        /// </summary>
        public static NotificationEventEntity Map<T>(this ModelNotificationEventItem source) where T : NotificationEventEntity
        {
            if (source == null)
            {
                return null;
            }

            // The cast to ModelEventItem makes the generic event-item converter the one bound.
            // Without it, the call would bind to this more specific overload again and recurse
            // until the stack overflows.
            NotificationEventEntity entity = ((ModelEventItem)source).Map<NotificationEventEntity>();
            entity.NotificationId = source.NotificationId;
            return entity;
        }

        /// <summary>
        /// Maps notification events in order; a null list gives an empty list.
        /// </summary>
        public static List<NotificationEventEntity> Map<T>(this IList<ModelNotificationEventItem> source) where T : List<NotificationEventEntity>
        {
            List<NotificationEventEntity> result = new List<NotificationEventEntity>();
            if (source != null)
            {
                foreach (ModelNotificationEventItem item in source)
                {
                    result.Add(item.Map<NotificationEventEntity>());
                }
            }
            return result;
        }

        /// <summary>
        /// EventTime is read without a null check, so every notification must carry one. Its three
        /// strings follow the same local, zone and UTC split used for trips.
        /// </summary>
        public static NotificationEntity MapNotificationEntity<T>(this ModelNotification source) where T : NotificationEntity
        {
            if (source == null)
            {
                return null;
            }

            return new NotificationEntity()
            {
                AssetDescription = source.AssetDescription,
                AssetId = source.AssetId,
                DriverId = source.DriverId,
                DriverName = source.DriverName,
                EmployeeNumber = source.EmployeeNumber,
                EventName = source.EventName,
                NotificationId = source.NotificationId,
                OrgName = source.OrgName,
                RegistrationNumber = source.RegistrationNumber,
                ImageUrl = source.ImageUrl,
                EventTimeIsoDTStr = source.EventTime.IsoDateTimeString,
                EventTimeTZShortCode = source.EventTime.TimeZoneShortCode,
                EventTimeUtcIsoDTStr = source.EventTime.UtcIsoDateTimeString,
                IsRead = source.IsRead
            };
        }

        /// <summary>
        /// Calls the single-notification converter for each item; a null list gives an empty list.
        /// </summary>
        public static List<NotificationEntity> MapNotificationEntity<T>(this IList<ModelNotification> source) where T : List<NotificationEntity>
        {
            List<NotificationEntity> result = new List<NotificationEntity>();
            if (source != null)
            {
                foreach (ModelNotification item in source)
                {
                    result.Add(item.MapNotificationEntity<NotificationEntity>());
                }
            }
            return result;
        }

        /// <summary>
        /// Entity id lists of numbers become strings through ConvertAll, so [12, 7] becomes ["12",
        /// "7"]. AssetIds, DriverIds and EventIds must all be non-null.
        /// </summary>
        public static ModelNotificationRule Map<T>(this NotificationRuleEntity source) where T : ModelNotificationRule
        {
            if (source == null)
            {
                return null;
            }

            return new ModelNotificationRule
            {
                AssetIds = source.AssetIds.ConvertAll((value) => value.ToString()),
                DriverIds = source.DriverIds.ConvertAll((value) => value.ToString()),
                EventIds = source.EventIds.ConvertAll((value) => value.ToString()),
                NotificationId = source.NotificationId,
                NotificationName = source.NotificationName
            };
        }

        public static NotificationRuleEntity Map<T>(this ModelNotificationRule source) where T : NotificationRuleEntity
        {
            if (source == null)
            {
                return null;
            }

            NotificationRuleEntity entity = new NotificationRuleEntity();
            // Each id is parsed back with long.Parse, so a single non-numeric or empty id throws
            // and no entity is returned.
            entity.AssetIds = source.AssetIds.Select(long.Parse).ToList();
            entity.DriverIds = source.DriverIds.Select(long.Parse).ToList();
            entity.EventIds = source.EventIds.Select(long.Parse).ToList();
            entity.NotificationId = source.NotificationId;
            entity.NotificationName = source.NotificationName;
            return entity;
        }

        /// <summary>
        /// Maps notification rules in order; a null list gives an empty list, and a parse failure
        /// in any rule stops the whole list.
        /// </summary>
        public static List<NotificationRuleEntity> Map<T>(this IList<ModelNotificationRule> source) where T : List<NotificationRuleEntity>
        {
            List<NotificationRuleEntity> entities = new List<NotificationRuleEntity>();

            if (source != null)
            {
                foreach (ModelNotificationRule mapFrom in source)
                {
                    entities.Add(mapFrom.Map<NotificationRuleEntity>());
                }
            }

            return entities;
        }

        /// <summary>
        /// Copies the location's id, organisation, name, address, notification flag, radius,
        /// opacity and shape id unchanged.
        /// </summary>
        public static LocationDetailEntity Map<T>(this ModelLocationDetail source) where T : LocationDetailEntity
        {
            if (source == null)
            {
                return null;
            }

            return new LocationDetailEntity
            {
                Id = source.Id,
                OrgId = source.OrgId,
                Name = source.Name,
                Address = source.Address,
                IncludeInEventNotifications = source.IncludeInEventNotifications,
                Radius = source.Radius,
                Opacity = source.Opacity,
                ShapeId = source.ShapeId
            };
        }

        /// <summary>
        /// Exact inverse of the location copy above, with the same eight fields.
        /// </summary>
        public static ModelLocationDetail Map<T>(this LocationDetailEntity source) where T : ModelLocationDetail
        {
            if (source == null)
            {
                return null;
            }

            return new ModelLocationDetail
            {
                Id = source.Id,
                OrgId = source.OrgId,
                Name = source.Name,
                Address = source.Address,
                IncludeInEventNotifications = source.IncludeInEventNotifications,
                Radius = source.Radius,
                Opacity = source.Opacity,
                ShapeId = source.ShapeId
            };
        }

        /// <summary>
        /// Maps locations in order; a null list gives an empty list.
        /// </summary>
        public static List<LocationDetailEntity> Map<T>(this IList<ModelLocationDetail> source) where T : List<LocationDetailEntity>
        {
            List<LocationDetailEntity> entities = new List<LocationDetailEntity>();

            if (source != null)
            {
                foreach (ModelLocationDetail mapFrom in source)
                {
                    entities.Add(mapFrom.Map<LocationDetailEntity>());
                }
            }

            return entities;
        }
    }
}
