namespace TalsaTix.Core.DataAccess;

/// <summary>
/// Represents a repository interface for performing asynchronous data access operations on entities of type <typeparamref name="T"/> with keys of type <typeparamref name="TU"/>.
/// </summary>
/// <typeparam name="T">The type of the entity managed by the repository. Must be a reference type.</typeparam>
/// <typeparam name="TU">The type of the primary key for the entity.</typeparam>
public interface IRepository<T, in TU> where T : class
{
    /// <summary>
    /// Same members as IClientRepository, declared as a separate contract.
    /// </summary>
    Task<bool> ExistsAsync(TU id, CancellationToken cancellationToken = default);
    Task<T> GetAsync(TU id, CancellationToken cancellationToken = default);   
    Task AddAsync(T entity, CancellationToken cancellationToken = default);
    Task AddRangeAsync(IList<T> entities, CancellationToken cancellationToken = default);
    Task UpdateAsync(T entity, CancellationToken cancellationToken = default);
    Task DeleteAsync(TU id, CancellationToken cancellationToken = default);   
}
