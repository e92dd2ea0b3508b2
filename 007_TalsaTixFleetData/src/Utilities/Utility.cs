using System.Runtime.CompilerServices;

namespace TalsaTix.Fleet.Utilities
{
    public static partial class Utility
    {
        /// <summary>
        /// The name given, or the calling member's name when none is given.
        /// </summary>
        public static string GetMethodName([CallerMemberName] string methodName = "") => methodName;
    }
}
