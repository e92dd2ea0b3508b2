/*
 * Identifies the HttpClient module by returning the ModuleNames.HttpClient constant as its
 * IModuleMarker name.
 */
using ValroLio.Core.Interfaces;
using ValroLio.Modules;

namespace ValroLio.Clients.Modules
{
    public class HttpClientModule
        : IModuleMarker
    {
        #region IModuleMarker Members

        public string Name
        {
            get { return ModuleNames.HttpClient; }
        }

        #endregion IModuleMarker Members
    }
}
