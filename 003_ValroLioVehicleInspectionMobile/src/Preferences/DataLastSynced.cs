using ValroLio.VehicleInspection.Mobile.Models.Enums;

namespace ValroLio.VehicleInspection.Mobile.Preferences
{
    /// <summary>
    /// This preference keeps track of last time data category and id were synced with the server
    /// </summary>
    public class DataLastSynced
    {
        /// <summary>
        /// Stores the key value pair of last synced timestamp against the data cateogory string and
        /// an optional id
        /// </summary>
        public Dictionary<string, DateTime> LastSynced { get; set; } = new();

        /// <summary>
        /// Given the data category and an optional id add update the last time data category 
        /// and id were synced with the server
        /// </summary>
        /// <param name="category">Data category</param>
        /// <param name="id">Optional Id</param>
        public void UpdateLastSynced(DataCategory category, string id = "")
        {
            // The key is the category name directly followed by the id with no separator; with the
            // default empty id it is just the category name.
            string key = $"{category.ToString()}{id}";
            // Stored in UTC, so callers must compare the value against UTC times.
            LastSynced[key] = DateTime.UtcNow;
        }

        /// <summary>
        /// Given the data category and an optional id get the last time data category 
        /// and id were synced with the server
        /// </summary>
        /// <param name="category">Data category</param>
        /// <param name="id">Optional Id</param>
        /// <returns>The saved timestamp of the last time data category and id were synced with the server</returns>
        public DateTime GetLastSynced(DataCategory category, string id = "")
        {
            // The key must be built exactly as in UpdateLastSynced, or lookups will miss stored
            // entries.
            string key = $"{category.ToString()}{id}";

            // A missing key returns DateTime.MinValue, so any elapsed-time check treats the
            // category as never synced.
            if (!LastSynced.TryGetValue(key, out DateTime value))
            {
                // If the category and id is not there, we will just return DateTime.MinValue;
                return DateTime.MinValue;
            }

            return value;
        }

        /// <summary>
        /// Clears the key value pair of last synced timestamp against the data cateogory string and
        /// an optional id
        /// </summary>   
        public void ClearAll()
        {
            LastSynced.Clear();
        }
    }
}
