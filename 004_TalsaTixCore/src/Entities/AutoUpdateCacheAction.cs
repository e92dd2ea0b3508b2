/*
 * Cache change kinds add, update and remove, numbered from one.
 */
namespace TalsaTix.Core.Entities;

public enum AutoUpdateCacheAction
{
    Add = 1,
    Update = 2,
    Remove = 3
}
