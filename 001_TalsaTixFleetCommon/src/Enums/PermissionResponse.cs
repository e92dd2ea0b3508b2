namespace TalsaTix.Fleet.Common.Enums
{
    public enum PermissionResponse
    {
        // Please do not change the order of enum elements as this is the order they appear in the Addin
        Denied = 0,

        /// <summary>
        /// Values after Denied follow by position, so inserting a member here shifts them all.
        /// </summary>
        Disabled,

        Granted,

        Restricted,

        Unknown,

        TakenToSettings,
        Allowed,
        Authorized,
        ShowingOpenSettings
    }
}
