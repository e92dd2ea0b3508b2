using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TMapViews.Models;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions;
using TalsaTix.Fleet.Core.ViewModels.Notifications;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using MvvmCross;

namespace TalsaTix.Fleet.Core.Mapping
{
    /// <summary>
    /// Converts records between local storage entities, web service models and screen view models.
    /// Every Map&lt;T&gt; overload chooses its target through the constraint on T alone, and T is
    /// never used inside a body. View models are built through Mvx.IoCConstruct so their
    /// constructor dependencies come from the MvvmCross container. Entities and web models are
    /// built with new. Each single-item mapper returns null for a null source, and each list mapper
    /// returns an empty list for a null source.
    /// </summary>
    public static class MappingExtensions
    {
        /// <summary>
        /// Maps the <see cref="OrganisationViewModel"/> to an <see cref="OrganisationEntity"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static OrganisationEntity Map<T>(this OrganisationViewModel source) where T : OrganisationEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new OrganisationEntity();

                dest.Id = source.OrgId;
                dest.ParentId = source.ParentId;
                dest.Name = source.Name;
                dest.Selected = source.Selected;
                dest.EnvironmentName = source.EnvironmentName;
                dest.PlatformType = source.PlatformType;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="OrganisationEntity"/> to a <see cref="OrganisationViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static OrganisationViewModel Map<T>(this OrganisationEntity source) where T : OrganisationViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<OrganisationViewModel>();
                
                dest.OrgId = source.Id;
                dest.ParentId = source.ParentId;
                dest.Name = source.Name;
                dest.Selected = source.Selected;
                dest.EnvironmentName = source.EnvironmentName;
                dest.PlatformType = source.PlatformType;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IEnumerable of <see cref="OrganisationEntity"/> to a list of type <see cref="OrganisationViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<OrganisationViewModel> Map<T>(this IEnumerable<OrganisationEntity> source) where T : List<OrganisationViewModel>
        {
            // Null entries in the source are added as null, because the item mapper returns null
            // for them.
            var dest = new List<OrganisationViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<OrganisationViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="SiteViewModel"/> to an <see cref="SiteEntity"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static SiteEntity Map<T>(this SiteViewModel source) where T : SiteEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new SiteEntity();

                dest.Id = source.SiteId;
                dest.OrgId = source.OrgId;
                dest.Name = source.Name;
                dest.Selected = source.Selected;
                dest.BreadCrumb = source.BreadCrumb;
                dest.IsDefaultSite = source.IsDefaultSite;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="SiteEntity"/> to a <see cref="SiteViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static SiteViewModel Map<T>(this SiteEntity source) where T : SiteViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<SiteViewModel>();

                dest.SiteId = source.Id;
                dest.OrgId = source.OrgId;
                dest.Name = source.Name;
                dest.Selected = source.Selected;
                dest.BreadCrumb = source.BreadCrumb;
                dest.IsDefaultSite = source.IsDefaultSite;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="SiteViewModel"/> to a list of type <see cref="SiteEntity"/> data type <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<SiteEntity> Map<T>(this IList<SiteViewModel> source) where T : List<SiteEntity>
        {
            // A null source list gives an empty list, not null.
            var dest = new List<SiteEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<SiteEntity>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps an IEnumerable of <see cref="SiteEntity"/> to a list of type <see cref="SiteViewModel"/> data type <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<SiteViewModel> Map<T>(this IEnumerable<SiteEntity> source) where T : List<SiteViewModel>
        {
            var dest = new List<SiteViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<SiteViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="AssetEntity"/> to a <see cref="AssetViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static AssetViewModel Map<T>(this AssetEntity source) where T : AssetViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<AssetViewModel>();

                dest.AssetId = source.Id;
                dest.OrgId = source.OrgId;
                dest.SiteId = source.SiteId;
                dest.Name = source.Name;
                dest.ImageUrl = source.ImageUrl;
                dest.AssetImage = source.AssetImage;
                dest.Icon = source.Icon;
                dest.IconColour = source.IconColour;
                // The null check keeps a missing vehicle id as null on the nullable target.
                dest.FmVehicleId = source.FmVehicleId == null ? (int?)null : source.FmVehicleId;
                dest.FleetNumber = source.FleetNumber;
                dest.Selected = source.Selected;
                dest.IsTabsBeacon = source.IsTabsBeacon;
                dest.Description = source.Description;
                dest.SiteName = source.SiteName;
                // DriverId is stored as a string on the entity. When the string is null or not a
                // whole number, the view model keeps the DriverId it was constructed with.
                if (Int64.TryParse(source.DriverId, out var driverId))
                    dest.DriverId = driverId;
                dest.DefaultUser = source.DriverName;
                dest.AssetType = source.AssetType;
                dest.VinNumber = source.VinNumber;
                dest.RegistrationNo = source.RegistrationNo;
                dest.Make = source.Make;
                dest.Model = source.Model;
                dest.Year = source.Year;
                dest.FuelType = source.FuelType;
                dest.TargetFuelConsumption = source.TargetFuelConsumption;
                dest.Colour = source.Colour;
                dest.Odometer = source.Odometer;
                dest.EngineNumber = source.EngineNumber;
                // Nested country and config group are mapped by their own overloads, which return
                // null for null input.
                dest.Country = source.Country.Map<CountryEntity>();
                dest.ConfigGroup = source.ConfigGroup.Map<ConfigGroupEntity>();
                dest.TalsaTixAccountNumber = source.TalsaTixAccountNumber;
                dest.AdditionalMobileDevice = source.AdditionalMobileDevice;
                dest.Notes = source.Notes;
                dest.IsCommissioned = source.IsCommissioned;
                dest.HasUSARulesetInUse = source.HasUSARulesetInUse;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="AssetViewModel"/> to a <see cref="AssetEntity"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static AssetEntity Map<T>(this AssetViewModel source) where T : AssetEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new AssetEntity();

                dest.Id = source.AssetId;
                dest.OrgId = source.OrgId;
                dest.SiteId = source.SiteId;
                dest.Name = source.Name;
                dest.ImageUrl = source.ImageUrl;
                dest.AssetImage = source.AssetImage;
                dest.Icon = source.Icon;
                dest.IconColour = source.IconColour;
                // The id is narrowed to short to fit the entity field, and null stays null.
                dest.FmVehicleId = source.FmVehicleId == null ? (short?)null : (short?)source.FmVehicleId;
                dest.FleetNumber = source.FleetNumber;
                dest.Selected = source.Selected;
                dest.IsTabsBeacon = source.IsTabsBeacon;
                dest.Description = source.Description;
                dest.SiteName = source.SiteName;
                dest.AssetType = source.AssetType;
                dest.VinNumber = source.VinNumber;
                dest.RegistrationNo = source.RegistrationNo;
                dest.Make = source.Make;
                dest.Model = source.Model;
                dest.Year = source.Year;
                dest.FuelType = source.FuelType;
                dest.TargetFuelConsumption = source.TargetFuelConsumption;
                dest.Colour = source.Colour;
                dest.Odometer = source.Odometer;
                dest.EngineNumber = source.EngineNumber;
                dest.Country = source.Country.Map<ModelCountry>();
                dest.ConfigGroup = source.ConfigGroup.Map<ModelConfigGroup>();
                dest.TalsaTixAccountNumber = source.TalsaTixAccountNumber;
                dest.AdditionalMobileDevice = source.AdditionalMobileDevice;
                dest.Notes = source.Notes;
                dest.IsCommissioned = source.IsCommissioned;
                dest.HasUSARulesetInUse = source.HasUSARulesetInUse;
                // The numeric driver id goes back to text for the entity field.
                dest.DriverId = source.DriverId.ToString();

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="AssetEntity"/> to a list of type <see cref="AssetViewModel"/> data type<br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<AssetViewModel> Map<T>(this IList<AssetEntity> source) where T : List<AssetViewModel>
        {
            var dest = new List<AssetViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<AssetViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="DriverEntity"/> to a <see cref="DriverViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DriverViewModel Map<T>(this DriverEntity source) where T : DriverViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<DriverViewModel>();

                dest.DriverId = source.Id;
                // SiteIdCollection is assigned by reference.
                dest.SiteIdCollection = source.SiteIdCollection;
                dest.SiteId = source.SiteId;
                dest.Name = source.Name;
                dest.ImageUrl = source.ImageUrl;
                dest.EmployeeNumber = source.EmployeeNumber;
                dest.FmDriverId = source.FmDriverId;
                dest.Selected = source.Selected;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="DriverViewModel"/> to a <see cref="DriverEntity"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DriverEntity Map<T>(this DriverViewModel source) where T : DriverEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new DriverEntity();

                dest.Id = source.DriverId;
                // A driver with no organisation gets OrgId 0.
                dest.OrgId = source.DriverOrganisation?.Id ?? 0;
                dest.SiteIdCollection = source.SiteIdCollection;
                dest.SiteId = source.SiteId;
                dest.Name = source.Name;
                dest.ImageUrl = source.ImageUrl;
                dest.EmployeeNumber = source.EmployeeNumber;
                dest.FmDriverId = source.FmDriverId;
                dest.Selected = source.Selected;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="DriverEntity"/> to a List of <see cref="DriverViewModel"/> data type <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<DriverViewModel> Map<T>(this IList<DriverEntity> source) where T : List<DriverViewModel>
        {
            var dest = new List<DriverViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<DriverViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="FavouriteEntity"/> to a <see cref="FavouriteViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static FavouriteViewModel Map<T>(this FavouriteEntity source) where T : FavouriteViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<FavouriteViewModel>();

                dest.FavouriteId = source.Id;
                dest.SiteId = source.SiteId;
                dest.AssociatedId = source.AssociatedId;
                dest.Name = source.Name;
                dest.Description = source.Description;
                dest.Address = source.Address;
                dest.TimeStamp = source.TimeStamp;
                dest.LastSeen = source.LastSeen;
                dest.ImageUrl = source.ImageUrl;
                dest.IsDriver = source.IsDriver;
                dest.IsAssociated = source.IsAssociated;
                dest.Icon = source.Icon;
                dest.IconColor = source.IconColor;
                dest.Direction = source.Direction;
                dest.MovementStatus = source.MovementStatus;
                dest.MaxSpeed = source.MaxSpeed;
                dest.IgnitionStatus = source.IgnitionStatus;
                dest.HasPosition = source.HasPosition;
                // The separate latitude and longitude are combined into one bindable location for
                // the map view.
                dest.Location = new Binding2DLocation
                {
                    Longitude = source.Longitude,
                    Latitude = source.Latitude
                };
                dest.FleetNumber = source.FleetNumber;
                dest.IsTabsBeacon = source.IsTabsBeacon;
                dest.IsMbsPosition = source.IsMbsPosition;
                dest.RegistrationNo = source.RegistrationNo;
                dest.AssetType = source.AssetType;
                dest.IsCommissioned = source.IsCommissioned;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="FavouriteViewModel"/> to a <see cref="FavouriteEntity"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static FavouriteEntity Map<T>(this FavouriteViewModel source) where T : FavouriteEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new FavouriteEntity();

                dest.Id = source.FavouriteId;
                dest.SiteId = source.SiteId;
                dest.AssociatedId = source.AssociatedId;
                dest.Name = source.Name;
                dest.Description = source.Description;
                dest.Address = source.Address;
                dest.TimeStamp = source.TimeStamp;
                dest.LastSeen = source.LastSeen;
                dest.ImageUrl = source.ImageUrl;
                dest.IsDriver = source.IsDriver;
                dest.IsAssociated = source.IsAssociated;
                dest.Icon = source.Icon;
                dest.IconColor = source.IconColor;
                dest.Direction = source.Direction;
                dest.MovementStatus = source.MovementStatus;
                dest.MaxSpeed = source.MaxSpeed;
                dest.IgnitionStatus = source.IgnitionStatus;
                dest.HasPosition = source.HasPosition;
                // source.Location must be set, or this throws a NullReferenceException.
                dest.Latitude = source.Location.Latitude;
                dest.Longitude = source.Location.Longitude;
                dest.FleetNumber = source.FleetNumber;
                dest.IsTabsBeacon = source.IsTabsBeacon;
                dest.IsMbsPosition = source.IsMbsPosition;
                dest.RegistrationNo = source.RegistrationNo;
                dest.AssetType = source.AssetType;
                dest.IsCommissioned = source.IsCommissioned;
                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="FavouriteEntity"/> to a list of type <see cref="FavouriteViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<FavouriteViewModel> Map<T>(this IList<FavouriteEntity> source) where T : List<FavouriteViewModel>
        {
            var dest = new List<FavouriteViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<FavouriteViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="EventEntity"/> to a <see cref="EventViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static EventViewModel Map<T>(this EventEntity source) where T : EventViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<EventViewModel>();

                dest.OrgId = source.OrgId;
                dest.EventId = source.Id;
                dest.Name = source.Name;
                dest.Selected = source.Selected;
                dest.IsDeviceEvent = source.IsDeviceEvent;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="EventViewModel"/> to a <see cref="EventEntity"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static EventEntity Map<T>(this EventViewModel source) where T : EventEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new EventEntity();

                dest.OrgId = source.OrgId;
                dest.Id = source.EventId;
                dest.Name = source.Name;
                dest.Selected = source.Selected;
                dest.IsDeviceEvent = source.IsDeviceEvent;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IEnumerable of <see cref="EventEntity"/> to a list of type <see cref="EventViewModel"/> data type <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<EventViewModel> Map<T>(this IEnumerable<EventEntity> source) where T : List<EventViewModel>
        {
            var dest = new List<EventViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<EventViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps an IEnumerable of <see cref="EventViewModel"/> to a list of type <see cref="EventEntity"/> data type <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<EventEntity> Map<T>(this IEnumerable<EventViewModel> source) where T : List<EventEntity>
        {
            var dest = new List<EventEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<EventEntity>());
                }
            }

            return dest;
        }


        /// <summary>
        /// Maps the <see cref="PositionEntity"/> to a <see cref="PositionViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static PositionViewModel Map<T>(this PositionEntity source) where T : PositionViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<PositionViewModel>();

                // A null location name becomes an empty string so bindings never receive null.
                dest.LocationName = string.IsNullOrEmpty(source.Location) ? string.Empty : source.Location;
                dest.ReverseGeo = source.ReverseGeo;
                dest.Location = new Binding2DLocation
                {
                    Latitude = source.Latitude,
                    Longitude = source.Longitude
                };
                // DateTime.Parse throws on a null or unparseable TimeStampIsoDTStr, so a stored
                // position without a valid timestamp fails the whole list mapping. The parse uses
                // the current culture, and a string that carries an offset is converted to local
                // time.
                dest.TimeStamp = DateTime.Parse(source.TimeStampIsoDTStr);
                dest.IsMbsPosition = source.IsMbsPosition;
                // The raw local, UTC and zone-code strings are kept alongside the parsed TimeStamp
                // so the screen can show the source zone rather than the device's.
                dest.FullTimeStamp = new ModelZonedDateTime
                {
                    IsoDateTimeString = source.TimeStampIsoDTStr,
                    UtcIsoDateTimeString = source.TimeStampUtcIsoDTStr,
                    TimeZoneShortCode = source.TimeStampTZShortCode
                };

                return dest;
            }
        }

        /// <summary>
        /// Maps an IEnumerable of <see cref="PositionEntity"/> to a list of type <see cref="PositionViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<PositionViewModel> Map<T>(this IEnumerable<PositionEntity> source) where T : List<PositionViewModel>
        {
            var dest = new List<PositionViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<PositionViewModel>());
                }
            }

            return dest;
        }


        /// <summary>
        /// Maps the <see cref="FuelPurchaseEntity"/> to a <see cref="FuelPurchaseItemViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static FuelPurchaseItemViewModel Map<T>(this FuelPurchaseEntity source) where T : FuelPurchaseItemViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<FuelPurchaseItemViewModel>();

                dest.Amount = source.Amount;
                dest.AssetId = source.AssetId;
                // A blank ISO string maps to DateTimeOffset.MinValue instead of throwing.
                // source.Date itself must not be null, or reading IsoDateTimeString throws.
                dest.Date = string.IsNullOrWhiteSpace(source.Date.IsoDateTimeString) ? DateTimeOffset.MinValue : DateTimeOffset.Parse(source.Date.IsoDateTimeString);
                dest.BaseCurrency = source.BaseCurrency;
                dest.ExchangeRate = source.ExchangeRate;
                dest.Id = source.Id;
                dest.Litres = source.Litres;
                dest.Location = source.Location;
                dest.Odometer = source.Odometer;
                dest.TransactionCurrency = source.TransactionCurrency;
                dest.Type = source.Type;
                dest.Volume = source.Volume;
                // StartDate falls back to Date when the entity has no start date of its own.
                dest.StartDate = source.StartDate ?? source.Date;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="FuelPurchaseEntity"/> to a list of type <see cref="FuelPurchaseItemViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<FuelPurchaseItemViewModel> Map<T>(this IList<FuelPurchaseEntity> source) where T : List<FuelPurchaseItemViewModel>
        {
            var dest = new List<FuelPurchaseItemViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<FuelPurchaseItemViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the Settings data from <see cref="FuelPurchaseEntity"/> to a <see cref="FuelPurchaseViewModel"/> 
        /// destination viewmodel class given as a parameter.<br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        public static void Map(this FuelPurchaseEntity source, FuelPurchaseViewModel dest)
        {
            if (source == null)
            {
                return;
            }

            if (dest == null)
            {
                dest = Mvx.IoCConstruct<FuelPurchaseViewModel>();
            }

            // Only the settings fields are copied onto the supplied view model, and amounts and
            // volumes are left untouched.
            dest.AssetId = source.AssetId;
            dest.Id = source.Id;
            dest.Location = source.Location;
            dest.Odometer = source.Odometer;
            dest.TransactionCurrency = source.TransactionCurrency;
            dest.StartDate = source.StartDate ?? source.Date;
        }


        /// <summary>
        /// Maps the <see cref="CostEntity"/> to a <see cref="CostViewModel"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static CostViewModel Map<T>(this CostEntity source) where T : CostViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<CostViewModel>();

                dest.Amount = source.Amount;
                dest.AssetId = source.AssetId;
                // The blank-date rule here matches the fuel mapping: a blank string gives
                // DateTimeOffset.MinValue, and a null Date throws.
                dest.Date = string.IsNullOrWhiteSpace(source.Date.IsoDateTimeString) ? DateTimeOffset.MinValue : DateTimeOffset.Parse(source.Date.IsoDateTimeString);
                dest.ExchangeRate = source.ExchangeRate;
                dest.Id = source.Id;
                dest.TransactionCurrency = source.TransactionCurrency;
                dest.Comments = source.Comments;
                dest.Frequency = source.Frequency;
                dest.RecurringCostEntry = source.RecurringCostEntry;
                dest.RecurringCostId = source.RecurringCostId;
                dest.CostTypeDescription = source.CostTypeDescription;
                dest.CostTypeId = source.CostTypeId;
                // StartDate falls back to Date when it is missing.
                dest.StartDate = source.StartDate ?? source.Date;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="CostEntity"/> to a list of type <see cref="CostViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<CostViewModel> Map<T>(this IList<CostEntity> source) where T : List<CostViewModel>
        {
            var dest = new List<CostViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<CostViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="CostViewModel"/> to a <see cref="CostEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static CostEntity Map<T>(this CostViewModel source) where T : CostEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new CostEntity();

                dest.Amount = source.Amount;
                dest.AssetId = source.AssetId;
                dest.ExchangeRate = source.ExchangeRate;
                dest.Id = source.Id;
                dest.TransactionCurrency = source.TransactionCurrency;
                dest.Comments = source.Comments;
                dest.Frequency = source.Frequency;
                dest.RecurringCostEntry = source.RecurringCostEntry;
                dest.RecurringCostId = source.RecurringCostId;
                dest.CostTypeDescription = source.CostTypeDescription;
                dest.CostTypeId = source.CostTypeId;
                // The entity's Date is not taken from the view model's Date. Both entity dates
                // carry StartDate.
                dest.StartDate = source.StartDate;
                dest.Date = source.StartDate; // Required by the FleetWebApi

                return dest;
            }
        }

        /// <summary>
        /// Maps the Settings data from <see cref="CostEntity"/> to a <see cref="CostsViewModel"/> 
        /// destination viewmodel class given as a parameter.<br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        public static CostsViewModel Map(this CostEntity source, CostsViewModel dest)
        {
            if (source == null)
            {
                return null;
            }

            // When no target is supplied, a new one is built from the container and returned.
            if (dest == null)
            {
                dest = Mvx.IoCConstruct<CostsViewModel>();
            }

            dest.AssetId = source.AssetId;
            dest.Comments = source.Comments;
            dest.Id = source.Id;
            dest.TransactionCurrency = source.TransactionCurrency;
            // StartDate falls back to Date when it is missing.
            dest.StartDate = source.StartDate ?? source.Date;

            return dest;
        }

        public static CostEntity Map<T>(this CostsViewModel source) where T : CostEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new CostEntity();

                dest.AssetId = source.AssetId;
                dest.Comments = source.Comments;
                dest.Id = source.Id;
                dest.TransactionCurrency = source.TransactionCurrency;
                dest.StartDate = source.StartDate;
                dest.Date = source.StartDate; // Required by the FleetWebApi

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="ModelNotification"/> to a <see cref="NotificationViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static NotificationViewModel Map<T>(this ModelNotification source) where T : NotificationViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<NotificationViewModel>();

                dest.AssetDescription = source.AssetDescription;
                dest.AssetId = source.AssetId;
                dest.DriverId = source.DriverId;
                dest.DriverName = source.DriverName;
                dest.EmployeeNumber = source.EmployeeNumber;
                dest.EventName = source.EventName;
                // Reading EventTime throws when the notification has no event time.
                dest.EventTimeIsoDTStr = source.EventTime.IsoDateTimeString;
                dest.EventTimeTZShortCode = source.EventTime.TimeZoneShortCode;
                dest.EventTimeUtcIsoDTStr = source.EventTime.UtcIsoDateTimeString;
                dest.ImageUrl = source.ImageUrl;
                dest.IsRead = source.IsRead;
                dest.NotificationId = source.NotificationId;
                dest.OrgName = source.OrgName;
                // The web model's RegistrationNumber feeds the view model's RegistrationNo.
                dest.RegistrationNo = source.RegistrationNumber;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="ModelNotification"/> to a list of type <see cref="NotificationViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<NotificationViewModel> Map<T>(this IList<ModelNotification> source) where T : List<NotificationViewModel>
        {
            var dest = new List<NotificationViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<NotificationViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="NotificationViewModel"/> to a <see cref="NotificationEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static NotificationEntity Map<T>(this NotificationViewModel source) where T : NotificationEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new NotificationEntity();

                dest.AssetDescription = source.AssetDescription;
                dest.AssetId = source.AssetId;
                dest.DriverId = source.DriverId;
                dest.DriverName = source.DriverName;
                dest.EmployeeNumber = source.EmployeeNumber;
                dest.EventName = source.EventName;
                dest.EventTimeIsoDTStr = source.EventTimeIsoDTStr;
                dest.EventTimeTZShortCode = source.EventTimeTZShortCode;
                dest.EventTimeUtcIsoDTStr = source.EventTimeUtcIsoDTStr;
                dest.ImageUrl = source.ImageUrl;
                dest.IsRead = source.IsRead;
                dest.NotificationId = source.NotificationId;
                dest.OrgName = source.OrgName;
                dest.RegistrationNumber = source.RegistrationNo;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="NotificationEntity"/> to a <see cref="NotificationViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static NotificationViewModel Map<T>(this NotificationEntity source) where T : NotificationViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<NotificationViewModel>();

                dest.AssetDescription = source.AssetDescription;
                dest.AssetId = source.AssetId;
                dest.DriverId = source.DriverId;
                dest.DriverName = source.DriverName;
                dest.EmployeeNumber = source.EmployeeNumber;
                dest.EventName = source.EventName;
                dest.EventTimeIsoDTStr = source.EventTimeIsoDTStr;
                dest.EventTimeTZShortCode = source.EventTimeTZShortCode;
                dest.EventTimeUtcIsoDTStr = source.EventTimeUtcIsoDTStr;
                dest.ImageUrl = source.ImageUrl;
                dest.IsRead = source.IsRead;
                dest.NotificationId = source.NotificationId;
                dest.OrgName = source.OrgName;
                dest.RegistrationNo = source.RegistrationNumber;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="NotificationEntity"/> to a list of type <see cref="NotificationViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<NotificationViewModel> Map<T>(this IList<NotificationEntity> source) where T : List<NotificationViewModel>
        {
            var dest = new List<NotificationViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<NotificationViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="NotificationViewModel"/> to a list of type <see cref="NotificationEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<NotificationEntity> Map<T>(this IList<NotificationViewModel> source) where T : List<NotificationEntity>
        {
            var dest = new List<NotificationEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<NotificationEntity>());
                }
            }

            return dest;
        }


        /// <summary>
        /// Maps the <see cref="ModelEventPushNotification"/> to a <see cref="ModelNotification"/> <br/>
        /// Shared from TalsaTix.Portal API
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static ModelNotification Map<T>(this ModelEventPushNotification source) where T : ModelNotification
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new ModelNotification();

                dest.AssetDescription = source.AssetDescription;
                dest.AssetId = source.AssetId;
                dest.DriverId = source.DriverId;
                dest.DriverName = source.DriverName;
                dest.EmployeeNumber = source.EmployeeNumber;
                dest.EventName = source.EventName;
                dest.NotificationId = source.NotificationId;
                dest.OrgName = source.OrgName;
                // A push notification carries no event time, image or read flag, so those stay at
                // their defaults on the result.
                dest.RegistrationNumber = source.RegistrationNumber;

                return dest;
            }
        }


        /// <summary>
        /// Maps the <see cref="NotificationRuleEntity"/> to a <see cref="NotificationRuleViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static NotificationRuleViewModel Map<T>(this NotificationRuleEntity source) where T : NotificationRuleViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<NotificationRuleViewModel>();

                // The id collections are assigned by reference, not copied.
                dest.AssetIds = source.AssetIds;
                dest.DriverIds = source.DriverIds;
                dest.EventIds = source.EventIds;
                dest.NotificationId = source.NotificationId;
                dest.NotificationName = source.NotificationName;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="NotificationRuleViewModel"/> to a <see cref="NotificationRuleEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static NotificationRuleEntity Map<T>(this NotificationRuleViewModel source) where T : NotificationRuleEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new NotificationRuleEntity();

                // The id collections are assigned by reference, not copied.
                dest.AssetIds = source.AssetIds;
                dest.DriverIds = source.DriverIds;
                dest.EventIds = source.EventIds;
                dest.NotificationId = source.NotificationId;
                dest.NotificationName = source.NotificationName;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="NotificationRuleEntity"/> to a list of type <see cref="NotificationRuleViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<NotificationRuleViewModel> Map<T>(this IList<NotificationRuleEntity> source) where T : List<NotificationRuleViewModel>
        {
            var dest = new List<NotificationRuleViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<NotificationRuleViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="EventVideoLink"/> to a <see cref="EventVideoLinkViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static EventVideoLinkViewModel Map<T>(this EventVideoLink source) where T : EventVideoLinkViewModel
        {
            if (source == null)
            {
                return null;
            }

            var dest = Mvx.IoCConstruct<EventVideoLinkViewModel>();

            dest.Url = source.Url;
            dest.VideoIndex = source.VideoIndex;

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="EventVideoLink"/> to a list of type <see cref="EventVideoLinkViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<EventVideoLinkViewModel> Map<T>(this IList<EventVideoLink> source) where T : List<EventVideoLinkViewModel>
        {
            var dest = new List<EventVideoLinkViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<EventVideoLinkViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the required data from a <see cref="TripEventViewModel"/> to a nullable <see cref="EventVideos"/> used to save and update an SQLite record.
        /// <para> If the provided source is null, null is returned. </para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static EventVideos MapEventVideos<T>(this TripEventViewModel source) where T : EventVideos
        {
            if (source == null)
            {
                return null;
            }

            // VideoUrls is stored as a JSON string because the SQLite record holds a single text
            // column. Null members are left out of the JSON. A null list is written as the JSON
            // literal null.
            var dest = new EventVideos()
            {
                TripId = source.TripId,
                Description = source.Description,
                VideoUrls = JsonConvert.SerializeObject(source.VideoUrls, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                }),
                VideoProviderType = source.VideoProviderType
            };

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="TripEventEntity"/> to a <see cref="TripEventViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TripEventViewModel Map<T>(this TripEventEntity source) where T : TripEventViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<TripEventViewModel>();

                dest.EventId = source.EventId;
                dest.Description = source.Description;
                dest.Duration = source.Duration;
                // An empty returned value is replaced by the localised "no value" text for
                // display.
                dest.ReturnedValue = string.IsNullOrEmpty(source.ReturnedValue) ? LanguageResolver.EventNoValue : source.ReturnedValue;
                dest.StartTimeIsoDTStr = source.StartTimeIsoDTStr;
                dest.StartTimeTZShortCode = source.StartTimeTZShortCode;
                dest.StartTimeUtcIsoDTStr = source.StartTimeUtcIsoDTStr;
                dest.EndTimeIsoDTStr = source.EndTimeIsoDTStr;
                dest.EndTimeTZShortCode = source.EndTimeTZShortCode;
                dest.EndTimeUtcIsoDTStr = source.EndTimeUtcIsoDTStr;
                dest.HasPosition = source.HasPosition;
                dest.Location = new Binding2DLocation
                {
                    Latitude = source.Latitude,
                    Longitude = source.Longitude
                };
                dest.LocationName = source.Location;
                dest.ReverseGeo = source.ReverseGeo;
                dest.Name = source.Name;
                dest.Asset = source.Asset;
                dest.Driver = source.Driver;
                dest.ImageUrl = source.ImageUrl;
                dest.MovementStatus = source.MovementStatus;
                dest.DriverImageUrl = source.DriverImageUrl;
                dest.TripId = source.TripId;
                dest.VideoUrls = source.VideoUrls;
                dest.VideoID = source.VideoId;
                dest.PhotoID = source.PhotoId;
                dest.StartDate = source.StartDate;
                dest.CurrentPositionId = source.CurrentPositionId;
                dest.MovementPeriodStart = source.MovementPeriodStart;
                dest.MovementPeriodEnd = source.MovementPeriodEnd;
                dest.MovementDays = source.MovementDays;
                dest.ServerSideEventType = source.ServerSideEventType;
                dest.LibraryEventType = source.LibraryEventType;
                dest.IsServerSideEvent = source.IsServerSideEvent;
                dest.HideEventValues = source.HideEventValues;
                dest.VideoProviderType = source.VideoProviderType;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="TripEventEntity"/> to a list of type <see cref="TripEventViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<TripEventViewModel> Map<T>(this IList<TripEventEntity> source) where T : List<TripEventViewModel>
        {
            var dest = new List<TripEventViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<TripEventViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="TripEventViewModel"/> to a <see cref="TripEventEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TripEventEntity Map<T>(this TripEventViewModel source) where T : TripEventEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new TripEventEntity();

                dest.EventId = source.EventId;
                dest.Description = source.Description;
                dest.Duration = source.Duration;
                // ReturnedValue is copied unchanged, so any placeholder set on the way in is
                // stored as it stands.
                dest.ReturnedValue = source.ReturnedValue;
                dest.StartTimeIsoDTStr = source.StartTimeIsoDTStr;
                dest.StartTimeTZShortCode = source.StartTimeTZShortCode;
                dest.StartTimeUtcIsoDTStr = source.StartTimeUtcIsoDTStr;
                dest.EndTimeIsoDTStr = source.EndTimeIsoDTStr;
                dest.EndTimeTZShortCode = source.EndTimeTZShortCode;
                dest.EndTimeUtcIsoDTStr = source.EndTimeUtcIsoDTStr;
                dest.HasPosition = source.HasPosition;
                // source.Location must be set, or this throws a NullReferenceException.
                dest.Latitude = source.Location.Latitude;
                dest.Longitude = source.Location.Longitude;
                // The entity's Location is the place name, and the coordinates live in Latitude
                // and Longitude.
                dest.Location = source.LocationName;
                dest.ReverseGeo = source.ReverseGeo;
                dest.Name = source.Name;
                dest.Asset = source.Asset;
                dest.Driver = source.Driver;
                dest.ImageUrl = source.ImageUrl;
                dest.MovementStatus = source.MovementStatus;
                dest.DriverImageUrl = source.DriverImageUrl;
                dest.TripId = source.TripId;
                dest.VideoUrls = source.VideoUrls;
                dest.HideEventValues = source.HideEventValues;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="NotificationEventEntity"/> to a <see cref="TripEventViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TripEventViewModel Map<T>(this NotificationEventEntity source) where T : TripEventViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                // The base trip-event mapping fills the shared fields, and only the notification
                // id is added on top. Fields added to the trip-event mapper flow through here too.
                var dest = ((TripEventEntity)source).Map<TripEventViewModel>();

                dest.NotificationId = source.NotificationId;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="NotificationEventEntity"/> to a list of type <see cref="TripEventViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<TripEventViewModel> Map<T>(this IList<NotificationEventEntity> source) where T : List<TripEventViewModel>
        {
            var dest = new List<TripEventViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<TripEventViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="TripViewModel"/> to a shared <see cref="DriverImage"/> model <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DriverImage MapDriverImage<T>(this TripViewModel source) where T : DriverImage
        {
            if (source == null)
            {
                return null;
            }

            // Builds the shared image model from a trip's display fields. The trip id and UTC
            // strings are not carried over.
            return new DriverImage()
            {
                AssetId = source.AssetId,
                DriverId = source.DriverId,
                IsDriver = source.IsDriver,
                Name = source.Name,
                Description = source.Description,
                AssociatedName = source.AssociatedName,
                AssociatedDescription = source.AssociatedDescription,
                StartTimeIsoDTStr = source.StartTimeIsoDTStr,
                StartTimeTZShortCode = source.StartTimeTZShortCode,
                TripStartTime = source.TripStartTime,
                TripStartTimeLabel = source.TripStartTimeLabel,
                EndTimeIsoDTStr = source.EndTimeIsoDTStr,
                EndTimeTZShortCode = source.EndTimeTZShortCode,
                TripEndTime = source.TripEndTime,
                TripEndTimeLabel = source.TripEndTimeLabel,
                Distance = source.Distance,
                DistanceUnit = source.DistanceUnit,
                DisplayDistance = source.DisplayDistance,
                Duration = source.Duration,
                MaxSpeed = source.MaxSpeed,
                MaxSpeedUnit = source.MaxSpeedUnit,
                Odometer = source.Odometer,
                OdometerUnit = source.OdometerUnit,
                DisplayOdometer = source.DisplayOdometer,
                FuelConsumption = source.FuelConsumption,
                FuelConsumptionUnit = source.FuelConsumptionUnit,
                DisplayFuelConsumption = source.DisplayFuelConsumption,
                HideFuelConsumption = source.HideFuelConsumption,
                ExceedsTargetedFuel = source.ExceedsTargetedFuel,
                StartLocation = source.StartLocation,
                StartReverseGeo = source.StartReverseGeo,
                StartAddress = source.StartAddress,
                EndLocation = source.EndLocation,
                EndReverseGeo = source.EndReverseGeo,
                EndAddress = source.EndAddress,
            };
        }

        /// <summary>
        /// Maps the <see cref="TripEntity"/> to a <see cref="TripViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TripViewModel Map<T>(this TripEntity source) where T : TripViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                // The trip mapping copies every stored field one-to-one. The reverse mapping below
                // must stay in step with it, or round trips lose data.
                var dest = Mvx.IoCConstruct<TripViewModel>();

                dest.TripId = source.TripId;
                dest.AssetId = source.AssetId;
                dest.DriverId = source.DriverId;
                dest.Duration = source.Duration;
                dest.Name = source.Name;
                dest.Description = source.Description;
                dest.AssociatedName = source.AssociatedName;
                dest.AssociatedDescription = source.AssociatedDescription;
                dest.StartTimeIsoDTStr = source.StartTimeIsoDTStr;
                dest.StartTimeTZShortCode = source.StartTimeTZShortCode;
                dest.StartTimeUtcIsoDTStr = source.StartTimeUtcIsoDTStr;
                dest.EndTimeIsoDTStr = source.EndTimeIsoDTStr;
                dest.EndTimeTZShortCode = source.EndTimeTZShortCode;
                dest.EndTimeUtcIsoDTStr = source.EndTimeUtcIsoDTStr;
                dest.Distance = source.Distance;
                dest.DistanceUnit = source.DistanceUnit;
                dest.MaxSpeed = source.MaxSpeed;
                dest.MaxSpeedUnit = source.MaxSpeedUnit;
                dest.Odometer = source.Odometer;
                dest.OdometerUnit = source.OdometerUnit;
                dest.FuelConsumption = source.FuelConsumption;
                dest.FuelConsumptionUnit = source.FuelConsumptionUnit;
                dest.NumberOfEvents = source.NumberOfEvents;
                dest.NumberOfSubTrips = source.NumberOfSubTrips;
                dest.HasStartPosition = source.HasStartPosition;
                dest.StartTimeStampIsoDTStr = source.StartTimeStampIsoDTStr;
                dest.StartTimeStampTZShortCode = source.StartTimeStampTZShortCode;
                dest.StartTimeStampUtcIsoDTStr = source.StartTimeStampUtcIsoDTStr;
                dest.StartLatitude = source.StartLatitude;
                dest.StartLongitude = source.StartLongitude;
                dest.StartLocation = source.StartLocation;
                dest.StartReverseGeo = source.StartReverseGeo;
                dest.HasEndPosition = source.HasEndPosition;
                dest.EndTimeStampIsoDTStr = source.EndTimeStampIsoDTStr;
                dest.EndTimeStampTZShortCode = source.EndTimeStampTZShortCode;
                dest.EndTimeStampUtcIsoDTStr = source.EndTimeStampUtcIsoDTStr;
                dest.EndLatitude = source.EndLatitude;
                dest.EndLongitude = source.EndLongitude;
                dest.EndLocation = source.EndLocation;
                dest.EndReverseGeo = source.EndReverseGeo;
                dest.IsDriver = source.IsDriver;
                dest.ImageUrl = source.ImageUrl;
                dest.MovementStatus = source.MovementStatus;
                dest.Comments = source.Comments;
                dest.Classification = source.Classification;
                dest.StartDate = source.StartDate;
                dest.FavouriteIcon = source.FavouriteIcon;
                dest.FavouriteIconColour = source.FavouriteIconColour;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="TripEntity"/> to a list of type <see cref="TripViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<TripViewModel> Map<T>(this IList<TripEntity> source) where T : List<TripViewModel>
        {
            var dest = new List<TripViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<TripViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="TripViewModel"/> to a <see cref="TripEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TripEntity Map<T>(this TripViewModel source) where T : TripEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = new TripEntity();

                dest.TripId = source.TripId;
                dest.AssetId = source.AssetId;
                dest.DriverId = source.DriverId;
                dest.Duration = source.Duration;
                dest.Name = source.Name;
                dest.Description = source.Description;
                dest.AssociatedName = source.AssociatedName;
                dest.AssociatedDescription = source.AssociatedDescription;
                dest.StartTimeIsoDTStr = source.StartTimeIsoDTStr;
                dest.StartTimeTZShortCode = source.StartTimeTZShortCode;
                dest.StartTimeUtcIsoDTStr = source.StartTimeUtcIsoDTStr;
                dest.EndTimeIsoDTStr = source.EndTimeIsoDTStr;
                dest.EndTimeTZShortCode = source.EndTimeTZShortCode;
                dest.EndTimeUtcIsoDTStr = source.EndTimeUtcIsoDTStr;
                dest.Distance = source.Distance;
                dest.DistanceUnit = source.DistanceUnit;
                dest.MaxSpeed = source.MaxSpeed;
                dest.MaxSpeedUnit = source.MaxSpeedUnit;
                dest.Odometer = source.Odometer;
                dest.OdometerUnit = source.OdometerUnit;
                dest.FuelConsumption = source.FuelConsumption;
                dest.FuelConsumptionUnit = source.FuelConsumptionUnit;
                dest.NumberOfEvents = source.NumberOfEvents;
                dest.NumberOfSubTrips = source.NumberOfSubTrips;
                dest.HasStartPosition = source.HasStartPosition;
                dest.StartTimeStampIsoDTStr = source.StartTimeStampIsoDTStr;
                dest.StartTimeStampTZShortCode = source.StartTimeStampTZShortCode;
                dest.StartTimeStampUtcIsoDTStr = source.StartTimeStampUtcIsoDTStr;
                dest.StartLatitude = source.StartLatitude;
                dest.StartLongitude = source.StartLongitude;
                dest.StartLocation = source.StartLocation;
                dest.StartReverseGeo = source.StartReverseGeo;
                dest.HasEndPosition = source.HasEndPosition;
                dest.EndTimeStampIsoDTStr = source.EndTimeStampIsoDTStr;
                dest.EndTimeStampTZShortCode = source.EndTimeStampTZShortCode;
                dest.EndTimeStampUtcIsoDTStr = source.EndTimeStampUtcIsoDTStr;
                dest.EndLatitude = source.EndLatitude;
                dest.EndLongitude = source.EndLongitude;
                dest.EndLocation = source.EndLocation;
                dest.EndReverseGeo = source.EndReverseGeo;
                dest.IsDriver = source.IsDriver;
                dest.ImageUrl = source.ImageUrl;
                dest.MovementStatus = source.MovementStatus;
                dest.Comments = source.Comments;
                dest.Classification = source.Classification;
                dest.StartDate = source.StartDate;
                dest.FavouriteIcon = source.FavouriteIcon;
                dest.FavouriteIconColour = source.FavouriteIconColour;

                return dest;
            }
        }

        /// <summary>
        /// Maps the required data from a <see cref="SubTripViewModel"/> to a nullable <see cref="TripEntity"/> used to save and update an SQLite record.
        /// <para> If the provided source is null, null is returned. </para>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TripEntity MapTripEntity<T>(this SubTripViewModel source) where T : TripEntity
        {
            if (source == null)
            {
                return null;
            }

            // The sub-trip's Depart times become the trip's start times and its Halt times become
            // the end times. DriverId, comments and classification are left at their defaults.
            var dest = new TripEntity()
            {
                TripId = source.TripId,
                AssetId = source.AssetId,
                Duration = source.Duration,
                Name = source.Name,
                Description = source.Description,
                AssociatedName = source.AssociatedName,
                StartTimeIsoDTStr = source.DepartIsoDTStr,
                StartTimeTZShortCode = source.DepartTZShortCode,
                StartTimeUtcIsoDTStr = source.DepartUtcIsoDTStr,
                EndTimeIsoDTStr = source.HaltIsoDTStr,
                EndTimeTZShortCode = source.HaltTZShortCode,
                EndTimeUtcIsoDTStr = source.HaltUtcIsoDTStr,
                Distance = source.Distance,
                DistanceUnit = source.DistanceUnit,
                MaxSpeed = source.MaxSpeed,
                MaxSpeedUnit = source.MaxSpeedUnit,
                Odometer = source.Odometer,
                OdometerUnit = source.OdometerUnit,
                FuelConsumption = source.FuelConsumption,
                FuelConsumptionUnit = source.FuelConsumptionUnit,
                NumberOfEvents = source.NumberOfEvents,

                HasStartPosition = source.HasStartPosition,
                StartTimeStampIsoDTStr = source.StartTimeStampIsoDTStr,
                StartTimeStampTZShortCode = source.StartTimeStampTZShortCode,
                StartTimeStampUtcIsoDTStr = source.StartTimeStampUtcIsoDTStr,
                StartLatitude = source.StartLatitude,
                StartLongitude = source.StartLongitude,
                StartLocation = source.StartLocation,
                StartReverseGeo = source.StartReverseGeo,

                HasEndPosition = source.HasEndPosition,
                EndTimeStampIsoDTStr = source.EndTimeStampIsoDTStr,
                EndTimeStampTZShortCode = source.EndTimeStampTZShortCode,
                EndTimeStampUtcIsoDTStr = source.EndTimeStampUtcIsoDTStr,
                EndLatitude = source.EndLatitude,
                EndLongitude = source.EndLongitude,
                EndLocation = source.EndLocation,
                EndReverseGeo = source.EndReverseGeo,

                IsDriver = source.IsDriver,
                ImageUrl = source.ImageUrl,
                MovementStatus = source.MovementStatus,
            };

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="SubTripViewModel"/> to a <see cref="SubTripEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static SubTripEntity Map<T>(this SubTripViewModel source) where T : SubTripEntity
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                // Sub-trip entities do not keep IsDriver or MovementStatus, so those fields are
                // lost when a sub-trip is stored.
                var dest = new SubTripEntity();

                dest.TripId = source.TripId;
                dest.SubTripId = source.SubTripId;
                dest.Duration = source.Duration;
                dest.Name = source.Name;
                dest.Description = source.Description;
                dest.DepartIsoDTStr = source.DepartIsoDTStr;
                dest.DepartTZShortCode = source.DepartTZShortCode;
                dest.DepartUtcIsoDTStr = source.DepartUtcIsoDTStr;
                dest.HaltIsoDTStr = source.HaltIsoDTStr;
                dest.HaltTZShortCode = source.HaltTZShortCode;
                dest.HaltUtcIsoDTStr = source.HaltUtcIsoDTStr;
                dest.Distance = source.Distance;
                dest.DistanceUnit = source.DistanceUnit;
                dest.MaxSpeed = source.MaxSpeed;
                dest.MaxSpeedUnit = source.MaxSpeedUnit;
                dest.Odometer = source.Odometer;
                dest.OdometerUnit = source.OdometerUnit;
                dest.FuelConsumption = source.FuelConsumption;
                dest.FuelConsumptionUnit = source.FuelConsumptionUnit;
                dest.NumberOfEvents = source.NumberOfEvents;

                dest.HasStartPosition = source.HasStartPosition;
                dest.StartTimeStampIsoDTStr = source.StartTimeStampIsoDTStr;
                dest.StartTimeStampTZShortCode = source.StartTimeStampTZShortCode;
                dest.StartTimeStampUtcIsoDTStr = source.StartTimeStampUtcIsoDTStr;
                dest.StartLatitude = source.StartLatitude;
                dest.StartLongitude = source.StartLongitude;
                dest.StartLocation = source.StartLocation;
                dest.StartReverseGeo = source.StartReverseGeo;

                dest.HasEndPosition = source.HasEndPosition;
                dest.EndTimeStampIsoDTStr = source.EndTimeStampIsoDTStr;
                dest.EndTimeStampTZShortCode = source.EndTimeStampTZShortCode;
                dest.EndTimeStampUtcIsoDTStr = source.EndTimeStampUtcIsoDTStr;
                dest.EndLatitude = source.EndLatitude;
                dest.EndLongitude = source.EndLongitude;
                dest.EndLocation = source.EndLocation;
                dest.EndReverseGeo = source.EndReverseGeo;

                dest.ImageUrl = source.ImageUrl;

                return dest;
            }
        }

        /// <summary>
        /// Maps an IList of <see cref="SubTripEntity"/> to a list of type <see cref="SubTripViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T">Destination type to map to</typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<SubTripViewModel> Map<T>(this IList<SubTripEntity> source) where T : List<SubTripViewModel>
        {
            var dest = new List<SubTripViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<SubTripViewModel>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="SubTripEntity"/> to a <see cref="SubTripViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static SubTripViewModel Map<T>(this SubTripEntity source) where T : SubTripViewModel
        {
            if (source == null)
            {
                return null;
            }
            else
            {
                var dest = Mvx.IoCConstruct<SubTripViewModel>();

                dest.TripId = source.TripId;
                dest.SubTripId = source.SubTripId;
                dest.Duration = source.Duration;
                dest.Name = source.Name;
                dest.Description = source.Description;
                dest.DepartIsoDTStr = source.DepartIsoDTStr;
                dest.DepartTZShortCode = source.DepartTZShortCode;
                dest.DepartUtcIsoDTStr = source.DepartUtcIsoDTStr;
                dest.HaltIsoDTStr = source.HaltIsoDTStr;
                dest.HaltTZShortCode = source.HaltTZShortCode;
                dest.HaltUtcIsoDTStr = source.HaltUtcIsoDTStr;
                dest.Distance = source.Distance;
                dest.DistanceUnit = source.DistanceUnit;
                dest.MaxSpeed = source.MaxSpeed;
                dest.MaxSpeedUnit = source.MaxSpeedUnit;
                dest.Odometer = source.Odometer;
                dest.OdometerUnit = source.OdometerUnit;
                dest.FuelConsumption = source.FuelConsumption;
                dest.FuelConsumptionUnit = source.FuelConsumptionUnit;
                dest.NumberOfEvents = source.NumberOfEvents;

                dest.HasStartPosition = source.HasStartPosition;
                dest.StartTimeStampIsoDTStr = source.StartTimeStampIsoDTStr;
                dest.StartTimeStampTZShortCode = source.StartTimeStampTZShortCode;
                dest.StartTimeStampUtcIsoDTStr = source.StartTimeStampUtcIsoDTStr;
                dest.StartLatitude = source.StartLatitude;
                dest.StartLongitude = source.StartLongitude;
                dest.StartLocation = source.StartLocation;
                dest.StartReverseGeo = source.StartReverseGeo;

                dest.HasEndPosition = source.HasEndPosition;
                dest.EndTimeStampIsoDTStr = source.EndTimeStampIsoDTStr;
                dest.EndTimeStampTZShortCode = source.EndTimeStampTZShortCode;
                dest.EndTimeStampUtcIsoDTStr = source.EndTimeStampUtcIsoDTStr;
                dest.EndLatitude = source.EndLatitude;
                dest.EndLongitude = source.EndLongitude;
                dest.EndLocation = source.EndLocation;
                dest.EndReverseGeo = source.EndReverseGeo;

                dest.ImageUrl = source.ImageUrl;

                return dest;
            }
        }

        /// <summary>
        /// Maps the <see cref="ModelDashboardDrivingEventType"/> to a <see cref="DashboardGraphEntity"/> <br/>
        /// Shared Local Extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DashboardGraphEntity Map<T>(this ModelDashboardDrivingEventType source) where T : DashboardGraphEntity
        {
            if (source == null)
            {
                return null;
            }

            // The event type name becomes the chart category and its count becomes the first
            // value.
            var dest = new DashboardGraphEntity()
            {
                Id = source.EventTypeId,
                Category = source.EventTypeName,
                Value1 = source.Count
            };

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="ModelDashboardDrivingEventType"/> to a list of type <see cref="DashboardGraphEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<DashboardGraphEntity> Map<T>(this IList<ModelDashboardDrivingEventType> source) where T : List<DashboardGraphEntity>
        {
            var dest = new List<DashboardGraphEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<DashboardGraphEntity>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="ModelDashboardDrivingEventTypeDetail"/> to a <see cref="DashboardGraphEntity"/> <br/>
        /// Shared Local Extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DashboardGraphEntity Map<T>(this ModelDashboardDrivingEventTypeDetail source) where T : DashboardGraphEntity
        {
            if (source == null)
            {
                return null;
            }

            // The entity's own count goes in Value1 and the other count in Value2, so two series
            // can be drawn per category.
            var dest = new DashboardGraphEntity()
            {
                Category = source.EntityDescription,
                Value1 = source.EventCount,
                Value2 = source.OtherEventCount,
                Rank = source.Rank,
                RankIndicator = source.RankIndicator,
            };

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="ModelDashboardDrivingEventTypeDetail"/> to a list of type <see cref="DashboardGraphEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<DashboardGraphEntity> Map<T>(this IList<ModelDashboardDrivingEventTypeDetail> source) where T : List<DashboardGraphEntity>
        {
            var dest = new List<DashboardGraphEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<DashboardGraphEntity>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="ModelDashboardTripDuration"/> to a <see cref="DashboardAverageTripGraphEntity"/> <br/>
        /// Shared Local Extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DashboardAverageTripGraphEntity Map<T>(this ModelDashboardTripDuration source) where T : DashboardAverageTripGraphEntity
        {
            if (source == null)
            {
                return null;
            }

            var dest = new DashboardAverageTripGraphEntity()
            {
                AverageValue = source.AverageDuration,
                TotalValue = source.TotalDuration,
                DayStart = source.StartDate,
                DayEnd = source.StartDate,
                DayOfWeek = source.DayOfWeek,
                DayOfWeekDisplay = source.DayOfWeekDisplay,
                DurationDisplay = source.AverageDurationDisplay,
            };

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="ModelDashboardTripDuration"/> to a list of type <see cref="DashboardAverageTripGraphEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<DashboardAverageTripGraphEntity> Map<T>(this IList<ModelDashboardTripDuration> source) where T : List<DashboardAverageTripGraphEntity>
        {
            var dest = new List<DashboardAverageTripGraphEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<DashboardAverageTripGraphEntity>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="ModelDashboardTripDurationDetail"/> to a <see cref="DashboardAverageTripGraphEntity"/> <br/>
        /// Shared Local Extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DashboardAverageTripGraphEntity Map<T>(this ModelDashboardTripDurationDetail source) where T : DashboardAverageTripGraphEntity
        {
            if (source == null)
            {
                return null;
            }

            var dest = new DashboardAverageTripGraphEntity()
            {
                Id = source.EntityId,
                Description = source.EntityDescription,
                Rank = (int)source.Rank,
                RankIndicator = source.RankIndicator,
                TotalValue = source.TotalDuration,
                AverageValue = source.TotalDuration,
                DayStart = source.StartDate,
                DayEnd = source.StartDate,
                DurationDisplay = source.TotalDurationDisplay,
            };

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="ModelDashboardTripDurationDetail"/> to a list of type <see cref="DashboardAverageTripGraphEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<DashboardAverageTripGraphEntity> Map<T>(this IList<ModelDashboardTripDurationDetail> source) where T : List<DashboardAverageTripGraphEntity>
        {
            var dest = new List<DashboardAverageTripGraphEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<DashboardAverageTripGraphEntity>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="ModelDashboardTripDistance"/> to a <see cref="DashboardAverageTripGraphEntity"/> <br/>
        /// Shared Local Extension
        /// 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DashboardAverageTripGraphEntity Map<T>(this ModelDashboardTripDistance source) where T : DashboardAverageTripGraphEntity
        {
            if (source == null)
            {
                return null;
            }

            // A missing distance is replaced on the source object itself, so the caller's model is
            // changed by this call.
            if (source.AverageDistance == null)
                source.AverageDistance = new ModelDistance { Unit = "0.00" };

            if (source.TotalDistance == null)
                source.TotalDistance = new ModelDistance { Unit = "0.00" };

            var dest = new DashboardAverageTripGraphEntity()
            {
                AverageValue = source.AverageDistance.Value.ToDouble(),
                TotalValue = source.TotalDistance.Value.ToDouble(),
                NumberOfTrips = source.NumberOfTrips,
                DayStart = source.StartDate,
                DayEnd = source.StartDate,
                Unit = source.TotalDistance.Unit,
                DayOfWeek = source.DayOfWeek,
                DayOfWeekDisplay = source.DayOfWeekDisplay,
            };

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="ModelDashboardTripDistance"/> to a list of type <see cref="DashboardAverageTripGraphEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<DashboardAverageTripGraphEntity> Map<T>(this IList<ModelDashboardTripDistance> source) where T : List<DashboardAverageTripGraphEntity>
        {
            var dest = new List<DashboardAverageTripGraphEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<DashboardAverageTripGraphEntity>());
                }
            }

            return dest;
        }

        /// <summary>
        /// Maps the <see cref="ModelDashboardTripDistanceDetail"/> to a <see cref="DashboardAverageTripGraphEntity"/> <br/>
        /// Shared Local Extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static DashboardAverageTripGraphEntity Map<T>(this ModelDashboardTripDistanceDetail source) where T : DashboardAverageTripGraphEntity
        {
            if (source == null)
            {
                return null;
            }

            // A missing total is replaced on the source object itself before its value and unit
            // are read.
            if (source.TotalDistance == null)
                source.TotalDistance = new ModelDistance { Unit = "0.00" };

            var dest = new DashboardAverageTripGraphEntity()
            {
                Id = source.EntityId,
                Description = source.EntityDescription,
                Rank = (int)source.Rank,
                RankIndicator = source.RankIndicator,
                AverageValue = source.TotalDistance.Value.ToDouble(),
                TotalValue = source.TotalDistance.Value.ToDouble(),
                Unit = source.TotalDistance.Unit,
                DayStart = source.StartDate,
                DayEnd = source.StartDate,
            };

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="ModelDashboardTripDistanceDetail"/> to a list of type <see cref="DashboardAverageTripGraphEntity"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<DashboardAverageTripGraphEntity> Map<T>(this IList<ModelDashboardTripDistanceDetail> source) where T : List<DashboardAverageTripGraphEntity>
        {
            var dest = new List<DashboardAverageTripGraphEntity>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<DashboardAverageTripGraphEntity>());
                }
            }

            return dest;
        }


        /// <summary>
        /// Maps the <see cref="LocationDetailEntity"/> to a <see cref="LocationViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static LocationViewModel Map<T>(this LocationDetailEntity source) where T : LocationViewModel
        {
            if (source == null)
            {
                return null;
            }

            // Only the id and name are carried over.
            var dest = Mvx.IoCConstruct<LocationViewModel>();

            dest.Id = source.Id;
            dest.Name = source.Name;

            return dest;
        }

        /// <summary>
        /// Maps an IList of <see cref="LocationDetailEntity"/> to a list of type <see cref="LocationViewModel"/> <br/>
        /// Shared Local extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<LocationViewModel> Map<T>(this IList<LocationDetailEntity> source) where T : List<LocationViewModel>
        {
            var dest = new List<LocationViewModel>();

            if (source != null)
            {
                foreach (var item in source)
                {
                    dest.Add(item.Map<LocationViewModel>());
                }
            }

            return dest;
        }
    }
}
