/*
 * Holds feature and data-center string lists used to filter organisations.
 */
using System.Collections.Generic;

namespace ValroLio.Authentication.Api.Shared.Dto
{
    public class OrganisationFiltersDto
    {
        public List<string> Features { get; set; }

        public List<string> DataCenters { get; set; }
    }
}
