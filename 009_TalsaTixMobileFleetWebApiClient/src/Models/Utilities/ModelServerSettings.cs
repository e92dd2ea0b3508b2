/*
 * Reports a server endpoint name, a server date and time, and an API version string.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities
{
    public class ModelServerSettings : ModelBase
    {
        public string EndPointName { get; set; }

        public DateTime ServerDateTime { get; set; }

        public string ServerApiVersion { get; set; }
    }
}
