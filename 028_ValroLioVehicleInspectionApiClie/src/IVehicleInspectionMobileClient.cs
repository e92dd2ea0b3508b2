/*
 * Groups the client's repositories for assets, templates, inspections, steps, comments, full
 * history, maintenance settings, media, open issues and organisation features. Callers resolve
 * this one service and reach each remote area through its property.
 */
using System.Net.Http;
using ValroLio.VehicleInspection.Api.Client.Repositories;
using Microsoft.Extensions.Logging;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;
using ValroLio.VehicleInspection.Api.Client.Subscriptions;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.Reactive.Interfaces;
using ValroLio.VehicleInspection.Api.Client.Interfaces;

namespace ValroLio.VehicleInspection.Api.Client
{
    public interface IVehicleInspectionMobileClient
    {
        /// <summary>
        /// Each property exposes one repository interface and none has a setter, so callers cannot
        /// swap a repository through this interface.
        /// </summary>
        IAssetRepository AssetRepo { get; }
        ITemplateRepository TemplateRepo { get; }
        IInspectionRepository InspectionRepo { get; }
        IStepLibraryRepository StepLibraryRepo { get; }
        IStepRecordRepository StepRecordRepo { get; }
        ICommentRepository CommentRepo { get; }

        IFullRepository FullRepo { get; }
        IMaintenanceSettingsRepository MaintenanceSettingsRepo { get; }
        IMediaRepository MediaRepo { get; }
        IOpenIssueRepository OpenIssueRepo { get; }
        IOrganisationFeaturesRepository OrganisationFeaturesRepo { get; }
    }
}
