/*
 * Byte codes for add, update and remove; zero has no member.
 */
namespace TalsaTix.Core.Entities;

public enum ChangeAction : byte
{
    Add = 1,
    Update = 2,
    Remove = 3
}
