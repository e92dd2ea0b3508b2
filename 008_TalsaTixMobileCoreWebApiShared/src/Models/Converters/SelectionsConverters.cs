/*
 * Converts selection-list items between the web API's transfer objects and the app's models, with
 * one region per kind of item: countries, states, asset and fuel types, icons, unit types, time
 * zones, display formats, languages, location colours and shapes, cost types and currencies. Each
 * single-item converter first builds its target through the generic ToBaseModel or ToBaseDto
 * extension. It then assigns the type-specific fields, so those assignments override anything the
 * base step set. The list converters call the matching single-item ToModel on each element. The
 * regional settings converter combines several of those lists into one object. The class keeps no
 * state, so the methods can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using ModelLocationColour = TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations.ModelLocationColour;
using ModelLocationShapeType = TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations.ModelLocationShapeType;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters
{
    /// <summary>
    /// Every member is an extension method, and C# picks the ToModel, ToDto or ToModelCollection
    /// overload from the receiver's static type. This means a null variable still reaches the right
    /// overload.
    /// </summary>
    public static class SelectionsConverters
    {
		#region Country
		/// <summary>
		/// Returns null for a null dto, which is what lets the list converter below drop missing
		/// entries instead of failing.
		/// </summary>
		public static ModelCountry ToModel(this DtoCountry dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelCountry, DtoCountry>();
			// The model Id comes from CountryCode, not from the dto's own Id. For example, a dto
			// with CountryCode "AU" yields a model whose Id is "AU", overriding whatever the base
			// step put there.
			model.Id = dto.CountryCode;
			model.Name = dto.Name;
			model.DialingCode = dto.DialingCode;
			return model;
		}

		/// <summary>
		/// Mirrors ToModel above by returning null for a null model.
		/// </summary>
		public static DtoCountry ToDto(this ModelCountry model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoCountry, ModelCountry>();
			dto.Id = model.Id;
			// The model Id is written to both Id and CountryCode. The "AU" model therefore becomes
			// a dto with Id "AU" and CountryCode "AU", and converting that back reads CountryCode
			// and gives the same model Id.
			dto.CountryCode = model.Id;
			dto.Name = model.Name;
			dto.DialingCode = model.DialingCode;
			return dto;
		}
		/// <summary>
		/// Never returns null: a null or empty input gives a new empty list. Null elements are
		/// removed because ToModel maps them to null, so three dtos with one null among them
		/// produce two models.
		/// </summary>
		public static List<ModelCountry> ToModelCollection(this IList<DtoCountry> dtoList)
		{
			var modelList = new List<ModelCountry>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region CountryState
		public static ModelCountryState ToModel(this DtoCountryState dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelCountryState, DtoCountryState>();
			// The model keeps Id as a string produced by ToEmptyString from the dto Id, while
			// ToDto rebuilds the dto Id with ToInt. Code working with states therefore sees a
			// string on the model side.
			model.Id = dto.Id.ToEmptyString();
			model.Name = dto.Name;
			model.Abbreviation = dto.Abbreviation;
			return model;
		}

		public static DtoCountryState ToDto(this ModelCountryState model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoCountryState, ModelCountryState>();
			// Whatever ToInt returns for a blank or non-numeric model Id is what ends up in the
			// dto, since no check happens here.
			dto.Id = model.Id.ToInt();
			dto.Name = model.Name;
			dto.Abbreviation = model.Abbreviation;
			return dto;
		}
		/// <summary>
		/// Same filtering contract as the country list, but declared to return IList. Callers that
		/// need List members must copy or cast.
		/// </summary>
		public static IList<ModelCountryState> ToModelCollection(this IList<DtoCountryState> dtoList)
		{
			var modelList = new List<ModelCountryState>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region AssetType
		/// <summary>
		/// Asset types copy Id, Name and Image unchanged in both directions, following the same
		/// null-in, null-out rule as the other single-item converters.
		/// </summary>
		public static DtoAssetType ToDto(this ModelAssetType model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoAssetType, ModelAssetType>();
			dto.Id = model.Id;
			dto.Name = model.Name;
			dto.Image = model.Image;
			return dto;
		}

		public static ModelAssetType ToModel(this DtoAssetType dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelAssetType, DtoAssetType>();
			model.Id = dto.Id;
			model.Name = dto.Name;
			model.Image = dto.Image;
			return model;
		}

		public static List<ModelAssetType> ToModelCollection(this IList<DtoAssetType> dtoList)
		{
			var modelList = new List<ModelAssetType>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region FuelType
		public static DtoFuelType ToDto(this ModelFuelType model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoFuelType, ModelFuelType>();
			dto.Id = model.Id;
			dto.Name = model.Name;
			return dto;
		}

		/// <summary>
		/// Fuel types carry only Id and Name. A null dto yields null, which the list converter
		/// below filters out.
		/// </summary>
		public static ModelFuelType ToModel(this DtoFuelType dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelFuelType, DtoFuelType>();
			model.Id = dto.Id;
			model.Name = dto.Name;
			return model;
		}

		public static List<ModelFuelType> ToModelCollection(this IList<DtoFuelType> dtoList)
		{
			var modelList = new List<ModelFuelType>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region Icon Picker
		public static DtoAssetIconName ToDto(this ModelAssetIconName model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoAssetIconName, ModelAssetIconName>();
			// Icon names and colours use the same string-on-model and ToInt-on-dto Id split as
			// country states. The model Id must therefore be something ToInt can turn into the
			// wanted value.
			dto.Id = model.Id.ToInt();
			dto.IconName = model.IconName;
			dto.IconData = model.IconData;
			return dto;
		}

		public static DtoAssetIconColor ToDto(this ModelAssetIconColor model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoAssetIconColor, ModelAssetIconColor>();
			dto.Id = model.Id.ToInt();
			dto.ColorName = model.ColorName;
			dto.ColorHexValue = model.ColorHexValue;
			return dto;
		}

		public static ModelAssetIconName ToModel(this DtoAssetIconName dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelAssetIconName, DtoAssetIconName>();
			model.Id = dto.Id.ToEmptyString();
			model.IconName = dto.IconName;
			model.IconData = dto.IconData;
			return model;
		}

		public static ModelAssetIconColor ToModel(this DtoAssetIconColor dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelAssetIconColor, DtoAssetIconColor>();
			model.Id = dto.Id.ToEmptyString();
			model.ColorName = dto.ColorName;
			model.ColorHexValue = dto.ColorHexValue;
			return model;
		}

		public static ModelAssetIconAndColor ToModel(this DtoAssetIconAndColor dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			// Unlike the single-item converters, this skips ToBaseModel and only sets the two
			// lists. Both lists are non-null even when the dto's lists are null, because the list
			// overloads below return an empty list for a null receiver.
			var model = new ModelAssetIconAndColor
			{
				IconNameCollection = dto.IconNameCollection.ToModelCollection(),
				IconColorCollection = dto.IconColorCollection.ToModelCollection(),
			};
			return model;
		}

		/// <summary>
		/// The name and colour list overloads differ only by element type, and the compiler chooses
		/// between them from the dto property being converted.
		/// </summary>
		public static List<ModelAssetIconName> ToModelCollection(this IList<DtoAssetIconName> dtoList)
		{
			var modelList = new List<ModelAssetIconName>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}

		public static List<ModelAssetIconColor> ToModelCollection(this IList<DtoAssetIconColor> dtoList)
		{
			var modelList = new List<ModelAssetIconColor>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region MeasurementUnitType
		/// <summary>
		/// Measurement unit types copy just Id and Name. A null model gives a null dto.
		/// </summary>
		public static DtoMeasurementUnitType ToDto(this ModelMeasurementUnitType model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoMeasurementUnitType, ModelMeasurementUnitType>();
			dto.Id = model.Id;
			dto.Name = model.Name;
			return dto;
		}

		public static ModelMeasurementUnitType ToModel(this DtoMeasurementUnitType dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelMeasurementUnitType, DtoMeasurementUnitType>();
			model.Id = dto.Id;
			model.Name = dto.Name;
			return model;
		}

		public static List<ModelMeasurementUnitType> ToModelCollection(this IList<DtoMeasurementUnitType> dtoList)
		{
			var modelList = new List<ModelMeasurementUnitType>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region ConsumptionUnitType
		/// <summary>
		/// Consumption unit types follow the same two-field mapping as measurement units.
		/// </summary>
		public static DtoConsumptionUnitType ToDto(this ModelConsumptionUnitType model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoConsumptionUnitType, ModelConsumptionUnitType>();
			dto.Id = model.Id;
			dto.Name = model.Name;
			return dto;
		}

		public static ModelConsumptionUnitType ToModel(this DtoConsumptionUnitType dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelConsumptionUnitType, DtoConsumptionUnitType>();
			model.Id = dto.Id;
			model.Name = dto.Name;
			return model;
		}

		public static List<ModelConsumptionUnitType> ToModelCollection(this IList<DtoConsumptionUnitType> dtoList)
		{
			var modelList = new List<ModelConsumptionUnitType>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region RegionalSettings
		/// <summary>
		/// Despite its name, this returns a single settings object. A null dto yields a fresh
		/// ModelRegionalSettings rather than null, unlike the single-item ToModel methods, so
		/// callers always get an instance back.
		/// </summary>
		public static ModelRegionalSettings ToModelCollection(this DtoRegionalSettings dto)
		{
			var model = new ModelRegionalSettings();
			if (dto == null) { return model; }
			// Replaces the instance created above. Each list property is filled by the
			// ToModelCollection overload matching its element type, and the list overloads in this
			// class return an empty list rather than null for a null input.
			model = new ModelRegionalSettings
			{
				TimeZones = dto.TimeZones.ToModelCollection(),
				ConsumptionTypes = dto.ConsumptionTypes.ToModelCollection(),
				Countries = dto.Countries.ToModelCollection(),
				Languages = dto.Languages.ToModelCollection(),
				Locales = dto.Locales.ToModelCollection(),
				MeasurementTypes = dto.MeasurementTypes.ToModelCollection()
			};
			return model;
		}
		#endregion

		#region CountryTimeZone
		/// <summary>
		/// Time zones copy Id, Name and DisplayName unchanged.
		/// </summary>
		public static DtoCountryTimeZone ToDto(this ModelCountryTimeZone model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoCountryTimeZone, ModelCountryTimeZone>();
			dto.Id = model.Id;
			dto.Name = model.Name;
			dto.DisplayName = model.DisplayName;
			return dto;
		}

		public static ModelCountryTimeZone ToModel(this DtoCountryTimeZone dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelCountryTimeZone, DtoCountryTimeZone>();
			model.Id = dto.Id;
			model.Name = dto.Name;
			model.DisplayName = dto.DisplayName;
			return model;
		}
		public static List<ModelCountryTimeZone> ToModelCollection(this IList<DtoCountryTimeZone> dtoList)
		{
			var modelList = new List<ModelCountryTimeZone>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region CountryDisplayFormat
		/// <summary>
		/// Display formats carry the date, time and number pattern strings unchanged in both
		/// directions. No pattern is parsed or checked in this method.
		/// </summary>
		public static DtoCountryDisplayFormat ToDto(this ModelCountryDisplayFormat model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoCountryDisplayFormat, ModelCountryDisplayFormat>();
			dto.Id = model.Id;
			dto.EnglishName = model.EnglishName;
			dto.DisplayName = model.DisplayName;
			dto.ShortDatePattern = model.ShortDatePattern;
			dto.LongDatePattern = model.LongDatePattern;
			dto.ShortTimePattern = model.ShortTimePattern;
			dto.LongTimePattern = model.LongTimePattern;
			dto.NumberDecimalSeparator = model.NumberDecimalSeparator;
			dto.NumberGroupSeparator = model.NumberGroupSeparator;
			return dto;
		}

		/// <summary>
		/// Null dto in, null model out, so the display format list converter can skip missing
		/// entries.
		/// </summary>
		public static ModelCountryDisplayFormat ToModel(this DtoCountryDisplayFormat dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelCountryDisplayFormat, DtoCountryDisplayFormat>();
			model.Id = dto.Id;
			model.EnglishName = dto.EnglishName;
			model.DisplayName = dto.DisplayName;
			model.ShortDatePattern = dto.ShortDatePattern;
			model.LongDatePattern = dto.LongDatePattern;
			model.ShortTimePattern = dto.ShortTimePattern;
			model.LongTimePattern = dto.LongTimePattern;
			model.NumberDecimalSeparator = dto.NumberDecimalSeparator;
			model.NumberGroupSeparator = dto.NumberGroupSeparator;
			return model;
		}
		public static List<ModelCountryDisplayFormat> ToModelCollection(this IList<DtoCountryDisplayFormat> dtoList)
		{
			var modelList = new List<ModelCountryDisplayFormat>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			return modelList;
		}
		#endregion

		#region CountryLanguage
		public static DtoCountryLanguage ToDto(this ModelCountryLanguage model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoCountryLanguage, ModelCountryLanguage>();
			dto.Id = model.Id;
			// Only this direction passes the code through LanguageConverter.ToApiLanguageCode.
			// ToModel below copies dto.Code with no reverse mapping, so a code read from the API
			// and sent back goes through the converter once.
			dto.Code = LanguageConverter.ToApiLanguageCode(model.Code);
			dto.Name = model.Name;
			return dto;
		}

		public static ModelCountryLanguage ToModel(this DtoCountryLanguage dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelCountryLanguage, DtoCountryLanguage>();
			model.Id = dto.Id;
			model.Code = dto.Code;
			model.Name = dto.Name;
			return model;
		}
		public static List<ModelCountryLanguage> ToModelCollection(this IList<DtoCountryLanguage> dtoList)
		{
			var modelList = new List<ModelCountryLanguage>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			modelList.AddRange(dtoList.Select(dto => dto.ToModel()).Where(model => model != null));
			// Leaves one language per Code after conversion and null filtering. For example, two
			// dtos that both have Code "en" produce a single model. The result is a new list built
			// from modelList.
			return modelList.DistinctBy(x => x.Code).ToList();
		}
		#endregion

		#region LocationColour
		/// <summary>
		/// Location colours copy Id, Name and HexCode. HexCode is passed along as text without
		/// being parsed.
		/// </summary>
		public static ModelLocationColour ToModel(this DtoLocationColour dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelLocationColour, DtoLocationColour>();
			model.Id = dto.Id;
			model.Name = dto.Name;
			model.HexCode = dto.HexCode;
			return model;
		}

		/// <summary>
		/// Gives the same result as the LINQ-based list converters but uses an explicit loop. Null
		/// or empty input gives an empty list, and null elements are skipped.
		/// </summary>
		public static List<ModelLocationColour> ToModelCollection(this IList<DtoLocationColour> dtoList)
		{
			var modelList = new List<ModelLocationColour>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			foreach (var dto in dtoList)
			{
				var model = dto.ToModel();
				if (model != null) { modelList.Add(model); }
			}
			return modelList;
		}

		public static DtoLocationColour ToDto(this ModelLocationColour model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoLocationColour, ModelLocationColour>();
			dto.Id = model.Id;
			dto.Name = model.Name;
			dto.HexCode = model.HexCode;
			return dto;
		}
		#endregion

		#region LocationShapeType
		/// <summary>
		/// Shape types copy Id, Name and Image, with null returned for a null dto.
		/// </summary>
		public static ModelLocationShapeType ToModel(this DtoLocationShapeType dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelLocationShapeType, DtoLocationShapeType>();
			model.Id = dto.Id;
			model.Name = dto.Name;
			model.Image = dto.Image;
			return model;
		}

		/// <summary>
		/// Same loop-and-skip pattern as the location colour list. A list of only nulls ends up
		/// empty.
		/// </summary>
		public static List<ModelLocationShapeType> ToModelCollection(this IList<DtoLocationShapeType> dtoList)
		{
			var modelList = new List<ModelLocationShapeType>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			foreach (var dto in dtoList)
			{
				var model = dto.ToModel();
				if (model != null) { modelList.Add(model); }
			}
			return modelList;
		}

		public static DtoLocationShapeType ToDto(this ModelLocationShapeType model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoLocationShapeType, ModelLocationShapeType>();
			dto.Id = model.Id;
			dto.Name = model.Name;
			dto.Image = model.Image;
			return dto;
		}
		#endregion

		#region BasicSelectionItem
		/// <summary>
		/// Cost types are mapped onto the general ModelBasicSelectionItem. As a result, ToDto for
		/// that model always produces a DtoCostType, whatever the item was originally built from.
		/// </summary>
		public static ModelBasicSelectionItem ToModel(this DtoCostType dto)
		{
			// Check dto against null as we wont always get one back
			if (dto == null) { return null; }
			var model = dto.ToBaseModel<ModelBasicSelectionItem, DtoCostType>();
			model.Id = dto.Id;
			model.Name = dto.Name;
			return model;
		}

		public static DtoCostType ToDto(this ModelBasicSelectionItem model)
		{
			if (model == null) { return null; }
			var dto = model.ToBaseDto<DtoCostType, ModelBasicSelectionItem>();
			dto.Id = model.Id;
			dto.Name = model.Name;
			return dto;
		}
		/// <summary>
		/// Each non-null cost type becomes one basic selection item, in input order.
		/// </summary>
		public static List<ModelBasicSelectionItem> ToModelCollection(this IList<DtoCostType> dtoList)
		{
			var modelList = new List<ModelBasicSelectionItem>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			foreach (var dto in dtoList)
			{
				var model = dto.ToModel();
				if (model != null) { modelList.Add(model); }
			}
			return modelList;
		}
		#endregion

		#region CurrencyTypes
		/// <summary>
		/// Currency ToModel returns a default-constructed item rather than null for a null dto, so
		/// the null check in this loop never skips anything. A null entry in the list becomes a
		/// default ModelCurrencyTypeItem in the result.
		/// </summary>
		public static List<ModelCurrencyTypeItem> ToModelCollection(this IList<DtoCurrencyType> dtoList)
		{
			var modelList = new List<ModelCurrencyTypeItem>();
			if ((dtoList == null) || (dtoList.Count == 0)) { return modelList; }
			foreach (var dto in dtoList)
			{
				var model = dto.ToModel();
				if (model != null) { modelList.Add(model); }
			}
			return modelList;
		}

		/// <summary>
		/// Unlike the other ToModel methods, this never returns null. The placeholder created here
		/// is returned only when the dto is null.
		/// </summary>
		public static ModelCurrencyTypeItem ToModel(this DtoCurrencyType dto)
		{
			var model = new ModelCurrencyTypeItem();
			if (dto == null) { return model; }
			// The base step replaces the placeholder, and then both Code and CurrencyCode are
			// copied separately, so the model keeps both even when they differ.
			model = dto.ToBaseModel<ModelCurrencyTypeItem, DtoCurrencyType>();
			model.CurrencyCode = dto.CurrencyCode;
			model.CurrencySymbol = dto.CurrencySymbol;
			model.Code = dto.Code;
			model.Id = dto.Id;
			model.Name = dto.Name;
			return model;
		}

		public static DtoCurrencyType ToDto(this ModelCurrencyTypeItem model)
		{
			if (model == null) { return null; }
			// Fills a blank Code from CurrencyCode, then a blank CurrencyCode from Code, changing
			// the caller's model as a side effect. For example, Code "" with CurrencyCode "USD"
			// gives Code "USD", and Code "NZD" with CurrencyCode null gives CurrencyCode "NZD".
			// When both are blank, both end up holding what CurrencyCode held.
			if (string.IsNullOrWhiteSpace(model.Code)) { model.Code = model.CurrencyCode; }
			if (string.IsNullOrWhiteSpace(model.CurrencyCode)) { model.CurrencyCode = model.Code; }
			// By this point the two fill-in steps above have already changed the model, so
			// ToBaseDto and the copies below read the updated codes.
			var dto = model.ToBaseDto<DtoCurrencyType, ModelCurrencyTypeItem>();
			dto.Code = model.Code;
			dto.CurrencyCode = model.CurrencyCode;
			dto.CurrencySymbol = model.CurrencySymbol;
			dto.Id = model.Id;
			dto.Name = model.Name;
			return dto;
		}
		#endregion
    }
}
