namespace TalsaTix.Fleet.Core.Helpers
{
    /// <summary>
    /// State the platform sets before any view model exists, e.g. when the app is opened from a push notification.
    /// </summary>
    public static class SharedContextStatic
    {
        public static bool NavigateToNotifications { get; set; }

        /// <summary>
        /// The push payload (JSON) that opened the app.
        /// </summary>
        public static string SerializedNotification { get; set; }
    }
}
