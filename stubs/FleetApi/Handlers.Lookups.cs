// Stands in for the fleet web API's lookup and account controllers: selections and options, subscriptions, system users
// and permissions, locations, reminders, and the utility calls (units and volume conversion).
using static TalsaTix.Mobile.Core.WebApi.Shared.Routes.FleetWebApiRoutes;
using static FleetApi.Store;

namespace FleetApi;

public static partial class Handlers
{
    static void Lookups()
    {
        foreach (var (route, area) in new[]
                 {
                     (SelectionsRoutes.GetCountryCollectionRoute, "Countries"), (SelectionsRoutes.GetAssetTypeCollectionRoute, "AssetTypes"),
                     (SelectionsRoutes.GetFuelTypeCollectionRoute, "FuelTypes"), (SelectionsRoutes.GetMeasurementUnitTypeCollectionRoute, "MeasurementUnitTypes"),
                     (SelectionsRoutes.GetConsumptionUnitTypeCollectionRoute, "ConsumptionUnitTypes"),
                     (SelectionsRoutes.GetCountryDisplayFormatCollectionRoute, "DisplayFormats"), (SelectionsRoutes.GetCountryLanguageCollectionRoute, "Languages"),
                     (SelectionsRoutes.GetCountryTimeZoneCollectionRoute, "TimeZones"), (SelectionsRoutes.GetLocationShapeTypeCollectionRoute, "LocationShapeTypes"),
                     (SelectionsRoutes.GetLocationColourCollectionRoute, "LocationColours"), (SelectionsRoutes.GetCostTypeCollectionRoute, "CostTypes"),
                     (SelectionsRoutes.GetCurrencyTypeCollectionRoute, "Currencies"), (LocationRoutes.GetLocationTypeCollectionByOrgIdRoute, "LocationTypes"),
                     (SubscriptionRoutes.GetSubscriptionStatementCollectionByOrgIdRoute, "SubscriptionStatements"),
                 })
            On(route, _ => A(area));
        On(SelectionsRoutes.GetAssetIconAndColorCollectionRoute, c => new DtoAssetIconAndColor
        {
            IconNameCollection = L<DtoAssetIconName>(A("AssetIcons")), IconColorCollection = L<DtoAssetIconColor>(A("AssetColours")),
        });
        On(SelectionsRoutes.GetAllRegionalSettingsSelectionsRoute, c => new DtoRegionalSettings
        {
            TimeZones = L<DtoTimeZone>(A("RegionalTimeZones")), MeasurementTypes = L<DtoMeasurementUnitType>(A("MeasurementUnitTypes")),
            ConsumptionTypes = L<DtoConsumptionUnitType>(A("ConsumptionUnitTypes")), Countries = L<DtoCountry>(A("Countries")),
            Locales = L<DtoLocaleEntry>(A("Locales")), Languages = L<DtoCountryLanguage>(A("Languages")),
        });

        // Subscriptions: the organisation's subscriptions; a commissioned asset device counts as a subscribed entity.
        static bool Active(long org) => Org("Subscriptions", org).Any(s => Lng(s["State"]) == (byte)SubscriptionState.Active);
        static IEnumerable<JObject> Devices(long org) => A("AssetDevices").Where(d => Same(S.Find("Assets", d["Id"])?["OrgId"], org));
        On(SubscriptionRoutes.GetSubscriptionSummaryByOrgIdRoute, c =>
        {
            var subs = Org("Subscriptions", c.OrgId).Where(s => Lng(s["State"]) == 0).ToList();
            int Sum(string field) => subs.Sum(s => (int)Lng(s[field]));
            var self = subs.FirstOrDefault(s => Lng(s["SelfInstallSubscriptionAvailableQuantity"]) > 0);
            var tamper = subs.FirstOrDefault(s => Lng(s["TamperProofSubscriptionAvailableQuantity"]) > 0);
            return new DtoSubscriptionSummary
            {
                OrgId = c.OrgId, NextAvailableSelfInstallSubscriptionId = Lng(self?["Id"]), NextAvailableTamperProofSubscriptionId = Lng(tamper?["Id"]),
                TotalSelfInstallSubscriptionQuantity = Sum("SelfInstallSubscriptionQuantity"),
                TotalSelfInstallSubscriptionAvailableQuantity = Sum("SelfInstallSubscriptionAvailableQuantity"),
                TotalTamperProofSubscriptionQuantity = Sum("TamperProofSubscriptionQuantity"),
                TotalTamperProofSubscriptionAvailableQuantity = Sum("TamperProofSubscriptionAvailableQuantity"),
            };
        });
        On(SubscriptionRoutes.GetSubscriptionDetailCollectionByOrgIdRoute, c => Org("Subscriptions", c.OrgId).ToList());
        On(SubscriptionRoutes.HasSubscriptionsForAnyStateByOrgIdRoute, c => B(Org("Subscriptions", c.OrgId).Any()));
        On(SubscriptionRoutes.HasAnySubscriptionByOrgIdAndStateRoute, c => B(Org("Subscriptions", c.OrgId).Any(s => Same(s["State"], c.Body["ExtraEnum"]))));
        On(SubscriptionRoutes.HasValidSubscriptionByOrgIdRoute, c => B(Active(c.OrgId)));
        On(SubscriptionRoutes.GetSubscriptionEntityStateSummaryCollectionByOrgIdRoute, c =>
            Devices(c.OrgId).ToDictionary(d => Lng(d["Id"]), _ => (byte)(Active(c.OrgId) ? SubscriptionState.Active : SubscriptionState.NoSubscription)));
        On(SubscriptionRoutes.GetSubscriptionEntityStatusCollectionByOrgIdRoute, c =>
        {
            var sub = Org("Subscriptions", c.OrgId).FirstOrDefault(s => Lng(s["State"]) == 0);
            return Devices(c.OrgId).Select(d => new DtoSubscriptionEntityStatus
            {
                OrgId = c.OrgId, SubscriptionId = Lng(sub?["Id"]), SubscriptionName = Str(sub?["SubscriptionName"]), Imei = Lng(d["ImeiNumber"]),
                EntityId = Lng(d["Id"]), DeviceType = "Mobile", SubscriptionStatus = (byte)(sub != null ? SubscriptionState.Active : SubscriptionState.NoSubscription),
            }).ToList();
        });

        // System users; Logins keep each user's sign-in name and password.
        static JObject LoginOf(object userId) => A("Logins").FirstOrDefault(l => Same(l["UserId"], userId));
        On(SystemUserRoutes.GetSystemUserCollectionByOrgIdRoute, c => A("SystemUsers").Where(u =>
            (u["OrgSiteCollection"] as JObject)?.Properties().Select(p => p.Name).ToList() is not { Count: > 0 } orgs || orgs.Contains(c.OrgId.ToString())).ToList());
        On(SystemUserRoutes.GetSystemUserByIdRoute, c => Found(S.Find("SystemUsers", Id(c))));
        On(SystemUserRoutes.SaveSystemUserRoute, c =>
        {
            var id = Save(c, "SystemUsers");
            var user = S.Find("SystemUsers", id);
            if (Str(user["Password"]) is { Length: > 0 } password && LoginOf(id) is { } login)
            {
                login["Password"] = password;
                user["Password"] = null;
            }
            return user;
        });
        On(SystemUserRoutes.GetSystemUserPictureByIdRoute, c => S.Find("UserPictures", Id(c)));
        On(SystemUserRoutes.SaveSystemUserPictureRoute, c => SaveImage(c, "UserPictures", "SystemUsers"));
        On(SystemUserRoutes.DeleteSystemUserRoute, c => B(S.Remove("SystemUsers", Id(c))));
        On(SystemUserRoutes.GetSystemUserStatusByIdRoute, c => B(S.Find("SystemUsers", Id(c)) != null));
        On(SystemUserRoutes.UpdateSystemUsernameByIdRoute, c =>
        {
            var r = c.Req<DtoReqChangeSystemUsername>();
            if (LoginOf(r.CurrentUserId) is not { } login || Str(login["Password"]) != r.UserPassword || string.IsNullOrWhiteSpace(r.NewUserName)) return B(false);
            login["UserName"] = r.NewUserName.Trim();
            return B(true);
        });
        // Permissions: every permission asked for is granted on the organisations and sites that exist.
        Func<Call, object> authorize = c =>
        {
            var r = c.Req<DtoReqAuthorizeByIds>();
            var groups = (r.GroupIds ?? []).Where(g => S.Find("Organisations", g) != null || S.Find("Sites", g) != null).ToList();
            return (r.PermissionIds ?? []).Distinct().ToDictionary(p => p, _ => groups);
        };
        On(SystemUserRoutes.AuthorizeByGroupIdsRoute, authorize);
        On(SystemUserRoutes.GetAuthorizationByGroupIdCollectionRoute, authorize);
        On(SystemUserRoutes.HasAuthorizedPermissionTypeRoute, c => "true");
        On(SystemUserRoutes.GetAuthorizedSiteCollectionByPermissionTypeRoute, c => Org("Sites", c.OrgId).Select(s => Lng(s["Id"])).ToList());

        // Locations; addresses are looked up among the saved locations (nearest within 2 km, else the coordinates).
        static double Metres(DtoLatitudeLongitude a, DtoLatitudeLongitude b)
        {
            var x = (b.Longitude - a.Longitude) * Math.Cos((a.Latitude + b.Latitude) * Math.PI / 360);
            return Math.Sqrt(x * x + Math.Pow(b.Latitude - a.Latitude, 2)) * 111_195;
        }
        Func<Call, object> geocode = c =>
        {
            var r = c.Req<DtoReqLocationAndAddress>();
            var places = L<DtoLocationDetail>(A("Locations")).Where(l => l.CentrePoint != null).ToList();
            var found = (r.Locations ?? []).Select(p => places.MinBy(l => Metres(l.CentrePoint, p)) is { } n && Metres(n.CentrePoint, p) < 2000
                ? new DtoLatitudeLongitude(p.Latitude, p.Longitude, n.Address ?? n.Name)
                : new DtoLatitudeLongitude(p.Latitude, p.Longitude, FormattableString.Invariant($"{p.Latitude:0.00000}, {p.Longitude:0.00000}"))).ToList();
            found.AddRange((r.Addresses ?? []).Where(a => !string.IsNullOrWhiteSpace(a)).SelectMany(a => places
                .Where(l => (l.Address ?? "").Contains(a.Trim(), StringComparison.OrdinalIgnoreCase) || (l.Name ?? "").Contains(a.Trim(), StringComparison.OrdinalIgnoreCase))
                .Take(1).Select(l => new DtoLatitudeLongitude(l.CentrePoint.Latitude, l.CentrePoint.Longitude, l.Address))));
            return found;
        };
        On(LocationRoutes.GetAddressByLocationCoordinatesRoute, geocode);
        On(LocationRoutes.GetLocationCoordinatesByAddressRoute, geocode);
        On(LocationRoutes.GetLocationByIdRoute, c => Found(S.Find("Locations", Id(c))));
        On(LocationRoutes.GetLocationCollectionByOrgIdRoute, c => Org("Locations", c.OrgId).ToList());
        On(LocationRoutes.GetLocationSummaryCollectionByOrgIdRoute, c => Org("Locations", c.OrgId)
            .Select(l => new DtoGenericItemWithLongId { OrgId = c.OrgId, Id = Lng(l["Id"]), Description = Str(l["Name"]) }).ToList());
        On(LocationRoutes.SaveLocationRoute, c => Save(c, "Locations"));
        On(LocationRoutes.SaveLocationTypeRoute, c => Save(c, "LocationTypes"));
        On(LocationRoutes.DeleteLocationRoute, c => B(S.Remove("Locations", Id(c))));

        // Reminders.
        On(ReminderRoutes.GetReminderClassificationCollectionByOrgIdAndCategoryRoute, c =>
            A("ReminderClassifications").Where(r => Lng(r["Category"]) == Lng(c.Body["ExtraEnum"])).ToList());
        On(ReminderRoutes.GetReminderCollectionByOrgIdRoute, c => Org("Reminders", c.OrgId).ToList());
        On(ReminderRoutes.GetReminderDetailsByIdRoute, c => Found(S.Find("Reminders", Id(c))));
        On(ReminderRoutes.SaveReminderRoute, c => Save(c, "Reminders"));
        On(ReminderRoutes.SaveReminderClassificationRoute, c => Save(c, "ReminderClassifications"));
        On(ReminderRoutes.SaveReminderRecipientCollectionRoute, c =>
        {
            var d = c.Req<DtoReqGenericSave<DtoReminderRecipientCollection>>().Dto;
            if (S.Find("Reminders", d?.ReminderId) is not { } reminder) return Reply.NotFound;
            reminder["RecipientCollection"] = JArray.FromObject(d.RecipientCollection ?? [], Json);
            return "true";
        });
        On(ReminderRoutes.DeleteReminderRoute, c => B(S.Remove("Reminders", Id(c))));

        // Utilities (GET with query parameters).
        On(UtilityRoutes.GetConversionUnitDetailsRoute, c =>
        {
            var q = c.Request.Query;
            return Unit((UnitType)int.Parse(q["unitType"]), (ConsumptionType)byte.Parse(q["consumptionType"]), (MeasurementType)byte.Parse(q["measurementType"]));
        });
        On(UtilityRoutes.GetConvertedVolumeRoute, c =>
        {
            var q = c.Request.Query;
            static double Litres(string unit) => unit?.Trim().ToLowerInvariant() switch { "gal (us)" or "g (us)" => 3.785411784, "gal" or "g" => 4.54609, _ => 1 };
            var to = q["toUnitType"].ToString().Trim().ToLowerInvariant();
            double.TryParse(q["currentValue"], NumberStyles.Any, CultureInfo.InvariantCulture, out var value);
            return new DtoUnitOfMeasure(Math.Round(value * Litres(q["currentUnitType"]) / Litres(to), 2), to);
        });
        On(UtilityRoutes.PingServerRoute, c => "true");
        On(UtilityRoutes.GetServerVersionRoute, c => typeof(Handlers).Assembly.GetName().Version?.ToString());
        On(UtilityRoutes.InvalidateCacheRoute, c => "true");
    }

    // The unit a user's measurement and consumption settings give for a kind of value.
    static string Unit(UnitType unit, ConsumptionType consumption, MeasurementType measurement)
    {
        var volume = measurement switch { MeasurementType.Imperial => "gal", MeasurementType.USImperial or MeasurementType.SemiMetricUsGallons => "gal (us)", _ => "l" };
        var miles = measurement is MeasurementType.Imperial or MeasurementType.USImperial;
        var distance = miles ? "mi" : "km";
        return unit switch
        {
            UnitType.Volume or UnitType.Fuel => volume,
            UnitType.Distance or UnitType.Length => distance,
            UnitType.Speed => miles ? "mph" : "km/h",
            UnitType.Consumption or UnitType.DurationConsumption => consumption == ConsumptionType.VolumeUnitsPer100DistanceUnits ? $"{volume}/100{distance}"
                : miles ? (volume == "gal" ? "mpg" : "mpg (us)") : $"{distance}/{volume}",
            UnitType.Acceleration => miles ? "mph/s" : "km/h/s",
            UnitType.Altitude => miles ? "ft" : "m",
            UnitType.Temperature => measurement == MeasurementType.USImperial ? "°F" : "°C",
            UnitType.Weight => miles ? "lb" : "kg",
            _ => "",
        };
    }
}
