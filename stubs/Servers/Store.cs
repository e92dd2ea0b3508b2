// Stands in for the data behind the servers the app calls: seed.json read once, then kept and changed in memory.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Config.Api.Shared.Dto;
using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.VehicleInspection.Api.Shared.Dto;

namespace Servers;

public sealed class S3Settings
{
    public string Region { get; set; } = "eu-west-1";
    public string BucketName { get; set; } = "app-logs";
}

public sealed class LanguageSet
{
    public string LanguageCode { get; set; }
    public string Direction { get; set; } = "ltr";
    public Dictionary<string, string> LanguageStrings { get; set; } = new();
}

public sealed class Seed
{
    public string[] Environments { get; set; } = ["PROD"];
    public string[] DataCentres { get; set; } = [];
    public AzureB2CConfig AzureB2CConfig { get; set; }
    // Service type -> path under this server's base URL ("" = the base URL itself).
    public Dictionary<string, string> Services { get; set; } = new();
    public string TermsText { get; set; } = "";
    public S3Settings S3 { get; set; } = new();
    public List<AccountDto> Accounts { get; set; } = [];
    public List<DriverProfileDto> Profiles { get; set; } = [];
    public List<VehicleDto> Vehicles { get; set; } = [];
    public List<TrailerDto> Trailers { get; set; } = [];
    public List<StepLibraryDto> StepLibrary { get; set; } = [];
    public List<TemplateDto> Templates { get; set; } = [];
    public List<TemplateAssetDto> TemplateAssetLinks { get; set; } = [];
    public List<MaintenanceSettingsDto> MaintenanceSettings { get; set; } = [];
    public List<OrganisationFeaturesDto> OrganisationFeatures { get; set; } = [];
    public List<OpenIssueDto> OpenIssues { get; set; } = [];
    public List<InspectionResultDto> Inspections { get; set; } = [];
    public JsonObject Languages { get; set; } = new();
    // Module -> language code -> set.
    public Dictionary<string, Dictionary<string, LanguageSet>> Translations { get; set; } = new();
}

public sealed record CaseRecord(string Id, CaseDto Case, List<string> Attachments);

public sealed class Store
{
    public static readonly JsonSerializerOptions SeedJson = new()
    {
        PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true,
        Converters = { new JsonStringEnumConverter() }
    };

    public const string MediaBucket = "inspection-media", ZendeskBucket = "zendesk-attachments", CaseBucket = "salesforce-attachments";

    public readonly object Gate = new();
    public Seed Data { get; }
    public List<string> Logs { get; } = [];
    public List<CaseRecord> Cases { get; } = [];
    public Dictionary<long, TicketGetDto> Tickets { get; } = new();
    public ConcurrentDictionary<string, byte[]> Objects { get; } = new();
    private long _nextId = 900000;

    public Store(string seedPath)
    {
        Data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), SeedJson) ?? new Seed();
        foreach (var o in Data.OpenIssues)
        {
            o.MediaFiles ??= [];
            o.CommentResults ??= [];
        }
    }

    public long NextId() => Interlocked.Increment(ref _nextId);

    public bool IsBucket(string bucket) => bucket == Data.S3.BucketName || bucket is MediaBucket or ZendeskBucket or CaseBucket;

    public List<ServiceConfig> ServicesFor(string baseUrl) =>
        Data.Services.Select(s => new ServiceConfig { ServiceType = s.Key, ServerUrl = baseUrl + s.Value }).ToList();
}
