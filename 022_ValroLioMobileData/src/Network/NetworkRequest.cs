/*
 * Delegate bundle that NetworkBoundRequest consumes. RefreshData, DatabaseCleanup and OnCompleted
 * may be null and are then skipped; the other delegates are required.
 */
namespace ValroLio.Mobile.Data.Network;
public class NetworkRequest<TResult, TSource, TDataSet>
{
    public Func<Task<TSource>> ApiEndPoint { get; set; }

    public Func<Task<TDataSet>> DatabaseQuery { get; set; }

    public Func<TSource, TDataSet> FromApiConverter { get; set; }

    public Func<TDataSet, TResult> FromDatabaseConverter { get; set; }

    public Action<TResult> RefreshData { get; set; }

    public Func<TDataSet, Task<long>> SaveToDatabase { get; set; }

    public Func<TDataSet, Task> DatabaseCleanup { get; set; }

    public Action OnCompleted { get; set; }
}
