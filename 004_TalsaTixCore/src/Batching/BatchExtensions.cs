/*
 * Splits sequences into arrays of a set size and runs work over those arrays in parallel. The
 * IEnumerable overload also treats each default-valued item as a break that closes the open batch
 * and is itself dropped; the IList overload keeps every item.
 */
using System.Collections;

namespace TalsaTix.Core.Batching;

public static class BatchExtensions
{
    /// <summary>
    /// With batchSize 3, the ints 1,2,0,3,4,5,6 give [1,2], [3,4,5] and [6]. Because this is an
    /// iterator, the null check runs only when enumeration starts, not at the call.
    /// </summary>
    public static IEnumerable<T[]> Batch<T>(this IEnumerable<T> source, int batchSize = 50)
    {
        if (source == null)
        {
            throw new Exception(nameof(source));
        }

        T[] batch = null;
        int index = 0;

        foreach (var item in source)
        {
            var isDefault = EqualityComparer<T>.Default.Equals(item, default(T));
            if (batch == null && !isDefault)
            {
                // Allocated only on a non-default item, so runs of default items never create an
                // empty array.
                batch = new T[batchSize];
            }

            if (isDefault)
            {
                if (batch == null || index == 0)
                    continue;

                // A partial batch is copied into an exact-length array before it is yielded.
                T[] result = new T[index];

                Array.Copy(batch, result, index);
                yield return result;
            }
            else
            {
                batch[index++] = item;
                if (index != batchSize)
                {
                    continue;
                }

                // A full batch is yielded as it is; the reset below makes the next batch start in
                // a new array, so a caller may keep this one.
                yield return batch;
            }

            batch = null;
            index = 0;
        }

        if (batch != null)
        {
            if (index == 0)
                yield break;
            var result = new T[index];
            Array.Copy(batch, result, index);
            yield return result;
        }
    }

    /// <summary>
    /// This overload has no default batchSize, so calls without a size use the IEnumerable
    /// overload. A list shorter than batchSize yields one batch, and an array source is yielded as
    /// the same instance. Count 7 with size 3 gives [0..2], [3..5] and [6].
    /// </summary>
    public static IEnumerable<T[]> Batch<T>(
        this IList<T> source,
        int batchSize)
    {
        T[] allocatedBlock = null;
        int blockIndex = 0;

        if (source.Count == 0)
        {
            yield break;
        }

        if (source.Count < batchSize)
        {
            if (source is T[] matr)
            {
                allocatedBlock = matr;
            }
            else
            {
                allocatedBlock = new T[source.Count];

                for (int i = 0; i < source.Count; i++)
                {
                    allocatedBlock[blockIndex++] = source[i];
                }
            }

            yield return allocatedBlock;
        }
        else
        {
            for (int i = 0; i < source.Count; i++)
            {
                if (allocatedBlock == null)
                {
                    allocatedBlock = new T[batchSize];
                }

                allocatedBlock[blockIndex++] = source[i];

                if (blockIndex == batchSize)
                {
                    yield return allocatedBlock;

                    allocatedBlock = null;
                    blockIndex = 0;
                }
            }

            if (allocatedBlock == null || blockIndex == 0)
            {
                yield break;
            }

            T[] result = new T[blockIndex];
            Array.Copy(allocatedBlock, result, blockIndex);

            yield return result;
        }
    }

    public static Task ParallelExecuteAsync<T>(this IEnumerable<T[]> source, Func<T[], Task> operation,
        int maxDegreeOfParallelism = 2)
    {
        // This method is neither async nor an iterator, so a null source throws at the call.
        if (source != null)
        {
            return source.ForEachAsync(operation, maxDegreeOfParallelism);
        }

        throw new ArgumentNullException(nameof(source));
    }

    public static void ParallelExecute<T>(this IEnumerable<T[]> source, Action<T[]> operation,
        int maxDegreeOfParallelism = 2)
    {
        // Batches may run out of order, on up to maxDegreeOfParallelism threads at once.
        Parallel.ForEach(source, new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, operation);
    }
}
