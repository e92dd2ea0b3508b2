namespace TalsaTix.Fleet.Utilities.Platform.System
{
    /// <summary>
    /// Screen orientation changes the platform carries out.
    /// </summary>
    public interface ISystemActions
    {
        void ForcePortrait();

        void ForceLandscape();
    }
}
