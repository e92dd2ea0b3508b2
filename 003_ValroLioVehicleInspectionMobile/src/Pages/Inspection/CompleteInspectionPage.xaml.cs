/*
 * Code-behind for the inspection completion page, which manages the odometer, hour meter and hubo
 * meter entries. When the page appears, a bare "0" is cleared from each entry, and focus goes to
 * the first visible entry whose view-model value is invalid. While the user types, a leading "0"
 * is dropped, and an emptied entry gets "0" back when it loses focus. Pressing completion moves
 * focus to the next visible entry, or on the last one submits through the view model.
 */
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection
{
    public partial class CompleteInspectionPage : ContentPageBase
    {
        private readonly CompleteInspectionViewModel _viewModel;

        public CompleteInspectionPage(CompleteInspectionViewModel viewModel)
        {
            // The field keeps the view model so that focus choice and submission can read its
            // validity and command.
            BindingContext = _viewModel = viewModel;

            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //Wait for the view model to update the view
            await Task.Delay(500);

            SetInitialFocus();
        }

        private void SetInitialFocus()
        {
            ClearDefaultValues(odoEntry);
            ClearDefaultValues(hourMeterEntry);
            ClearDefaultValues(huboMeterEntry);

            var focusCandidates = new List<(Entry Entry, bool IsValid)>
    {
        (odoEntry, _viewModel.OdoMeter.IsValid),
        (hourMeterEntry, _viewModel.HourMeter.IsValid),
        (huboMeterEntry, _viewModel.HubodoMeter.IsValid)
    };

            // If no candidate matches, FirstOrDefault returns a default tuple whose Entry is null,
            // so nothing is focused.
            var nextEntryToFocus = focusCandidates
                .FirstOrDefault(e => e.Entry.IsVisible && !e.IsValid).Entry;

            nextEntryToFocus?.Focus();
        }

        private void ClearDefaultValues(Entry entry)
        {
            // Only an exact "0" is cleared, so a value such as "0.0" stays.
            if (entry.Text == "0")
            {
                entry.Text = string.Empty;
            }
        }

        private void Entry_TextChanged(
            object sender,
            TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            // For example, an old "0" followed by typing 5 gives "05", which is trimmed to "5"
            // before normalizing.
            if (e.OldTextValue == "0" && !string.IsNullOrEmpty(e.NewTextValue))
            {
                ((Entry)sender).Text = e.NewTextValue.TrimStart('0').NormalizeToDecimal();
            }
        }

        private void OnEntryCompleted(object sender, EventArgs e)
        {
            var currentEntry = sender as Entry;

            // Entries come in layout order from visible StackLayouts only. If the current entry is
            // not among them, the result is null and the submit branch runs.
            var nextEntryToFocus = CompleteInspectionContainer.Children
                .OfType<StackLayout>()
                .Where(sl => sl.IsVisible)
                .SelectMany(sl => sl.Children.OfType<Entry>())
                .ToList()
                .SkipWhile(entry => entry != currentEntry)
                .Skip(1)
                .FirstOrDefault();

            if (nextEntryToFocus != null)
            {
                nextEntryToFocus.Focus();
            }
            else
            {
                if (string.IsNullOrEmpty(currentEntry.Text))
                {
                    currentEntry.Text = "0";
                }

                if (_viewModel.CanExecuteSubmit)
                {
                    _viewModel.SubmitCommand.Execute(null);
                }
            }
        }


        /// <summary>
        /// An emptied entry gets "0" back, which undoes what ClearDefaultValues did.
        /// </summary>
        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = sender as Entry;
            if (string.IsNullOrEmpty(entry.Text))
            {
                entry.Text = "0";
            }
        }
    }
}
