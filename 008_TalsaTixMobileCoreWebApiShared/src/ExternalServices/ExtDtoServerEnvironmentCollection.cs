/*
 * Wraps a list of server environment entries in its Servers property.
 */
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ExternalServices
{
    public class ExtDtoServerEnvironmentCollection
    {
        public IList<ExtDtoServerEnvironment> Servers { get; set; }
    }
}
