/*
 * Asks the organisation features service to load an organisation's features online, logging and
 * swallowing any exception that call throws.
 */
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using System;

namespace ValroLio.VehicleInspection.Mobile.Services.Network
{
    internal class OrganisationRequests : IOrganisationRequests
    {
        readonly ILogger<OrganisationRequests> _logger;
        readonly IOrganisationFeaturesService _organisationFeaturesService;

        public OrganisationRequests(ILogger<OrganisationRequests> logger, IOrganisationFeaturesService orgFeaturesService)
        {
            _logger = logger;
            _organisationFeaturesService = orgFeaturesService;
        }

        public void GetOrganisationFeatures(long orgId)
        {
            try
            {
                // The second argument is always passed as true.
                _organisationFeaturesService.GetOrganisationFeaturesOnline(orgId, true);
            }
            catch (Exception e)
            {
                // Exceptions stop here, so callers cannot tell from this method whether the
                // features were loaded.
                _logger.LogError(e, e.Message);
            }
        }
    }
}
