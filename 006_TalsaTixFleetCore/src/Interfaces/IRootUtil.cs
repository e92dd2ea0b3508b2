/*
 * Device root or jailbreak check, either run as an action or queried as a bool.
 */
namespace TalsaTix.Fleet.Core.Interfaces
{
    public interface IRootUtil
    {
        void DoRootJailBreakCheck();

        bool IsDeviceRooted();
    }
}
