/*
 * Byte-based size units from B to TB, valued 0 to 4.
 */
namespace TalsaTix.Fleet.Core.Services.Handlers
{
    public enum DataSizes { B, KB, MB, GB, TB }
}
