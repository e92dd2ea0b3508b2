/*
 * Describes a selectable server environment. Initialise resets Name, FriendlyName, MetaData and
 * IsDefault, but EnvironmentName, PlatformType and the URI dictionary keep their defaults, so URI
 * is null and must be created before entries are added.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities
{
    [Serializable]
    public class DtoServerEnvironment : DtoBase
    {
        public DtoServerEnvironment() => Initialise();
        private void Initialise()
        {
            Name = null;
            FriendlyName = null;
            MetaData = null;
            IsDefault = false;
        }

        public string Name { get; set; }

        public string FriendlyName { get; set; }

        public string MetaData { get; set; }

        public bool IsDefault { get; set; }

        public string EnvironmentName { get; set; }

        public byte PlatformType { get; set; }

        public Dictionary<string, string> URI { get; set; }
    }
}
