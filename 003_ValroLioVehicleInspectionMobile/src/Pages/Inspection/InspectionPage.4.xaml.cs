using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using ValroLio.Mobile.Authentication.Configuration;
using ValroLio.Mobile.Core.Pages;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Languaging;
using ValroLio.Mobile.MainMenu.Core.Navigation.Configuration;
using ValroLio.Reactive;
using ValroLio.Storage;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Mobile.Configuration;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Core.Httls.ExtremeWeather;
using ValroLio.VehicleInspection.Mobile.Core.PopUps;
using ValroLio.VehicleInspection.Mobile.Core.PopUps.SignaturePadPopup;
using ValroLio.VehicleInspection.Mobile.Core.Recorders.Audio;
using ValroLio.VehicleInspection.Mobile.Core.Recorders.Video;
using ValroLio.VehicleInspection.Mobile.Mapping;
using ValroLio.VehicleInspection.Mobile.Server.Api;
using Microsoft.Extensions.Logging;
using Telerik.Maui.Controls;


namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

public partial class InspectionPage : ContentPageBase
{
    public InspectionPage( IExceptionHandler exceptionHandler, 
                            IVehicleInspectionDataClient inspectionDataClient,
                            ILogger<InspectionPage> logger,
                            AppSettings appSettings,
                            ConfigurationClient configurationClient,
                            IMapper mapper,
                            ISollazoUserInterface sollazoUserInterface,
                            IDataRepositoryClient dataRepositoryClient,
                            IPostCommentPopup postCommentPopup,
                            IViewInspectionCommentsPopup inspectionCommentsPopup,
                            IViewInspectionCommentExpandedPopup commentExpandedPopup,
                            IExtremeWeatherClient weatherClient,
                            ILocalization localization,
                            DashBoardServiceClient dashBoardServiceClient,
                            IWeatherConditionPopUp weatherConditionPopUp,
                            IAudioRecorderService audioRecorderService,
                            IVideoRecorderService videoRecorderService,
                            IViewInspectionImagePopup viewInspectionImagePopup,
                            INotifier notifier,
                            ISignatureToolApi signatureToolService,
                            ISignaturePadPopup signaturePadPopup

    ) : base(dataRepositoryClient, arElementOptions: new ARFixedGroundRecordingSettings() { ItemLocatorID = "Inspection-InspectionPage" })
    {
        ExceptionHandler = exceptionHandler;
        InspectionDataClient = inspectionDataClient;
        Logger = logger;
        AppSettings = appSettings;
        Configuration = configurationClient;
        Mapper = mapper;
        SollazoUserInterface = sollazoUserInterface;
        DataRepositoryClient = dataRepositoryClient;
        PostCommentPopup = postCommentPopup;
        InspectionCommentsPopup = inspectionCommentsPopup;
        CommentExpandedPopup = commentExpandedPopup;
        WeatherClient = weatherClient;
        Localization = localization;
        CommentExpandedPopup = commentExpandedPopup;
        DashBoardServiceClient = dashBoardServiceClient;
        WeatherConditionPopUp = weatherConditionPopUp;
        AudioRecorderService = audioRecorderService;
        VideoRecorderService = videoRecorderService;
        ViewInspectionImagePopup = viewInspectionImagePopup;
        Notifier = notifier;
        SollazoUserInterface = sollazoUserInterface;
        SignatureToolService = signatureToolService;
        SignaturePadPopup = signaturePadPopup;


        // The page is its own binding context, so the XAML binds straight to its properties.
        // Setting it before InitializeComponent lets bindings created while the XAML loads resolve
        // against the page at once.
        BindingContext = this;
        InitializeComponent();
    }

    /// <summary>
    /// Wraps a section's content template in a Telerik TabViewItem so that each item model becomes
    /// one tab, with its header bound to TabHeaderText.
    /// </summary>
    private static DataTemplate CreateTabItemTemplate(DataTemplate tabContentTemplate)
    {
        // The factory runs once for each item the template realises, so every tab gets its own
        // TabViewItem; one instance cannot sit in two places in the visual tree.
        return new DataTemplate(() =>
        {
            var tabViewItem = new TabViewItem();
            // A binding path resolves against the tab's binding context, which is its
            // TabListItemModel and not the page.
            tabViewItem.SetBinding(TabViewItem.HeaderTextProperty, new Binding(nameof(TabListItemModel.TabHeaderText)));
            // Set as a plain value rather than bound: every tab shares the same content template
            // and only the data behind it differs.
            tabViewItem.SetValue(TabViewItem.ContentTemplateProperty, tabContentTemplate);
            return tabViewItem;
        });
    }
}
