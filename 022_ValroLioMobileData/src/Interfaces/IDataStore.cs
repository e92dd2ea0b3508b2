using System.Linq.Expressions;

namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Local data store interface.
    /// </summary>
    public interface IDataStore
    {
        /// <summary>
        /// Clears the data async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        Task<bool> ClearDataAsync<T>();

        /// <summary>
        /// Deletes all async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        Task<long> DeleteAllAsync<T>() where T : new();

        /// <summary>
        /// Deletes the async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="select">The select.</param>
        /// <returns></returns>
        Task<long> DeleteAsync<T>(Expression<Func<T, bool>> select) where T : new();

        /// <summary>
        /// Deletes the single async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        Task<bool> DeleteSingleAsync<T, TId>(TId id) where T : new();

        /// <summary>
        /// Inserts the or replace async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        Task<long> InsertOrReplaceAsync<T>(T data);

        /// <summary>
        /// Inserts the or replace async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        Task<int> InsertOrReplaceAsync<T>(List<T> data);

        /// <summary>
        /// Inserts single record async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        Task<long> InsertSingleAsync<T>(T data);

        /// <summary>
        /// Selects all async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        Task<List<T>> SelectAsync<T>() where T : new();

        /// <summary>
        /// Selects the async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="select">The select.</param>
        /// <returns></returns>
        Task<List<T>> SelectAsync<T>(Expression<Func<T, bool>> select) where T : new();

        /// <summary>
        /// Selects  the single async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="select">The select.</param>
        /// <returns></returns>
        Task<T> SelectSingleAsync<T>(Expression<Func<T, bool>> select) where T : new();

        /// <summary>
        /// Updates the async.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        Task<bool> UpdateAsync<T>(T data);

        /// <summary>
        /// Updates multiple records based on specified criteria.
        /// </summary>
        /// <typeparam name="T">The type of objects to update.</typeparam>
        /// <param name="transform">An expression representing the transformation function to apply to each record.</param>
        /// <param name="predicate">The predicate used to filter the records to be updated.</param>
        /// <returns>A task representing the asynchronous operation. The task result is the number of records that were updated.</returns>
        Task<int> UpdateManyAsync<T>(Expression<Func<T, T>> transform, Expression<Func<T, bool>> predicate);
    }
}
