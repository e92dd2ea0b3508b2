using ValroLio.Mobile.Data.Network;

namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Network bound response.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <typeparam name="TSource">The type of the source.</typeparam>
    /// <typeparam name="TDataSet">The type of the data set.</typeparam>
    public interface INetworkBoundResponse<TResult, TSource, TDataSet>
    {
        /// <summary>
        /// Sends the data.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="data">The data.</param>
        void SendData(NetworkResponse<TResult, TSource, TDataSet> response, TResult data);
    }
}
