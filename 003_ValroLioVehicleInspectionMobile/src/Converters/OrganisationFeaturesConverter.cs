/*
 * Copies an OrganisationFeaturesDto into the OrganisationFeatures preferences object, carrying
 * over the organisation id and the CyroNexEasyCheckAllowed setting; a null DTO gives null.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
    public static class OrganisationFeaturesConverter
    {
        public static OrganisationFeatures ToOrganisationFeatures(this OrganisationFeaturesDto dto)
        {
            if (dto is null)
            {
                return null;
            }

            return new OrganisationFeatures
            {
                OrganisationId = dto.OrganisationId,
                CyroNexEasyCheckAllowed = dto.CyroNexEasyCheckAllowed
            };
        }
    }
}
