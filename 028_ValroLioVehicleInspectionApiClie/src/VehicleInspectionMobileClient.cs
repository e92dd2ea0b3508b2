/*
 * Groups one repository per area of the vehicle inspection API as properties of a single client.
 * The constructor only forwards the logger factory, HTTP client factory and global config to
 * SharedApiClientBase. The repositories are created in RegisterRepositories, which looks up the
 * base URL under a fixed config key. If the key is found, every repository gets that URL, the
 * application name, the configured serializer and the same HttpClient and HttpRetries instances.
 * If the key is missing, every repository property stays null.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;
using ValroLio.Config;
using ValroLio.Config.Interfaces;
using ValroLio.VehicleInspection.Api.Client.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using ValroLio.VehicleInspection.Api.Client.Repositories;
using Microsoft.Extensions.Primitives;

namespace ValroLio.VehicleInspection.Api.Client
{
    public class VehicleInspectionMobileClient : SharedApiClientBase, IVehicleInspectionMobileClient
    {
        /// <summary>
        /// Config key that RegisterRepositories looks up to get the base URL shared by all
        /// repositories.
        /// </summary>
        private const string SollazoVehicleInspectionApiKey = "VehicleInspectionApi";
        public VehicleInspectionMobileClient(ILoggerFactory logger, IHttpClientFactory client, IGlobalConfig config)
            : base(logger, client, config)
        {
        }

        /// <summary>
        /// Setters are private and the shown code writes these properties only inside
        /// RegisterRepositories, so callers read null until that method has run with the key
        /// present.
        /// </summary>
        public IAssetRepository AssetRepo { get; private set; }
        public ITemplateRepository TemplateRepo { get; private set; }
        public ICommentRepository CommentRepo { get; private set; }
        public IFullRepository FullRepo { get; private set; }
        public IInspectionRepository InspectionRepo { get; private set; }
        public IMaintenanceSettingsRepository MaintenanceSettingsRepo { get; private set; }

        public IStepLibraryRepository StepLibraryRepo { get; private set; }
        public IStepRecordRepository StepRecordRepo { get; private set; }
        public IMediaRepository MediaRepo { get; private set; }
        public IOpenIssueRepository OpenIssueRepo { get; private set; }

        public IOrganisationFeaturesRepository OrganisationFeaturesRepo { get; private set; }

        protected override void RegisterRepositories()
        {
            // When TryGetConfig returns false nothing is assigned here and no exception or log
            // entry is produced; when it returns true, the apiUrl! below only silences the
            // nullable warning and relies on that result meaning apiUrl holds a value.
            if (TryGetConfig(SollazoVehicleInspectionApiKey, out var apiUrl))
            {
                // Each repository receives the same base URL and shared HTTP pieces and differs
                // only in its own route prefix, so a change to one argument list usually belongs
                // in all eleven.
                AssetRepo = new AssetRepository(Logger.CreateLogger<AssetRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                TemplateRepo = new TemplateRepository(Logger.CreateLogger<TemplateRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                InspectionRepo = new InspectionRepository(Logger.CreateLogger<InspectionRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                StepLibraryRepo = new StepLibraryRepository(Logger.CreateLogger<StepLibraryRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                StepRecordRepo = new StepRecordRepository(Logger.CreateLogger<StepRecordRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                CommentRepo = new CommentRepository(Logger.CreateLogger<CommentRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                FullRepo = new FullRepository(Logger.CreateLogger<FullRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                MaintenanceSettingsRepo = new MaintenanceSettingsRepository(Logger.CreateLogger<MaintenanceSettingsRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                MediaRepo = new MediaRepository(Logger.CreateLogger<MediaRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                OpenIssueRepo = new OpenIssueRepository(Logger.CreateLogger<OpenIssueRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
                // Logger.CreateLogger<T>() yields an ILogger<T>, matching the typed logger each
                // repository constructor takes, so each repository logs under its own type as
                // category.
                OrganisationFeaturesRepo = new OrganisationFeaturesRepository(Logger.CreateLogger<OrganisationFeaturesRepository>(), apiUrl!, Options.ApplicationName, Options.ApiConfig.Serializer, HttpClient, HttpRetries);
            }
        }
    }
}
