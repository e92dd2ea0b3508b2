using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace TalsaTix.Core.Caching
{
    /// <summary>
    ///  Provides generic duplicate checks based on a given key. 
    /// </summary>
    public readonly struct DuplicateContext : IDisposable
    {
        private readonly long _uniqueId;
        private readonly bool _isDuplicate;
        private readonly Action<long> _update;

        /// <summary>
        ///  Flag that indicates whether processing a duplicate events.
        /// </summary>
        public bool IsDuplicate => _isDuplicate;

        /// <summary>
        ///  Constructs the context.
        /// </summary>
        internal DuplicateContext(long uniqueId, bool isDuplicate, Action<long> update)
        {
            _uniqueId = uniqueId;
            _isDuplicate = isDuplicate;
            _update = update;
        }

        /// <summary>
        ///  Invokes the corresponding handler.
        /// </summary>
        public void Dispose()
        {
            // A default instance has a null callback, so calling Dispose on it throws
            // NullReferenceException.
            _update(_uniqueId);
        }
    }
}
