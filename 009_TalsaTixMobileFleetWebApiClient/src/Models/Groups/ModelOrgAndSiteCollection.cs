/*
 * Bundles a list of organisations and a list of sites in one object, and both lists start empty.
 * Unlike most of these models, it does not derive from ModelBase.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Groups
{
    public class ModelOrgAndSiteCollection
    {
        public ModelOrgAndSiteCollection()
        {
            OrganisationCollection = new List<ModelOrganisation>();
            SiteCollection = new List<ModelSite>();
        }

        public List<ModelOrganisation> OrganisationCollection { get; set; }

        public List<ModelSite> SiteCollection { get; set; }
    }
}
