/*
 * Builds the combined organisation and site model from its DTO by converting each of its two
 * collections with the shared ToModelCollection extensions.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Groups;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    public static class GroupConverters
    {
        public static ModelOrgAndSiteCollection ToModel(this DtoOrgAndSiteCollection dto)
        {
            if (dto == null) return null;

            // The model is created with new rather than ToBaseModel, so only the two collections
            // are set; a null DTO has already returned null before this point.
            var model = new ModelOrgAndSiteCollection();

            model.OrganisationCollection = dto.OrganisationCollection.ToModelCollection();
            model.SiteCollection = dto.SiteCollection.ToModelCollection();

            return model;
        }
    }
}
