/*
 * Maps the service list from the API into ServiceDefinitions models, renaming ServiceType to Name
 * and ServerUrl to Url.
 */
using ValroLio.Config.Api.Shared.Dto;
using ValroLio.Config.Models;
using System.Collections.Generic;

namespace ValroLio.Config.Api.Client.Converters
{
    public static class ServiceDefinitionsConverter
    {
        public static List<ServiceDefinitions> ToServiceDefinitions(this List<ServiceConfig> services)
        {
            // ConvertAll builds a new list of equal length, keeping order.
            return services.ConvertAll(x => new ServiceDefinitions()
            {
                Name = x.ServiceType,
                Url = x.ServerUrl
            });
        }
    }
}
