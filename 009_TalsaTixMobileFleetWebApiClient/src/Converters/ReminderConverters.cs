/*
 * Extension methods convert fleet reminder data between wire DTOs and client models in both
 * directions: distance and duration rules, recipients, classifications, and the reminder detail
 * that nests all of these. Each single converter first has ToBaseModel or ToBaseDto create the
 * target from the source, then copies the type-specific fields. Enums travel as bytes and are
 * restored with ByteToEnum. ToModel checks for a null DTO, while ToDto expects a non-null model,
 * which the detail and list converters ensure through ?. and by skipping nulls. The list
 * converters never return null, and classification lists come back sorted by description.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Reminder;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder;
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    public static class ReminderConverters
    {
        #region Reminder Distance Rule

        #region ToModel

        /// <summary>
        /// A missing rule gives a null model. The three distance values are converted by their own
        /// ToModel extensions, which are defined outside this class.
        /// </summary>
        public static ModelReminderDistanceRule ToModel(this DtoReminderDistanceRule dto)
        {
            if (dto is null)
            {
                return null;
            }
            var model = dto.ToBaseModel<ModelReminderDistanceRule, DtoReminderDistanceRule>();
            model.IntervalDistance = dto.IntervalDistance.ToModel();
            model.NextDueDistance = dto.NextDueDistance.ToModel();
            model.WarningIntervalDistance = dto.WarningIntervalDistance.ToModel();
            return model;
        }
        #endregion ToModel

        #region ToDto

        /// <summary>
        /// There is no null check, so a null model would throw on the first field access. The
        /// detail ToDto calls this through ?. for that reason.
        /// </summary>
        public static DtoReminderDistanceRule ToDto(this ModelReminderDistanceRule model)
        {
            var dto = model.ToBaseDto<DtoReminderDistanceRule, ModelReminderDistanceRule>();
            dto.IntervalDistance = model.IntervalDistance.ToDto();
            dto.NextDueDistance = model.NextDueDistance.ToDto();
            dto.WarningIntervalDistance = model.WarningIntervalDistance.ToDto();
            return dto;
        }
        #endregion ToDto

        #endregion Reminder Distance Rule

        #region Reminder Duration Rule

        #region ToModel

        public static ModelReminderDurationRule ToModel(this DtoReminderDurationRule dto)
        {
            if (dto is null)
            {
                return null;
            }
            var model = dto.ToBaseModel<ModelReminderDurationRule, DtoReminderDurationRule>();
            // Months and weeks are plain numbers copied as they are. Only the next due value needs
            // its own conversion.
            model.IntervalMonths = dto.IntervalMonths;
            model.NextDueDuration = dto.NextDueDuration.ToModel();
            model.WarningIntervalWeeks = dto.WarningIntervalWeeks;
            return model;
        }
        #endregion ToModel

        #region ToDto

        public static DtoReminderDurationRule ToDto(this ModelReminderDurationRule model)
        {
            var dto = model.ToBaseDto<DtoReminderDurationRule, ModelReminderDurationRule>();
            dto.IntervalMonths = model.IntervalMonths;
            dto.NextDueDuration = model.NextDueDuration.ToDto();
            dto.WarningIntervalWeeks = model.WarningIntervalWeeks;
            return dto;
        }
        #endregion ToDto

        #endregion Reminder Duration Rule

        #region Reminder Recipient

        #region ToModel

        public static ModelReminderRecipient ToModel(this DtoReminderRecipient dto)
        {
            if (dto is null)
            {
                return null;
            }
            var model = dto.ToBaseModel<ModelReminderRecipient, DtoReminderRecipient>();
            model.Id = dto.Id;
            model.FirstName = dto.FirstName;
            model.LastName = dto.LastName;
            model.MobileNumber = dto.MobileNumber;
            model.EmailAddress = dto.EmailAddress;
            // The DTO carries the recipient type as a byte, and ToDto casts it back with (byte).
            // Both sides must therefore agree on the enum's numeric values.
            model.RecipientType = dto.RecipientType.ByteToEnum<CoreEnums.ReminderRecipientType>();
            model.EmailNotification = dto.EmailNotification;
            model.InAppNotification = dto.InAppNotification;
            return model;
        }
        #endregion ToModel
        #region ToModelCollection
        /// <summary>
        /// Null or empty input gives a new empty list, never null. Null entries become null models
        /// and are dropped, so the result can be shorter than the input while keeping its order.
        /// For example, three DTOs with one null give two models.
        /// </summary>
        public static List<ModelReminderRecipient> ToModelCollection(this List<DtoReminderRecipient> dtoList)
        {
            var colList = new List<ModelReminderRecipient>();
            if (dtoList is null || dtoList.Count == 0)
            {
                return colList;
            }
            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    colList.Add(model);
                }
            }
            return colList;
        }
        #endregion ToModelCollection

        #region ToDto
        public static DtoReminderRecipient ToDto(this ModelReminderRecipient model)
        {
            var dto = model.ToBaseDto<DtoReminderRecipient, ModelReminderRecipient>();
            dto.Id = model.Id;
            dto.FirstName = model.FirstName;
            dto.LastName = model.LastName;
            dto.MobileNumber = model.MobileNumber;
            dto.EmailAddress = model.EmailAddress;
            dto.RecipientType = (byte)model.RecipientType;
            dto.EmailNotification = model.EmailNotification;
            dto.InAppNotification = model.InAppNotification;
            return dto;
        }
        #endregion ToDto

        #region ToDtoCollection
        /// <summary>
        /// Null models are filtered out here before ToDto is called, because ToDto has no null
        /// check of its own.
        /// </summary>
        public static List<DtoReminderRecipient> ToDtoCollection(this List<ModelReminderRecipient> modelList)
        {
            var colList = new List<DtoReminderRecipient>();
            if (modelList is null || modelList.Count == 0)
            {
                return colList;
            }
            foreach (var model in modelList)
            {
                if (model != null)
                {
                    var dto = model.ToDto();
                    colList.Add(dto);
                }
            }
            return colList;
        }
        #endregion ToDtoCollection

        #endregion Reminder Recipient

        #region Reminder

        #region ToDto
        /// <summary>
        /// Builds the payload that pairs a reminder id with its recipients. The base fields at
        /// collection level are taken from the first recipient only.
        /// </summary>
        public static DtoReminderRecipientCollection ToDto(this List<ModelReminderRecipient> modelList, long reminderId)
        {
            if (modelList is null || modelList.Count == 0)
            {
                // Replacing null with an empty list lets FirstOrDefault below run, since it throws
                // on a null source.
                modelList = new List<ModelReminderRecipient>();
            }
            // With no recipients, a fresh ModelReminderRecipient supplies the base fields, so a
            // DTO is returned even for an empty list.
            var dto = (modelList.FirstOrDefault() ?? new ModelReminderRecipient()).ToBaseDto<DtoReminderRecipientCollection, ModelReminderRecipient>();
            dto.ReminderId = reminderId;
            dto.RecipientCollection = modelList.ToDtoCollection();
            return dto;
        }
        #endregion ToDto

        #endregion Reminder

        #region Reminder Detail

        #region ToModel

        public static ModelReminderDetail ToModel(this DtoReminderDetail dto)
        {
            if (dto is null)
            {
                return null;
            }
            var model = dto.ToBaseModel<ModelReminderDetail, DtoReminderDetail>();
            model.Id = dto.Id;
            model.OrgId = dto.OrgId;
            model.EntityId = dto.EntityId;
            // The entity type arrives as a byte and is turned into the core enum, the reverse of
            // the (byte) cast in ToDto.
            model.EntityType = dto.EntityType.ByteToEnum<CoreEnums.ReminderEntityType>();
            model.CurrentOdometer = dto.CurrentOdometer.ToModel();
            model.Classification = dto.Classification.ToModel();
            model.DurationRule = dto.DurationRule.ToModel();
            model.DistanceRule = dto.DistanceRule.ToModel();
            // RecipientCollection is always a list afterwards, empty when the DTO had none,
            // because ToModelCollection never returns null.
            model.RecipientCollection = dto.RecipientCollection.ToModelCollection();
            return model;
        }
        #endregion ToModel
        #region ToModelCollection
        public static List<ModelReminderDetail> ToModelCollection(this List<DtoReminderDetail> dtoList)
        {
            var colList = new List<ModelReminderDetail>();
            if (dtoList is null || dtoList.Count == 0)
            {
                return colList;
            }
            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    colList.Add(model);
                }
            }
            return colList;
        }
        #endregion ToModelCollection

        #region ToDto
        /// <summary>
        /// Only the identity, entity type, classification, rules and recipients are written.
        /// CurrentOdometer is read in ToModel but not copied here.
        /// </summary>
        public static DtoReminderDetail ToDto(this ModelReminderDetail model)
        {
            var dto = model.ToBaseDto<DtoReminderDetail, ModelReminderDetail>();
            dto.Id = model.Id;
            dto.OrgId = model.OrgId;
            dto.EntityId = model.EntityId;
            dto.EntityType = (byte)model.EntityType;
            // The ?. keeps absent sub-objects null, because the ToDto methods they would reach do
            // not check for null.
            dto.Classification = model.Classification?.ToDto();
            dto.DurationRule = model.DurationRule?.ToDto();
            dto.DistanceRule = model.DistanceRule?.ToDto();
            // No ?. is needed here, because ToDtoCollection accepts a null list and returns an
            // empty one.
            dto.RecipientCollection = model.RecipientCollection.ToDtoCollection();
            return dto;
        }
        #endregion ToDto

        #endregion Reminder Detail

        #region Reminder Classification

        #region ToModel

        public static ModelReminderClassification ToModel(this DtoReminderClassification dto)
        {
            if (dto is null)
            {
                return null;
            }
            var model = dto.ToBaseModel<ModelReminderClassification, DtoReminderClassification>();
            model.Id = dto.Id;
            model.Description = dto.Description;
            model.Category = dto.Category.ByteToEnum<CoreEnums.ReminderClassificationCategory>();
            return model;
        }
        #endregion ToModel
        #region ToModelCollection
        /// <summary>
        /// Besides dropping null entries, this converter orders the result by Description. It uses
        /// the default culture-sensitive string comparer, which puts null descriptions first.
        /// Entries with equal descriptions keep their input order because OrderBy is stable. The
        /// other ToModelCollection methods keep input order.
        /// </summary>
        public static List<ModelReminderClassification> ToModelCollection(this List<DtoReminderClassification> dtoList)
        {
            var colList = new List<ModelReminderClassification>();
            if (dtoList is null || dtoList.Count == 0)
            {
                return colList;
            }
            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    colList.Add(model);
                }
            }
            return colList.OrderBy(c => c.Description).ToList();
        }
        #endregion ToModelCollection

        #region ToDto
        public static DtoReminderClassification ToDto(this ModelReminderClassification model)
        {
            var dto = model.ToBaseDto<DtoReminderClassification, ModelReminderClassification>();
            dto.Id = model.Id;
            dto.Description = model.Description;
            dto.Category = (byte)model.Category;
            return dto;
        }
        #endregion ToDto
        #region ToDtoCollection
        /// <summary>
        /// Unlike the classification model list, this keeps input order and does no sorting.
        /// </summary>
        public static List<DtoReminderClassification> ToDtoCollection(this List<ModelReminderClassification> modelList)
        {
            var colList = new List<DtoReminderClassification>();
            if (modelList is null || modelList.Count == 0)
            {
                return colList;
            }
            foreach (var model in modelList)
            {
                if (model != null)
                {
                    var dto = model.ToDto();
                    colList.Add(dto);
                }
            }
            return colList;
        }
        #endregion ToDtoCollection

        #endregion Reminder Classification
    }
}
