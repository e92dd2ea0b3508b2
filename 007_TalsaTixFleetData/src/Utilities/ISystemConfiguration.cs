namespace TalsaTix.Fleet.Utilities.Platform.System
{
    /// <summary>
    /// What the platform can tell about the device's state.
    /// </summary>
    public interface ISystemConfiguration
    {
        bool HasNetworkConnection();
    }
}
