namespace TalsaTix.Fleet.Common.Enums
{
    public enum NotificationEvents
    {
        // Do not change the order/sequence but please ensure
        // you update the Assets/AssetEvents list view sort 
        // if you add an event

        // If you amend the order remember to change the
        // image index in the GetEventImageSource(GetEventImageSource EventHandle) method
        // in EventViewModel
        FixedSpeeding = 0,
        /// <summary>
        /// The numbers serve as image indexes, as the comment above notes.
        /// </summary>
        RoadSpeeding = 1,
        HarshAcceleration = 2,
        HarshBraking = 3,
        OverRevving = 4,
        ExcessiveIdling = 5,
        LowVehicleBattery = 6,
        PowerDisconnect = 7,
        /// <summary>
        /// PowerReconnect is the last value. Add any new event after it.
        /// </summary>
        PowerReconnect = 8
    }
}
