/*
 * Converts between the web API DTO types and the app's model types for date and time parts, zoned
 * date-times, units of measure, generic id/description items and Cathexis links, and builds zoned
 * date-time objects from DateTimeOffset and DateTime values. Each single-object converter returns
 * null for null input, gets its target from the base converters ToBaseModel or ToBaseDto, and then
 * copies the type's own fields. Unit-of-measure types share one generic pair of converters, and
 * the typed ToModel/ToDto overloads only fix its type arguments. The collection converters call
 * the single-object converters, skip null entries, and return an empty list for null or empty
 * input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;

using D = TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using M = TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters
{
    public static class HelperConverters
    {
        #region Selections

        #region Date Time Converters

        /// <summary>
        /// Copies Year, Month and Day onto the DTO that ToBaseDto produced; any other field of the
        /// DTO is left as ToBaseDto set it.
        /// </summary>
        public static D.Common.Selections.DtoDateTimeParts ToDto(this M.Helpers.ModelDateTimeParts model)
        {
            if (model == null)
            {
                return null;
            }
            var dto = model.ToBaseDto<D.Common.Selections.DtoDateTimeParts, M.Helpers.ModelDateTimeParts>();

            dto.Year = model.Year;
            dto.Month = model.Month;
            dto.Day = model.Day;

            return dto;
        }

        public static D.Common.Selections.DtoTimeParts ToDto(this M.Helpers.ModelTimeParts model)
        {
            if (model == null)
            {
                return null;
            }
            var dto = model.ToBaseDto<D.Common.Selections.DtoTimeParts, M.Helpers.ModelTimeParts>();

            dto.Hours = model.Hours;
            dto.Minutes = model.Minutes;

            return dto;
        }

        /// <summary>
        /// Inverse of the ToDto above: the same three fields go back onto the model that
        /// ToBaseModel produced.
        /// </summary>
        public static M.Helpers.ModelDateTimeParts ToModel(this D.Common.Selections.DtoDateTimeParts dto)
        {
            if (dto == null)
            {
                return null;
            }
            var model = dto.ToBaseModel<M.Helpers.ModelDateTimeParts, D.Common.Selections.DtoDateTimeParts>();

            model.Year = dto.Year;
            model.Day = dto.Day;
            model.Month = dto.Month;

            return model;
        }

        /// <summary>
        /// Only Hours and Minutes are carried over; the time parts hold no seconds field to copy.
        /// </summary>
        public static M.Helpers.ModelTimeParts ToModel(this D.Common.Selections.DtoTimeParts dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseModel<M.Helpers.ModelTimeParts, D.Common.Selections.DtoTimeParts>();

            model.Hours = dto.Hours;
            model.Minutes = dto.Minutes;

            return model;
        }

        /// <summary>
        /// Copies every zoned date-time field one by one, so a field added to both types must also
        /// be added here and in the ToDto below.
        /// </summary>
        public static M.Helpers.ModelZonedDateTime ToModel(this D.Common.Selections.DtoZonedDateTime dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseModel<M.Helpers.ModelZonedDateTime, D.Common.Selections.DtoZonedDateTime>();

            model.TimeZoneName = dto.TimeZoneName;
            model.LocalName = dto.LocalName;
            model.TimeZoneShortCode = dto.TimeZoneShortCode;

            model.DateTime = dto.DateTime;
            model.DateTimeString = dto.DateTimeString;
            model.DateTimeString12Hr = dto.DateTimeString12Hr;

            model.IsoDateTimeString = dto.IsoDateTimeString;
            model.DateTimeUtc = dto.DateTimeUtc;
            model.UtcDateTimeString = dto.UtcDateTimeString;
            model.UtcIsoDateTimeString = dto.UtcIsoDateTimeString;

            return model;
        }

        /// <summary>
        /// Copies the same ten fields as the ToModel above in the opposite direction, so a
        /// DTO-to-model-to-DTO round trip keeps all of them.
        /// </summary>
        public static D.Common.Selections.DtoZonedDateTime ToDto(this M.Helpers.ModelZonedDateTime model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseDto<D.Common.Selections.DtoZonedDateTime, M.Helpers.ModelZonedDateTime>();

            dto.DateTime = model.DateTime;
            dto.DateTimeString = model.DateTimeString;
            dto.DateTimeString12Hr = model.DateTimeString12Hr;

            dto.DateTimeUtc = model.DateTimeUtc;
            dto.UtcDateTimeString = model.UtcDateTimeString;
            dto.IsoDateTimeString = model.IsoDateTimeString;

            dto.TimeZoneName = model.TimeZoneName;
            dto.LocalName = model.LocalName;
            dto.TimeZoneShortCode = model.TimeZoneShortCode;

            dto.UtcIsoDateTimeString = model.UtcIsoDateTimeString;

            return dto;
        }

        /// <summary>
        /// DateTime gets the clock time at the value's own offset, not the UTC time.
        /// TimeZoneShortCode is set to an empty string, and TimeZoneName, LocalName and DateTimeUtc
        /// are not assigned here. For a value of 14:30 at +02:00, DateTimeString ends in
        /// "14:30:00", DateTimeString12Hr in "02:30:00 PM", IsoDateTimeString in "T14:30:00+02:00",
        /// and the two UTC strings in 12:30:00, with no offset.
        /// </summary>
        public static D.Common.Selections.DtoZonedDateTime ToZonedDateTime(this System.DateTimeOffset value)
        {
            return new D.Common.Selections.DtoZonedDateTime()
                {
                    DateTime = value.DateTime,

                    DateTimeString = value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    DateTimeString12Hr = value.ToString("yyyy-MM-dd hh:mm:ss tt", CultureInfo.InvariantCulture),
                    IsoDateTimeString = value.ToIsoString(true),

                    TimeZoneShortCode = "",

                    UtcIsoDateTimeString = value.UtcDateTime.ToIsoString(),
                    UtcDateTimeString = value.UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                };
        }

        /// <summary>
        /// Builds the model with the same field values as ToZonedDateTime above, so the two must be
        /// changed together.
        /// </summary>
        public static M.Helpers.ModelZonedDateTime ToModelZonedDateTime(this System.DateTimeOffset value)
        {
            return new M.Helpers.ModelZonedDateTime()
            {
                DateTime = value.DateTime,

                DateTimeString = value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                DateTimeString12Hr = value.ToString("yyyy-MM-dd hh:mm:ss tt", CultureInfo.InvariantCulture),
                IsoDateTimeString = value.ToIsoString(true),

                TimeZoneShortCode = "",

                UtcIsoDateTimeString = value.UtcDateTime.ToIsoString(),
                UtcDateTimeString = value.UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// The Kind is forced to Utc before the cast, so the result always has a +00:00 offset and
        /// the UTC strings show the same clock time as the local ones. For example, 09:15 of any
        /// Kind gives an IsoDateTimeString ending in "T09:15:00+00:00".
        /// </summary>
        public static D.Common.Selections.DtoZonedDateTime ToZonedDateTime(this System.DateTime dateTime)
        {
            return ((System.DateTimeOffset)System.DateTime.SpecifyKind(dateTime, DateTimeKind.Utc)).ToZonedDateTime();
        }

        /// <summary>
        /// Same Utc forcing as ToZonedDateTime(DateTime), but the result is the model type.
        /// </summary>
        public static M.Helpers.ModelZonedDateTime ToModelZonedDateTime(this System.DateTime dateTime)
        {
            return ((System.DateTimeOffset)System.DateTime.SpecifyKind(dateTime, DateTimeKind.Utc)).ToModelZonedDateTime();
        }

        /// <summary>
        /// The invariant culture is used, so the calendar and the ':' time separator do not depend
        /// on the device settings.
        /// </summary>
        public static string ToIsoString(this System.DateTimeOffset value, bool includeOffset = true)
        {
            // With the offset, 14:30 at +02:00 becomes "...T14:30:00+02:00"; without it,
            // "...T14:30:00", so the offset is lost.
            if(includeOffset)
            {
                // Be sure to use the mask zzz, this format the time zone offset in ISO 8601 compliant format
                return value.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture);
            }
            else
            {
                return value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The Kind of the value is ignored and no offset or zone marker is written.
        /// UtcIsoDateTimeString is built with this overload from UtcDateTime.
        /// </summary>
        public static string ToIsoString(this System.DateTime value)
        {
            return value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Unit Converters

        /// <summary>
        /// Generic DTO-to-model step for every unit-of-measure type. The class constraints let it
        /// return null, and the new() constraints are needed by ToBaseModel.
        /// </summary>
        public static T ToBaseUnitOfMeasureModel<T, TD>(this TD dto)
            where T : M.Helpers.ModelUnitOfMeasure, new()
            where TD : D.Common.Helpers.DtoUnitOfMeasure, new()
        {
            if (dto == null)
            {
                return null;
            }

            // Unit and Value are then set on the object that ToBaseModel returned.
            var model = dto.ToBaseModel<T, TD>();

            model.Unit = dto.Unit;
            // The number is rounded to two decimals with Math.Round's default midpoint rule and
            // turned to text with the current culture, so the decimal separator depends on the
            // device. For example, 3.14159 becomes "3.14" and 2.0 becomes "2". A null Value gives
            // an empty string.
            model.Value = dto.Value.HasValue ? Math.Round(dto.Value.Value, 2).ToString() : string.Empty;

            // StringValue is used only when the DTO had no numeric Value; when both are present,
            // StringValue is ignored.
            if (string.IsNullOrWhiteSpace(model.Value))
            {
                model.Value = dto.StringValue;
            }

            return model;
        }

        /// <summary>
        /// Generic model-to-DTO step for the unit-of-measure types. The model keeps a single text
        /// Value, and both DTO fields are filled from it.
        /// </summary>
        public static TD ToBaseUnitOfMeasureDto<TD, TM>(this TM model)
            where TD : D.Common.Helpers.DtoUnitOfMeasure, new()
            where TM : M.Helpers.ModelUnitOfMeasure, new()
        {
            if (model == null)
            {
                return null;
            }
            var dto = model.ToBaseDto<TD, TM>();

            dto.Unit = model.Unit;
            // The raw text is always kept, whether or not it can be parsed as a number.
            dto.StringValue = model.Value;

            dto.Value = model.Value.ToDoubleNullable();

            if (!string.IsNullOrWhiteSpace(model.Value))
            {
                if(!dto.Value.HasValue)
                {
                    try
                    {
                        dto.Value = System.Convert.ToDouble(model.Value);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return dto;
        }

        #region Specific Unit Conversions

        /// <summary>
        /// The typed overloads from here on repeat the null check and pass fixed type arguments to
        /// the generic converters, so callers can write dto.ToModel() or model.ToDto().
        /// </summary>
        public static M.Helpers.ModelUnitOfMeasure ToModel(this D.Common.Helpers.DtoUnitOfMeasure dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseUnitOfMeasureModel<M.Helpers.ModelUnitOfMeasure, D.Common.Helpers.DtoUnitOfMeasure>();

            return model;
        }

        public static M.Helpers.ModelConsumption ToModel(this D.Common.Helpers.DtoConsumption dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseUnitOfMeasureModel<M.Helpers.ModelConsumption, D.Common.Helpers.DtoConsumption>();

            return model;
        }

        public static M.Helpers.ModelOdometer ToModel(this D.Common.Helpers.DtoOdometer dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseUnitOfMeasureModel<M.Helpers.ModelOdometer, D.Common.Helpers.DtoOdometer>();

            return model;
        }

        /// <summary>
        /// Delegates to ToBaseUnitOfMeasureDto, so Value is parsed from the model's text as
        /// described there.
        /// </summary>
        public static D.Common.Helpers.DtoConsumption ToDto(this M.Helpers.ModelConsumption model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseUnitOfMeasureDto<D.Common.Helpers.DtoConsumption, M.Helpers.ModelConsumption>();

            return dto;
        }

        public static D.Common.Helpers.DtoOdometer ToDto(this M.Helpers.ModelOdometer model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseUnitOfMeasureDto<D.Common.Helpers.DtoOdometer, M.Helpers.ModelOdometer>();

            return dto;
        }

        public static M.Helpers.ModelVolume ToModel(this D.Common.Helpers.DtoVolume dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseUnitOfMeasureModel<M.Helpers.ModelVolume, D.Common.Helpers.DtoVolume>();

            return model;
        }

        public static D.Common.Helpers.DtoVolume ToDto(this M.Helpers.ModelVolume model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseUnitOfMeasureDto<D.Common.Helpers.DtoVolume, M.Helpers.ModelVolume>();

            return dto;
        }

        /// <summary>
        /// Same pattern as the other typed ToDto overloads, here for acceleration.
        /// </summary>
        public static D.Common.Helpers.DtoAcceleration ToDto(this M.Helpers.ModelAcceleration model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseUnitOfMeasureDto<D.Common.Helpers.DtoAcceleration, M.Helpers.ModelAcceleration>();

            return dto;
        }

        public static D.Common.Helpers.DtoRevving ToDto(this M.Helpers.ModelRevving model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseUnitOfMeasureDto<D.Common.Helpers.DtoRevving, M.Helpers.ModelRevving>();

            return dto;
        }

        public static M.Helpers.ModelDistance ToModel(this D.Common.Helpers.DtoDistance dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseUnitOfMeasureModel<M.Helpers.ModelDistance, D.Common.Helpers.DtoDistance>();

            return model;
        }

        public static D.Common.Helpers.DtoDistance ToDto(this M.Helpers.ModelDistance model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseUnitOfMeasureDto<D.Common.Helpers.DtoDistance, M.Helpers.ModelDistance>();

            return dto;
        }

        public static M.Helpers.ModelSpeed ToModel(this D.Common.Helpers.DtoSpeed dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseUnitOfMeasureModel<M.Helpers.ModelSpeed, D.Common.Helpers.DtoSpeed>();

            return model;
        }

        public static D.Common.Helpers.DtoSpeed ToDto(this M.Helpers.ModelSpeed model)
        {
            if (model == null)
            {
                return null;
            }

            var dto = model.ToBaseUnitOfMeasureDto<D.Common.Helpers.DtoSpeed, M.Helpers.ModelSpeed>();

            return dto;
        }

        /// <summary>
        /// This ToModel and the revving one below it complete the pairs for the acceleration and
        /// revving DTOs whose ToDto overloads appear above.
        /// </summary>
        public static M.Helpers.ModelAcceleration ToModel(this D.Common.Helpers.DtoAcceleration dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseUnitOfMeasureModel<M.Helpers.ModelAcceleration, D.Common.Helpers.DtoAcceleration>();

            return model;
        }

        public static M.Helpers.ModelRevving ToModel(this D.Common.Helpers.DtoRevving dto)
        {
            if (dto == null)
            {
                return null;
            }

            var model = dto.ToBaseUnitOfMeasureModel<M.Helpers.ModelRevving, D.Common.Helpers.DtoRevving>();

            return model;
        }
        #endregion

        #endregion

        #endregion
        #region Generic Item Converters

        #region Generic Item With Long Converters

        /// <summary>
        /// OrgId is copied into the model here, but the matching ToDto below sets only Id and
        /// Description.
        /// </summary>
        public static M.Helpers.ModelGenericItemWithLongId ToModel(this D.Common.Helpers.DtoGenericItemWithLongId dto)
        {
            if (dto == null)
            {
                return null;
            }
            var model = dto.ToBaseModel<M.Helpers.ModelGenericItemWithLongId, D.Common.Helpers.DtoGenericItemWithLongId>();

            model.OrgId = dto.OrgId;
            model.Id = dto.Id;
            model.Description = dto.Description;

            return model;
        }

        /// <summary>
        /// Returns a new list every time, so a caller never gets null, and entries that convert to
        /// null are dropped.
        /// </summary>
        public static List<M.Helpers.ModelGenericItemWithLongId> ToModelCollection(this IList<D.Common.Helpers.DtoGenericItemWithLongId> dtoList)
        {
            var retList = new List<M.Helpers.ModelGenericItemWithLongId>();

            // A null or empty input gives an empty list rather than null.
            if (dtoList == null || dtoList.Count == 0)
            {
                return retList;
            }

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    retList.Add(model);
                }
            }

            return retList;
        }

        public static D.Common.Helpers.DtoGenericItemWithLongId ToDto(this M.Helpers.ModelGenericItemWithLongId model)
        {
            if (model == null)
            {
                return null;
            }
            var dto = model.ToBaseDto<D.Common.Helpers.DtoGenericItemWithLongId, M.Helpers.ModelGenericItemWithLongId>();

            dto.Id = model.Id;
            dto.Description = model.Description;

            return dto;
        }

        /// <summary>
        /// The null check uses the source item; ToDto returns null only for a null model, so a null
        /// item is the only one left out.
        /// </summary>
        public static IList<D.Common.Helpers.DtoGenericItemWithLongId> ToDtoCollection(this IList<M.Helpers.ModelGenericItemWithLongId> modelList)
        {
            var retList = new List<D.Common.Helpers.DtoGenericItemWithLongId>();

            if (modelList == null || modelList.Count == 0)
            {
                return retList;
            }

            foreach (var model in modelList)
            {
                var dto = model.ToDto();
                if (model != null)
                {
                    retList.Add(dto);
                }
            }

            return retList;
        }


        #endregion

        #region Generic Item With String Converters

        /// <summary>
        /// Unlike the long-id version, this type carries no OrgId; only Id and Description are
        /// copied.
        /// </summary>
        public static M.Helpers.ModelGenericItemWithStringId ToModel(this D.Common.Helpers.DtoGenericItemWithStringId dto)
        {
            if (dto == null)
            {
                return null;
            }
            var model = dto.ToBaseModel<M.Helpers.ModelGenericItemWithStringId, D.Common.Helpers.DtoGenericItemWithStringId>();

            model.Id = dto.Id;
            model.Description = dto.Description;

            return model;
        }

        /// <summary>
        /// Same contract as the long-id collection converter: never null, null entries skipped,
        /// order kept.
        /// </summary>
        public static List<M.Helpers.ModelGenericItemWithStringId> ToModelCollection(this IList<D.Common.Helpers.DtoGenericItemWithStringId> dtoList)
        {
            var retList = new List<M.Helpers.ModelGenericItemWithStringId>();

            if (dtoList == null || dtoList.Count == 0)
            {
                return retList;
            }

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();
                if (model != null)
                {
                    retList.Add(model);
                }
            }

            return retList;
        }

        public static D.Common.Helpers.DtoGenericItemWithStringId ToDto(this M.Helpers.ModelGenericItemWithStringId model)
        {
            if (model == null)
            {
                return null;
            }
            var dto = model.ToBaseDto<D.Common.Helpers.DtoGenericItemWithStringId, M.Helpers.ModelGenericItemWithStringId>();

            dto.Id = model.Id;
            dto.Description = model.Description;

            return dto;
        }

        /// <summary>
        /// Items are added in input order; a null item is skipped by the check on the source item,
        /// as in the long-id version.
        /// </summary>
        public static IList<D.Common.Helpers.DtoGenericItemWithStringId> ToDtoCollection(this IList<M.Helpers.ModelGenericItemWithStringId> modelList)
        {
            var retList = new List<D.Common.Helpers.DtoGenericItemWithStringId>();

            if (modelList == null || modelList.Count == 0)
            {
                return retList;
            }

            foreach (var model in modelList)
            {
                var dto = model.ToDto();
                if (model != null)
                {
                    retList.Add(dto);
                }
            }

            return retList;
        }

        #endregion

        #endregion

        #region Cathexis Link Converters

        /// <summary>
        /// VideoIndex, Url and Format are copied as they are, with no checking or rewriting of the
        /// Url.
        /// </summary>
        public static M.Helpers.ModelCathexisLink ToModel(this D.Common.Helpers.DtoCathexisLink dto)
        {
            if (dto == null)
            {
                return null;
            }
            var model = dto.ToBaseModel<M.Helpers.ModelCathexisLink, D.Common.Helpers.DtoCathexisLink>();

            model.VideoIndex = dto.VideoIndex;
            model.Url = dto.Url;
            model.Format = dto.Format;

            return model;
        }

        /// <summary>
        /// Only the DTO-to-model direction exists for these links. A null or empty list gives an
        /// empty list, and null entries are skipped.
        /// </summary>
        public static IList<M.Helpers.ModelCathexisLink> ToModelCollection(this IList<D.Common.Helpers.DtoCathexisLink> dtoList)
        {
            var modelList = new List<M.Helpers.ModelCathexisLink>();

            if (dtoList == null || dtoList.Count == 0)
            {
                return modelList;
            }

            foreach (var dtoItem in dtoList)
            {
                var model = dtoItem.ToModel();
                if (model != null)
                {
                    modelList.Add(model);
                }
            }

            return modelList;
        }

        #endregion
    }
}
