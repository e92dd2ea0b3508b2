/*
 * Converts inspection templates, the assets they belong to, and their step-library entries between
 * API DTOs, local data-store records and UI models, and finally into tappable action list items.
 * Each single-item method returns null for a null input. Each collection method builds a new list,
 * returns it empty when the input is null or empty, and drops elements that convert to null.
 * Converting a whole template also converts its step list, so DTO to data to UI flows through the
 * nested step overloads. The step section is held as an int in data records and as
 * InspectionSection in UI models, with casts at each boundary.
 */
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using System.Windows.Input;

namespace ValroLio.VehicleInspection.Mobile.Converters;

/// <summary>
/// Holds only static extension methods and keeps no fields, so results depend only on the arguments
/// passed in.
/// </summary>
internal static class TemplateConverter
{
    /// <summary>
    /// Copies the three identifiers one to one; nothing is looked up or validated.
    /// </summary>
    public static TemplateAssetData? ToDataStoreModel(this TemplateAssetDto? dto)
    {
        if (dto == null)
            return null;

        return new TemplateAssetData
        {
            TemplateId = dto.TemplateId,
            AssetId = dto.AssetId,
            OrganisationId = dto.OrganisationId
        };
    }

    /// <summary>
    /// Never returns null despite the nullable return type, so callers can iterate the result
    /// directly. A null element inside the list is also handled: the extension call on it returns
    /// null and it is skipped. For example, three entries where one is null give two records.
    /// </summary>
    public static List<TemplateAssetData>? ToDataStoreModelCollection(this List<TemplateAssetDto>? dtoList)
    {
        List<TemplateAssetData> list = new List<TemplateAssetData>();

        if (dtoList == null || !dtoList.Any())
            return list;

        foreach (TemplateAssetDto dto in dtoList)
        {
            TemplateAssetData? item = dto.ToDataStoreModel();

            if (item != null)
                list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Returns null for a null DTO; otherwise builds a record that includes its converted steps.
    /// </summary>
    public static TemplateData? ToDataStoreModel(this TemplateDto? dto)
    {
        if (dto == null)
            return null;

        // TemplateType is a plain numeric cast between the two enum types, so an API value with no
        // matching named member is kept as that number rather than rejected. Steps are converted
        // with dto.TemplateId, so every step record is stamped with the parent template's id. A
        // null or empty TemplateSteps gives an empty Steps list, not null.
        return new TemplateData
        {
            AllowSinglePressPass = dto.AllowSinglePressPass,
            Description = dto.Description,
            IsDefaultTrailer = dto.IsDefaultTrailer,
            IsDefaultVehicle = dto.IsDefaultVehicle,
            IsSystemTemplate = dto.IsSystemTemplate,
            MustTakeHourMeterReading = dto.MustTakeHourMeterReading,
            MustTakeHubometerReading = dto.MustTakeHubometerReading,
            MustTakeOdometerReading = dto.MustTakeOdometerReading,
            OrganisationId = dto.OrganisationId,
            SpecialInstructions = dto.SpecialInstructions,
            TemplateId = dto.TemplateId,
            TemplateType = (Enums.InspectionType)dto.TemplateType,
            Steps = dto.TemplateSteps.ToDataStoreModelCollection(dto.TemplateId)
        };
    }

    public static List<TemplateData>? ToDataStoreModelCollection(this List<TemplateDto>? dtoList)
    {
        List<TemplateData> list = new List<TemplateData>();

        if (dtoList == null || !dtoList.Any())
            return list;

        foreach (TemplateDto dto in dtoList)
        {
            TemplateData? item = dto.ToDataStoreModel();

            if (item != null)
                list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Stores the section as its underlying int; ToUIModel for TemplateStepLibraryData casts it
    /// back to InspectionSection.
    /// </summary>
    public static TemplateStepLibraryData? ToDataStoreModel(this TemplateStepLibraryDto? dto, long templateId)
    {
        if (dto == null)
            return null;

        return new TemplateStepLibraryData
        {
            StepLibraryId = dto.StepLibraryId,
            StepLibraryType = (int)dto.Section,
            TemplateId = templateId,
            SortOrder = dto.SortOrder
        };
    }

    /// <summary>
    /// The same templateId is passed to every element, so all records in the result share one
    /// parent template.
    /// </summary>
    public static List<TemplateStepLibraryData>? ToDataStoreModelCollection(this List<TemplateStepLibraryDto>? dtoList, long templateId)
    {
        List<TemplateStepLibraryData> list = new List<TemplateStepLibraryData>();

        if (dtoList == null || !dtoList.Any())
            return list;

        foreach (TemplateStepLibraryDto dto in dtoList)
        {
            TemplateStepLibraryData? item = dto.ToDataStoreModel(templateId);

            if (item != null)
                list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// The section comes from the templateStepLibraryType argument, not from dto.Section, and
    /// templateId also comes from the caller.
    /// </summary>
    public static TemplateStepLibraryModel? ToUIModel(this TemplateStepLibraryDto? dto, long templateId, InspectionSection templateStepLibraryType)
    {
        if (dto == null)
            return null;

        return new TemplateStepLibraryModel
        {
            StepLibraryId = dto.StepLibraryId,
            StepLibraryType = templateStepLibraryType,
            TemplateId = templateId,
            SortOrder = dto.SortOrder
        };
    }

    /// <summary>
    /// Every model in the result gets the same templateId and the same section from the arguments,
    /// whatever each DTO holds.
    /// </summary>
    public static List<TemplateStepLibraryModel>? ToUIModelCollection(this List<TemplateStepLibraryDto>? dtoList, long templateId, InspectionSection templateStepLibraryType)
    {
        List<TemplateStepLibraryModel> list = new List<TemplateStepLibraryModel>();

        if (dtoList == null || !dtoList.Any())
            return list;

        foreach (TemplateStepLibraryDto dto in dtoList)
        {
            TemplateStepLibraryModel? item = dto.ToUIModel(templateId, templateStepLibraryType);

            if (item != null)
                list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Copies the three identifiers from the data record into a new UI model.
    /// </summary>
    public static TemplateAssetModel? ToUIModel(this TemplateAssetData? template)
    {
        if (template == null)
            return null;

        return new TemplateAssetModel
        {
            TemplateId = template.TemplateId,
            AssetId = template.AssetId,
            OrganisationId = template.OrganisationId
        };
    }

    /// <summary>
    /// Returns an empty list rather than null for missing input, and skips null elements.
    /// </summary>
    public static List<TemplateAssetModel>? ToUIModelCollection(this List<TemplateAssetData>? dtoList)
    {
        List<TemplateAssetModel> list = new List<TemplateAssetModel>();

        if (dtoList == null || !dtoList.Any())
            return list;

        foreach (TemplateAssetData dto in dtoList)
        {
            TemplateAssetModel? item = dto.ToUIModel();

            if (item != null)
                list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Steps go through the TemplateStepLibraryData overload, which turns each stored int back into
    /// an InspectionSection. A null or empty Steps list becomes an empty list.
    /// </summary>
    public static TemplateModel? ToUIModel(this TemplateData? template)
    {
        if (template == null)
            return null;

        return new TemplateModel
        {
            AllowSinglePressPass = template.AllowSinglePressPass,
            Description = template.Description,
            IsDefaultVehicle = template.IsDefaultVehicle,
            IsDefaultTrailer = template.IsDefaultTrailer,
            IsSystemTemplate = template.IsSystemTemplate,
            MustTakeHourMeterReading = template.MustTakeHourMeterReading,
            MustTakeHubometerReading = template.MustTakeHubometerReading,
            MustTakeOdometerReading = template.MustTakeOdometerReading,
            OrganisationId = template.OrganisationId,
            SpecialInstructions = template.SpecialInstructions,
            TemplateId = template.TemplateId,
            TemplateType = template.TemplateType,
            Steps = template.Steps.ToUIModelCollection()
        };
    }

    /// <summary>
    /// Returns an empty list for null or empty input, and leaves out null elements.
    /// </summary>
    public static List<TemplateModel>? ToUIModelCollection(this List<TemplateData>? dtoList)
    {
        List<TemplateModel> list = new List<TemplateModel>();

        if (dtoList == null || !dtoList.Any())
            return list;

        foreach (TemplateData dto in dtoList)
        {
            TemplateModel? item = dto.ToUIModel();

            if (item != null)
                list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Title is the translated Description; a null Description is translated as an empty string.
    /// Subtitle translates the description text of the TemplateType enum value. AssetId is stored
    /// as text, for example 42 becomes "42". Id is the template id.
    /// </summary>
    public static ActionListItemModel? ToActionModel(this TemplateModel? template, long assetId, ICommand command, ILanguageService languageService)
    {
        if (template == null)
            return null;

        return new ActionListItemModel
        {
            Id = template.TemplateId,
            Title = languageService.Translate(template.Description ?? string.Empty),
            Subtitle = languageService.Translate(template.TemplateType.GetEnumDescription()),
            AssetId = assetId.ToString(),
            ShowChevronIcon = true,
            ActionTappedCommand = command
        };
    }

    /// <summary>
    /// Every item gets the same assetId, the same command instance and the same language service,
    /// so items differ only by the template they came from.
    /// </summary>
    public static List<ActionListItemModel>? ToActionModelCollection(this List<TemplateModel>? templateList, long assetId, ICommand command, ILanguageService languageService)
    {
        List<ActionListItemModel> list = new List<ActionListItemModel>();

        if (templateList == null || !templateList.Any())
            return list;

        foreach (TemplateModel template in templateList)
        {
            ActionListItemModel? item = template.ToActionModel(assetId, command, languageService);

            if (item != null)
                list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// The reverse of the int-to-enum cast in ToUIModel, so a round trip through both keeps the
    /// same numeric section value.
    /// </summary>
    public static TemplateStepLibraryData? ToDataStoreModel(this TemplateStepLibraryModel? templateStepLibrary)
    {
        if (templateStepLibrary == null)
            return null;

        return new TemplateStepLibraryData
        {
            StepLibraryId = templateStepLibrary.StepLibraryId,
            StepLibraryType = (int)templateStepLibrary.StepLibraryType,
            TemplateId = templateStepLibrary.TemplateId,
            SortOrder = templateStepLibrary.SortOrder
        };
    }

    /// <summary>
    /// Builds records from the UI models' own TemplateId values, unlike the DTO overload, which
    /// takes the template id as an argument.
    /// </summary>
    public static List<TemplateStepLibraryData>? ToDataStoreModelCollection(this List<TemplateStepLibraryModel>? templateStepLibraryList)
    {
        List<TemplateStepLibraryData> list = new List<TemplateStepLibraryData>();

        if (templateStepLibraryList == null || !templateStepLibraryList.Any())
            return list;

        foreach (TemplateStepLibraryModel templateStepLibrary in templateStepLibraryList)
        {
            TemplateStepLibraryData? item = templateStepLibrary.ToDataStoreModel();

            if (item != null)
                list.Add(item);
        }

        return list;
    }

    /// <summary>
    /// Any stored int is cast to InspectionSection without a range check, so a number with no named
    /// member passes through as that raw value.
    /// </summary>
    public static TemplateStepLibraryModel? ToUIModel(this TemplateStepLibraryData? templateStepLibrary)
    {
        if (templateStepLibrary == null)
            return null;

        return new TemplateStepLibraryModel
        {
            StepLibraryId = templateStepLibrary.StepLibraryId,
            StepLibraryType = (InspectionSection)templateStepLibrary.StepLibraryType,
            TemplateId = templateStepLibrary.TemplateId,
            SortOrder = templateStepLibrary.SortOrder
        };
    }

    /// <summary>
    /// Used by the TemplateData conversion to rebuild a template's steps. Returns an empty list for
    /// null or empty input.
    /// </summary>
    public static List<TemplateStepLibraryModel>? ToUIModelCollection(this List<TemplateStepLibraryData>? templateStepLibraryList)
    {
        List<TemplateStepLibraryModel> list = new List<TemplateStepLibraryModel>();

        if (templateStepLibraryList == null || !templateStepLibraryList.Any())
            return list;

        foreach (TemplateStepLibraryData templateStepLibrary in templateStepLibraryList)
        {
            TemplateStepLibraryModel? item = templateStepLibrary.ToUIModel();

            if (item != null)
                list.Add(item);
        }

        return list;
    }
}
