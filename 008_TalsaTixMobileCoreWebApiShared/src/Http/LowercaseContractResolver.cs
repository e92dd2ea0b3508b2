/*
 * Writes every JSON property name in lower case, so "ServerInstanceUrl" becomes
 * "serverinstanceurl".
 */
using System;
using Newtonsoft.Json.Serialization;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public class LowercaseContractResolver : DefaultContractResolver
    {
        protected override string ResolvePropertyName(string key)
        {
            return key.ToLowerInvariant();
        }
    }
}
