/*
 * Converts fleet subscription DTOs received by the web API client into client-side model objects,
 * with one extension method per DTO shape plus list and dictionary helpers. Each single-object
 * converter gets its model from ToBaseModel and then assigns its own fields one by one, turning
 * byte-coded fields into enums with ByteToEnum. Collection converters return an empty container
 * for null or empty input and drop items that convert to null. Parent converters call child
 * converters directly: statement detail uses the event and transaction converters, and payment
 * profile uses the address converter.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using System;
using System.Collections.Generic;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Converters
{
    /// <summary>
    /// Holds extension methods, so callers can write dto.ToModel() or list.ToModelCollection() on
    /// the shared DTO types.
    /// </summary>
    public static class SubscriptionConverters
    {
        public static ModelSubscriptionSummary ToModel(this DtoSubscriptionSummary dto)
        {
            // A null DTO maps to a null model, and the collection helpers rely on that null to
            // skip the entry.
            if (dto == null)
                return null;

            // ToBaseModel takes the model type first and the DTO type second; any field not
            // assigned below keeps whatever ToBaseModel gave it.
            var model = dto.ToBaseModel<ModelSubscriptionSummary, DtoSubscriptionSummary>();

            // Set common object values
            model.OrgId = dto.OrgId;

            // Set local member values
            model.NextAvailableSelfInstallComponentHandle = dto.NextAvailableSelfInstallComponentHandle;
            model.NextAvailableTamperProofComponentHandle = dto.NextAvailableTamperProofComponentHandle;
            model.NextAvailableSelfInstallSubscriptionId = dto.NextAvailableSelfInstallSubscriptionId;
            model.NextAvailableTamperProofSubscriptionId = dto.NextAvailableTamperProofSubscriptionId;
            model.TotalSelfInstallSubscriptionQuantity = dto.TotalSelfInstallSubscriptionQuantity;
            model.TotalSelfInstallSubscriptionAvailableQuantity = dto.TotalSelfInstallSubscriptionAvailableQuantity;
            model.TotalTamperProofSubscriptionQuantity = dto.TotalTamperProofSubscriptionQuantity;
            model.TotalTamperProofSubscriptionAvailableQuantity = dto.TotalTamperProofSubscriptionAvailableQuantity;

            return model;
        }

        /// <summary>
        /// Maps one subscription's detail, and two of its byte-coded fields become enums.
        /// </summary>
        public static ModelSubscriptionDetail ToModel(this DtoSubscriptionDetail dto)
        {
            if (dto == null)
                return null;

            var model = dto.ToBaseModel<ModelSubscriptionDetail, DtoSubscriptionDetail>();

            // Set common object values
            model.OrgId = dto.OrgId;
            model.Id = dto.Id;
            model.SubscriptionName = dto.SubscriptionName;
            model.DateCreated = dto.DateCreated;
            model.NextAssessmentDateTime = dto.NextAssessmentDateTime;
            // The raw byte state becomes SubscriptionState; the entity status converter uses the
            // same enum for its SubscriptionStatus.
            model.State = dto.State.ByteToEnum<SubscriptionState>();
            model.ExpiryDate = dto.ExpiryDate;
            model.TotalSubscriptionCostInCents = dto.TotalSubscriptionCostInCents;
            model.SelfInstallSubscriptionQuantity = dto.SelfInstallSubscriptionQuantity;
            model.SelfInstallSubscriptionAvailableQuantity = dto.SelfInstallSubscriptionAvailableQuantity;
            model.TamperProofSubscriptionQuantity = dto.TamperProofSubscriptionQuantity;
            model.TamperProofSubscriptionAvailableQuantity = dto.TamperProofSubscriptionAvailableQuantity;
            // The term is also sent as a byte and decoded here with ByteToEnum.
            model.SubscriptionTerm = dto.SubscriptionTerm.ByteToEnum<SubscriptionTerm>();

            return model;
        }

        /// <summary>
        /// Never returns null, so callers can iterate the result directly. A null entry still
        /// reaches ToModel, because extension calls on a null reference are legal, and its null
        /// result is skipped: an input of [a, null, b] gives two models.
        /// </summary>
        public static List<ModelSubscriptionDetail> ToModelCollection(this List<DtoSubscriptionDetail> dtoList)
        {
            var collection = new List<ModelSubscriptionDetail>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();

                if (model != null)
                    collection.Add(model);
            }

            return collection;
        }

        public static ModelSubscriptionStatement ToModel(this DtoSubscriptionStatement dto)
        {
            if (dto == null)
                return null;

            var model = dto.ToBaseModel<ModelSubscriptionStatement, DtoSubscriptionStatement>();

            // Set common object values
            model.OrgId = dto.OrgId;
            // The statement model's Id comes from the DTO's SubscriptionId, unlike the detail
            // converter, which copies dto.Id into Id.
            model.Id = dto.SubscriptionId;
            model.SubscriptionName = dto.SubscriptionName;
            model.SubscriptionReferenceNumber = dto.SubscriptionReferenceNumber;
            model.AssetCount = dto.AssetCount;
            model.Date = dto.Date;
            model.PurchaseDate = dto.PurchaseDate;
            model.ExpiryDate = dto.ExpiryDate;
            model.From = dto.From;
            model.To = dto.To;
            // The term is decoded the same way as in the detail converter.
            model.SubscriptionTerm = dto.SubscriptionTerm.ByteToEnum<SubscriptionTerm>();
            model.Amount = dto.Amount;
            model.CurrencyCode = dto.CurrencyCode;

            return model;
        }

        /// <summary>
        /// Uses the same null-tolerant loop as the detail list: null or empty input gives an empty
        /// list, and null items are left out.
        /// </summary>
        public static List<ModelSubscriptionStatement> ToModelCollection(this List<DtoSubscriptionStatement> dtoList)
        {
            var collection = new List<ModelSubscriptionStatement>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();

                if (model != null)
                    collection.Add(model);
            }

            return collection;
        }

        /// <summary>
        /// Builds a statement detail together with its nested event and transaction lists.
        /// </summary>
        public static ModelSubscriptionStatementDetail ToModel(this DtoSubscriptionStatementDetail dto)
        {
            if (dto == null)
                return null;

            var model = dto.ToBaseModel<ModelSubscriptionStatementDetail, DtoSubscriptionStatementDetail>();

            // Set common object values
            model.OrgId = dto.OrgId;
            model.Id = dto.Id;
            model.SubscriptionId = dto.SubscriptionId;
            model.CustomerFirstName = dto.CustomerFirstName;
            model.CustomerLastName = dto.CustomerLastName;
            model.CustomerEmailAddress = dto.CustomerEmailAddress;
            model.DateClosed = dto.DateClosed;
            model.DateCreated = dto.DateCreated;
            model.DateAppended = dto.DateAppended;
            model.SettledAt = dto.SettledAt;
            model.UpdatedAt = dto.UpdatedAt;
            model.StartingBalanceInCents = dto.StartingBalanceInCents;
            model.EndingBalanceInCents = dto.EndingBalanceInCents;
            model.TotalInCents = dto.TotalInCents;
            model.CurrencyCode = dto.CurrencyCode;
            model.BillingDate = dto.BillingDate;
            model.Product = dto.Product;
            // Because ToModelCollection returns an empty list for null input, Events and
            // Transactions come out as empty lists rather than null when the DTO has none.
            model.Events = dto.Events.ToModelCollection();
            model.Transactions = dto.Transactions.ToModelCollection();

            return model;
        }

        /// <summary>
        /// Follows the same pattern as the other list converters, so a null list becomes an empty
        /// list.
        /// </summary>
        public static List<ModelSubscriptionStatementDetail> ToModelCollection(this List<DtoSubscriptionStatementDetail> dtoList)
        {
            var collection = new List<ModelSubscriptionStatementDetail>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();

                if (model != null)
                    collection.Add(model);
            }

            return collection;
        }

        /// <summary>
        /// Generic helper for every IMEI-based model: TDto and TModel are declared in that order,
        /// but ToBaseModel is called with the model type first. The new() constraints match what
        /// ToBaseModel's call needs.
        /// </summary>
        public static TModel ToImeiBaseModel<TDto, TModel>(this TDto dto)
            where TDto : DtoSubscriptionImei, new()
            where TModel : ModelSubscriptionImei, new()
        {
            // default(TModel) is null here, because TModel is constrained to a class type.
            if (dto == null)
                return default(TModel);

            // Copies the fields shared by all IMEI models, and subclasses such as the asset detail
            // model add their own fields afterwards.
            var model = dto.ToBaseModel<TModel, TDto>();

            model.OrgId = dto.OrgId;
            model.SubscriptionId = dto.SubscriptionId;
            model.Imei = dto.Imei;
            model.EntityId = dto.EntityId;
            // The entity type arrives as a byte and is decoded into the EntityType enum.
            model.EntityType = dto.EntityType.ByteToEnum<EntityType>();
            model.DeviceType = dto.DeviceType;
            model.ComponentHandle = dto.ComponentHandle;

            return model;
        }

        /// <summary>
        /// Named ToModel although it takes a list; it is the element converter used by the
        /// dictionary overload below.
        /// </summary>
        public static List<ModelSubscriptionImei> ToModel(this List<DtoSubscriptionImei> dtoList)
        {
            var collection = new List<ModelSubscriptionImei>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var dto in dtoList)
            {
                // Through the null-conditional call, a null item yields a null model, which the
                // next check filters out.
                var model = dto?.ToImeiBaseModel<DtoSubscriptionImei, ModelSubscriptionImei>();

                if (model != null)
                    collection.Add(model);
            }

            return collection;
        }

        /// <summary>
        /// Maps a dictionary of IMEI lists keyed by long; keys equal to 0 are dropped. For example,
        /// {0: [x], 5: null, 7: [y]} becomes {5: [], 7: [y']}.
        /// </summary>
        public static Dictionary<long, List<ModelSubscriptionImei>> ToModelCollection(this Dictionary<long, List<DtoSubscriptionImei>> dtoList)
        {
            var collection = new Dictionary<long, List<ModelSubscriptionImei>>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var kvp in dtoList)
            {
                // A zero key never reaches the result, whatever its list holds.
                if (kvp.Key == 0)
                    continue;

                // A null value list reaches ToModel as a null reference and comes back as an empty
                // list.
                var list = kvp.Value.ToModel();

                // Every kept key maps to a list, never to null, so callers can index and iterate
                // without null checks.
                if (list == null || list.Count == 0)
                    list = new List<ModelSubscriptionImei>();


                // Add cannot hit a duplicate key here, because the keys come from a source
                // dictionary and are already unique.
                collection.Add(kvp.Key, list);
            }

            return collection;
        }

        /// <summary>
        /// Each item gets the shared IMEI fields from ToImeiBaseModel and then the four asset
        /// fields below.
        /// </summary>
        public static List<ModelSubscriptionImeiAssetDetail> ToModel(this List<DtoSubscriptionImeiAssetDetail> dtoList)
        {
            var collection = new List<ModelSubscriptionImeiAssetDetail>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var dto in dtoList)
            {
                var model = dto?.ToImeiBaseModel<DtoSubscriptionImeiAssetDetail, ModelSubscriptionImeiAssetDetail>();

                if (model != null)
                {
                    // Reading dto is fine inside this block, because model is non-null only when
                    // dto was non-null.
                    model.Description = dto.Description;
                    model.RegistrationNumber = dto.RegistrationNumber;
                    model.AssetType = dto.AssetType;
                    model.SiteName = dto.SiteName;
                    collection.Add(model);
                }
            }

            return collection;
        }

        /// <summary>
        /// Behaves like the IMEI dictionary converter above: zero keys are skipped, and null or
        /// empty value lists become empty lists.
        /// </summary>
        public static Dictionary<long, List<ModelSubscriptionImeiAssetDetail>> ToModelCollection(this Dictionary<long, List<DtoSubscriptionImeiAssetDetail>> dtoList)
        {
            var collection = new Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var kvp in dtoList)
            {
                if (kvp.Key == 0)
                    continue;

                var list = kvp.Value.ToModel();

                if (list == null || list.Count == 0)
                    list = new List<ModelSubscriptionImeiAssetDetail>();


                collection.Add(kvp.Key, list);
            }

            return collection;
        }

        /// <summary>
        /// Maps a stored payment card profile along with its billing address.
        /// </summary>
        public static ModelSubscriptionPaymentProfile ToModel(this DtoSubscriptionPaymentProfile dto)
        {
            if (dto == null)
                return null;

            var model = dto.ToBaseModel<ModelSubscriptionPaymentProfile, DtoSubscriptionPaymentProfile>();

            // Set common object values
            model.OrgId = dto.OrgId;
            model.Id = dto.Id;
            model.FirstName = dto.FirstName;
            model.LastName = dto.LastName;
            // The masked card number and expiry parts are passed through as received, without
            // reformatting.
            model.MaskedCardNumber = dto.MaskedCardNumber;
            model.ExpirationMonth = dto.ExpirationMonth;
            model.ExpirationYear = dto.ExpirationYear;
            model.CardType = dto.CardType;
            model.UseBillingAddressForShippingAddress = dto.UseBillingAddressForShippingAddress;
            model.BillingAddressOutdated = dto.BillingAddressOutdated;
            // Delegates to the address converter at the end of this class, so a null billing
            // address leaves BillingAddress null.
            model.BillingAddress = dto.BillingAddress.ToModel();

            return model;
        }

        /// <summary>
        /// Links one entity and IMEI to the subscription state that applies to it.
        /// </summary>
        public static ModelSubscriptionEntityStatus ToModel(this DtoSubscriptionEntityStatus dto)
        {
            if (dto == null)
                return null;

            var model = dto.ToBaseModel<ModelSubscriptionEntityStatus, DtoSubscriptionEntityStatus>();

            // Set common object values
            model.OrgId = dto.OrgId;
            model.SubscriptionId = dto.SubscriptionId;
            model.SubscriptionName = dto.SubscriptionName;
            model.Imei = dto.Imei;
            model.EntityId = dto.EntityId;
            model.DeviceType = dto.DeviceType;
            // Decoded with the same SubscriptionState enum that the detail converter uses for
            // State.
            model.SubscriptionStatus = dto.SubscriptionStatus.ByteToEnum<SubscriptionState>();

            return model;
        }

        /// <summary>
        /// An empty or null input list gives an empty result, and null items are skipped.
        /// </summary>
        public static List<ModelSubscriptionEntityStatus> ToModelCollection(this List<DtoSubscriptionEntityStatus> dtoList)
        {
            var collection = new List<ModelSubscriptionEntityStatus>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();

                if (model != null)
                    collection.Add(model);
            }

            return collection;
        }

        /// <summary>
        /// Statement events get only Id, DateCreated, Key and Message here; no OrgId is assigned,
        /// unlike most other converters in this class.
        /// </summary>
        public static ModelSubscriptionStatementEvent ToModel(this DtoSubscriptionStatementEvent dto)
        {
            if (dto == null)
                return null;

            var model = dto.ToBaseModel<ModelSubscriptionStatementEvent, DtoSubscriptionStatementEvent>();

            // Set common object values
            model.Id = dto.Id;
            model.DateCreated = dto.DateCreated;
            model.Key = dto.Key;
            model.Message = dto.Message;

            return model;
        }

        /// <summary>
        /// Called from the statement detail converter for its Events list, and likewise returns an
        /// empty list for null input.
        /// </summary>
        public static List<ModelSubscriptionStatementEvent> ToModelCollection(this List<DtoSubscriptionStatementEvent> dtoList)
        {
            var collection = new List<ModelSubscriptionStatementEvent>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();

                if (model != null)
                    collection.Add(model);
            }

            return collection;
        }

        /// <summary>
        /// Maps one statement transaction; every cent amount is copied as given, with no unit
        /// conversion or recalculation of totals.
        /// </summary>
        public static ModelSubscriptionStatementTransaction ToModel(this DtoSubscriptionStatementTransaction dto)
        {
            if (dto == null)
                return null;

            var model = dto.ToBaseModel<ModelSubscriptionStatementTransaction, DtoSubscriptionStatementTransaction>();

            // Set common object values
            model.OrgId = dto.OrgId;
            model.AmountInCents = dto.AmountInCents;
            // DataCreated is copied into the model field of the same name.
            model.DataCreated = dto.DataCreated;
            model.DiscountAmountInCents = dto.DiscountAmountInCents;
            model.EndingBalanceInCents = dto.EndingBalanceInCents;
            model.ItemName = dto.ItemName;
            model.OriginalAmountInCents = dto.OriginalAmountInCents;
            model.Kind = dto.Kind;
            model.StartingBalanceInCents = dto.StartingBalanceInCents;
            model.TaxableAmountInCents = dto.TaxableAmountInCents;
            model.TaxAmountInCents = dto.TaxAmountInCents;
            model.TransactionType = dto.TransactionType;
            model.Type = dto.Type;
            model.Success = dto.Success;
            model.Memo = dto.Memo;

            return model;
        }

        /// <summary>
        /// Called from the statement detail converter for its Transactions list, with the same null
        /// and empty handling.
        /// </summary>
        public static List<ModelSubscriptionStatementTransaction> ToModelCollection(this List<DtoSubscriptionStatementTransaction> dtoList)
        {
            var collection = new List<ModelSubscriptionStatementTransaction>();

            if (dtoList == null || dtoList.Count == 0)
                return collection;

            foreach (var dto in dtoList)
            {
                var model = dto.ToModel();

                if (model != null)
                    collection.Add(model);
            }

            return collection;
        }

        /// <summary>
        /// Shared by the payment profile converter; address models get no OrgId here.
        /// </summary>
        public static ModelAddress ToModel(this DtoAddress dto)
        {
            if (dto == null)
                return null;

            var model = dto.ToBaseModel<ModelAddress, DtoAddress>();

            // Set common object values
            model.AddressLine1 = dto.AddressLine1;
            model.AddressLine2 = dto.AddressLine2;
            model.City = dto.City;
            model.Country = dto.Country;
            // The address State is copied directly, unlike the subscription State fields, which
            // pass through ByteToEnum.
            model.State = dto.State;
            model.Zip = dto.Zip;

            return model;
        }
    }
}
