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
    /// Decides what is drawn on the map.
    /// </summary>
    public enum MapContentType
    {
        All = 0,
        Drivers = 1,
        Assets = 2,
        Trip = 3,
        Events = 4,
        SelectedFavourite = 5,
        SelectedEvent = 6,
        SubTrip = 7,
        AllDayTrips = 8,
        EditTrip = 9,
        MyPosition = 10,
        AssetOverview = 11,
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
        AllAsset,
        Asset,
        Both,
        EventPosition,
        EventTrips,
        Favorite,
        Favourites,
        Generic,
        Path,
        Position,
        QueryNotification,
        SubTrips,
        Subtrip,
        TripExpired,
        Trips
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
