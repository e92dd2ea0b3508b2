/*
 * Converts time zone and locale DTOs into models for selection data. Each single-item converter
 * returns null for a null DTO, starts from ToBaseModel and then copies fields. Each collection
 * converter returns a new empty list for null or empty input, and otherwise converts every entry
 * and drops null results. Locale entries are copied field for field, while time zones also parse
 * their offset text into a TimeSpan.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters {
    public static class CommonConverters {
        public static List<ModelTimeZone> ToModelCollection(this IList<DtoTimeZone> dtoList) {
                var modelList = new List<ModelTimeZone>();
                if (dtoList == null || dtoList.Count == 0) {
                    return modelList;
                }

                foreach (var model in dtoList) {
                    var modTimeZone = model.ToModel();
                    if (modTimeZone != null) {
                        modelList.Add(modTimeZone);
                    }
                }

                return modelList;
        }

        public static ModelTimeZone ToModel(this DtoTimeZone dto) {

                if (dto == null) {
                    return null;
                }

                var model = dto.ToBaseModel<ModelTimeZone, DtoTimeZone>();
                // TimeSpan.Parse turns the offset text into a TimeSpan, so "-05:00" becomes minus
                // five hours and "05:30" becomes five hours thirty. A null or badly formed string
                // throws, and the exception escapes both this method and ToModelCollection, so one
                // bad entry fails the whole list.
                model.Offset = TimeSpan.Parse(dto.Offset);
                model.Name = dto.Name;
                model.InDayLightSavingsTime = dto.InDayLightSavingsTime;
                model.TimeZoneId = dto.TimeZoneId;
                model.ShortName = dto.ShortName;

                return model;
        }

        public static List<ModelLocaleEntry> ToModelCollection(this IList<DtoLocaleEntry> dtoList) {
                var modelList = new List<ModelLocaleEntry>();
                if (dtoList == null || dtoList.Count == 0) {
                    return modelList;
                }

                foreach (var model in dtoList) {
                    var modLocale = model.ToModel();
                    if (modLocale != null) {
                        modelList.Add(modLocale);
                    }
                }

                return modelList;
        }

        public static ModelLocaleEntry ToModel(this DtoLocaleEntry dto) {

                if (dto == null) {
                    return null;
                }

                // The number and date pattern strings are copied unchanged, and nothing here
                // checks that they are valid format patterns.
                var model = dto.ToBaseModel<ModelLocaleEntry, DtoLocaleEntry>();
                model.Id = dto.Id;
                model.Name = dto.Name;
                model.ShortName = dto.ShortName;
                model.PositiveNumberPattern = dto.PositiveNumberPattern;
                model.NegativeNumberPattern = dto.NegativeNumberPattern;
                model.MonthDayPattern = dto.MonthDayPattern;
                model.YearMonthPattern = dto.YearMonthPattern;
                model.LongDatePattern = dto.LongDatePattern;
                model.LongTimePattern = dto.LongTimePattern;
                model.ShortDatePattern = dto.ShortDatePattern;
                model.ShortTimePattern = dto.ShortTimePattern;
                model.FullDateTimePattern = dto.FullDateTimePattern;
                return model;
        }

    }
}
