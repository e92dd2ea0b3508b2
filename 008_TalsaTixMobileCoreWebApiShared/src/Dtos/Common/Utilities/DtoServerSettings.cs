/*
 * Reports an endpoint name, the server time and an API version. The constructor stamps
 * ServerDateTime with DateTime.UtcNow, so an instance that is never set carries its creation time
 * in UTC.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities
{
    public sealed class DtoServerSettings : DtoBase
    {
        public DtoServerSettings() => Initialise();
        private void Initialise()
        {
            EndPointName = null;
            ServerDateTime = DateTime.UtcNow;
            ServerApiVersion = null;
        }

        public string EndPointName { get; set; }
        public DateTime ServerDateTime { get; set; }
        public string ServerApiVersion { get; set; }
    }
}
