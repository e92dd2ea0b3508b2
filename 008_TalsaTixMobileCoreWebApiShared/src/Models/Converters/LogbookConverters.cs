/*
 * Converts logbook cost entries, their recurring settings and fuel purchase entries between models
 * and DTOs. Each single-item conversion returns null for null input, starts from the object given
 * by ToBaseDto or ToBaseModel, and then copies the entry fields. Dates, currencies, odometer,
 * volume and the recurring part go through their own converters. On the way to a DTO, cost and
 * fuel entries without a usable base currency take the transaction currency in its place, and this
 * change is written back onto the model that was passed in. The list helpers only go from DTO
 * lists to model lists, and they drop entries that convert to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters
{  /// <summary>
   /// How to convert between models and dtos
   /// </summary>
    public static class LogbookConverters
    {


        public static DtoCostEntry ToDto(this ModelCostEntry model)
        {
            if (model is null) { return null; }
            // The base currency counts as missing when it is null, or when both its symbol and its
            // code are null, empty or whitespace. For example, a symbol of "" and a code of "  "
            // trigger the fallback, while a symbol of "$" with no code keeps the base currency as
            // it is.
            if (model.BaseCurrency is null || (string.IsNullOrWhiteSpace(model.BaseCurrency.CurrencySymbol) && string.IsNullOrWhiteSpace(model.BaseCurrency.CurrencyCode)))
            {
                // The same currency object is assigned to the model's BaseCurrency, so the
                // caller's model keeps it after the call. Both currency fields of the DTO are then
                // converted from that one object.
                model.BaseCurrency = model.TransactionCurrency;
            }
            var dto = model.ToBaseDto<DtoCostEntry, ModelCostEntry>();

            dto.Id = model.Id;
            dto.AssetId = model.AssetId;
            dto.Date = model.Date.ToDto();
            dto.CostTypeId = model.CostTypeId;
            dto.CostTypeDescription = model.CostTypeDescription;
            dto.BaseCurrency = model.BaseCurrency.ToDto();
            dto.TransactionCurrency = model.TransactionCurrency.ToDto();
            dto.ExchangeRate = model.ExchangeRate;
            dto.Amount = model.Amount;
            dto.Comments = model.Comments;
            dto.RecurringCostId = model.RecurringCostId;
            dto.Frequency = model.Frequency;
            // The nested recurring entry goes through the DtoRecurringCostEntry overload below, so
            // a cost entry with no recurring part gets a null RecurringCostEntry.
            dto.RecurringCostEntry = model.RecurringCostEntry.ToDto();
            return dto;
        }

        public static DtoRecurringCostEntry ToDto(this ModelRecurringCostEntry model)
        {
            if (model is null) { return null; }
         
            var dto = model.ToBaseDto<DtoRecurringCostEntry, ModelRecurringCostEntry>();

            dto.Id = model.Id;
            dto.RecurringUntil = model.RecurringUntil;
            dto.LastPopulated = model.LastPopulated;
            dto.EndOfTheMonth = model.EndOfTheMonth;
            return dto;
        }

        public static List<ModelCostEntry> ToModelCollection(this IList<DtoCostEntry> dtoList)
        {
            var list = new List<ModelCostEntry>();
            if (dtoList is null || dtoList.Count == 0) { return list; }
            // Each DTO is converted with ToModel, and the nulls returned for null entries are
            // filtered out before the rest are appended, keeping the input order.
            list.AddRange(dtoList.Select(e => e.ToModel()).Where(dto => dto != null));
            return list;
        }

        public static ModelCostEntry ToModel(this DtoCostEntry dto)
        {
            if (dto is null) { return null; }

            // This direction applies no currency fallback, so the base currency is whatever
            // dto.BaseCurrency.ToModel returns, even when it has no symbol or code.
            var model = dto.ToBaseModel<ModelCostEntry, DtoCostEntry>();

            model.Id = dto.Id;
            model.AssetId = dto.AssetId;
            model.Date = dto.Date.ToModel();
            model.CostTypeId = dto.CostTypeId;
            model.CostTypeDescription = dto.CostTypeDescription;
            model.BaseCurrency = dto.BaseCurrency.ToModel();
            model.TransactionCurrency = dto.TransactionCurrency.ToModel();
            model.ExchangeRate = dto.ExchangeRate;
            model.Amount = dto.Amount;
            model.Comments = dto.Comments;
            model.RecurringCostId = dto.RecurringCostId;
            model.Frequency = dto.Frequency;
            model.RecurringCostEntry = dto.RecurringCostEntry.ToModel();

            return model;
        }

        public static ModelRecurringCostEntry ToModel(this DtoRecurringCostEntry dto)
        {
            if (dto is null) { return null; }

            var model = dto.ToBaseModel<ModelRecurringCostEntry, DtoRecurringCostEntry>();

            model.Id = dto.Id;
            model.RecurringUntil = dto.RecurringUntil;
            model.LastPopulated = dto.LastPopulated;
            model.EndOfTheMonth = dto.EndOfTheMonth;
           
            return model;
        }

        public static DtoFuelPurchaseEntry ToDto(this ModelFuelPurchaseEntry model)
        {
            if (model is null) { return null; }
            // This is the same fallback as for cost entries: a base currency with neither symbol
            // nor code is replaced by the transaction currency on the model itself.
            if (model.BaseCurrency is null || (string.IsNullOrWhiteSpace(model.BaseCurrency.CurrencySymbol) && string.IsNullOrWhiteSpace(model.BaseCurrency.CurrencyCode)))
            {
                model.BaseCurrency = model.TransactionCurrency;
            }
            var dto = model.ToBaseDto<DtoFuelPurchaseEntry, ModelFuelPurchaseEntry>();

            dto.Id = model.Id;
            dto.AssetId = model.AssetId;
            dto.Date = model.Date.ToDto();
            dto.Type = model.Type;
            
            dto.BaseCurrency = model.BaseCurrency.ToDto();
            dto.TransactionCurrency = model.TransactionCurrency.ToDto();
            dto.ExchangeRate = model.ExchangeRate;
            dto.Amount = model.Amount;
            dto.Odometer = model.Odometer.ToDto();
            dto.Volume = model.Volume.ToDto();
            dto.Location = model.Location;
            return dto;
        }

        public static List<ModelFuelPurchaseEntry> ToModelCollection(this IList<DtoFuelPurchaseEntry> dtoList)
        {
            var list = new List<ModelFuelPurchaseEntry>();
            if (dtoList is null || dtoList.Count == 0) { return list; }
            list.AddRange(dtoList.Select(e => e.ToModel()).Where(dto => dto != null));
            return list;
        }

        public static ModelFuelPurchaseEntry ToModel(this DtoFuelPurchaseEntry dto)
        {
            if (dto is null) { return null; }

            var model = dto.ToBaseModel<ModelFuelPurchaseEntry, DtoFuelPurchaseEntry>();

            model.Id = dto.Id;
            model.AssetId = dto.AssetId;
            model.Date = dto.Date.ToModel();
            model.Type = dto.Type;
            
            model.BaseCurrency = dto.BaseCurrency.ToModel();
            model.TransactionCurrency = dto.TransactionCurrency.ToModel();
            model.ExchangeRate = dto.ExchangeRate;
            model.Amount = dto.Amount;
            model.Odometer = dto.Odometer.ToModel();
            model.Volume = dto.Volume.ToModel();
            model.Location = dto.Location;

            return model;
        }

    }
}
