// Stands in for the fleet web API's controllers: sessions, server list, groups, assets and their devices, drivers,
// selections, subscriptions, system users, locations, reminders, devices and utilities (trips, events, positions,
// notifications, logbook and dashboard are in Handlers.Activity.cs). A handler gets the call and returns the envelope's data.
using static TalsaTix.Mobile.Core.WebApi.Shared.Routes.FleetWebApiRoutes;
using static FleetApi.Store;

namespace FleetApi;

public sealed record Reply(object Data, int Status = 200, string Message = null, string Token = null)
{
    public static Reply Unauthorized => new(null, 401, "Unauthorized: no valid session token");
    public static Reply NotFound => new(null, 404, "Not found");
}

public sealed record Raw(byte[] Data, string ContentType);

public sealed class Call(Store store, HttpRequest request, JObject body, string token)
{
    public JObject Body => body;
    public HttpRequest Request => request;
    public string Token => token;
    public Session Session => token != null && store.Sessions.TryGetValue(token, out var s) ? s : null;
    public string BaseUrl => $"{request.Scheme}://{request.Host}";
    public T Req<T>() => body.ToObject<T>(Json);

    // The organisation asked about: the request's OrgId, else the orgid header, else the session's.
    public long OrgId
    {
        get
        {
            var o = Lng(body["OrgId"]);
            if (o == 0) long.TryParse(request.Headers["x-talsatix-fleet-orgid"], out o);
            return o != 0 ? o : Session?.OrgId ?? 0;
        }
    }
}

public static partial class Handlers
{
    static Store S;
    static readonly Dictionary<string, Func<Call, object>> H = new();

    static void On(WebRouteDefinition route, Func<Call, object> handle) => H[route.Uri] = handle;
    static List<JObject> A(string area) => S[area];
    static IEnumerable<JObject> Org(string area, long org) => A(area).Where(o => Same(o["OrgId"], org));
    static List<T> L<T>(IEnumerable<JObject> items) => items.Select(o => o.ToObject<T>(Json)).ToList();
    static long Id(Call c) => Lng(c.Body["Id"]);
    static List<long> Ids(Call c) => (c.Body["IdList"] as JArray)?.Select(Lng).ToList() ?? [];
    static string B(bool v) => v ? "true" : "false";
    static object Found(JObject o) => o ?? (object)Reply.NotFound;
    static DateTime? When(JToken zoned) => zoned?["DateTime"] is JValue { Value: not null } v ? (DateTime)v : null;
    static IEnumerable<long> SitesOf(JObject driver) =>
        ((driver["SiteIdCollection"] as JArray)?.Select(Lng) ?? []).Append(Lng(driver["SiteId"])).Where(s => s != 0).Distinct();

    // The organisations a user belongs to: the keys of its OrgSiteCollection, or every organisation when it names none.
    static List<JObject> UserOrgs(long userId)
    {
        var keys = (S.Find("SystemUsers", userId)?["OrgSiteCollection"] as JObject)?.Properties().Select(p => p.Name).ToList();
        return A("Organisations").Where(o => keys is not { Count: > 0 } || keys.Contains(Str(o["Id"]))).ToList();
    }

    // Saves the request's Dto in an area (key from the Dto, else the request's Id/IdString) and answers the saved key.
    static string Save(Call c, string area, string key = "Id")
    {
        var dto = c.Body["Dto"] as JObject ?? new JObject();
        if (Str(dto[key]) is null or "" or "0") dto[key] = Str(c.Body["IdString"]) is { Length: > 0 } s ? s : c.Body["Id"];
        var saved = S.Put(area, dto, key);
        if (saved["OrgId"] is { } org && Str(org) is null or "" or "0") saved["OrgId"] = org.Type == JTokenType.Integer ? c.OrgId : c.OrgId.ToString();
        return Str(saved[key]);
    }

    // An image saved for an asset, driver or user: kept in its area, the owner's ImageUrl/HasImage follow; no data deletes it.
    static string SaveImage(Call c, string area, string owner, Func<long, WebRouteDefinition> urlRoute = null, string idName = null)
    {
        var id = Id(c);
        var img = c.Body["Dto"] as JObject;
        var has = img != null && (Str(img["Data"]) ?? Str(img["DataString"])) is { Length: > 0 };
        var url = !has ? "" : urlRoute == null ? null : $"{c.BaseUrl}/" + urlRoute(id).ToUri(new Dictionary<string, string>
            { ["orgId"] = c.OrgId.ToString(), [idName] = id.ToString(), ["width"] = "0", ["height"] = "0" });
        if (has)
        {
            img["Id"] = id;
            img["ImageUrl"] = url;
            S.Put(area, img);
        }
        else S.Remove(area, id);
        if (S.Find(owner, id) is { } o)
        {
            if (o.ContainsKey("ImageUrl")) o["ImageUrl"] = url;
            if (o.ContainsKey("HasImage")) o["HasImage"] = has;
        }
        return url ?? B(has);
    }

    static object Image(string area, object id, string key = "Id")
    {
        var i = S.Find(area, id, key);
        var data = i?["Data"] is JValue { Value: byte[] b } ? b : Str(i?["DataString"]) is { } s ? Convert.FromBase64String(s) : null;
        return data == null ? Reply.NotFound : new Raw(data, Str(i["ContentType"]) ?? "image/jpeg");
    }

    // An event's video clip or photo, kept with the relative link the event names it by.
    public static object Clip(string url) => Image("Videos", url, "Url") is Raw clip ? clip : Image("Photos", url, "Url");

    static Reply SessionReply(Session s, byte platform, string environment, bool mustChooseOrg) => new(new DtoSystemUserSession
    {
        PlatformType = platform,
        EnvironmentName = environment,
        Session = new DtoSession { Status = AuthenticateResultStatus.Success, UserName = s.UserName, SessionToken = s.Token, SessionTimoutMinutes = 60, AccountId = s.AccountId },
        SystemUser = S.Get<DtoSystemUser>(S.Find("SystemUsers", s.UserId)),
        SystemUserType = (byte)s.UserType,
        SystemUserTypeString = s.UserType.ToString(),
        MustChooseOrg = mustChooseOrg,
    }, Token: s.Token);

    public static Dictionary<string, Func<Call, object>> Build(Store store)
    {
        S = store;
        Core();
        Lookups();
        Activity();
        return H;
    }

    static void Core()
    {
        // Each server is this host; the app takes a server's friendly name as the host of its relative media links.
        On(ExternalRoutes.GetServerEnvironmentCollectionRoute, c => L<DtoServerEnvironment>(A("Servers")).Select(s =>
        {
            s.URI = new Dictionary<string, string> { ["FleetMobileApi"] = c.BaseUrl };
            s.FriendlyName = c.Request.Host.Value;
            return s;
        }).ToList());

        // Sessions: the seed's Logins hold user name, password, user id, account id and user type.
        On(SessionRoutes.SessionLoginRoute, c =>
        {
            var r = c.Req<DtoReqSessionLogin>();
            var login = A("Logins").FirstOrDefault(l => Same(l["UserName"], r.UserName?.Trim()) && Str(l["Password"]) == r.Password);
            if (login == null) return new Reply(null, 401, "Invalid user name or password");
            var userId = Lng(login["UserId"]);
            var orgs = UserOrgs(userId);
            var s = new Session
            {
                Token = Guid.NewGuid().ToString("N"), UserName = Str(login["UserName"]), UserId = userId, AccountId = Lng(login["AccountId"]),
                UserType = Enum.Parse<SystemUserType>(Str(login["SystemUserType"]) ?? "Basic", true),
                OrgId = r.OrgId != 0 ? r.OrgId : orgs.Select(o => Lng(o["Id"])).FirstOrDefault(),
            };
            S.Sessions[s.Token] = s;
            return SessionReply(s, (byte)r.PlatformType, r.EnvironmentName, r.OrgId == 0 && orgs.Count > 1);
        });
        On(SessionRoutes.SessionRefreshRoute, c =>
            S.Sessions.TryGetValue(Str(c.Body["SessionToken"]) ?? c.Token ?? "", out var s)
                ? SessionReply(s, byte.TryParse(c.Request.Headers["x-talsatix-fleet-plat"], out var p) ? p : (byte)0, c.Request.Headers["x-talsatix-fleet-env"], false)
                : Reply.Unauthorized);
        On(SessionRoutes.SessionLogoutRoute, c =>
        {
            S.Sessions.Remove(Str(c.Body["SessionToken"]) ?? c.Token ?? "");
            return "true";
        });
        On(SessionRoutes.SendForgotPasswordEmailRoute, c => B(A("Logins").Any(l => Same(l["UserName"], c.Body["ExtraString"]))
                                                             || A("SystemUsers").Any(u => Same(u["EmailAddress"], c.Body["ExtraString"]))));
        On(SessionRoutes.ReloadOrgSessionOnChangeRoute, c =>
        {
            if (S.Find("Organisations", c.OrgId) is not { } org) return Reply.NotFound;
            c.Session.OrgId = c.OrgId;
            return new DtoSystemUserOrgSession { SystemUserType = (byte)c.Session.UserType, OrganisationDetail = S.Get<DtoOrganisationDetail>(org) };
        });

        // Organisations and sites.
        On(GroupRoutes.Orgs.GetOrganisationDetailByIdRoute, c => Found(S.Find("Organisations", Id(c) != 0 ? Id(c) : c.OrgId)));
        On(GroupRoutes.Orgs.GetOrganisationCollectionByIdListRoute, c => L<DtoOrganisation>(A("Organisations").Where(o => Ids(c).Contains(Lng(o["Id"])))));
        On(GroupRoutes.Orgs.GetOrganisationCollectionByUserIdRoute, c => L<DtoOrganisation>(UserOrgs(c.Session.UserId)));
        On(GroupRoutes.Orgs.SaveOrganisationRoute, c => Save(c, "Organisations"));
        On(GroupRoutes.Orgs.GetOrgClassificationCollectionByOrgIdAsyncRoute, c => new DtoOrgClassificationCollection
        {
            LocationTypeCollection = L<DtoGenericItemWithStringId>(A("LocationTypes")),
            TripTypeCollection = L<DtoTripClassificationType>(A("TripClassifications")),
            ReminderTypeCollection = L<DtoReminderClassificationType>(A("ReminderTypes")),
            CostTypeCollection = L<DtoCostClassificationType>(A("CostClassifications")),
        });
        On(GroupRoutes.Orgs.GetMedicalAndRoadsideAssistNumbersRoute, c => A("MedicalAndRoadsideAssist").FirstOrDefault());
        On(GroupRoutes.Sites.GetSiteDetailByIdRoute, c => Found(S.Find("Sites", Id(c))));
        On(GroupRoutes.Sites.GetSiteCollectionByIdListRoute, c => L<DtoSite>(A("Sites").Where(s => Ids(c).Contains(Lng(s["Id"])))));
        On(GroupRoutes.Sites.GetSiteCollectionByOrgIdRoute, c => L<DtoSite>(Org("Sites", c.OrgId)));
        On(GroupRoutes.Sites.SaveSiteRoute, c => Save(c, "Sites"));
        On(GroupRoutes.Legacy.GetOrgAndSiteCollectionUserIdRoute, c =>
        {
            var orgs = UserOrgs(c.Session.UserId);
            return new DtoOrgAndSiteCollection
            {
                OrganisationCollection = L<DtoOrganisation>(orgs),
                SiteCollection = L<DtoSite>(A("Sites").Where(s => orgs.Any(o => Same(o["Id"], s["OrgId"])))),
            };
        });

        // Assets (the list shape names the default driver where the detail names the driver).
        static List<DtoAsset> Assets(IEnumerable<JObject> items) => items.Select(a =>
        {
            var dto = a.ToObject<DtoAsset>(Json);
            dto.DefaultDriverId = Lng(a["DriverId"]);
            dto.DefaultDriverName = Str(a["DriverName"]);
            dto.Type = Str(a["AssetType"]?["Name"]);
            return dto;
        }).ToList();
        static string Plate(JToken t) => Str(t)?.Replace(" ", "").ToUpperInvariant();
        On(AssetRoutes.GetAssetDetailByIdRoute, c => Found(S.Find("Assets", Id(c))));
        On(AssetRoutes.SaveAssetRoute, c =>
        {
            // The asset's driver name is its driver's.
            var asset = S.Find("Assets", Save(c, "Assets"));
            asset["DriverName"] = Str(S.Find("Drivers", asset["DriverId"])?["Name"]);
            return Str(asset["Id"]);
        });
        On(AssetRoutes.DeleteAssetRoute, c => B(S.Remove("Assets", Id(c))));
        On(AssetRoutes.GetAssetCollectionByOrgIdRoute, c => Assets(Org("Assets", c.OrgId)));
        On(AssetRoutes.GetAssetCollectionBySiteIdListRoute, c => Assets(A("Assets").Where(a => Ids(c).Contains(Lng(a["SiteId"])))));
        On(AssetRoutes.IsAssetRegNumberUniqueByOrgIdRoute, c => B(!Org("Assets", c.OrgId).Any(a =>
            !Same(a["Id"], c.Body["AssetId"]) && Plate(a["RegistrationNo"]) == Plate(c.Body["RegNumber"]))));
        On(AssetRoutes.GetConfigGroupCollectionByOrgIdRoute, c => A("ConfigGroups"));
        On(AssetRoutes.GetAssetImageByIdRoute, c => S.Find("AssetImages", Id(c)));
        On(AssetRoutes.SaveAssetImageRoute, c => SaveImage(c, "AssetImages", "Assets", _ => AssetRoutes.GetAssetImageUrlByIdAsyncRoute, "assetId"));
        On(AssetRoutes.GetAssetImageUrlByIdAsyncRoute, c => Image("AssetImages", c.Request.RouteValues["assetId"]));
        // An unknown VIN has no details: no data, which the app takes as "VIN not found".
        On(AssetRoutes.GetAssetVinDetailsByVinNumberRoute, c => S.Find("VinDetails", c.Body["ExtraString"], "VinNumber"));
        On(AssetRoutes.UpdateAssetOdometerRoute, c => "true");

        // Asset devices: commissioning takes a self-install credit from an active subscription, decommissioning gives it back.
        static JObject Credit(long org) => Org("Subscriptions", org).FirstOrDefault(s => Lng(s["State"]) == 0 && Lng(s["SelfInstallSubscriptionAvailableQuantity"]) > 0);
        On(AssetDeviceRoutes.GetAssetDeviceDetailByIdRoute, c => S.Find("AssetDevices", Id(c)));
        On(AssetDeviceRoutes.GetAssetDeviceEventThresholdDefaultsByIdRoute, c => A("EventThresholdDefaults").FirstOrDefault());
        On(AssetDeviceRoutes.GetAvailableAssetMobileDeviceTypeCollectionRoute, c => A("MobileDeviceTypes"));
        Func<Call, object> saveDevice = c =>
        {
            var id = Id(c);
            var dto = c.Body["Dto"] as JObject ?? new JObject();
            dto["Id"] = id;
            if (Str(dto["ImeiNumber"]) is { Length: > 0 } imei && A("AssetDevices").Any(d => !Same(d["Id"], id) && Same(d["ImeiNumber"], imei)))
                return ((byte)MobileDeviceRegistrationStatus.ImeiAlreadyInUse).ToString();
            if (S.Find("AssetDevices", id) == null)
            {
                if (Credit(c.OrgId) is not { } sub) return ((byte)MobileDeviceRegistrationStatus.NoSubscriptionCredits).ToString();
                sub["SelfInstallSubscriptionAvailableQuantity"] = Lng(sub["SelfInstallSubscriptionAvailableQuantity"]) - 1;
            }
            S.Put("AssetDevices", dto);
            if (S.Find("Assets", id) is { } a)
            {
                a["IsCommissioned"] = true;
                // The unit's config group is its asset's.
                if (A("ConfigGroups").FirstOrDefault(g => Same(g["Id"], dto["ConfigGroupId"])) is { } group) a["ConfigGroup"] = group.DeepClone();
            }
            return ((byte)MobileDeviceRegistrationStatus.Successful).ToString();
        };
        On(AssetDeviceRoutes.SaveAssetDeviceDetailRoute, saveDevice);
        On(AssetDeviceRoutes.AddOrUpdateMobileUnitRoute, saveDevice);
        On(AssetDeviceRoutes.DeleteAssetDeviceRoute, c =>
        {
            if (!S.Remove("AssetDevices", Id(c))) return B(false);
            if (S.Find("Assets", Id(c)) is { } a) a["IsCommissioned"] = false;
            if (Org("Subscriptions", c.OrgId).FirstOrDefault(s => Lng(s["State"]) == 0) is { } sub)
                sub["SelfInstallSubscriptionAvailableQuantity"] = Lng(sub["SelfInstallSubscriptionAvailableQuantity"]) + 1;
            return B(true);
        });
        On(AssetDeviceRoutes.IsAssetDeviceCommissionedRoute, c => B(S.Find("AssetDevices", Id(c)) != null));
        On(AssetDeviceRoutes.GetCommissionedAssetCollectionRoute, c =>
            Org("Assets", c.OrgId).Where(a => S.Find("AssetDevices", a["Id"]) != null).Select(a => Lng(a["Id"])).ToList());

        // Drivers.
        On(DriverRoutes.GetDriverCollectionByOrgIdRoute, c => Org("Drivers", c.OrgId).ToList());
        On(DriverRoutes.GetSiteDriverCollectionByOrgIdRoute, c => Org("Drivers", c.OrgId)
            .SelectMany(d => SitesOf(d).Select(s => (Site: s, Driver: Lng(d["Id"])))).GroupBy(x => x.Site)
            .Select(g => new DtoSiteDriverCollection { SiteId = g.Key, DriverIdCollection = g.Select(x => x.Driver).ToList() }).ToList());
        On(DriverRoutes.GetDriverImageByIdRoute, c => S.Find("DriverImages", Id(c)));
        On(DriverRoutes.SaveDriverImageRoute, c => SaveImage(c, "DriverImages", "Drivers", _ => DriverRoutes.GetDriverImageUrlByIdAsyncRoute, "driverId"));
        On(DriverRoutes.GetDriverImageUrlByIdAsyncRoute, c => Image("DriverImages", c.Request.RouteValues["driverId"]));

        // Push notification device tokens.
        On(DeviceRoutes.RegisterDeviceTokenRoute, c =>
        {
            S.Put("DeviceTokens", c.Body["Dto"], "DeviceToken");
            return "true";
        });
        On(DeviceRoutes.DeRegisterDeviceTokenRoute, c =>
        {
            S.Remove("DeviceTokens", c.Body["Dto"]?["DeviceToken"], "DeviceToken");
            return "true";
        });
    }
}
