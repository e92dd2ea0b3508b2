/*
 * Bundles organisations with their sites in one payload. Both lists start empty, and the class
 * does not check that a site's OrgId matches any listed organisation.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups
{
    [Serializable]
    public class DtoOrgAndSiteCollection
    {
        public DtoOrgAndSiteCollection()
        {
            OrganisationCollection = new List<DtoOrganisation>();
            SiteCollection = new List<DtoSite>();
        }

        public IList<DtoOrganisation> OrganisationCollection { get; set; }
        public IList<DtoSite> SiteCollection { get; set; }
    }
}
