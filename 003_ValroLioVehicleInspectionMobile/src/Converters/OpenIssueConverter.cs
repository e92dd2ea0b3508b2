/*
 * Maps open issues between three shapes: API DTOs, local store records (OpenIssueData) and UI
 * models (OpenIssueModel), and also turns UI models into rounded list rows and image lists into
 * media records. The methods cover DTO to store record, store record to UI model, and UI model
 * back to DTO or store record. Each single-item method returns null for null input, while
 * collection methods return a new empty list for null or empty input. Enums are cast by numeric
 * value between the API and app enum types, so both must keep matching numbers.
 */
using ValroLio.Mobile.Controls.ListItems.Enums;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Controls.ListItems.Models.Base;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Controls.Images.Models;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Extensions;
using ValroLio.VehicleInspection.Mobile.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
    static class OpenIssueConverter
    {
        /// <summary>
        /// The three dates pass through SpecifyUTC, the DTO's MediaFiles becomes MediaPaths,
        /// ImageFilenames is not set from the DTO, and comments go through the comment-list
        /// overload of ToDataStoreModelCollection.
        /// </summary>
        public static OpenIssueData ToDataStoreModel(this OpenIssueDto dto)
        {
            if (dto is null)
            {
                return null;
            }

            return new OpenIssueData
            {
                OpenIssueId = dto.OpenIssueId,
                StepLibraryId = dto.StepLibraryId,
                OrganisationId = dto.OrganisationId,
                AssetId = dto.AssetId,
                Criticality = (Enums.Criticality)dto.Criticality,
                Section = (Enums.InspectionSection)dto.Section,
                Status = (Enums.OpenIssueStatus)dto.Status,
                JobNumber = dto.JobNumber,
                FirstReportedDate = dto.FirstReportedDate.SpecifyUTC(),
                LastReportedDate = dto.LastReportedDate.SpecifyUTC(),
                DateTimeUpdated = dto.DateTimeUpdated.SpecifyUTC(),
                FirstReportedByDriverId = dto.FirstReportedByDriverId,
                LastReportedByDriverId = dto.LastReportedByDriverId,
                ResolvedByDriverId = dto.ResolvedByDriverId,
                ResolvedByUserId = dto.ResolvedByUserId,
                StepName = dto.StepName,
                StepDescription = dto.StepDescription,
                ReportedByCount = dto.ReportedByCount,
                ResolutionSignatureFile = dto.ResolutionSignatureFile,
                MediaPaths = dto.MediaFiles,
                Comments = dto.CommentResults.ToDataStoreModelCollection(),
            };
        }

        /// <summary>
        /// Null entries inside a non-empty list stay as null rather than being dropped, so the
        /// result keeps the input's length and order; ToRoundedListItemModelCollection, by
        /// contrast, skips them.
        /// </summary>
        public static List<OpenIssueData> ToDataStoreModelCollection(this List<OpenIssueDto> dtoList)
        {
            if (dtoList is null || !dtoList.Any())
            {
                return new List<OpenIssueData>();
            }
            return dtoList.Select(dto =>
            {
                if (dto is null)
                {
                    return null;
                }
                return dto.ToDataStoreModel();
            }).ToList();
        }

        /// <summary>
        /// Copies the store record field for field, including ImageFilenames, applies SpecifyUTC to
        /// the three dates, and maps comments with the comment-list overload of
        /// ToUIModelCollection.
        /// </summary>
        public static OpenIssueModel ToUIModel(this OpenIssueData data)
        {
            if (data is null)
            {
                return null;
            }

            return new OpenIssueModel
            {
                OpenIssueId = data.OpenIssueId,
                StepLibraryId = data.StepLibraryId,
                OrganisationId = data.OrganisationId,
                AssetId = data.AssetId,
                Criticality = data.Criticality,
                Section = data.Section,
                Status = data.Status,
                JobNumber = data.JobNumber,
                FirstReportedDate = data.FirstReportedDate.SpecifyUTC(),
                LastReportedDate = data.LastReportedDate.SpecifyUTC(),
                DateTimeUpdated = data.DateTimeUpdated.SpecifyUTC(),
                FirstReportedByDriverId = data.FirstReportedByDriverId,
                LastReportedByDriverId = data.LastReportedByDriverId,
                ResolvedByDriverId = data.ResolvedByDriverId,
                ResolvedByUserId = data.ResolvedByUserId,
                StepName = data.StepName,
                StepDescription = data.StepDescription,
                ReportedByCount = data.ReportedByCount,
                ResolutionSignatureFile = data.ResolutionSignatureFile,
                MediaPaths = data.MediaPaths,
                ImageFilenames = data.ImageFilenames,
                Comments = data.Comments.ToUIModelCollection(),
            };
        }

        /// <summary>
        /// Follows the same rules as ToDataStoreModelCollection: null or empty input gives a new
        /// empty list, and null entries stay in place as null.
        /// </summary>
        public static List<OpenIssueModel> ToUIModelCollection(this List<OpenIssueData> dataModelList)
        {
            if (dataModelList is null || !dataModelList.Any())
            {
                return new List<OpenIssueModel>();
            }
            return dataModelList.Select(dto =>
            {
                if (dto is null)
                {
                    return null;
                }
                return dto.ToUIModel();
            }).ToList();
        }

        /// <summary>
        /// Builds one list row for an issue. When currentOpenIssue is given it supplies the note
        /// and the status; when it is null both come from openIssue. The time zone short name is
        /// read once and used for the date suffix.
        /// </summary>
        public static RoundedListItemModel ToRoundedListItemModel(this OpenIssueModel openIssue, 
            OpenIssueModel currentOpenIssue,
            ICommand command,
            ILanguageService languageService,
            ITimeZoneService timeZoneService)
        {
            if (openIssue is null)
            {
                return null;
            }

            string shortName = timeZoneService.ShortName();

            // The text is the translated "Repaired on", then DateTimeUpdated converted to device
            // local time in "d MMM yyyy, HH:mm" form (day without leading zero, short month name,
            // 24-hour clock), then the zone name in brackets only if it is non-empty. The note is
            // the latest comment of currentOpenIssue when it has at least one, otherwise of
            // openIssue; since null > 0 is false, a null currentOpenIssue also falls back.
            var issue = new RoundedListItemModel
            {
                Id = openIssue.OpenIssueId,
                Title = openIssue.StepName,
                AdditionalText = !string.IsNullOrEmpty(shortName)
                ? $"{languageService.Translate("Repaired on")} {openIssue.DateTimeUpdated.ToLocalTime().ToString("d MMM yyyy, HH:mm")} ({shortName})"
                : $"{languageService.Translate("Repaired on")} {openIssue.DateTimeUpdated.ToLocalTime().ToString("d MMM yyyy, HH:mm")}",
                Note = currentOpenIssue?.Comments.Count > 0 ? currentOpenIssue?.Comments?.ToLatestComment() : openIssue.Comments.ToLatestComment(),
                ActionTappedCommand = command,
                ActionStatus = currentOpenIssue?.Status.ToActionStatus() ?? openIssue.Status.ToActionStatus()
            };

            return issue;
        }

        /// <summary>
        /// Pairs each issue with the entry in currentOpenIssueList that has the same OpenIssueId
        /// and builds one row for it, keeping the order of openIssueList.
        /// </summary>
        public static List<RoundedListItemModel> ToRoundedListItemModelCollection(this List<OpenIssueModel> openIssueList,
            List<OpenIssueModel> currentOpenIssueList,
            ICommand command,
            ILanguageService languageService,
            ITimeZoneService timeZoneService)
        {
            var list = new List<RoundedListItemModel>();
            if (openIssueList is null || !openIssueList.Any())
            {
                return list;
            }
            foreach (var openIssue in openIssueList)
            {
                // Null issues are skipped here, so no null rows reach the result.
                if (openIssue is null)
                {
                    continue;
                }

                // First match wins if ids repeat, and no match gives null, which makes the row use
                // only openIssue; the search is linear for each issue.
                var currentOpenIssue = currentOpenIssueList.FirstOrDefault(x => x.OpenIssueId == openIssue.OpenIssueId);

                var newOP = openIssue.ToRoundedListItemModel(currentOpenIssue, command, languageService, timeZoneService);

                if(newOP is not null)
                {
                    list.Add(newOP);
                }
            }
            return list;
        }

        /// <summary>
        /// Picks the comment with the newest DateTimeUpdated; OrderByDescending is stable, so on a
        /// tie the one earlier in the list wins. A null or empty list gives string.Empty rather
        /// than null, though the chosen comment's CommentText can itself be null.
        /// </summary>
        public static string ToLatestComment(this List<OpenIssueCommentModel> commentList)
        {
            if (commentList is null || !commentList.Any())
            {
                return string.Empty;
            }

            return commentList
                .OrderByDescending(x => x.DateTimeUpdated)
                .FirstOrDefault()?
                .CommentText;
        }

        /// <summary>
        /// Reverses the DTO mapping: dates are copied as they are without SpecifyUTC, MediaPaths
        /// goes back to MediaFiles, ImageFilenames has no DTO field and is left out, and comments
        /// go through ToDTOModelCollection.
        /// </summary>
        public static OpenIssueDto ToDtoModel(this OpenIssueModel uiModel)
        {
            if (uiModel is null)
            {
                return null;
            }

            return new OpenIssueDto
            {
                OpenIssueId = uiModel.OpenIssueId,
                StepLibraryId = uiModel.StepLibraryId,
                OrganisationId = uiModel.OrganisationId,
                AssetId = uiModel.AssetId,
                Criticality = (Api.Shared.Enums.Criticality)uiModel.Criticality,
                Section = (Api.Shared.Enums.InspectionSection)uiModel.Section,
                Status = (Api.Shared.Enums.OpenIssueStatus)uiModel.Status,
                JobNumber = uiModel.JobNumber,
                FirstReportedDate = uiModel.FirstReportedDate,
                LastReportedDate = uiModel.LastReportedDate,
                DateTimeUpdated = uiModel.DateTimeUpdated,
                FirstReportedByDriverId = uiModel.FirstReportedByDriverId,
                LastReportedByDriverId = uiModel.LastReportedByDriverId,
                ResolvedByDriverId = uiModel.ResolvedByDriverId,
                ResolvedByUserId = uiModel.ResolvedByUserId,
                StepName = uiModel.StepName,
                StepDescription = uiModel.StepDescription,
                ReportedByCount = uiModel.ReportedByCount,
                ResolutionSignatureFile = uiModel.ResolutionSignatureFile,
                MediaFiles = uiModel.MediaPaths,
                CommentResults = uiModel.Comments.ToDTOModelCollection(),
            };
        }

        /// <summary>
        /// Both sides use the app enums, so nothing is cast; dates are copied unchanged and
        /// ImageFilenames is kept.
        /// </summary>
        public static OpenIssueData ToDataStoreModel(this OpenIssueModel uiModel)
        {
            if (uiModel is null)
            {
                return null;
            }

            return new OpenIssueData
            {
                OpenIssueId = uiModel.OpenIssueId,
                StepLibraryId = uiModel.StepLibraryId,
                OrganisationId = uiModel.OrganisationId,
                AssetId = uiModel.AssetId,
                Criticality = uiModel.Criticality,
                Section = uiModel.Section,
                Status = uiModel.Status,
                JobNumber = uiModel.JobNumber,
                FirstReportedDate = uiModel.FirstReportedDate,
                LastReportedDate = uiModel.LastReportedDate,
                DateTimeUpdated = uiModel.DateTimeUpdated,
                FirstReportedByDriverId = uiModel.FirstReportedByDriverId,
                LastReportedByDriverId = uiModel.LastReportedByDriverId,
                ResolvedByDriverId = uiModel.ResolvedByDriverId,
                ResolvedByUserId = uiModel.ResolvedByUserId,
                StepName = uiModel.StepName,
                StepDescription = uiModel.StepDescription,
                ReportedByCount = uiModel.ReportedByCount,
                ResolutionSignatureFile = uiModel.ResolutionSignatureFile,
                MediaPaths = uiModel.MediaPaths,
                ImageFilenames = uiModel.ImageFilenames,
                Comments = uiModel.Comments.ToDataStoreModelCollection(),
            };
        }

        /// <summary>
        /// Each image becomes a media record tied to openIssueId; null images are skipped, so the
        /// result can be shorter than the input.
        /// </summary>
        public static List<MediaBaseModel> ToMediaBaseModelCollection(this List<ImageCollectionModel> imageCollection, long openIssueId)
        {
            var list = new List<MediaBaseModel>();
            if (imageCollection is null || !imageCollection.Any())
            {
                return list;
            }
            foreach (var image in imageCollection)
            {
                var newm = image.ToMediaBaseModel(openIssueId);
                if (newm is not null)
                {
                    list.Add(newm);
                }
            }
            return list;
        }

        public static MediaBaseModel ToMediaBaseModel(this ImageCollectionModel image, long openIssueId)
        {
            if (image is null)
            {
                return null;
            }

            // Only Entity, EntityId and FileName are set; OrganisationId, IsThumbnail and
            // MediaFile keep their default values.
            return new MediaBaseModel
            {
                Entity = MediaEntityType.OpenIssue,
                EntityId = openIssueId,
                FileName = image.ImageName
            };
        }

        /// <summary>
        /// Open maps to Pending and Resolved to Ok; ApprovalRequired and any other value, including
        /// numbers outside the enum, give None. ToRoundedListItemModel uses this for the row's
        /// status.
        /// </summary>
        private static ActionStatusType ToActionStatus(this OpenIssueStatus openIssueStatus)
        {
            return openIssueStatus switch
            {
                OpenIssueStatus.Open => ActionStatusType.Pending,
                OpenIssueStatus.ApprovalRequired => ActionStatusType.None,
                OpenIssueStatus.Resolved => ActionStatusType.Ok,
                _ => ActionStatusType.None,
            };
        }
    }
}
