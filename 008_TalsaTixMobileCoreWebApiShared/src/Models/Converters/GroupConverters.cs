/*
 * Extension methods that convert site, organisation, validation and classification-type data
 * between the Dto* and Model* shapes, in both directions for some types and only from DTO to model
 * for others. Each single-item converter returns null for null input, starts its result from the
 * generic ToBaseModel or ToBaseDto helper, and then copies the type-specific properties by hand.
 * The collection converters call the matching single-item ToModel for each element and gather the
 * results into a new list. The conversions share no state and need no call order, so each method
 * can be used on its own.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters
{
    public static class GroupConverters
    {
        //ModelSite
        public static ModelSite ToModel(this DtoSite dto)
        {
            if (dto == null) { return null; }

            // Both type arguments are given explicitly, so the base helper knows which target to
            // create from which source. The properties below are then copied one by one, so a new
            // property on either side stays unmapped until a line is added here.
            var modelSite = dto.ToBaseModel<ModelSite, DtoSite>();
            modelSite.Id = dto.Id;
            modelSite.OrgId = dto.OrgId;
            modelSite.Name = dto.Name;
            modelSite.BreadCrumb = dto.BreadCrumb;
            modelSite.IsDefaultSite = dto.IsDefaultSite;

            return modelSite;
        }

        /// <summary>
        /// Used wherever a DTO list must become a list of models, for example a site list for
        /// display.
        /// </summary>
        public static List<ModelSite> ToModelCollection(this IList<DtoSite> dtoList)
        {
            var modelSites = new List<ModelSite>();
            // A null or empty input gives an empty list, never null, so callers can iterate the
            // result without a null check.
            if (dtoList == null || dtoList.Count == 0) { return modelSites; }
            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                // ToModel returns null only when the element itself is null, so null entries are
                // dropped: for an input of [site A, null, site B] the result holds two models.
                if (model != null)
                {
                    modelSites.Add(model);
                }
            }
            return modelSites;
        }

        //ModelSiteDetail
        public static DtoSiteDetail ToDto(this ModelSiteDetail model)
        {
            if (model == null) { return null; }

            var dtoSiteDetail = model.ToBaseDto<DtoSiteDetail, ModelSiteDetail>();
            // The model keeps the identifier in SiteId, while the DTO calls it Id.
            dtoSiteDetail.Id = model.SiteId;
            dtoSiteDetail.OrgId = model.OrgId;
            dtoSiteDetail.Name = model.Name;
            dtoSiteDetail.Description = model.Description;
            dtoSiteDetail.BreadCrumb = model.BreadCrumb;
            dtoSiteDetail.TimeZone = model.TimeZone;
           

            return dtoSiteDetail;
        }

        /// <summary>
        /// Besides the fields that ToDto writes, this direction also copies IsDefaultSite, so that
        /// flag is not carried back to a DTO by ToDto.
        /// </summary>
        public static ModelSiteDetail ToModel(this DtoSiteDetail dto)
        {
            if (dto == null) { return null; }

            var modelSiteDetail = dto.ToBaseModel<ModelSiteDetail, DtoSiteDetail>();
            // This mirrors the SiteId-to-Id mapping in ToDto.
            modelSiteDetail.SiteId = dto.Id;
            modelSiteDetail.OrgId = dto.OrgId;
            modelSiteDetail.Name = dto.Name;
            modelSiteDetail.Description = dto.Description;
            modelSiteDetail.BreadCrumb = dto.BreadCrumb;
            modelSiteDetail.TimeZone = dto.TimeZone;
            modelSiteDetail.IsDefaultSite = dto.IsDefaultSite;

            return modelSiteDetail;
        }

        //ModelValidation
        public static ModelValidation ToModel(this DtoValidation dto)
        {
            if (dto == null) { return null; }

            var modelValidation = dto.ToBaseModel<ModelValidation, DtoValidation>();
            // Only the two length limits are copied; anything else on the result comes from
            // ToBaseModel.
            modelValidation.MinimumLength = dto.MinimumLength;
            modelValidation.MaximumLength = dto.MaximumLength;


            return modelValidation;
        }

        //ModelOrganisation
        public static ModelOrganisation ToModel(this DtoOrganisation dto)
        {
            if (dto == null) { return null; }

            var modelOrganisation = dto.ToBaseModel<ModelOrganisation, DtoOrganisation>();
            modelOrganisation.Id = dto.Id;
            modelOrganisation.Name = dto.Name;
            modelOrganisation.ParentId = dto.ParentId;
            modelOrganisation.EnvironmentName = dto.EnvironmentName;
            // The DTO carries the platform and RSO types as bytes, and ByteToEnum turns them into
            // the TalsaTix enums the model uses.
            modelOrganisation.PlatformType = dto.PlatformType.ByteToEnum<TalsaTixPlatformType>();
            modelOrganisation.RsoType = dto.RsoType.ByteToEnum<TalsaTixRsoType>();

            return modelOrganisation;
        }

        /// <summary>
        /// Works the same way as the site collection converter: a null or empty input gives an
        /// empty list, and null elements are skipped.
        /// </summary>
        public static List<ModelOrganisation> ToModelCollection(this IList<DtoOrganisation> dtoList)
        {
            var modelSites = new List<ModelOrganisation>();
            if (dtoList == null || dtoList.Count == 0) { return modelSites; }
            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    modelSites.Add(model);
                }
            }
            return modelSites;
        }

        //ModelOrganisationDetail
        public static DtoOrganisationDetail ToDto(this ModelOrganisationDetail model)
        {
            if (model == null) { return null; }

            var dtoSiteDetail = model.ToBaseDto<DtoOrganisationDetail, ModelOrganisationDetail>();
            dtoSiteDetail.Id = model.Id;
            dtoSiteDetail.ParentId = model.ParentId;
            dtoSiteDetail.Name = model.Name;
            dtoSiteDetail.DefaultTimezone = model.DefaultTimezone;
            dtoSiteDetail.TalsaTixAccountNo = model.TalsaTixAccountNo;
            dtoSiteDetail.Currency = model.Currency;
            dtoSiteDetail.TaxNumber = model.TaxNumber;
            dtoSiteDetail.Country = model.Country;
            dtoSiteDetail.ContactNumber = model.ContactNumber;
            dtoSiteDetail.EmailAddress = model.EmailAddress;
            dtoSiteDetail.DataCentre = model.DataCentre;
            dtoSiteDetail.LastName = model.LastName;
            dtoSiteDetail.FirstName = model.FirstName;
            dtoSiteDetail.Active = model.Active;
            dtoSiteDetail.EnvironmentName = model.EnvironmentName;
            // The explicit casts write each enum's numeric value as a byte, the reverse of the
            // ByteToEnum reads in ToModel.
            dtoSiteDetail.PlatformType = (byte)model.PlatformType;
            dtoSiteDetail.RsoType = (byte)model.RsoType;
            dtoSiteDetail.Features = model.Features;

            return dtoSiteDetail;
        }

        /// <summary>
        /// This direction reads more than ToDto writes. CurrencyType, AcceptedTermsDateTime,
        /// UseValidationValues, VinNumber and FleetNumber are set here but are not written back by
        /// ToDto.
        /// </summary>
        public static ModelOrganisationDetail ToModel(this DtoOrganisationDetail dto)
        {
            if (dto == null) { return null; }

            var modelSiteDetail = dto.ToBaseModel<ModelOrganisationDetail, DtoOrganisationDetail>();
            modelSiteDetail.Id = dto.Id;
            modelSiteDetail.ParentId = dto.ParentId;
            modelSiteDetail.Name = dto.Name;
            modelSiteDetail.DefaultTimezone = dto.DefaultTimezone;
            modelSiteDetail.TalsaTixAccountNo = dto.TalsaTixAccountNo;
            modelSiteDetail.Currency = dto.Currency;
            // Nested values are converted through the ToModel overload for their own type, so the
            // model holds model objects rather than DTOs.
            modelSiteDetail.CurrencyType = dto.CurrencyType.ToModel();
            modelSiteDetail.TaxNumber = dto.TaxNumber;
            modelSiteDetail.Country = dto.Country;
            modelSiteDetail.ContactNumber = dto.ContactNumber;
            modelSiteDetail.EmailAddress = dto.EmailAddress;
            modelSiteDetail.DataCentre = dto.DataCentre;
            modelSiteDetail.LastName = dto.LastName;
            modelSiteDetail.FirstName = dto.FirstName;
            modelSiteDetail.Active = dto.Active;
            // The accepted-terms timestamp is converted through an overload instead of being
            // assigned directly.
            modelSiteDetail.AcceptedTermsDateTime = dto.AcceptedTermsDateTime.ToModel();
            modelSiteDetail.EnvironmentName = dto.EnvironmentName;
            modelSiteDetail.PlatformType = dto.PlatformType.ByteToEnum<TalsaTixPlatformType>();
            modelSiteDetail.RsoType = dto.RsoType.ByteToEnum<TalsaTixRsoType>();
            modelSiteDetail.Features = dto.Features;

            modelSiteDetail.UseValidationValues = dto.UseValidationValues;
            // VinNumber and FleetNumber are converted object by object, so the model receives
            // converted values rather than the DTO instances.
            modelSiteDetail.VinNumber = dto.VinNumber.ToModel();
            modelSiteDetail.FleetNumber = dto.FleetNumber.ToModel();

            return modelSiteDetail;
        }

        //ModelOrgClassificationCollection
        public static ModelOrgClassificationCollection ToModel(this DtoOrgClassificationCollection dto)
        {
            if (dto == null) { return null; }

            // Each sub-list goes through a ToModelCollection overload. For the trip, reminder and
            // cost lists, whose overloads are defined here, a null or empty source gives an empty
            // list, so those properties are never left null.
            return new ModelOrgClassificationCollection
            {
                TripTypeCollection = dto.TripTypeCollection.ToModelCollection(),
                LocationTypeCollection = dto.LocationTypeCollection.ToModelCollection(),
                ReminderTypeCollection = dto.ReminderTypeCollection.ToModelCollection(),
                CostTypeCollection = dto.CostTypeCollection.ToModelCollection()
            };
        }

        //ModelTripClassificationType
        public static ModelTripClassificationType ToModel(this DtoTripClassificationType dto)
        {
            if (dto == null) { return null; }
            var model = dto.ToBaseModel<ModelTripClassificationType, DtoTripClassificationType>();
            // The model stores the numeric DTO id as a string, produced by ToEmptyString. ToDto
            // turns it back with ToInt.
            model.Id = dto.Id.ToEmptyString();
            model.Name = dto.Name;

            return model;
        }

        public static DtoTripClassificationType ToDto(this ModelTripClassificationType model)
        {
            if (model == null) { return null; }
            var dto = model.ToBaseDto<DtoTripClassificationType, ModelTripClassificationType>();
            // The string id is parsed back with ToInt, so the result for a value that is not
            // numeric depends on that helper.
            dto.Id = model.Id.ToInt();
            dto.Name = model.Name;

            return dto;
        }

        /// <summary>
        /// Each element goes through the single-item ToModel, and null elements are left out of the
        /// result.
        /// </summary>
        public static List<ModelTripClassificationType> ToModelCollection(this IList<DtoTripClassificationType> dtoList)
        {
            var models = new List<ModelTripClassificationType>();
            if (dtoList == null || dtoList.Count == 0) { return models; }
            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    models.Add(model);
                }
            }
            return models;
        }

        //ModelReminderClassificationType
        public static ModelReminderClassificationType ToModel(this DtoReminderClassificationType dto)
        {
            // Reminder types are converted only from DTO to model. The id is treated the same way
            // as for trip types.
            if (dto == null) { return null; }

            var model = dto.ToBaseModel<ModelReminderClassificationType, DtoReminderClassificationType>();
            model.Id = dto.Id.ToEmptyString();
            model.Name = dto.Name;

            return model;
        }

        /// <summary>
        /// A null or empty input gives an empty list, and null entries are skipped.
        /// </summary>
        public static List<ModelReminderClassificationType> ToModelCollection(this IList<DtoReminderClassificationType> dtoList)
        {
            var models = new List<ModelReminderClassificationType>();
            if (dtoList == null || dtoList.Count == 0) { return models; }
            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    models.Add(model);
                }
            }
            return models;
        }

        //ModelCostClassificationType
        public static ModelCostClassificationType ToModel(this DtoCostClassificationType dto)
        {
            if(dto == null) { return null; }  

            var model = dto.ToBaseModel<ModelCostClassificationType, DtoCostClassificationType>();
            // The integer id becomes a string here, the same as for trip and reminder types.
            model.Id = dto.Id.ToEmptyString();
            model.Name = dto.Name;

            return model;
        }

        public static DtoCostClassificationType ToDto(this ModelCostClassificationType model)
        {
            if(model == null ) { return null; }

            var dto = model.ToBaseDto<DtoCostClassificationType, ModelCostClassificationType>();
            // The string id goes back to an integer through ToInt, the reverse of the
            // ToEmptyString step in ToModel.
            dto.Id = model.Id.ToInt();
            dto.Name = model.Name;

            return dto;
        }

        /// <summary>
        /// Cost types follow the same collection pattern: the result is never null, and null
        /// elements are skipped.
        /// </summary>
        public static List<ModelCostClassificationType> ToModelCollection(this IList<DtoCostClassificationType> dtoList)
        {
            var models = new List<ModelCostClassificationType>();
            if (dtoList == null || dtoList.Count == 0) { return models; }
            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    models.Add(model);
                }
            }
            return models;
        }
    }
}
