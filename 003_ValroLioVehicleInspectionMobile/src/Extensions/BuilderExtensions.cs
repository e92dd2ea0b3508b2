/*
 * Sets up the mobile app's dependency injection container, routes and options at startup, and then
 * prepares storage and background sync once the app is built. Configure runs a fixed chain of
 * private registration steps on the builder; each step adds to the builder's Services or to the
 * global Shell route table and hands the same builder back. Pages, requests and runners are
 * transient, while most services and two view models are singletons shared for the app's lifetime.
 * Start must be called on the built MauiApp: it prepares the service helper, builds the database
 * and adds three sync maps whose runners it fetches from ServiceLocator. It then activates
 * subscriptions.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Storage;
using ValroLio.Clients.Extensions;
using ValroLio.Config.Api.Client.Extensions;
using ValroLio.Config.Constants;
using ValroLio.Config.Extensions;
using ValroLio.Core.Configuration;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Data.Extensions;
using ValroLio.Mobile.Data.LiteDB.Client;
using ValroLio.Mobile.Data.LiteDB.Extensions;
using ValroLio.Mobile.Data.Synchronization;
using ValroLio.Mobile.Languaging;
using ValroLio.Mobile.Logging.Extensions;
using ValroLio.Mobile.MainMenu.Configuration;
using ValroLio.Mobile.MainMenu.Extensions;
using ValroLio.Mobile.MainMenu.Pages;
using ValroLio.Mobile.MainMenu.ViewModels;
using ValroLio.Reactive.Extensions;
using ValroLio.VehicleInspection.Api;
using ValroLio.VehicleInspection.Api.Client.Extensions;
using ValroLio.VehicleInspection.Mobile.Data.Storage;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Pages;
using ValroLio.VehicleInspection.Mobile.Pages.Assets;
using ValroLio.VehicleInspection.Mobile.Pages.ELD;
using ValroLio.VehicleInspection.Mobile.Pages.Inspection;
using ValroLio.VehicleInspection.Mobile.Pages.Signature;
using ValroLio.VehicleInspection.Mobile.Pages.Step;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.Synchronization;
using ValroLio.VehicleInspection.Mobile.Synchronization.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;
using ValroLio.VehicleInspection.Mobile.ViewModels.Signature;
using ValroLio.VehicleInspection.Mobile.ViewModels.Step;
using TalsaTix.Core.Serialization;
using TalsaTix.Core.Serialization.JsonText;
using Mopups.Hosting;
using Telerik.Maui.Controls.Compatibility;

namespace ValroLio.VehicleInspection.Mobile.Extensions;

/// <summary>
/// The builder extensions.
/// </summary>
internal static class BuilderExtensions
{
    /// <summary>
    /// Configures the specified builder.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns>The builder.</returns>
    public static MauiAppBuilder Configure(this MauiAppBuilder builder)
    {
        // Each step returns the builder it was given, so the chain is one flow over one builder.
        // For a single-service lookup, the default container returns the last registration of a
        // service type, so moving a step can change which implementation wins. OverrideOptions
        // comes last, so its Configure delegates run after any that earlier steps added for the
        // same options types and can overwrite their values.
        builder.UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseTelerik()
            .UseLogging()
            .RegisterApiClients()
            .RegisterCoreRequirements()
            .UseMobileCore()
            .UseMainMenu()
            .RegisterAuthentication()
            .UseLanguageService("sollazo_vehicleinspection")
            .UseQrCodeReader()
            .RegisterDatabase()
            .RegisterRequests()
            .RegisterRunners()
            .RegisterServices()
            .RegisterViewModels()
            .RegisterPages()
            .ConfigureAppRouting()
            .ConfigureMaps()
            .ConfigureTalsaTixControls()
            .ConfigureMopups()
            .ConfigureRenderers()
            .OverrideOptions();

        // Returns the same instance that was passed in, so the caller can go on to call Build on
        // it.
        return builder;
    }

    /// <summary>
    /// Starts the specified application.
    /// </summary>
    /// <param name="application">The application.</param>
    /// <returns>The application.</returns>
    public static MauiApp Start(this MauiApp application)
    {
        // Runs before anything else in Start, ahead of the ServiceLocator lookups used to fill the
        // sync maps below.
        application.InitializeServiceHelper();

        // The database is configured and built here, before any sync map is added or any
        // subscription is activated.
        application.ConfigureDatabase()
            .Build();

        // Each map ties a source, named by nameof, to a runner resolved at this point. The source
        // strings are the class names, for example "InspectionResultData", so renaming one of
        // these types changes its key. Inspection results and open issues get Priority 1 and 2
        // with MaxRetry 2. Media gets Priority 99, MaxRetry 15 and Parallel false. The three
        // runner interfaces are registered as transient in RegisterRunners.
        application.ConfigureSyncMap()
            .AddMap(new SyncMap()
            {
                MaxRetry = 2,
                Priority = 1,
                Source = nameof(InspectionResultData),
                Runner = ServiceLocator.Get<IInspectionRunner>()
            })
            .AddMap(new SyncMap()
            {
                MaxRetry = 2,
                Priority = 2,
                Source = nameof(OpenIssueData),
                Runner = ServiceLocator.Get<IOpenIssueRunner>()
            })
            .AddMap(new SyncMap()
            {
                MaxRetry = 15,
                Priority = 99,
                Source = nameof(MediaData),
                Runner = ServiceLocator.Get<IMediaRunner>(),
                Parallel = false
            });

        // Called last, so the subscriptions are activated only after the database is built and all
        // three sync maps are in place.
        application.ActivateSubscriptions();

        return application;
    }

    /// <summary>
    /// Configures the application routing.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns>The builder.</returns>
    /// <remarks>
    /// https://learn.microsoft.com/en-us/dotnet/maui/fundamentals/shell/navigation?view=net-maui-8.0#route-based-navigation
    /// https://learn.microsoft.com/en-us/dotnet/maui/fundamentals/shell/navigation?view=net-maui-8.0#passing-multiple-parameters
    /// </remarks>
    private static MauiAppBuilder ConfigureAppRouting(this MauiAppBuilder builder)
    {
        // Configure Routing.
        Routing.RegisterRoute(nameof(AppShell), typeof(AppShell));
        // Each route name comes from nameof and equals the page's class name, so navigating with
        // nameof(SomePage) matches these entries. Renaming a page class renames its route as well.
        Routing.RegisterRoute(nameof(DashboardPage), typeof(DashboardPage));
        Routing.RegisterRoute(nameof(MenuPage), typeof(MenuPage));
        Routing.RegisterRoute(nameof(AssetSelectPage), typeof(AssetSelectPage));
        Routing.RegisterRoute(nameof(TrailerSelectPage), typeof(TrailerSelectPage));
        Routing.RegisterRoute(nameof(AssetRepairPage), typeof(AssetRepairPage));
        Routing.RegisterRoute(nameof(InspectionRecordPage), typeof(InspectionRecordPage));
        Routing.RegisterRoute(nameof(InspectionTypePage), typeof(InspectionTypePage));
        Routing.RegisterRoute(nameof(InspectionPage), typeof(InspectionPage));
        Routing.RegisterRoute(nameof(InspectionStepSelectPage), typeof(InspectionStepSelectPage));
        Routing.RegisterRoute(nameof(CompleteInspectionPage), typeof(CompleteInspectionPage));
        Routing.RegisterRoute(nameof(SummaryInspectionPage), typeof(SummaryInspectionPage));
        // Maps DashboardPage a second time, this time under a multi-segment route string.
        // Navigation to that exact string, as well as to the plain "DashboardPage" route above,
        // ends on the same page type.
        Routing.RegisterRoute("//SignInPage/AccountSelectionPage/DashboardPage", typeof(DashboardPage));
        Routing.RegisterRoute(nameof(StepRecordDetailsPage), typeof(StepRecordDetailsPage));
        Routing.RegisterRoute(nameof(ReviewAssetRepairPage), typeof(ReviewAssetRepairPage));
        Routing.RegisterRoute(nameof(EldDeepLinkPage), typeof(EldDeepLinkPage));
        // Apart from MenuPage, every page type routed here is also registered as transient in
        // RegisterPages.
        Routing.RegisterRoute(nameof(SignaturePage), typeof(SignaturePage));

        // Routing.RegisterRoute writes to a static route table and does not use the builder, which
        // is returned unchanged so the chain can continue.
        return builder;
    }

    /// <summary>
    /// Configures the renderers.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder ConfigureRenderers(this MauiAppBuilder builder)
    {
        // Does nothing and returns the builder as it is, which keeps its place in the Configure
        // chain.
        return builder;
    }


    /// <summary>
    /// Overrides the options.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder OverrideOptions(this MauiAppBuilder builder)
    {
        // These settings go into the options system, so they are applied when an IOptions of the
        // type is first resolved, not when this line runs.
        builder.Services.AddOptions()
            .Configure<AppOptions>(options =>
            {
                // The application name is read from the platform's app info, so it follows the
                // installed app's display name.
                options.ApplicationName = AppInfo.Current.Name;
                // Must match a registered route name; this one is the DashboardPage route added in
                // ConfigureAppRouting.
                options.HomePage = nameof(DashboardPage);
                // Sets the API identifier, the default retry strategy from the config constants, a
                // JSON text serializer and a 20-second timeout. The serializer is created once
                // here and held by this options object.
                options.ApiConfig = new ApiConfig()
                {
                    ApiIdentifier = "Sollazo.VehicleInspection",
                    RetryStrategy = ConfigConstants.DefaultRetryStrategy,
                    Serializer = new JsonTextSerializer(false, true),
                    Timeout = TimeSpan.FromSeconds(20)
                };
            })
            // The config API address set for the device (CONFIG_API_URL) replaces the fixed one.
            .Configure<ValroLio.Config.Configuration.ConfigManagerOptions>(options => options.ServiceUrl = Environment.GetEnvironmentVariable("CONFIG_API_URL") ?? options.ServiceUrl)
            .ConfigureOptions<MenuPageOptions>()
            .Configure<MenuPageOptions>(options =>
            {
                // Fixed text for the about page. It is applied after
                // ConfigureOptions<MenuPageOptions>, so it replaces whatever that step sets for
                // this property.
                options.AboutPageDescription = "EasyCheck is our vehicle inspection platform, focused on providing you with all the information you need to ensure safe driving practices that benefit you, your passengers, and all other road users.";
            })
            ;

        return builder;
    }

    /// <summary>
    /// Registers the API clients.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder RegisterApiClients(this MauiAppBuilder builder)
    {
        // Registers the config API client and the vehicle inspection API client on the same
        // service collection.
        builder.Services
            .RegisterConfigApiClient()
            .ConfigureVehicleInspectionApiClient();

        return builder;
    }

    /// <summary>
    /// Registers the core requirements.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder RegisterCoreRequirements(this MauiAppBuilder builder)
    {
        // Registers the HTTP client, reactive support and config services. This runs before
        // UseMobileCore and the later steps in the Configure chain.
        builder.Services
            .RegisterHttpClient()
            .RegisterReactive()
            .RegisterConfig();

        return builder;
    }

    /// <summary>
    /// Registers the database.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder RegisterDatabase(this MauiAppBuilder builder)
    {
        // The database name is built from the app name. Spaces become dashes, the result is
        // lower-cased, and "-data" is added, so "Vehicle Inspection" becomes
        // "vehicle-inspection-data". No other characters are changed, and renaming the app points
        // it at a different database name.
        builder.Services
            .AddOptions()
            .ConfigureOptions<LiteDataOptions>()
            .Configure<LiteDataOptions>(options =>
            {
                options.DatabaseName = $"{AppInfo.Current.Name.Replace(" ", "-")
                    .ToLowerInvariant()}-data";
                // Enums are stored as their numbers, not their names, so reordering or renumbering
                // enum members changes how values already stored are read back.
                options.Mapper.EnumAsInteger = true;
            });

        // Adds the data layer and LiteDB on top of the options above, and registers one
        // application store that is shared for the app's lifetime.
        builder.Services
            .ConfigureData()
            .UseLiteDB()
            .AddSingleton<IApplicationStore, ApplicationStore>();

        return builder;
    }

    /// <summary>
    /// Registers the pages.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder RegisterPages(this MauiAppBuilder builder)
    {
        // Transient, so each resolution creates a new page with freshly injected dependencies, and
        // no page instance is reused between navigations.
        builder.Services.AddTransient<AppShell>()
            .AddTransient<DashboardPage>()
            .AddTransient<AssetSelectPage>()
            .AddTransient<TrailerSelectPage>()
            .AddTransient<AssetRepairPage>()
            .AddTransient<InspectionRecordPage>()
            .AddTransient<InspectionTypePage>()
            .AddTransient<InspectionPage>()
            .AddTransient<InspectionStepSelectPage>()
            .AddTransient<CompleteInspectionPage>()
            .AddTransient<SummaryInspectionPage>()
            .AddTransient<StepRecordDetailsPage>()
            .AddTransient<ReviewAssetRepairPage>()
            .AddTransient<EldDeepLinkPage>()
            .AddTransient<SignaturePage>()
            ;

        return builder;
    }

    /// <summary>
    /// Registers the services.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder RegisterServices(this MauiAppBuilder builder)
    {
        // The four platform defaults are registered as fixed instances. FolderPicker.Default and
        // FileSystem.Current are registered under the declared types of those properties, while
        // the file picker and file saver are registered under the interfaces named explicitly.
        // Every service after them is a singleton, so one instance and its state are shared by all
        // pages and view models until the app exits.
        builder.Services
            .AddSingleton(FolderPicker.Default)
            .AddSingleton<IFilePicker>(FilePicker.Default)
            .AddSingleton<IFileSaver>(FileSaver.Default)
            .AddSingleton(FileSystem.Current)
            // General
            .AddSingleton<IMainThreadService, MainThreadService>()
            .AddSingleton<IStateService, StateService>()
            .AddSingleton<IAppInfoService, AppInfoService>()
            .AddSingleton<IOrganisationFeaturesService, OrganisationFeaturesService>()
            .AddSingleton<IMobileGeolocationService, MobileGeolocationService>()
            .AddSingleton<IMediaInspectionService, MediaInspectionService>()
            .AddSingleton<IMaintenanceSettingsService, MaintenanceSettingsService>()
            // Issue
            .AddSingleton<IOpenIssueService, OpenIssueService>()
            // Asset
            .AddSingleton<IVehicleService, VehicleService>()
            .AddSingleton<ITrailerService, TrailerService>()
            // Services
            .AddSingleton<ITimeZoneService, TimeZoneService>()
            .AddSingleton<ITemplateService, TemplateService>()
            .AddSingleton<IStepLibraryService, StepLibraryService>()
            .AddSingleton<ISettingsService, SettingsService>()
            .AddSingleton<IStartupService, StartupService>()
            .AddSingleton<IMobileMediaService, MobileMediaService>()
            .AddSingleton<IMediaService, MediaService>()
            .AddSingleton<IInspectionService, InspectionService>()
            .AddSingleton<IAssetService, AssetService>()
            .AddSingleton<IAssetSelectionService, AssetSelectionService>();

        return builder;
    }

    /// <summary>
    /// Registers the requests.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder RegisterRequests(this MauiAppBuilder builder)
    {
        // Request and response types are transient, so each consumer gets its own instance, and
        // none of them keeps state between the objects that use them.
        builder.Services
            .AddTransient<IMediaResponse, MediaResponse>()
            .AddTransient<IMediaRequest, MediaRequest>()
            .AddTransient<IInspectionResponse, InspectionResponse>()
            .AddTransient<ICommentRequest, CommentRequest>()
            .AddTransient<IOpenIssueResponse, OpenIssueResponse>()
            .AddTransient<IOpenIssueRequest, OpenIssueRequest>()
            .AddTransient<IStepLibraryRequests, StepLibraryRequest>()
            .AddTransient<IStartupRequests, StartupRequests>()
            .AddTransient<ITemplateRequests, TemplateRequest>()
            .AddTransient<IInspectionRequests, InspectionRequest>()
            .AddTransient<ITrailerRequests, TrailerRequests>()
            .AddTransient<IVehicleRequests, VehicleRequests>();

        return builder;
    }

    /// <summary>
    /// Registers the runners.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder RegisterRunners(this MauiAppBuilder builder)
    {
        // Transient, so each resolution, including the three made in Start for the sync maps,
        // creates a new runner.
        builder.Services
            .AddTransient<IMediaRunner, MediaRunner>()
            .AddTransient<IOpenIssueRunner, OpenIssueRunner>()
            .AddTransient<IInspectionRunner, InspectionRunner>();

        return builder;
    }


    /// <summary>
    /// Registers the view models.
    /// </summary>
    /// <param name="builder">The builder.</param>
    /// <returns></returns>
    private static MauiAppBuilder RegisterViewModels(this MauiAppBuilder builder)
    {
        // Only the main menu and log support view models are singletons, so their state lasts
        // across navigation. All others are transient and start fresh each time they are resolved.
        // Log support is registered with this app's own implementation, given by its full
        // namespace.
        builder.Services
            .AddSingleton<IMainMenuViewModel, MainMenuViewModel>()
            .AddSingleton<ILogSupportViewModel, VehicleInspection.Mobile.ViewModels.Support.LogSupportViewModel>()
            .AddTransient<VehicleSelectViewModel>()
            .AddTransient<TrailerSelectViewModel>()
            .AddTransient<AssetRepairViewModel>()
            .AddTransient<InspectionRecordViewModel>()

            .AddTransient<HistoryViewModel>()
            .AddTransient<DashboardViewModel>()
            .AddTransient<InspectionViewModel>()
            .AddTransient<InspectionTypeViewModel>()
            .AddTransient<InspectionStepSelectViewModel>()

            .AddTransient<CompleteInspectionViewModel>()
            .AddTransient<SummaryInspectionViewModel>()
            .AddTransient<StepRecordDetailsViewModel>()
            .AddTransient<ReviewAssetRepairViewModel>()
            .AddTransient<EldDeepLinkViewModel>()
            .AddTransient<SignatureViewModel>()
            ;

        // Returns the same builder so the chain in Configure can continue with RegisterPages.
        return builder;
    }
}
