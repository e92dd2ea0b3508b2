/*
 * Holds entities of type T in memory for the repository interface, using one string-keyed
 * dictionary. The key is made by reading the configured id properties through reflection and
 * joining them with colons. Lookup and removal use id.ToString(), so they match only when the
 * caller's id prints the same joined text. All members lock the dictionary and finish
 * synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace TalsaTix.Core.DataAccess
{
    public class DictionaryRepository<T, TU> : IRepository<T, TU> where T : class
    {
        protected readonly List<PropertyInfo> IdProperties;
        protected readonly Dictionary<string, T> Dictionary = new();

        public DictionaryRepository(ICollection<string> idPropertyNames)
        {
            // The order of the key parts comes from reflection, not from the order of the names
            // passed in; properties lacking a getter or setter are ignored.
            IdProperties = typeof(T).GetTypeInfo().GetProperties().Where(p => idPropertyNames.Contains(p.Name) && p.CanRead && p.CanWrite).ToList();
            // Any name that matches no read-write property, or a name given twice, makes the
            // counts differ and throws ArgumentException.
            if (IdProperties.Count != idPropertyNames.Count) { throw new ArgumentException("idPropertyNames are not valid!"); }
        }

        public virtual Task<bool>  ExistsAsync(TU id, CancellationToken cancellationToken = default) { lock (Dictionary) { return Task.FromResult(Dictionary.ContainsKey(id.ToString())); } }
        public virtual Task<T>  GetAsync(TU id, CancellationToken cancellationToken = default) { T entity; lock (Dictionary) { Dictionary.TryGetValue(id.ToString(), out entity); } return Task.FromResult(entity); }
        public virtual Task  AddAsync(T entity, CancellationToken cancellationToken = default)
        {
            // For Region = 5 and Code = "A" the key becomes "5:A"; a null property contributes
            // empty text, giving "5:".
            var id = string.Join(":", IdProperties.Select(propertyInfo => propertyInfo.GetValue(entity)));
            lock (Dictionary) { Dictionary[id] = entity; }
            return Task.CompletedTask;
        }
        public virtual  Task  AddRangeAsync(IList<T> entities, CancellationToken cancellationToken = default)
        {
            lock (Dictionary)
            {
                foreach (var thisEntity in entities)
                {
                    // The batch is written under a single lock. Entities stored before a failing
                    // property read remain stored.
                    var id = string.Join(":", IdProperties.Select(propertyInfo => propertyInfo.GetValue(thisEntity)));
                    Dictionary[id] = thisEntity;
                }
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// An update to an id not yet present adds it, and an existing key is overwritten without
        /// error.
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
