// Stands in for the fleet web API's activity controllers: events, positions and AVL trails, trips (pages with their events,
// costs and fuel purchases), notifications and their rules, the cost and fuel logbook, and the dashboard figures.
using static TalsaTix.Mobile.Core.WebApi.Shared.Routes.FleetWebApiRoutes;
using static FleetApi.Store;

namespace FleetApi;

public static partial class Handlers
{
    const int TripPageSize = 10;

    // The asset and time span of a trip, or of one of its sub-trips.
    static (long Asset, DateTime From, DateTime To)? Span(long tripId, long? subTripId)
    {
        if (S.Find("Trips", tripId, "TripId") is not { } t) return null;
        var sub = subTripId is > 0 ? A("SubTrips").FirstOrDefault(x => Same(x["SubTripId"], subTripId)) : null;
        return (Lng(t["AssetId"]), When(sub?["Depart"] ?? t["StartTime"]) ?? DateTime.MinValue, When(sub?["Halt"] ?? t["EndTime"]) ?? DateTime.MaxValue);
    }

    static IEnumerable<JObject> Between(string area, string time, string key, long who, DateTime from, DateTime to) =>
        A(area).Where(x => Same(x[key], who) && When(x[time]) is { } d && d >= from && d <= to).OrderBy(x => When(x[time]));

    static IEnumerable<JObject> EventsOf(string key, long who, DateTime from, DateTime to, IEnumerable<long> eventIds) =>
        Between("EventItems", "StartTime", key, who, from, to).Where(e => eventIds?.Any() != true || eventIds.Contains(Lng(e["EventId"])));

    // A page of an asset's or driver's trips, newest first (before/after a given trip), and the time window it covers.
    static (List<JObject> Trips, DateTime From, DateTime To, DtoReqTripsGetTripListByAssetId Req) TripPage(Call c, string key)
    {
        var r = c.Req<DtoReqTripsGetTripListByAssetId>();
        var all = A("Trips").Where(t => Same(t[key], r.AssetOrDriverId)).OrderByDescending(t => When(t["StartTime"])).ToList();
        var before = r.BeforeTripId is { } b ? all.FindIndex(t => Same(t["TripId"], b)) : -1;
        var after = r.AfterTripId is { } a ? all.FindIndex(t => Same(t["TripId"], a)) : -1;
        var start = before + 1;
        var page = after >= 0 ? all.Take(after).ToList() : all.Skip(start).Take(TripPageSize).ToList();
        var to = before >= 0 ? When(all[before]["StartTime"]) ?? DateTime.MaxValue : DateTime.MaxValue;
        var from = after >= 0 ? When(all[after]["StartTime"]) ?? DateTime.MinValue
            : start + page.Count < all.Count ? When(page[^1]["StartTime"]) ?? DateTime.MinValue : DateTime.MinValue;
        return (page, from, to, r);
    }

    // Entries listed newest first that come after the one with the given id (the last the app holds), or all when it is not among them.
    static List<JObject> After(IEnumerable<JObject> newestFirst, long? lastId)
    {
        var list = newestFirst.ToList();
        return list.Skip(lastId is { } id ? list.FindIndex(x => Same(x["Id"], id)) + 1 : 0).ToList();
    }

    static object Trail(Call c, string key)
    {
        var r = c.Req<DtoReqEntityAvlPositions>();
        var trip = A("Trips").Where(t => Same(t[key], r.Id)).MaxBy(t => When(t["StartTime"]));
        if (trip == null) return new DtoTrack { TripId = r.TripId, PositionId = r.PositionId };
        var tripId = Lng(trip["TripId"]);
        var points = Between("TrackPositions", "TimeStamp", "AssetId", Lng(trip["AssetId"]), When(trip["StartTime"]) ?? DateTime.MinValue, When(trip["EndTime"]) ?? DateTime.MaxValue)
            .Where(p => tripId != r.TripId || Lng(p["Id"]) > r.PositionId).ToList();
        return new DtoTrack
        {
            TripId = tripId, PositionId = points.Count > 0 ? Lng(points[^1]["Id"]) : r.PositionId, Positions = L<DtoTrackPosition>(points),
            IsAssetInTrip = When(trip["EndTime"]) > DateTime.Now, RefreshDataOrMap = tripId != r.TripId,
        };
    }

    // The user's notifications newest first; for more, those older than the oldest the app holds.
    static List<JObject> Notifications(Call c, DateTime? before)
    {
        var orgs = UserOrgs(c.Session.UserId).Select(o => Lng(o["Id"])).ToList();
        return A("Notifications").Where(n => orgs.Contains(Lng(n["OrgId"])) && (before == null || (DateTime)n["CreatedUtcTime"] < before))
            .OrderByDescending(n => (DateTime)n["CreatedUtcTime"]).ToList();
    }

    static string DeleteAll(Call c, string area)
    {
        foreach (var id in c.Req<DtoReqGenericObjectPost<DtoNotificationDelete>>().Dto?.NotificationIds ?? []) S.Remove(area, id, "NotificationId");
        return "true";
    }

    static List<JObject> Logbook(Call c, string area)
    {
        var r = c.Req<DtoReqGenericGetByDateRange>();
        return Between(area, "Date", "AssetId", r.Id, r.FromDate?.DateTime ?? DateTime.MinValue, r.ToDate?.DateTime ?? DateTime.MaxValue).Reverse().ToList();
    }

    // The dashboard's entities (assets, or drivers) on the chosen sites, their names, and the chosen period (a details request's whole days).
    sealed record Board(DtoReqDashboardGetCollection Req, string Key, Dictionary<long, string> Names, DateTime From, DateTime To)
    {
        public IEnumerable<JObject> Of(string area, string time) =>
            A(area).Where(x => Names.ContainsKey(Lng(x[Key])) && When(x[time]) is { } d && d >= From && d < To);
    }

    static Board Dashboard(Call c, bool ownDates)
    {
        var r = c.Req<DtoReqDashboardGetCollection>();
        var sites = r.SiteIdCollection?.ToHashSet() ?? [];
        var drivers = r.EntityType == EntityType.Driver;
        var names = (drivers ? Org("Drivers", c.OrgId).Where(d => SitesOf(d).Any(sites.Contains)) : Org("Assets", c.OrgId).Where(a => sites.Contains(Lng(a["SiteId"]))))
            .ToDictionary(e => Lng(e["Id"]), e => Str(e["Name"]));
        var today = DateTime.Today;
        var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
        var (from, to) = ownDates && r.StartDate != null ? (r.StartDate.DateTime.Date, (r.EndDate ?? r.StartDate).DateTime.Date.AddDays(1)) : r.SelectedDate switch
        {
            SelectedDateType.Today => (today, today.AddDays(1)),
            SelectedDateType.Yesterday => (today.AddDays(-1), today),
            SelectedDateType.LastWeek => (monday.AddDays(-7), monday),
            SelectedDateType.Last7Days => (today.AddDays(-7), today),
            SelectedDateType.ThisWeek => (monday, today.AddDays(1)),
            SelectedDateType.ThisMonth => (new DateTime(today.Year, today.Month, 1), today.AddDays(1)),
            SelectedDateType.ThisYear => (new DateTime(today.Year, 1, 1), today.AddDays(1)),
            _ => (r.StartDate?.DateTime ?? DateTime.MinValue, r.EndDate?.DateTime ?? DateTime.MaxValue),
        };
        return new Board(r, drivers ? "DriverId" : "AssetId", names, from, to);
    }

    // Each day of the period (when it is a month or less, else each day with trips) with its trips.
    static List<(DateTime Day, List<JObject> Trips)> Days(Board b)
    {
        var trips = b.Of("Trips", "StartTime").ToList();
        var days = b.To - b.From <= TimeSpan.FromDays(31)
            ? Enumerable.Range(0, (int)Math.Ceiling((b.To - b.From).TotalDays)).Select(i => b.From.Date.AddDays(i))
            : trips.Select(t => When(t["StartTime"]).Value.Date).Distinct().Order();
        return days.Select(d => (d, trips.Where(t => When(t["StartTime"]).Value.Date == d).ToList())).ToList();
    }

    static double Distance(JObject trip) => (double?)trip["Distance"]?["Value"] ?? 0;
    static double Hours(JObject trip) => (When(trip["EndTime"]) - When(trip["StartTime"]))?.TotalHours ?? 0;
    static string DistanceUnit => Str(A("Trips").FirstOrDefault()?["Distance"]?["Unit"]) ?? "km";
    static DtoDateTimeParts Parts(DateTime d) => new() { Day = d.Day, Month = d.ToString("MMM", CultureInfo.InvariantCulture), Year = d.Year };
    static DtoTimeParts Clock(double hours)
    {
        var minutes = (int)Math.Round(hours * 60);
        return new() { Hours = minutes / 60, Minutes = minutes % 60 };
    }

    // Each row twice, as the details widgets read them: "b" ranked from the most, "t" ranked from the least.
    static List<(T Row, int Rank, string Indicator)> Ranked<T>(IEnumerable<T> rows, Func<T, double> value)
    {
        var most = rows.OrderByDescending(value).ToList();
        return most.Select((x, i) => (x, i + 1, "b")).Concat(Enumerable.Reverse(most).Select((x, i) => (x, i + 1, "t"))).ToList();
    }

    static List<((long Id, double Value) Row, int Rank, string Indicator)> Ranked(Board b, Func<JObject, double> value) =>
        Ranked(b.Of("Trips", "StartTime").GroupBy(t => Lng(t[b.Key])).Select(g => (Id: g.Key, Value: g.Sum(value))), x => x.Value);

    static void Activity()
    {
        // Events and positions.
        On(EventRoutes.GetEventCollectionByOrgIdRoute, c => A("Events").Where(e => Lng(e["OrgId"]) is var o && (o == 0 || o == c.OrgId)).ToList());
        On(EventRoutes.GetEventItemCollectionByTripInfoRoute, c =>
        {
            var r = c.Req<DtoReqEventGetEventListByTripInfo>();
            return Span(r.TripId, r.SubTripId) is { } s ? EventsOf("AssetId", s.Asset, s.From, s.To, r.EventIds).ToList() : [];
        });
        On(PositionRoutes.GetLatestPositionCollectionByAssetAndDriverIdsRoute, c =>
        {
            var r = c.Req<DtoReqPositionGetLatestPositions>();
            return A("Positions").Where(p => r.AssetIds?.Contains(Lng(p["AssetId"])) == true || r.DriverIds?.Contains(Lng(p["DriverId"])) == true).ToList();
        });
        On(PositionRoutes.GetPositionCollectionByTripIdRoute, c =>
        {
            var r = c.Req<DtoReqPositionGetPositionsForTrip>();
            return Span(r.TripId, r.SubTripId) is { } s ? L<DtoPosition>(Between("TrackPositions", "TimeStamp", "AssetId", s.Asset, s.From, s.To)) : [];
        });
        On(AvlRoutes.GetAvlCollectionByAssetIdRoute, c => Trail(c, "AssetId"));
        On(AvlRoutes.GetAvlCollectionByDriverIdRoute, c => Trail(c, "DriverId"));

        // Trips.
        foreach (var (route, key) in new[] { (TripRoutes.GetTripCollectionByAssetIdRoute, "AssetId"), (TripRoutes.GetTripCollectionByDriverIdRoute, "DriverId") })
            On(route, c => L<DtoTrip>(TripPage(c, key).Trips));
        foreach (var (route, key) in new[] { (TripRoutes.GetTripAndOutOfTripEventCollectionByAssetIdRoute, "AssetId"), (TripRoutes.GetTripAndOutOfTripEventCollectionByDriverIdRoute, "DriverId") })
            On(route, c =>
            {
                var p = TripPage(c, key);
                return new DtoTripAndEventItemCollection
                {
                    TripCollection = L<DtoTrip>(p.Trips), EventItemCollection = L<DtoEventItem>(EventsOf(key, p.Req.AssetOrDriverId, p.From, p.To, p.Req.EventIds)),
                };
            });
        // An asset's timeline holds its costs and fuel purchases as well (after the last of each the app holds); a driver's holds trips only.
        foreach (var (route, key) in new[] { (TripRoutes.GetCombinedTripInforCollectionByAssetIdRoute, "AssetId"), (TripRoutes.GetCombinedTripInforEventCollectionByDriverIdRoute, "DriverId") })
            On(route, c =>
            {
                var p = TripPage(c, key);
                var who = p.Req.AssetOrDriverId;
                var asset = key == "AssetId";
                return new DtoCombinedTripInfoCollection
                {
                    TripCollection = L<DtoTrip>(p.Trips), EventItemCollection = L<DtoEventItem>(EventsOf(key, who, p.From, p.To, p.Req.EventIds)),
                    CostEntryCollection = asset ? L<DtoCostEntry>(After(Between("CostEntries", "Date", key, who, p.From, p.To).Reverse(), p.Req.LastCostEntryId)) : [],
                    FuelPurchaseEntryCollection = asset ? L<DtoFuelPurchaseEntry>(After(Between("FuelPurchases", "Date", key, who, p.From, p.To).Reverse(), p.Req.LastFuelEntryId)) : [],
                };
            });
        On(TripRoutes.GetSubTripCollectionByTripInfoRoute, c =>
        {
            var subs = A("SubTrips").Where(s => Same(s["TripId"], c.Body["TripId"])).ToList();
            if (subs.Count == 0 && S.Find("Trips", c.Body["TripId"], "TripId")?.DeepClone() is JObject whole)
            {
                // A trip without recorded stops is one sub-trip.
                whole["SubTripId"] = whole["TripId"];
                whole["Depart"] = whole["StartTime"];
                whole["Halt"] = whole["EndTime"];
                subs.Add(whole);
            }
            return L<DtoSubTrip>(subs);
        });
        On(TripRoutes.UpdateTripParametersRoute, c =>
        {
            var u = c.Body["Dto"] as JObject ?? new JObject();
            if (Lng(u["Id"]) == 0) u["Id"] = Id(c);
            if (S.Find("Trips", u["Id"], "TripId") is not { } trip) return Reply.NotFound;
            if (Str(u["Notes"]) is { } notes) trip["Notes"] = notes;
            if (u["Classification"] is JObject kind && Lng(kind["Id"]) != 0) trip["Classification"] = kind;
            S.Put("TripUpdates", u);
            return "true";
        });

        // Notifications and rules.
        On(NotificationRoutes.GetNotificationCollectionByUserIdRoute, c => Notifications(c, null));
        On(NotificationRoutes.GetNotificationCollectionOnDemandByUserIdRoute, c => Notifications(c, c.Req<DtoReqGenericGetBySession>().ExtraDateTime));
        On(NotificationRoutes.DebugGetNotificationCollectionOnDemandByUserIdRoute, c =>
            new DtoNotificationDebugResponse { NotificationList = L<DtoNotification>(Notifications(c, c.Req<DtoReqGenericGetBySession>().ExtraDateTime)) });
        On(NotificationRoutes.GetNotificationBadgeCountByUserIdRoute, c => new DtoNotificationBadgeCount { BadgeCount = Notifications(c, null).Count(n => !(bool)n["IsRead"]) });
        On(NotificationRoutes.GetNotificationEventItemCollectionByIdRoute, c =>
        {
            var ids = c.Req<DtoReqGenericObjectPost<DtoNotificationId>>().Dto?.NotificationIds ?? [];
            return A("NotificationEventItems").Where(e => ids.Contains(Str(e["NotificationId"]))).ToList();
        });
        On(NotificationRoutes.UpdateNotificationCollectionRoute, c =>
        {
            var u = c.Req<DtoReqGenericSave<DtoNotificationUpdate>>().Dto;
            foreach (var n in A("Notifications").Where(n => u?.NotificationIdCollection?.Contains(Str(n["NotificationId"])) == true))
                n["IsRead"] = !u.MarkAsUnRead;
            return "true";
        });
        On(NotificationRoutes.DeleteNotificationCollectionRoute, c => DeleteAll(c, "Notifications"));
        On(NotificationRoutes.SaveNotificationRuleRoute, c => S.Find("NotificationRules", Save(c, "NotificationRules", "NotificationId"), "NotificationId"));
        // An organisation's rules are those naming its assets or drivers.
        static List<JObject> Rules(long org) => A("NotificationRules").Where(r => (r["AssetIds"] as JArray)?.Any(a => Same(S.Find("Assets", a)?["OrgId"], org)) == true
                                                                                  || (r["DriverIds"] as JArray)?.Any(d => Same(S.Find("Drivers", d)?["OrgId"], org)) == true).ToList();
        On(NotificationRoutes.GetNotificationRuleCollectionByOrgIdRoute, c => Rules(c.OrgId));
        On(NotificationRoutes.GetNotificationRuleCollectionByOrgAndUserIdRoute, c => Rules(c.OrgId));
        On(NotificationRoutes.DeleteNotificationRuleCollectionRoute, c => DeleteAll(c, "NotificationRules"));

        // Logbook: costs and fuel purchases of an asset.
        On(LogbookRoutes.Cost.GetCostEntryByIdRoute, c => Found(S.Find("CostEntries", Id(c))));
        On(LogbookRoutes.Cost.GetCostEntriesRoute, c => Logbook(c, "CostEntries"));
        On(LogbookRoutes.Cost.SaveCostEntryRoute, c => Save(c, "CostEntries"));
        On(LogbookRoutes.Cost.DeleteCostEntryRoute, c => B(S.Remove("CostEntries", Id(c))));
        On(LogbookRoutes.Fuel.GetFuelPurchaseEntryByIdRoute, c => Found(S.Find("FuelPurchases", Id(c))));
        On(LogbookRoutes.Fuel.GetLastFuelPurchaseEntryAssetIdByIdRoute, c => A("FuelPurchases").Where(f => Same(f["AssetId"], Id(c))).MaxBy(f => When(f["Date"])));
        On(LogbookRoutes.Fuel.GetFuelPurchaseEntryCollectionByDateRangeRoute, c => Logbook(c, "FuelPurchases"));
        On(LogbookRoutes.Fuel.SaveFuelPurchaseEntryRoute, c => Save(c, "FuelPurchases"));
        On(LogbookRoutes.Fuel.DeleteFuelPurchaseEntryRoute, c => B(S.Remove("FuelPurchases", Id(c))));

        // Dashboard, counted from the trips and events of the chosen sites' assets or drivers.
        On(DashboardRoutes.GetDrivingEventCollectionRoute, c => new DtoDashboardDrivingEventTypeCollection
        {
            ItemCollection = Dashboard(c, false).Of("EventItems", "StartTime").GroupBy(e => Lng(e["EventId"])).OrderByDescending(g => g.Count())
                .Select((g, i) => new DtoDashboardDrivingEventType { EventTypeId = g.Key, Count = g.Count(), EventTypeName = Str(S.Find("Events", g.Key)?["Name"]), Order = i })
                .ToList(),
        });
        On(DashboardRoutes.GetDrivingEventDetailsCollectionByIdRoute, c =>
        {
            var b = Dashboard(c, false);
            var type = b.Req.EventTypeId;
            return new DtoDashboardDrivingEventTypeDetailCollection
            {
                ItemCollection = Ranked(b.Of("EventItems", "StartTime").GroupBy(e => Lng(e[b.Key]))
                    .Select(g => (Id: g.Key, Count: g.Count(e => Lng(e["EventId"]) == type), All: g.Count())).Where(x => x.Count > 0), x => x.Count)
                    .Select((x, i) => new DtoDashboardDrivingEventTypeDetail
                    {
                        EntityId = x.Row.Id, EntityDescription = b.Names[x.Row.Id], EventId = type, EventCount = x.Row.Count, TotalEventCount = x.Row.All,
                        OtherEventCount = x.Row.All - x.Row.Count, Rank = x.Rank, RankIndicator = x.Indicator, Order = i,
                    }).ToList(),
            };
        });
        On(DashboardRoutes.GetTripDistanceCollectionRoute, c =>
        {
            var b = Dashboard(c, false);
            return new DtoDashboardTripDistanceCollection
            {
                DateRangeStart = Parts(b.From), DateRangeEnd = Parts(b.To.AddDays(-1)),
                ItemCollection = Days(b).Select((d, i) => new DtoDashboardTripDistance
                {
                    NumberOfTrips = d.Trips.Count, TotalDistance = new DtoDistance(d.Trips.Sum(Distance), DistanceUnit),
                    AverageDistance = new DtoDistance(d.Trips.Count == 0 ? 0 : Math.Round(d.Trips.Average(Distance), 2), DistanceUnit),
                    StartDate = Zoned(d.Day), EndDate = Zoned(d.Day.AddDays(1).AddSeconds(-1)),
                    DayOfWeek = d.Day.DayOfWeek.ToString(), DayOfWeekDisplay = Parts(d.Day), Order = i,
                }).ToList(),
            };
        });
        On(DashboardRoutes.GetTripDurationCollectionRoute, c =>
        {
            var b = Dashboard(c, false);
            return new DtoDashboardTripDurationCollection
            {
                DateRangeStart = Parts(b.From), DateRangeEnd = Parts(b.To.AddDays(-1)),
                ItemCollection = Days(b).Select((d, i) =>
                {
                    var average = d.Trips.Count == 0 ? 0 : d.Trips.Average(Hours);
                    return new DtoDashboardTripDuration
                    {
                        AverageDuration = Math.Round(average, 2), AverageDurationDisplay = Clock(average), TotalDuration = Math.Round(d.Trips.Sum(Hours), 2),
                        StartDate = Zoned(d.Day), EndDate = Zoned(d.Day.AddDays(1).AddSeconds(-1)),
                        DayOfWeek = d.Day.DayOfWeek.ToString(), DayOfWeekDisplay = Parts(d.Day), Order = i,
                    };
                }).ToList(),
            };
        });
        On(DashboardRoutes.GetTripDistanceDetailsCollectionByIdRoute, c =>
        {
            var b = Dashboard(c, true);
            return new DtoDashboardTripDistanceDetailCollection
            {
                Organisation = Str(S.Find("Organisations", c.OrgId)?["Name"]),
                SiteNameCollection = A("Sites").Where(s => b.Req.SiteIdCollection?.Contains(Lng(s["Id"])) == true).Select(s => Str(s["Name"])).ToList(),
                ItemCollection = Ranked(b, Distance).Select((x, i) => new DtoDashboardTripDistanceDetail
                {
                    EntityId = x.Row.Id, EntityDescription = b.Names[x.Row.Id], TotalDistance = new DtoDistance(Math.Round(x.Row.Value, 2), DistanceUnit),
                    StartDate = b.Req.StartDate, EndDate = b.Req.EndDate, Rank = (short)x.Rank, RankIndicator = x.Indicator, Order = i,
                }).ToList(),
            };
        });
        On(DashboardRoutes.GetTriDurationDetailsCollectionByIdRoute, c =>
        {
            var b = Dashboard(c, true);
            return new DtoDashboardTripDurationDetailCollection
            {
                ItemCollection = Ranked(b, Hours).Select((x, i) => new DtoDashboardTripDurationDetail
                {
                    EntityId = x.Row.Id, EntityDescription = b.Names[x.Row.Id], TotalDuration = Math.Round(x.Row.Value, 2), TotalDurationDisplay = Clock(x.Row.Value),
                    StartDate = b.Req.StartDate, EndDate = b.Req.EndDate, Rank = (short)x.Rank, RankIndicator = x.Indicator, Order = i,
                }).ToList(),
            };
        });
    }
}
