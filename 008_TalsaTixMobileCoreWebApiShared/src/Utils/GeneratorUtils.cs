/*
 * Provides lock-guarded random integers and 64-bit correlation ids. Each id is made by hashing a
 * fresh Guid with 64-bit FNV-1a and is never returned as zero.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Utils
{
    public class GeneratorUtils
    {
        private static readonly object RandomSync = new object();
        private static readonly Random Random = new Random();

        /// <summary>
        /// The end bound is exclusive, so GetRandom(1, 5) returns 1 to 4. Equal bounds throw
        /// instead of returning start.
        /// </summary>
        public static int GetRandom(int start, int end)
        {
            // System.Random is not thread-safe, so every call takes this shared lock.
            lock (RandomSync)
            {
                if (start >= end)
                {
                    throw new Exception("start number must always be less than end number");
                }
                return Random.Next(start, end);
            }
        }

        public static string GetNextCorrelationIdString()
        {
            return GetNextCorrelationId().ToNullString();
        }

        public static long GetNextCorrelationId()
        {
            return Generate64Bit();
        }

        private static long Generate64Bit()
        {
            return HashGuid(Guid.NewGuid());
        }

        public static long HashGuid(Guid guid)
        {
            byte[] bytes = guid.ToByteArray();
            // Lets the multiply wrap modulo 2^64 instead of overflowing.
            unchecked
            {
                UInt64 hash = 14695981039346656037;
                for (int j = 0; j < bytes.Length; j++)
                {
                    hash = (hash ^ bytes[j]) * 1099511628211;
                }
                // Reinterprets the unsigned bits as a long, so hashes above long.MaxValue come out
                // negative.
                var result = BitConverter.ToInt64(BitConverter.GetBytes(hash), startIndex: 0);
                // In this case the input guid no longer determines the result.
                if (result == 0)
                {
                    //Correlation ID is invalid generate a new one
                    result = Generate64Bit();
                }
                return result;
            }
        }
    }
}
