/*
 * Keeps entities of type T in an in-memory dictionary behind the client repository interface,
 * keyed by text built from each entity's own id properties. Writes read those properties by
 * reflection and join their values with colons. Reads and deletes look up id.ToString() instead,
 * so an entity is found only when that text equals the joined key. Every operation takes one lock
 * on the dictionary and returns a task that is already complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace TalsaTix.Core.DataAccess
{
    public class ClientDictionaryRepository<T, TU> : IClientRepository<T, TU> where T : class
    {
        protected readonly List<PropertyInfo> IdProperties;
        protected readonly Dictionary<string, T> Dictionary = new();

        public ClientDictionaryRepository(ICollection<string> idPropertyNames)
        {
            // Properties are kept in the order reflection returns them, not the order of the
            // names, and only readable and writable ones count.
            IdProperties = typeof(T).GetTypeInfo().GetProperties().Where(p => idPropertyNames.Contains(p.Name) && p.CanRead && p.CanWrite).ToList();
            // A misspelled, read-only or repeated name leaves fewer matches than names and throws;
            // for example, the list {"Id","Id"} finds one property against a count of two.
            if (IdProperties.Count != idPropertyNames.Count) { throw new ArgumentException("idPropertyNames are not valid!"); }
        }

        public virtual Task<bool>  ExistsAsync(TU id, CancellationToken cancellationToken = default) { lock (Dictionary) { return Task.FromResult(Dictionary.ContainsKey(id.ToString())); } }
        public virtual Task<T>  GetAsync(TU id, CancellationToken cancellationToken = default) { T entity; lock (Dictionary) { Dictionary.TryGetValue(id.ToString(), out entity); } return Task.FromResult(entity); }
        public virtual Task  AddAsync(T entity, CancellationToken cancellationToken = default)
        {
            // With Region = 5 and Code = "A" the key is "5:A"; a null value adds empty text,
            // giving "5:".
            var id = string.Join(":", IdProperties.Select(propertyInfo => propertyInfo.GetValue(entity)));
            lock (Dictionary) { Dictionary[id] = entity; }
            return Task.CompletedTask;
        }
        public virtual Task  AddRangeAsync(IList<T> entities, CancellationToken cancellationToken = default)
        {
            lock (Dictionary)
            {
                foreach (var thisEntity in entities)
                {
                    // The whole batch is stored under one lock. If a property read throws partway,
                    // the entities placed before it stay stored.
                    var id = string.Join(":", IdProperties.Select(propertyInfo => propertyInfo.GetValue(thisEntity)));
                    Dictionary[id] = thisEntity;
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Updating an id that is not yet stored inserts it, and storing under an existing key
        /// replaces the old entity.
        /// </summary>
        public virtual Task  UpdateAsync(T entity, CancellationToken cancellationToken = default) { return AddAsync(entity, cancellationToken); }
        public virtual Task  DeleteAsync(TU id, CancellationToken cancellationToken = default)
        {
            lock (Dictionary)
            { Dictionary.Remove(id.ToString()); }
            return Task.CompletedTask;
        }
    }
}
