/*
 * Lists three map display styles, numbered 0 to 2 and marked serializable.
 */
using System;

namespace TalsaTix.Fleet.Common
{
    [Serializable]
    public enum MapViewType
    {
        Standard,
        Satellite,
        Hybrid
    }
}
