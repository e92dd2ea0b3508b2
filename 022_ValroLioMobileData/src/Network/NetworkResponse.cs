/*
 * Delegate bundle for NetworkBoundResponse. SyncHelper is optional, and when it is null the record
 * is saved and sent without sync status tracking.
 */
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.Network;
public class NetworkResponse<TResult, TSource, TDataSet>
{
    public Func<TResult, TDataSet> FromModelConverter { get; set; }

    public Func<TDataSet, Task<long>> SaveToDatabase { get; set; }

    public ISyncHelper SyncHelper { get; set; }

    public Func<TSource, Task<TSource>> ApiEndPoint { get; set; }

    public Func<TResult, TSource> ToSourceConverter { get; set; }
}
