/*
 * Fills {key} placeholders in a route template with supplied values and can append one
 * query-string pair. There are two parallel sets of overloads: static SetQueryParameters and the
 * string extension ToQueryParameters. The single-key and long overloads wrap their argument in a
 * one-entry dictionary and pass it to the dictionary version of the same set, where the work is
 * done.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValroLio.Config.Api.Shared.Extensions
{
    public static class RouteBuilder
    {
        /// <summary>
        /// Replaces tag within string with supplied values
        /// </summary>
        public static string SetQueryParameters(string route, Dictionary<string, string> values, string queryName = "", string queryValue = "")
        {
            try
            {
                // Each key is wrapped in braces and every occurrence is replaced, e.g.
                // "users/{id}/trips" with id→"42" becomes "users/42/trips"; placeholders with no
                // matching key are left in the route as they were.
                foreach (var item in values)
                {
                    var tag = "{" + item.Key + "}";
                    route = route.Replace(tag, item.Value);
                }

                // The pair is appended only when queryName is non-empty, e.g. queryName "page" and
                // queryValue "2" add "?page=2"; queryValue is concatenated exactly as given.
                if (!string.IsNullOrEmpty(queryName))
                {
                    route = route + $"?{queryName}=" + queryValue;
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a null route or values dictionary, is rethrown with the
                // original as inner exception. The message shows the route with the replacements
                // made up to that point.
                throw new Exception("GenerateUrl failed to build route " + route + ", check that all parameters are correct.", ex);
            }

            return route;
        }

        /// <summary>
        /// Replaces tag within string with supplied values
        /// </summary>
        public static string SetQueryParameters(string route, string key, string value, string queryName = "", string queryValue = "")
        {
            var values = new Dictionary<string, string> { { key, value } };
            return SetQueryParameters(route, values, queryName, queryValue);
        }

        /// <summary>
        /// Replaces tag within string with supplied values
        /// </summary>
        public static string SetQueryParameters(string route, string key, long value)
        {
            // Invariant formatting keeps the number's text, including any minus sign, independent
            // of the current culture.
            var values = new Dictionary<string, string> { { key, value.ToString(NumberFormatInfo.InvariantInfo) } };
            return SetQueryParameters(route, values);
        }

        /// <summary>
        /// Replaces tag within string with supplied values
        /// </summary>
        public static string ToQueryParameters(this string route, Dictionary<string, string> values, string queryName = "", string queryValue = "")
        {
            // The body matches SetQueryParameters line for line, so a change to one set of
            // overloads needs the same change in the other.
            try
            {
                foreach (var item in values)
                {
                    var tag = "{" + item.Key + "}";
                    route = route.Replace(tag, item.Value);
                }

                if (!string.IsNullOrEmpty(queryName))
                {
                    route = route + $"?{queryName}=" + queryValue;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GenerateUrl failed to build route " + route + ", check that all parameters are correct.", ex);
            }

            return route;
        }

        /// <summary>
        /// Replaces tag within string with supplied values
        /// </summary>
        public static string ToQueryParameters(this string route, string key, string value, string queryName = "", string queryValue = "")
        {
            var values = new Dictionary<string, string> { { key, value } };
            return ToQueryParameters(route, values, queryName, queryValue);
        }

        /// <summary>
        /// Replaces tag within string with supplied values
        /// </summary>
        public static string ToQueryParameters(this string route, string key, long value)
        {
            var values = new Dictionary<string, string> { { key, value.ToString(NumberFormatInfo.InvariantInfo) } };
            return ToQueryParameters(route, values);
        }
    }
}
