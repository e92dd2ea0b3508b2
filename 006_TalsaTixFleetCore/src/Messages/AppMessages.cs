/*
 * Message types for the MvvmCross messenger. Each one carries its sender plus values set once in
 * the constructor and exposed read-only, so a subscriber cannot reassign what another subscriber
 * receives. Several carry nothing but the sender, and receiving them is the whole signal.
 */
using System;
using MvvmCross.Plugin.Messenger;
using TalsaTix.Fleet.Common;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Core
{
    /// <summary>
    /// Asks the map to refresh; the sender is the MapParameter to show.
    /// </summary>
    public class MapRefreshMessage : MvxMessage
    {
        /// <summary>
        /// Every flag defaults to false, so new MapRefreshMessage(parameter) asks for a plain
        /// refresh; set only the flags a given case needs.
        /// </summary>
        public MapRefreshMessage(object sender, bool initialise = false, bool resetLastMapScroll = false, bool forceTrailReset = false, bool clearExistingSelections = false, bool reset = false) : base(sender)
        {
            Initialise = initialise;
            ResetLastMapScroll = resetLastMapScroll;
            ForceTrailReset = forceTrailReset;
            ClearExistingSelections = clearExistingSelections;
            Reset = reset;
        }

        public bool Initialise { get; }
        public bool ResetLastMapScroll { get; }
        public bool ForceTrailReset { get; }
        public bool ClearExistingSelections { get; }
        public bool Reset { get; }
    }

    /// <summary>
    /// Favourites are stale; the sender is the type of the screen that changed them.
    /// </summary>
    public class RefreshFavouriteMessage : MvxMessage
    {
        /// <summary>
        /// PositionsOnly is false unless the sender passes it.
        /// </summary>
        public RefreshFavouriteMessage(object sender, bool positionsOnly = false) : base(sender) => PositionsOnly = positionsOnly;
        public bool PositionsOnly { get; }
    }

    public class SelectionsChangeMessage : MvxMessage
    {
        /// <summary>
        /// Message is null when the sender gives none, so subscribers must allow for that.
        /// </summary>
        public SelectionsChangeMessage(object sender, string message = null) : base(sender) => Message = message;
        public string Message { get; }
    }

    public class SettingChangedMessage : MvxMessage
    {
        /// <summary>
        /// Value is untyped; a subscriber casts it to whatever the sender put there for that
        /// SettingUpdateType.
        /// </summary>
        public SettingChangedMessage(object sender, SettingUpdateType settingUpdateType, object value) : base(sender)
        {
            SettingUpdateType = settingUpdateType;
            Value = value;
        }

        public SettingUpdateType SettingUpdateType { get; }
        public object Value { get; }
    }

    public class SubscriptionRefreshMessage : MvxMessage
    {
        /// <summary>
        /// The new state travels in the message itself.
        /// </summary>
        public SubscriptionRefreshMessage(object sender, SubscriptionState subscriptionState) : base(sender) => SubscriptionState = subscriptionState;
        public SubscriptionState SubscriptionState { get; }
    }

    public class MapStopActiveTrailMessage : MvxMessage
    {
        /// <summary>
        /// No payload; receiving the message is the request.
        /// </summary>
        public MapStopActiveTrailMessage(object sender) : base(sender) { }
    }

    public class MapFollowMessage : MvxMessage
    {
        public MapFollowMessage(object sender, bool isFollowing) : base(sender) => IsFollowing = isFollowing;
        public bool IsFollowing { get; }
    }

    public class TrackingIconSelectedMessage : MvxMessage
    {
        /// <summary>
        /// The entity reference is stored as it is given, so the sender and every subscriber see
        /// the same AssetEntity object.
        /// </summary>
        public TrackingIconSelectedMessage(object sender, AssetEntity asset) : base(sender) => Asset = asset;
        public AssetEntity Asset { get; }
    }

    public class SiteSelectedMessage : MvxMessage
    {
        public SiteSelectedMessage(object sender, long siteId) : base(sender) => SiteId = siteId;
        public long SiteId { get; }
    }

    public class ConfigGroupSelectedMessage : MvxMessage
    {
        public ConfigGroupSelectedMessage(object sender, ConfigGroupEntity entity) : base(sender) => Entity = entity;
        public ConfigGroupEntity Entity { get; }
    }

    public class FileDownloadMessage : MvxMessage
    {
        /// <summary>
        /// FilePath is passed on as given; the message does not check that the file exists.
        /// </summary>
        public FileDownloadMessage(object sender, string filePath) : base(sender) => FilePath = filePath;
        public string FilePath { get; }
    }

    public class FuelTypeSelectedMessage : MvxMessage
    {
        /// <summary>
        /// As with the other entity messages, the object itself is passed, not a copy.
        /// </summary>
        public FuelTypeSelectedMessage(object sender, FuelTypeEntity fuelType) : base(sender) => FuelType = fuelType;
        public FuelTypeEntity FuelType { get; }
    }

    public class DefaultUserSelectedMessage : MvxMessage
    {
        /// <summary>
        /// The id is named for drivers, which the light product shows as users.
        /// </summary>
        public DefaultUserSelectedMessage(object sender, long driverId) : base(sender) => DriverId = driverId;
        public long DriverId { get; }
    }

    /// <summary>
    /// A push notification arrived while the app runs.
    /// </summary>
    public class ShowPushEventMessage : MvxMessage
    {
        public ShowPushEventMessage(object sender) : base(sender) { }
    }

    public class SessionExpiredMessage : MvxMessage
    {
        public SessionExpiredMessage(object sender) : base(sender) { }
    }
}
