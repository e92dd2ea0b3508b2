using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    /// <summary>
    /// A relative route with its HTTP verb and the placeholder names that ToUri fills in from
    /// parameters.
    /// </summary>
    public class WebRouteDefinition
    {
        /// <summary>
        /// Route Param Keys
        /// </summary>
        public IList<string> ParamKeys { get; set; } = new List<string>();

        /// <summary>     
        /// Defines a specific end slug/postfix for a mobile WebApi hosted, Asp Net WebApi Controller Route at runtime 
        /// </summary>        
        public WebRouteDefinition()
        {

        }

        /// <summary>     
        /// Defines a specific end slug/postfix for a mobile WebApi hosted, Asp Net WebApi Controller Route at runtime 
        /// e.g. http://localhost:/api/{controller}/{action}/{args}
        /// </summary>        
        public WebRouteDefinition(CoreEnums.HttpMethodName httpMethod, string uri = "", string args = null) 
            : this() 
        {
            this.HttpMethod = httpMethod;            
            this.Uri = uri.Trim('/');
            this.Args = args;

            // AppendUrl trims leading and trailing /, \ and ? from the joined result. Passing null
            // for uri throws on Trim.
            this.Uri = uri.AppendUrl(args, "/");
            // Each {name} found adds one key, so "Trips/{id}/{day}" yields id then day. A repeated
            // placeholder is added twice.
            foreach (Match match in Regex.Matches(Uri, @"\{(.*?)\}"))
            {
                ParamKeys.Add(Regex.Replace(match.Value, @"\{(\w+)(\*)?\}", "$1"));
            }
        }

        #region Properties

        /// <summary>
        /// HttpMethodName:  GET, POST, etc
        /// </summary>
        public CoreEnums.HttpMethodName HttpMethod { get; set; }

        /// <summary>
        /// Corresponds to the method calls on a web end point
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// which controller the method exist in
        /// </summary>
        public string Controller { get; set; }

        /// <summary>
        /// extra arguments
        /// </summary>
        public string Args { get; set; }

        /// <summary>
        /// Template used to build the Uri
        /// </summary>
        public string RouteTemplate { get; set; }

        /// <summary>
        /// Uri
        /// </summary>
        public string Uri { get; set; }

        #endregion
    }
}
