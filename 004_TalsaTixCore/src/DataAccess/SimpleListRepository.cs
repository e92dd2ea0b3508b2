/*
 * Caches a two-way map between struct keys and text descriptions, and asks the subclass to fetch
 * or create the missing side on a cache miss. The constructor lets the subclass prepare its
 * source, then preloads both maps from the full list. Each lookup checks the maps first and calls
 * GetOrAdd only on a miss, storing the answer in both directions.
 */
using System.Collections.Generic;
using TalsaTix.Core.Entities;

namespace TalsaTix.Core.DataAccess
{
    public abstract class SimpleListRepository<T> where T: struct
    {
        protected Dictionary<T, string> KeyDescriptionDictionary;
        protected Dictionary<string, T> DescriptionKeyDictionary;

        protected SimpleListRepository(string connectionString, string tableName)
        {
            // Initialise runs from the base constructor, before any derived constructor body, so
            // it can rely only on its arguments.
            Initialise(connectionString, tableName);
            KeyDescriptionDictionary = new Dictionary<T, string>();
            DescriptionKeyDictionary = new Dictionary<string, T>();
            // When two items share a key or a description, the later item wins in that map.
            foreach (var item in GetFullList())
            {
                KeyDescriptionDictionary[item.Key]          = item.Description;
                DescriptionKeyDictionary[item.Description] = item.Key;
            }
        }

        protected abstract void Initialise(string connectionString, string tableName);
        protected abstract IEnumerable<SimpleListItem<T>> GetFullList();

        protected abstract T     GetOrAdd(string description);
        protected abstract string GetOrAdd(T         key);

        public virtual T GetKeyForDescription(string description)
        {
            // A null description is stored and looked up as the text "null", so it shares an entry
            // with that literal.
            if (description == null) description = "null";
            // Both public methods lock the same map, because both write to both maps, so a lookup
            // by key and a lookup by description cannot run at the same time.
            lock (DescriptionKeyDictionary)
            {
                if (DescriptionKeyDictionary.TryGetValue(description, out var key)) return key;
                // On a miss, for example "Red", GetOrAdd supplies the key, say 7. Both maps then
                // hold 7 and "Red", so later calls for either side skip GetOrAdd.
                key = GetOrAdd(description);
                KeyDescriptionDictionary[key]      = description;
                DescriptionKeyDictionary[description] = key;
                return key;
            }
        }

        public virtual string GetDescriptionForKey(T key)
        {
            lock (DescriptionKeyDictionary)
            {
                if (KeyDescriptionDictionary.TryGetValue(key, out var description)) return description;
                // A null answer is stored as "null"; if GetOrAdd(7) returns null, 7 and "null" are
                // mapped to each other.
                description = GetOrAdd(key) ?? "null";
                KeyDescriptionDictionary[key]         = description;
                DescriptionKeyDictionary[description] = key;
                return description;
            }
        }
    }
}
