namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Explicit values are used for the enums in this file, so stored or compared numbers stay
    /// stable.
    /// </summary>
    public enum DeviceType
    {
        Phone = 0,
        Tablet = 1,
        IosTablet = 2,
        Web = 3,
        Talsatix = 4
    }

    public enum ToastType
    {
        Message = 0,
        Error = 1,
        Warning = 2
    }

    public enum ToastGravity
    {
        Top = 0,
        Bottom = 1,
        Center = 2
    }

    /// <summary>
    /// Decides what is drawn on the map. MapViewModel picks the map by the ...Map names, each map
    /// reads its own names, and the screens that open a map pass others; names for the same map
    /// share a value.
    /// </summary>
    public enum MapContentType
    {
        All = 0,
        Drivers = FavouritesWithDriversMap,
        Assets = AssetMap,
        Trip = MapOnlyWithoutPopups,
        Events = 4,
        SelectedFavourite = 5,
        SelectedEvent = 6,
        SubTrip = 7,
        AllDayTrips = 8,
        EditTrip = 9,
        MyPosition = 10,
        AssetMap,
        AssetMovementMap,
        FavouritesWithDriversMap,
        TripAssignmentMap,
        EventMap,
        TripMap,
        TripEventMap,
        SubTripMap,
        MapOnlyWithoutPopups,
        ActiveTrails,
        Favorite,
        Position,
        TripExpired,
        AssetOverview = All,
        AllAsset = AssetOverview,
        Asset = AssetMap,
        Both = AssetOverview,
        EventPosition = EventMap,
        EventTrips = TripMap,
        Favourites = AssetOverview,
        Generic = TripMap,
        Path = SubTripMap,
        QueryNotification = EventMap,
        SubTrips = SubTripMap,
        Subtrip = SubTripMap,
        Trips = MapOnlyWithoutPopups
    }


    /// <summary>
    /// The part of a trip to centre on or to mark.
    /// </summary>
    public enum MapTripOption
    {
        None = 0,
        FullTrip = 1,
        TripStart = 2,
        TripEnd = 3,
        DayTripStart = 4,
        DayTripEnd = 5,
        SegmentTripStart = 6,
        ActiveTrailNode = 7,
        Start = 8,
        End,
        Line,
        TripMark,
        Middle,
        Stop,
        Details,
        StartFlag,
        EndFlag,
        GenericStart,
        GenericEnd,
        TripTracking,
        TripsInMonth
    }
}
