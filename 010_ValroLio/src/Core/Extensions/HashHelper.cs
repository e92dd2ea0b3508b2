/*
 * Hashes any value by serializing it to JSON with System.Text.Json, taking the UTF-8 bytes,
 * running the default xxHash and Base64-encoding the result. Values with equal JSON get equal
 * hashes.
 */
using System.Data.HashFunction;
using System.Data.HashFunction.xxHash;
using System.Text;
using System.Text.Json;

namespace ValroLio.Core.Extensions;

public static class HashHelper
{
    public static string CreateHash<T>(this T source)
    {
        var hash = ComputeMurmurHash3(source);
        return hash;
    }

    private static string ComputeMurmurHash3<T>(T source)
    {
        var hasher = xxHashFactory.Instance.Create() as IHashFunction;

        var json = JsonSerializer.Serialize(source);
        var sourceHashed = hasher.ComputeHash(Encoding.UTF8.GetBytes(json));
        return Convert.ToBase64String(sourceHashed.Hash);
    }
}
