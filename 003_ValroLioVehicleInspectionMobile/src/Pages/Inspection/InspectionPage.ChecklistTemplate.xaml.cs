/*
 * Supplies the per-tab template for the inspection page: each tab becomes a scrollable vertical
 * list of checklist steps bound to the tab's ChecklistDisplay, with a placeholder label shown when
 * the list is empty. The placeholder text goes through a language converter, looked up first in
 * the page's resources and then in the application's.
 */
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

/// <summary>
/// The inspection page route.
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InspectionPage : ContentPageBase
{
    /// <summary>
    /// Builds the content shown for a single tab: its checklist steps, or a message when there are none.
    /// </summary>
    private DataTemplate CreateChecklistTemplate()
    {
        // The factory runs for every tab it is applied to, so each tab gets its own scroll view,
        // layout and empty label instead of sharing instances.
        return new DataTemplate(() =>
        {
            var scrollView = new ScrollView();
            scrollView.SetDynamicResource(VisualElement.BackgroundColorProperty, "Background");

            var stepsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            stepsLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "Background");
            stepsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(TabListItemModel.ChecklistDisplay));
            BindTabChecklist(stepsLayout, BindableLayout.ItemsSourceProperty, BindableLayout.ItemTemplateProperty);

            var emptyLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // With no Path set, the binding's value is the Source string itself, so the converter
            // receives that literal as its input.
            emptyLabel.SetBinding(Label.TextProperty, new Binding
            {
                Source = "No steps available",
                Converter = FindLanguageConverter()
            });
            BindableLayout.SetEmptyView(stepsLayout, emptyLabel);

            scrollView.Content = stepsLayout;
            return scrollView;
        });
    }

    private IValueConverter FindLanguageConverter()
    {
        if (!Resources.TryGetValue("languageConverter", out var converter))
        {
            // Falls back to application-wide resources; if neither dictionary has the key,
            // converter stays null.
            Application.Current?.Resources.TryGetValue("languageConverter", out converter);
        }

        // A missing entry, or one that is not a converter, yields null, and the binding then shows
        // the text as written.
        return converter as IValueConverter;
    }
}
