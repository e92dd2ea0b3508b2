/*
 * Carries the details of a configuration change event, and ChangeEvent stays NotReady until a
 * sender sets another value.
 */
using System;
using ValroLio.Config.Constants;

namespace ValroLio.Config.Events
{
    public class ConfigChangedEventArgs : EventArgs
    {
        public ConfigChangedEvent ChangeEvent { get; set; } = ConfigChangedEvent.NotReady;
        public string ChangedKey { get; set; }
        public bool ConfigurationCompleted { get; set; }
        public bool StoredConfigLoaded { get; set; }
    }
}
