/*
 * Disposes every subscription token in the list, then empties it so the same list can collect new
 * tokens.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Fleet.Core.Helpers
{
    public static class WeakSubscribeExtensions
    {
        public static void ClearAndDispose(this List<IDisposable> tokens)
        {
            foreach (var token in tokens) {
                token.Dispose();
            }

            tokens.Clear();
        }
    }
}
