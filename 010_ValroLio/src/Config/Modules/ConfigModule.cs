/*
 * Module marker whose type IsModuleRegistered matches to detect registration.
 */
using ValroLio.Core.Interfaces;

namespace ValroLio.Config.Modules
{
    public class ConfigModule : IModuleMarker
    {
        public string Name => "Sollazo.Config";
    }
}
