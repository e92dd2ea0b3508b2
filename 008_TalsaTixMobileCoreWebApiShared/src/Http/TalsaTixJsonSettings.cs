/*
 * Builds a fresh Newtonsoft settings object on each call. The settings keep property names as
 * declared, write null values, and serialise enums by name instead of by number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public class TalsaTixJsonSettings
    {
        public static JsonSerializerSettings GetSerializerSettings()
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver(),
                NullValueHandling = NullValueHandling.Include,
                Converters =
                {
                    new StringEnumConverter()
                }
            };
        }
    }
}
