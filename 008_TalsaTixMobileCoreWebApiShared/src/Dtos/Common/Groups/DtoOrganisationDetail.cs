/*
 * Gives the full profile of one organisation: contact, tax, currency and region settings, enabled
 * features, and optional length rules for VIN and fleet numbers. The constructor does nothing, so
 * every reference property starts null until assigned, including the features dictionary and both
 * validation objects.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups
{
    [Serializable]
    public class DtoOrganisationDetail : DtoBase
    {
        public DtoOrganisationDetail()
        {
            //Default empty constructor
        }
        
        public Int64 Id { get; set; }
        public Int64 ParentId { get; set; }
        public String Name { get; set; }
        public String DefaultTimezone { get; set; }
        public String TalsaTixAccountNo { get; set; }
        public String Currency { get; set; }
        public DtoCurrencyType CurrencyType { get; set; }
        public String TaxNumber { get; set; }
        public String Country { get; set; }
        public String ContactNumber { get; set; }
        public String EmailAddress { get; set; }
        public String DataCentre { get; set; }
        public String LastName { get; set; }
        public String FirstName { get; set; }
        public Boolean Active { get; set; }

        public String EnvironmentName {get; set; }
        public Byte PlatformType {get; set; }
        public Byte RsoType {get; set; }
        public DtoZonedDateTime AcceptedTermsDateTime { get; set; }

        /// <summary>
        /// Not created by the constructor, so readers must allow for null as well as for an empty
        /// dictionary.
        /// </summary>
        public Dictionary<String, String> Features { get; set; }

        /// <summary>
        /// A plain flag beside the two validation objects; this class does not itself apply their
        /// lengths.
        /// </summary>
        public Boolean UseValidationValues { get; set; }
        public DtoValidation VinNumber { get; set; }
        public DtoValidation FleetNumber { get; set; }
    }
}
