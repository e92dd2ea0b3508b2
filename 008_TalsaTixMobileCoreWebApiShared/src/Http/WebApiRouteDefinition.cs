/*
 * Builds a route from controller, method and optional args. For example, "orders", "get" and
 * "{id}" give Uri "orders/get/{id}" and ParamKeys ["id"].
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System.Text.RegularExpressions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public class WebApiRouteDefinition : WebRouteDefinition
    {
        public WebApiRouteDefinition(CoreEnums.HttpMethodName httpMethod, string controller, string method, string args = null)
        {
            this.Controller = controller;
            this.Method = method;
            this.HttpMethod = httpMethod;
            this.Args = args;
            // The template starts null; AppendUrl treats that as empty and skips any null or empty
            // part.
            RouteTemplate = RouteTemplate.AppendUrl(controller);
            RouteTemplate = RouteTemplate.AppendUrl(method);
            RouteTemplate = RouteTemplate.AppendUrl(args);

            Uri = RouteTemplate.Trim('/');

            foreach (Match match in Regex.Matches(Uri, @"\{(\w+)(\*)?\}"))
            {
                // Only word characters are kept, so "{path*}" is recorded as "path", which matches
                // how ToUri replaces both forms.
                ParamKeys.Add(Regex.Replace(match.Value, @"\{(\w+)(\*)?\}", "$1"));
            }
        }
    }
}
