/*
 * String helpers for building request paths. AppendUrl joins route segments, and ToEnvironmentName
 * maps a server address to an environment label. ToUri fills a route definition's placeholders
 * from a parameter map and appends the leftover entries as a query string. WebApiRouteDefinition
 * builds its template with AppendUrl, and SynchServiceHttpClient calls ToUri for every request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public static class UrlStringExenstions
    {
        /// <summary>
        /// Joins two parts with seperator unless one side already supplies a ?, / or \ at the join:
        /// "api" and "orders" give "api/orders", and "api?" and "x=1" give "api?x=1". A null or
        /// empty urlToAppend returns source exactly as given, possibly null and untrimmed.
        /// </summary>
        public static string AppendUrl(this string source, string urlToAppend, string seperator="/")
        {
            if (string.IsNullOrEmpty(urlToAppend))
                return source;

            if (source == null)
                source = "";

            source = source.Trim();
            urlToAppend = urlToAppend.Trim();

            // Incorrect route with all ambiguous characters ?, /, \
            if (source.EndsWith("?") || source.EndsWith("/") || source.EndsWith(@"\"))
                if (urlToAppend.StartsWith("?") || urlToAppend.StartsWith("/") || urlToAppend.StartsWith(@"\"))
                    throw new Exception("Incorrect route structure, please remove ambiguous characters: ? \\ / either from the end of your source, or the start of your args.");

            if (source.EndsWith("?") || source.EndsWith("/") || source.EndsWith(@"\") ||
                urlToAppend.StartsWith("?") || urlToAppend.StartsWith("/") || urlToAppend.StartsWith(@"\"))
                source += urlToAppend;
            else
                source = source + seperator + urlToAppend;

            // Strips the characters in this order from both ends, so "/api/orders/" becomes
            // "api/orders".
            return source.Trim('/').Trim('\\').Trim('?');
        }

        /// <summary>
        /// The one rule for a server address's environment: a "uat" label in the host gives "UAT",
        /// an "int" or "dev" label gives "INT", any other address (the production list
        /// fleetmobileapi.example, or a local server) gives "UK". A blank or invalid address gives null.
        /// </summary>
        public static string ToEnvironmentName(this string serverUrl)
        {
            if (!Uri.TryCreate(serverUrl?.Trim(), UriKind.Absolute, out var uri)) return null;
            var labels = uri.Host.ToLowerInvariant().Split('.');
            if (labels.Contains("uat")) return "UAT";
            if (labels.Contains("int") || labels.Contains("dev")) return "INT";
            return "UK";
        }

        public static string ToUri(this WebRouteDefinition rd, IDictionary<string, string> parameters, bool appendExtraParametersToQueryString = true)
        {
            if (rd == null)
                return "";
            // The map is copied, keeping a Dictionary's key comparer, so the removals and
            // additions below leave the caller's map unchanged.
            if (parameters == null)
                parameters = new Dictionary<string, string>();
            else
                parameters = parameters is Dictionary<string, string> dict
                    ? new Dictionary<string, string>(dict, dict.Comparer)
                    : new Dictionary<string, string>(parameters);

            var uri = rd.Uri;

            // Example: Uri "orders/{id}" with parameters {id: "5", page: "2"} gives
            // "orders/5?page=2".
            foreach (var key in rd.ParamKeys)
            {
                if (parameters.ContainsKey(key))
                {
                    // A value starting with "@" is not substituted and stays in the map, so it
                    // goes to the query string while the placeholder remains in the path.
                    if (!parameters[key].StartsWith("@"))
                    {
                        // A wildcard placeholder "{key*}" is stored under its key without the star.
                        uri = uri.Replace("{" + key + "}", WebUtility.UrlEncode(parameters[key])).Replace("{" + key + "*}", WebUtility.UrlEncode(parameters[key]));
                        parameters.Remove(key);
                    }
                }
                else
                {
                    // A key with no value is added as "@key", so it shows up as key=%40key in the
                    // query string and its placeholder stays unfilled.
                    parameters.Add(key, "@" + key);
                }
            }

            if (parameters.Any() && appendExtraParametersToQueryString)
            {
                // Only values are URL-encoded, with spaces written as "+"; keys go in as they are.
                var queryString = string.Join("&", parameters.Select(p => $"{p.Key}={WebUtility.UrlEncode(p.Value)}"));
                uri = string.Format("{0}?{1}", uri, queryString);
            }

            return uri;
        }
    }
}
