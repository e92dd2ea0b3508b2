/*
 * Byte codes for trace stages, Created through Completed, from zero.
 */
namespace TalsaTix.Core.Entities;

public enum TraceOperation : byte
{
    Created = 0,
    Received = 1,
    Sent = 2,
    Completed = 3
}
