/*
 * Defines an exception for a source mapping that already exists, with a helper that builds and
 * throws it.
 */
namespace ValroLio.Mobile.Data.Exceptions;
public class DuplicateMapExeption : Exception
{
    public DuplicateMapExeption(string message)
        : base(message)
    {
    }
    public DuplicateMapExeption(string message, Exception ex) : base(message, ex)
    {
    }
    /// <summary>
    /// Throws on every call, appending source to a fixed message.
    /// </summary>
    public static void ThrowIfDuplicate(string source)
    {
        throw new DuplicateMapExeption("Source mapping already exists - " + source);
    }
}
