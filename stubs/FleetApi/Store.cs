// Stands in for the data behind the fleet web API: seed.json read once into areas (lists of the web API's DTOs, kept as
// JSON objects of exactly the DTO's shape), then changed in memory by the save, update and delete routes.
namespace FleetApi;

public sealed class Session
{
    public string Token, UserName;
    public long UserId, AccountId, OrgId;
    public SystemUserType UserType;
}

public sealed class Store
{
    public static readonly JsonSerializer Json = JsonSerializer.Create(TalsaTixJsonSettings.GetSerializerSettings());

    // Area of seed.json -> the DTO each of its items is read through; areas not named here (Logins, Videos, Photos) are kept as written.
    static readonly Dictionary<string, Type> Types = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Servers"] = typeof(DtoServerEnvironment), ["SystemUsers"] = typeof(DtoSystemUser), ["Organisations"] = typeof(DtoOrganisationDetail),
        ["Sites"] = typeof(DtoSiteDetail), ["Assets"] = typeof(DtoAssetDetail), ["AssetDevices"] = typeof(DtoAssetDeviceDetail),
        ["AssetImages"] = typeof(DtoGenericImage), ["DriverImages"] = typeof(DtoGenericImage), ["UserPictures"] = typeof(DtoGenericImage),
        ["EventThresholdDefaults"] = typeof(DtoAssetDeviceEventThreshold), ["MobileDeviceTypes"] = typeof(DtoAssetMobileDeviceType),
        ["VinDetails"] = typeof(DtoAssetVinDetails), ["ConfigGroups"] = typeof(DtoConfigGroup), ["Drivers"] = typeof(DtoDriver),
        ["Events"] = typeof(DtoEvent), ["EventItems"] = typeof(DtoEventItem), ["Positions"] = typeof(DtoPositionExtended),
        ["TrackPositions"] = typeof(DtoTrackPosition), ["Trips"] = typeof(DtoTrip), ["SubTrips"] = typeof(DtoSubTrip), ["TripUpdates"] = typeof(DtoTripUpdate),
        ["Notifications"] = typeof(DtoNotification), ["NotificationRules"] = typeof(DtoNotificationRule),
        ["NotificationEventItems"] = typeof(DtoNotificationEventItem), ["Locations"] = typeof(DtoLocationDetail),
        ["LocationTypes"] = typeof(DtoGenericItemWithStringId), ["CostEntries"] = typeof(DtoCostEntry), ["FuelPurchases"] = typeof(DtoFuelPurchaseEntry),
        ["MedicalAndRoadsideAssist"] = typeof(DtoMedicalAndRoadsideAssist), ["Countries"] = typeof(DtoCountry), ["AssetTypes"] = typeof(DtoAssetType),
        ["FuelTypes"] = typeof(DtoFuelType), ["AssetIcons"] = typeof(DtoAssetIconName), ["AssetColours"] = typeof(DtoAssetIconColor),
        ["MeasurementUnitTypes"] = typeof(DtoMeasurementUnitType), ["ConsumptionUnitTypes"] = typeof(DtoConsumptionUnitType),
        ["DisplayFormats"] = typeof(DtoCountryDisplayFormat), ["Languages"] = typeof(DtoCountryLanguage), ["TimeZones"] = typeof(DtoCountryTimeZone),
        ["RegionalTimeZones"] = typeof(DtoTimeZone), ["Locales"] = typeof(DtoLocaleEntry), ["LocationShapeTypes"] = typeof(DtoLocationShapeType),
        ["LocationColours"] = typeof(DtoLocationColour), ["CostTypes"] = typeof(DtoCostType), ["Currencies"] = typeof(DtoCurrencyType),
        ["TripClassifications"] = typeof(DtoTripClassificationType), ["ReminderTypes"] = typeof(DtoReminderClassificationType),
        ["CostClassifications"] = typeof(DtoCostClassificationType), ["Reminders"] = typeof(DtoReminderDetail),
        ["ReminderClassifications"] = typeof(DtoReminderClassification), ["Subscriptions"] = typeof(DtoSubscriptionDetail),
        ["SubscriptionStatements"] = typeof(DtoSubscriptionStatement), ["DeviceTokens"] = typeof(DtoDeviceToken),
    };

    public readonly object Gate = new();
    public readonly Dictionary<string, Session> Sessions = new();
    readonly Dictionary<string, List<JObject>> _areas = new(StringComparer.OrdinalIgnoreCase);
    long _nextId = 900000;

    public Store(string seedPath)
    {
        var root = Parse(File.ReadAllText(seedPath));
        // Seed dates are moved by whole days so that SeedDate becomes today: the trips and events stay recent.
        var shift = root["SeedDate"] is JValue d ? DateTime.Today - DateTime.Parse((string)d, CultureInfo.InvariantCulture).Date : TimeSpan.Zero;
        var reader = JsonSerializer.Create(TalsaTixJsonSettings.GetSerializerSettings());
        reader.Converters.Add(new SeedDates(shift));
        foreach (var (name, value) in root)
            if (value is JArray or JObject)
                _areas[name] = (value is JArray a ? a.OfType<JObject>() : [(JObject)value])
                    .Select(o => Types.TryGetValue(name, out var t) ? Norm(t, o, reader) : o).ToList();
    }

    public List<JObject> this[string area] => _areas.TryGetValue(area, out var l) ? l : _areas[area] = [];

    public long NextId() => Interlocked.Increment(ref _nextId);

    public static JObject Parse(string text)
    {
        if (string.IsNullOrWhiteSpace(text)) return new JObject();
        using var r = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
        return JObject.Load(r);
    }

    // Reads a JSON value through the DTO type and back, so it carries exactly the DTO's fields.
    public static JObject Norm(Type t, JToken o, JsonSerializer s = null) => JObject.FromObject(o.ToObject(t, s ?? Json), Json);

    public static string Str(JToken t) => t is JValue { Value: not null } v ? Convert.ToString(v.Value, CultureInfo.InvariantCulture) : null;

    public static long Lng(JToken t) => long.TryParse(Str(t), out var v) ? v : 0;

    public static bool Same(JToken t, object v) =>
        Str(t) is { } s && string.Equals(s, v is JToken j ? Str(j) : Convert.ToString(v, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);

    public JObject Find(string area, object id, string key = "Id") => this[area].FirstOrDefault(o => Same(o[key], id));

    // A clock time as the web API's zoned date (UTC).
    public static DtoZonedDateTime Zoned(DateTime d)
    {
        var z = d.ToZonedDateTime();
        z.DateTimeUtc = z.DateTime;
        return z;
    }

    public T Get<T>(JToken o) => o == null ? default : o.ToObject<T>(Json);

    // Stores an item under its key, replacing the one with the same key; a blank or zero key gets a new id.
    public JObject Put(string area, JToken item, string key = "Id")
    {
        var type = Types[area];
        var o = Norm(type, item ?? new JObject());
        if (Str(o[key]) is null or "" or "0")
            o[key] = type.GetProperty(key)?.PropertyType == typeof(string) ? NextId().ToString() : NextId();
        var list = this[area];
        var i = list.FindIndex(x => Same(x[key], o[key]));
        if (i < 0) list.Add(o); else list[i] = o;
        return o;
    }

    public bool Remove(string area, object id, string key = "Id") => this[area].RemoveAll(o => Same(o[key], id)) > 0;
}

// Seed dates may be written as plain date-time text, for a zoned date as well; each is moved by the seed's day shift.
sealed class SeedDates(TimeSpan shift) : JsonConverter
{
    public override bool CanWrite => false;

    public override bool CanConvert(Type t) => t == typeof(DtoZonedDateTime) || t == typeof(DateTime) || t == typeof(DateTime?);

    public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
    {
        if (r.TokenType == JsonToken.Null) return null;
        if (r.TokenType == JsonToken.StartObject) return JObject.Load(r).ToObject(t, Store.Json);
        var d = (r.Value is DateTime v ? v : DateTime.Parse((string)r.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)) + shift;
        return t == typeof(DtoZonedDateTime) ? Store.Zoned(d) : d;
    }

    public override void WriteJson(JsonWriter w, object value, JsonSerializer s) => throw new NotSupportedException();
}
