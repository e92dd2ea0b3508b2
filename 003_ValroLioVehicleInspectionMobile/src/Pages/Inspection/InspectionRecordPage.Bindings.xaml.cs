using System.Windows.Input;
using ValroLio.Mobile.Controls.Labels.Enums;
using ValroLio.Mobile.Controls.Labels.Models;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

/// <summary>
///     Represents the inspection record page of the app.
/// </summary>
/// <seealso cref="ContentPageBase" />
public partial class InspectionRecordPage : ContentPageBase
{
    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.BackButtonCommand"/> command for binding.
    /// </summary>
    private static (ICommand Value, bool CanBeApplied) GetBackButtonCommand(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // CanBeApplied is true even when the command itself is null, so a null command from a
            // live view model does clear the target.
            return (viewModel.BackButtonCommand, true);
        }

        // Returning default yields a null command with CanBeApplied false, which tells the binding
        // to leave the target untouched instead of clearing it to null.
        return default;
    }

    /// <summary>
    /// Returns the source object observed by the back button command binding.
    /// </summary>
    private static object GetBackButtonCommandSource(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.HeaderText"/> property for binding.
    /// </summary>
    private static (string Value, bool CanBeApplied) GetHeaderText(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // A null header text from a live view model is still applied, unlike the null view
            // model case which applies nothing.
            return (viewModel.HeaderText, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.HeaderText"/> property from binding.
    /// </summary>
    private static void SetHeaderText(InspectionRecordViewModel viewModel, string value)
    {
        if (viewModel != null)
        {
            // A null view model makes every setter in this page a no-op, so writes arriving before
            // the binding context is set are discarded.
            viewModel.HeaderText = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the header text binding.
    /// </summary>
    private static object GetHeaderTextSource(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.DescriptionText"/> property for binding.
    /// </summary>
    private static (string Value, bool CanBeApplied) GetDescriptionText(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.DescriptionText, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.DescriptionText"/> property from binding.
    /// </summary>
    private static void SetDescriptionText(InspectionRecordViewModel viewModel, string value)
    {
        if (viewModel != null)
        {
            viewModel.DescriptionText = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the description text binding.
    /// </summary>
    private static object GetDescriptionTextSource(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.InspectionRecordStatus"/> property for the first status binding.
    /// </summary>
    private static (StatusBadgeModel Value, bool CanBeApplied) GetInspectionRecordStatus1(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // Both status bindings read and write the same property, so a write through either one
            // is seen by the other on its next read.
            return (viewModel.InspectionRecordStatus, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.InspectionRecordStatus"/> property from the first status binding.
    /// </summary>
    private static void SetInspectionRecordStatus1(InspectionRecordViewModel viewModel, StatusBadgeModel value)
    {
        if (viewModel != null)
        {
            // Replacing the whole status model here also changes the object returned by the
            // status-source helpers, so observers of the old status stop receiving its changes.
            viewModel.InspectionRecordStatus = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the first status binding.
    /// </summary>
    private static object GetInspectionRecordStatus1Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the badge type of the inspection record status for binding.
    /// </summary>
    private static (StatusBadgeType Value, bool CanBeApplied) GetStatusBadgeType(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            var status = viewModel.InspectionRecordStatus;
            // A null status makes the badge-type binding report "cannot apply" rather than throw,
            // so the badge keeps its previous value until a status model is assigned.
            if (status != null)
            {
                return (status.StatusBadgeType, true);
            }
        }

        // Default here is the enum's zero value paired with false; because CanBeApplied is false
        // that zero value is never pushed to the badge.
        return default;
    }

    /// <summary>
    /// Writes the badge type of the inspection record status from binding.
    /// </summary>
    private static void SetStatusBadgeType(InspectionRecordViewModel viewModel, StatusBadgeType value)
    {
        if (viewModel != null)
        {
            var status = viewModel.InspectionRecordStatus;
            // Writing into a null status is silently dropped, so a badge type set before the
            // status model exists is lost rather than queued.
            if (status != null)
            {
                status.StatusBadgeType = value;
            }
        }
    }

    /// <summary>
    /// Returns the view model observed by the badge type binding.
    /// </summary>
    private static object GetStatusBadgeTypeSource(InspectionRecordViewModel viewModel)
    {
        // The badge-type binding watches two sources: this view model for a swapped status model,
        // and the status model for its own badge type.
        return viewModel;
    }

    /// <summary>
    /// Returns the status model observed by the badge type binding.
    /// </summary>
    private static object GetStatusBadgeTypeStatusSource(InspectionRecordViewModel viewModel)
    {
        // Unlike the other helpers this dereferences the view model without a null check, so it
        // must only be called once the view model is known to be non-null; a null view model
        // throws here.
        return viewModel.InspectionRecordStatus;
    }

    /// <summary>
    /// Reads the text of the inspection record status for binding.
    /// </summary>
    private static (string Value, bool CanBeApplied) GetStatusText(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            var status = viewModel.InspectionRecordStatus;
            // A null status returns default, so the text binding gets a null value with
            // CanBeApplied false and leaves the label unchanged.
            if (status != null)
            {
                return (status.StatusText, true);
            }
        }

        return default;
    }

    /// <summary>
    /// Writes the text of the inspection record status from binding.
    /// </summary>
    private static void SetStatusText(InspectionRecordViewModel viewModel, string value)
    {
        if (viewModel != null)
        {
            var status = viewModel.InspectionRecordStatus;
            // Writing into a null status is silently dropped; the text is not stored anywhere
            // until a status model is assigned and written again.
            if (status != null)
            {
                status.StatusText = value;
            }
        }
    }

    /// <summary>
    /// Returns the view model observed by the status text binding.
    /// </summary>
    private static object GetStatusTextSource(InspectionRecordViewModel viewModel)
    {
        // As with the badge type, the status text binding needs both this view model and the
        // status model as sources to notice either kind of change.
        return viewModel;
    }

    /// <summary>
    /// Returns the status model observed by the status text binding.
    /// </summary>
    private static object GetStatusTextStatusSource(InspectionRecordViewModel viewModel)
    {
        // Same precondition as the badge-type status source: the view model must be non-null, and
        // the returned status model may itself be null, which callers observing it must tolerate.
        return viewModel.InspectionRecordStatus;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.InspectionRecordStatus"/> property for the second status binding.
    /// </summary>
    private static (StatusBadgeModel Value, bool CanBeApplied) GetInspectionRecordStatus2(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.InspectionRecordStatus, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.InspectionRecordStatus"/> property from the second status binding.
    /// </summary>
    private static void SetInspectionRecordStatus2(InspectionRecordViewModel viewModel, StatusBadgeModel value)
    {
        if (viewModel != null)
        {
            viewModel.InspectionRecordStatus = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the second status binding.
    /// </summary>
    private static object GetInspectionRecordStatus2Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.SelectedAsset"/> property for binding.
    /// </summary>
    private static (ImageListItemModel Value, bool CanBeApplied) GetSelectedAsset(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // A null selected asset is applied as null, which clears the asset item rather than
            // keeping the previous one.
            return (viewModel.SelectedAsset, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.SelectedAsset"/> property from binding.
    /// </summary>
    private static void SetSelectedAsset(InspectionRecordViewModel viewModel, ImageListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.SelectedAsset = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the selected asset binding.
    /// </summary>
    private static object GetSelectedAssetSource(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedCompletedDate"/> property for the first binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedCompletedDate1(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // Both completed date bindings share one property, so they always display the same
            // item.
            return (viewModel.RecordedCompletedDate, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedCompletedDate"/> property from the first binding.
    /// </summary>
    private static void SetRecordedCompletedDate1(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            // Assigning through either completed date setter affects both bindings, since they
            // read the same property.
            viewModel.RecordedCompletedDate = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the first completed date binding.
    /// </summary>
    private static object GetRecordedCompletedDate1Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedCompletedDate"/> property for the second binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedCompletedDate2(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.RecordedCompletedDate, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedCompletedDate"/> property from the second binding.
    /// </summary>
    private static void SetRecordedCompletedDate2(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedCompletedDate = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the recorded inspector binding.
    /// </summary>
    private static object GetRecordedInspector1Source(InspectionRecordViewModel viewModel)
    {
        // The inspector, reporter, duration, odometer, hubometer and engine hours helpers all come
        // in pairs that read and write the same view model property, so each pair always shows one
        // value.
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedInspector"/> property for the first binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedInspector1(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // As with the other readers, a null inspector item from a live view model is applied,
            // while a null view model applies nothing.
            return (viewModel.RecordedInspector, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedInspector"/> property from the first binding.
    /// </summary>
    private static void SetRecordedInspector1(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedInspector = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the second recorded inspector binding.
    /// </summary>
    private static object GetRecordedInspector2Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedInspector"/> property for the second binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedInspector2(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.RecordedInspector, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedInspector"/> property from the second binding.
    /// </summary>
    private static void SetRecordedInspector2(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedInspector = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the first recorded reporter binding.
    /// </summary>
    private static object GetRecordedReporter1Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedReporter"/> property for the first binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedReporter1(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // Both reporter bindings return the same property and so cannot diverge.
            return (viewModel.RecordedReporter, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedReporter"/> property from the first binding.
    /// </summary>
    private static void SetRecordedReporter1(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedReporter = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the second recorded reporter binding.
    /// </summary>
    private static object GetRecordedReporter2Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedReporter"/> property for the second binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedReporter2(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.RecordedReporter, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedReporter"/> property from the second binding.
    /// </summary>
    private static void SetRecordedReporter2(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedReporter = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the first recorded inspection duration binding.
    /// </summary>
    private static object GetRecordedInspectionDuration1Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedInspectionDuration"/> property for the first binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedInspectionDuration1(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // Both duration bindings return the same property and so cannot diverge.
            return (viewModel.RecordedInspectionDuration, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedInspectionDuration"/> property from the first binding.
    /// </summary>
    private static void SetRecordedInspectionDuration1(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedInspectionDuration = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the second recorded inspection duration binding.
    /// </summary>
    private static object GetRecordedInspectionDuration2Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedInspectionDuration"/> property for the second binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedInspectionDuration2(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.RecordedInspectionDuration, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedInspectionDuration"/> property from the second binding.
    /// </summary>
    private static void SetRecordedInspectionDuration2(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedInspectionDuration = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the first recorded odometer binding.
    /// </summary>
    private static object GetRecordedOdometer1Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedOdometer"/> property for the first binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedOdometer1(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // Both odometer bindings return the same property and so cannot diverge.
            return (viewModel.RecordedOdometer, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedOdometer"/> property from the first binding.
    /// </summary>
    private static void SetRecordedOdometer1(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedOdometer = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the second recorded odometer binding.
    /// </summary>
    private static object GetRecordedOdometer2Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedOdometer"/> property for the second binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedOdometer2(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.RecordedOdometer, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedOdometer"/> property from the second binding.
    /// </summary>
    private static void SetRecordedOdometer2(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedOdometer = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the first recorded hubometer binding.
    /// </summary>
    private static object GetRecordedHubometer1Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedHubometer"/> property for the first binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedHubometer1(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // Both hubometer bindings return the same property and so cannot diverge.
            return (viewModel.RecordedHubometer, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedHubometer"/> property from the first binding.
    /// </summary>
    private static void SetRecordedHubometer1(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedHubometer = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the second recorded hubometer binding.
    /// </summary>
    private static object GetRecordedHubometer2Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedHubometer"/> property for the second binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedHubometer2(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.RecordedHubometer, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedHubometer"/> property from the second binding.
    /// </summary>
    private static void SetRecordedHubometer2(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedHubometer = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the first recorded engine hours binding.
    /// </summary>
    private static object GetRecordedEngineHours1Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedEngineHours"/> property for the first binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedEngineHours1(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            // Both engine hours bindings return the same property and so cannot diverge.
            return (viewModel.RecordedEngineHours, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedEngineHours"/> property from the first binding.
    /// </summary>
    private static void SetRecordedEngineHours1(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedEngineHours = value;
        }
    }

    /// <summary>
    /// Returns the source object observed by the second recorded engine hours binding.
    /// </summary>
    private static object GetRecordedEngineHours2Source(InspectionRecordViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Reads the <see cref="InspectionRecordViewModel.RecordedEngineHours"/> property for the second binding.
    /// </summary>
    private static (ValueListItemModel Value, bool CanBeApplied) GetRecordedEngineHours2(InspectionRecordViewModel viewModel)
    {
        if (viewModel != null)
        {
            return (viewModel.RecordedEngineHours, true);
        }

        return default;
    }

    /// <summary>
    /// Writes the <see cref="InspectionRecordViewModel.RecordedEngineHours"/> property from the second binding.
    /// </summary>
    private static void SetRecordedEngineHours2(InspectionRecordViewModel viewModel, ValueListItemModel value)
    {
        if (viewModel != null)
        {
            viewModel.RecordedEngineHours = value;
        }
    }
}
