/*
 * Converts external server-environment responses into internal DtoServerEnvironment entries for
 * two back ends, Fleet and CyroNex. Each external server can yield a light variant (PlatformType
 * 2, Name suffixed "#LIGHT") when its Meta contains lightEnabled, and a premium variant
 * (PlatformType 3) when the needed URIs are present, so one server gives zero, one or two entries.
 * Before converting, the Fleet path removes some named servers from the passed collection and, for
 * an empty, "INT" or "UAT" envName, appends hard-coded development servers. These changes are made
 * in place on the caller's Servers list. The CyroNex path converts the servers as given.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;


namespace TalsaTix.Mobile.Core.WebApi.Shared.ExternalServices
{
    /// <summary>
    /// Holds no fields; the only state these extension methods touch is the Servers list of the
    /// collection passed in.
    /// </summary>
    public static class ExternalConverters
    {
        #region Fleet methods

        /// <summary>
        /// Converts an external DTO to a internal DTO from the Fleet server environments
        /// </summary>
        public static DtoServerEnvironment ToLightFleetDto(this ExtDtoServerEnvironment external)
        {
            // A server with a null Meta is not treated as light.
            // "lightEnabled" is a plain substring test, so "#lightEnabled" in Meta qualifies.
            if (external?.Uri == null || string.IsNullOrWhiteSpace(external.Uri.FleetMobileApi) || external.Meta == null || !external.Meta.Contains("lightEnabled"))
            {
                // Null means "no light variant"; the collection builders drop such results with a
                // Where filter.
                return null;
            }

            // Example: Name "INT" and FriendlyName "Integration" give Name "INT#LIGHT" and
            // FriendlyName "Light - Integration", while EnvironmentName keeps "INT" so both
            // variants of one server share it.
            return new DtoServerEnvironment()
            {
                Name = $"{external.Name}#LIGHT",
                FriendlyName = $"Light - {external.FriendlyName}",
                MetaData = external.Meta,
                IsDefault = external.IsDefault,
                URI = new Dictionary<string, string>()
                {
                    { "FleetMobileApi", external.Uri.FleetMobileApi }
                },
                EnvironmentName = external.Name,
                PlatformType = 2
            };
        }

        /// <summary>
        /// PremiumFleetMobileApi only gates this variant and is not copied into URI, which carries
        /// FleetMobileApi alone. Meta is not checked, so one server can yield both a light and a
        /// premium entry.
        /// </summary>
        public static DtoServerEnvironment ToPremiumFleetDto(this ExtDtoServerEnvironment external)
        {
            if (external?.Uri == null || string.IsNullOrWhiteSpace(external.Uri.FleetMobileApi) || string.IsNullOrWhiteSpace(external.Uri.PremiumFleetMobileApi))
            {
                return null;
            }

            return new DtoServerEnvironment()
            {
                Name = external.Name,
                FriendlyName = external.FriendlyName,
                MetaData = external.Meta,
                IsDefault = external.IsDefault,
                URI = new Dictionary<string, string>()
                {
                    { "FleetMobileApi", external.Uri.FleetMobileApi }
                },
                EnvironmentName = external.Name,
                PlatformType = 3
            };
        }

       


        public static IList<DtoServerEnvironment> ToDtoFleetCollection(this ExtDtoServerEnvironmentCollection externalList, string envName)
        {
            var dto = new List<DtoServerEnvironment>();
            
            // A null or empty response returns before any cleaning, so development entries are
            // never added to an empty list.
            if (externalList?.Servers == null || externalList.Servers.Count == 0)
            {
                return dto;
            }

            // Mutates externalList.Servers in place and returns the same instance.
            externalList = externalList.AddDevelopmentEnvironments(envName);
            
            // These queries are lazy and only run when AddRange materialises them below.
            var lights = externalList.Servers.Select(external => external.ToLightFleetDto()).Where(dto1 => dto1 != null);

            var premium = externalList.Servers.Select(external => external.ToPremiumFleetDto()).Where(dto1 => dto1 != null);

            // Lights and premium entries are sorted separately and lights come first, so "Light -
            // Zeta" precedes "Alpha".
            dto.AddRange(lights.OrderBy(c => c.FriendlyName).ToList());
            dto.AddRange(premium.OrderBy(c => c.FriendlyName).ToList()); 
            return dto;
        }

        /// <summary>
        /// For each listed token, removes at most the first server whose Name contains it, compared
        /// in lower case with the token trimmed.
        /// </summary>
        private static ExtDtoServerEnvironmentCollection ToCleanFleetResponseList(this ExtDtoServerEnvironmentCollection listList)
        {
            if (listList?.Servers == null || listList.Servers.Count == 0)
            {
                return listList;
            }

            List<string> namesToRemove = new List<string>();
            namesToRemove.Add("ROBIN_IP");
            namesToRemove.Add("CASEY_IP");
            

            foreach (var nameToRemove in namesToRemove)
            {
                // Contains makes this a substring match, so any name that includes the token is
                // removed, not only exact names.
                var itemToRemove = listList.Servers.FirstOrDefault(c => c.Name.ToLower().Contains(nameToRemove.ToLower().Trim()));

                if (itemToRemove != null)
                {
                    listList.Servers.RemoveAt(listList.Servers.IndexOf(itemToRemove));
                }
            }

            return listList;
        }

        /// <summary>
        /// Cleaning runs for every non-empty list, but development entries are added only when
        /// envName is blank, "INT" or "UAT".
        /// </summary>
        private static ExtDtoServerEnvironmentCollection AddDevelopmentEnvironments(this ExtDtoServerEnvironmentCollection listList, string envName)
        {
            const string envToClone = "INT";

            if (listList?.Servers == null || listList.Servers.Count == 0)
            {
                return listList;
            }

            listList = listList.ToCleanFleetResponseList();

            // The comparison is case-sensitive, so "int" returns the cleaned list without
            // development entries.
            if (!string.IsNullOrWhiteSpace(envName) && envName != envToClone && envName != "UAT")
            {
                return listList;
            }

            // When no "INT" entry (or no INT Uri) exists, an empty EnvironmentUri is used, so the
            // added entries get null service URIs. The clone keeps the added entries from sharing
            // the INT Uri instance.
            var uri = (listList.Servers.FirstOrDefault(c => c.Name == envToClone)?.Uri ?? new EnvironmentUri()).CloneAnObject();



            // Each development entry is added only when no server has exactly that Name, so a
            // response that already contains it, or a repeated call on the same collection, adds
            // no duplicate.
            if (listList.Servers.FirstOrDefault(c=> c.Name == "DEV_JORDAN_TALSATIX")== null)
            {
                // Uses its own Fleet and CyroNex addresses and borrows the other service URIs from
                // the INT clone. Through lightEnabled it always yields a light Fleet entry, and it
                // yields a premium Fleet entry only if INT supplied PremiumFleetMobileApi.
                var development = new ExtDtoServerEnvironment()
                {
                    Name = "DEV_JORDAN_TALSATIX",
                    FriendlyName = "development.jordan.talsatix",
                    Meta = "#dev, #lightEnabled",
                    Uri = new EnvironmentUri()
                    {
                        FleetMobileApi = "http://10.34.16.100:5000",
                        CyroNex = "http://10.34.16.100",

                        PremiumFleetMobileApi = uri.PremiumFleetMobileApi,
                        CyroNexMobileApi = uri.CyroNexMobileApi,
                        SyncService = uri.SyncService,
                        SettingsService = uri.SettingsService
                    }
                };

                listList.Servers.Add(development);
            }


            if (listList.Servers.FirstOrDefault(c=> c.Name == "DEV_JORDAN_HOME")== null)
            {
                // Same pattern as the previous entry, with a different hard-coded host.
                var development = new ExtDtoServerEnvironment()
                {
                    Name = "DEV_JORDAN_HOME",
                    FriendlyName = "development.jordan.home",
                    Meta = "#dev, #lightEnabled",
                    Uri = new EnvironmentUri()
                    {
                        FleetMobileApi = "http://192.168.1.102:5000",
                        CyroNex = "http://192.168.1.102",

                        PremiumFleetMobileApi = uri.PremiumFleetMobileApi,
                        CyroNexMobileApi = uri.CyroNexMobileApi,
                        SyncService = uri.SyncService,
                        SettingsService = uri.SettingsService
                    }
                };

                listList.Servers.Add(development);
            }

            if (listList.Servers.FirstOrDefault(c=> c.Name == "DEV_JORDAN_DEBUG") == null)
            {
                // Unlike the other two, this entry sets its own PremiumFleetMobileApi, so it
                // always yields both a light and a premium Fleet entry.
                var development = new ExtDtoServerEnvironment()
                {
                    Name = "DEV_JORDAN_DEBUG",
                    FriendlyName = "development.jordan.debug",
                    Meta = "#dev, #lightEnabled",
                    Uri = new EnvironmentUri()
                    {
                        FleetMobileApi = "http://192.168.1.102:5000",
                        CyroNex = "http://192.168.1.102",

                        PremiumFleetMobileApi = "http://192.168.1.102/mixfleet.mobile.api",
                        CyroNexMobileApi = uri.CyroNexMobileApi,
                        SyncService = uri.SyncService,
                        SettingsService = uri.SettingsService
                    }
                };

                listList.Servers.Add(development);
            }

            // This is the same collection instance that was passed in, now with its Servers list
            // changed.
            return listList;
        }


        #endregion

        #region CyroNex methods

        /// <summary>
        /// Unlike the Fleet path, the light and premium entries are merged and then sorted as one
        /// list by FriendlyName, so the variants interleave. For example, "Alpha" sorts before
        /// "Light - Alpha".
        /// </summary>
        public static IList<DtoServerEnvironment> ToDtoCyroNexCollection(this ExtDtoServerEnvironmentCollection externalList)
        {
            var dto = new List<DtoServerEnvironment>();

            if (externalList?.Servers == null || externalList.Servers.Count == 0)
            {
                return dto;
            }

            var lights = externalList.Servers.Select(external => external.ToLightCyroNexDto()).Where(dto1 => dto1 != null);


            var premium = externalList.Servers.Select(external => external.ToPremiumCyroNexDto()).Where(dto1 => dto1 != null);

            dto.AddRange(lights);
            dto.AddRange(premium); 

            return dto.OrderBy(c=> c.FriendlyName).ToList();
        }
        
        /// <summary>
        /// Needs only CyroNexMobileApi and lightEnabled. The URI gets three keys, and SyncService
        /// and SettingsService may be null.
        /// </summary>
        public static DtoServerEnvironment ToLightCyroNexDto(this ExtDtoServerEnvironment external)
        {
            // A null Meta is not treated as light here either.
            if (external?.Uri == null || string.IsNullOrWhiteSpace(external.Uri.CyroNexMobileApi) 
                    || external.Meta == null || !external.Meta.Contains("lightEnabled"))
            {
                return null;
            }

            return new DtoServerEnvironment()
            {
                Name = $"{external.Name}#LIGHT",
                FriendlyName = $"Light - {external.FriendlyName}",
                MetaData = external.Meta,
                IsDefault = external.IsDefault,
                URI = new Dictionary<string, string>()
                {
                    { "CyroNexMobileApi", external.Uri.CyroNexMobileApi },
                    { "SyncService", external.Uri.SyncService },
                    { "SettingsService", external.Uri.SettingsService }
                },
                EnvironmentName = external.Name,
                PlatformType = 2
            };
        }

        /// <summary>
        /// Needs both CyroNexMobileApi and CyroNex to be non-blank, and Meta is not checked.
        /// </summary>
        public static DtoServerEnvironment ToPremiumCyroNexDto(this ExtDtoServerEnvironment external)
        {
            // CyroNex only gates the premium variant and does not go into URI. SyncService and
            // SettingsService are copied even when null, so URI values may be null.
            if (external?.Uri == null || string.IsNullOrWhiteSpace(external.Uri.CyroNexMobileApi) || string.IsNullOrWhiteSpace(external.Uri.CyroNex))
            {
                return null;
            }

            // Keeps the unsuffixed Name, so it can sit next to the "#LIGHT" entry from the same
            // server without a name clash.
            return new DtoServerEnvironment()
            {
                Name = external.Name,
                FriendlyName = external.FriendlyName,
                MetaData = external.Meta,
                IsDefault = external.IsDefault,
                URI = new Dictionary<string, string>()
                {
                    { "CyroNexMobileApi", external.Uri.CyroNexMobileApi },
                    { "SyncService", external.Uri.SyncService },
                    { "SettingsService", external.Uri.SettingsService }
                },
                EnvironmentName = external.Name,
                PlatformType = 3
            };
        }

        #endregion
    }
}
