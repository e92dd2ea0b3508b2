/*
 * Byte codes for comparison operators from zero, including a Like match.
 */
namespace TalsaTix.Core.Entities;

public enum ComparisonOperator : byte
{
    EqualTo = 0,
    NotEqualTo = 1,
    LessThan = 2,
    GreaterThan = 3,
    LessOrEqualTo = 4,
    GreaterOrEqualTo = 5,
    Like = 6
}
