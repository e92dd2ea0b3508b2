/*
 * MauiApp extensions that return the data store and sync map builders from ServiceLocator as
 * fluent setup entry points.
 */
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.Extensions
{
    public static class DataExtensions
    {
        public static IDataStoreBuilder ConfigureDatabase(this MauiApp b)
        {
            // The MauiApp argument is not read.
            return ServiceLocator.Get<IDataStoreBuilder>();
        }

        public static ISyncMapBuilder ConfigureSyncMap(this MauiApp b)
        {
            return ServiceLocator.Get<ISyncMapBuilder>();
        }
    }
}
