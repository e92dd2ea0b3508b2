namespace TalsaTix.Core.DataAccess;

/// <summary>  
/// Defines a generic repository interface for asynchronous CRUD operations on entities.  
/// </summary>  
/// <typeparam name="T">The type of the entity. Must be a reference type.</typeparam>  
/// <typeparam name="TU">The type of the entity identifier.</typeparam>  
/// <remarks>  
/// This interface provides methods for checking existence, retrieving, adding, updating, and deleting entities asynchronously.  
/// Implementations may use different data storage technologies or mechanisms.  
/// </remarks>  
public interface IClientRepository<T, in TU> where T : class
{
    /// <summary>  
    /// Asynchronously checks whether an entity with the specified identifier exists.  
    /// </summary>  
    /// <param name="id">The identifier of the entity to check.</param>  
    /// <param name="cancellationToken">Optional token to monitor for cancellation requests.</param>  
    /// <returns>A task representing the asynchronous operation, containing <c>true</c> if the entity exists; otherwise, <c>false</c>.</returns>  
    Task<bool> ExistsAsync(TU id, CancellationToken cancellationToken = default);

    /// <summary>  
    /// Asynchronously retrieves an entity by its identifier.  
    /// </summary>  
    /// <param name="id">The identifier of the entity to retrieve.</param>  
    /// <param name="cancellationToken">Optional token to monitor for cancellation requests.</param>  
    /// <returns>  
    /// A task representing the asynchronous operation, containing the entity if found; otherwise, <c>null</c>.  
    /// </returns>  
    Task<T> GetAsync(TU id, CancellationToken cancellationToken = default);

    /// <summary>  
    /// Asynchronously adds a new entity.  
    /// </summary>  
    /// <param name="entity">The entity to add.</param>  
    /// <param name="cancellationToken">Optional token to monitor for cancellation requests.</param>  
    /// <returns>A task representing the asynchronous operation.</returns>  
    Task AddAsync(T entity, CancellationToken cancellationToken = default);

    /// <summary>  
    /// Asynchronously adds multiple new entities in a single operation.  
    /// </summary>  
    /// <param name="entities">The collection of entities to add.</param>  
    /// <param name="cancellationToken">Optional token to monitor for cancellation requests.</param>  
    /// <returns>A task representing the asynchronous operation.</returns>  
    Task AddRangeAsync(IList<T> entities, CancellationToken cancellationToken = default);

    /// <summary>  
    /// Asynchronously updates an existing entity.  
    /// </summary>  
    /// <param name="entity">The entity with updated values.</param>  
    /// <param name="cancellationToken">Optional token to monitor for cancellation requests.</param>  
    /// <returns>A task representing the asynchronous operation.</returns>  
    Task UpdateAsync(T entity, CancellationToken cancellationToken = default);

    /// <summary>  
    /// Asynchronously deletes an entity by its identifier.  
    /// </summary>  
    /// <param name="id">The identifier of the entity to delete.</param>  
    /// <param name="cancellationToken">Optional token to monitor for cancellation requests.</param>  
    /// <returns>A task representing the asynchronous operation.</returns>  
    Task DeleteAsync(TU id, CancellationToken cancellationToken = default);
}
