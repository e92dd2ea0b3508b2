using ValroLio.Mobile.Data.Network;

namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Network bound request.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <typeparam name="TSource">The type of the source.</typeparam>
    /// <typeparam name="TDataSet">The type of the data set.</typeparam>
    public interface INetworkBoundRequest<TResult, TSource, TDataSet>
    {
        /// <summary>
        /// Gets or sets a value indicating whether [force online].
        /// </summary>
        /// <value>
        /// <c>true</c> if [force online]; otherwise, <c>false</c>.
        /// </value>
        bool ForceOnline { get; set; }

        /// <summary>
        /// Fetches the data.
        /// </summary>
        /// <param name="networkQuery">The network query.</param>
        void FetchData(NetworkRequest<TResult, TSource, TDataSet> networkQuery);
    }
}
