/*
 * Copies trailer data between three shapes: API DTOs, local data-store records (Data.TrailerData)
 * and UI models (TrailerModel). It also builds list-row and card models for the screens from UI
 * models. Every single-item method returns null for null input. Every collection method returns a
 * new empty list for null or empty input, and otherwise maps each element through the matching
 * single-item method, keeping the original order. The usual flow is DTO to data record, data
 * record to UI model, and UI model back to data record when saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Models;
using CommunityToolkit.Mvvm.Input;
using ValroLio.VehicleInspection.Mobile.Extensions;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
	internal static class TrailerConverter
	{
		// CRUD

		public static Data.TrailerData ToDataStoreModel(this TrailerDto dto)
		{
			if (dto == null)
			{
				return null;
			}

			// No Id, IsLocallyCreated, LastUsed or RequestedInspectionType is set from a DTO, so
			// those fields keep their defaults on the new record. The dates are copied as
			// received, without the SpecifyUTC call that ToUIModel applies.
			Data.TrailerData dataModel = new Data.TrailerData
			{
				AssetId = dto.AssetId,
				AssetImageUrl = dto.AssetImageUrl,
				Description = dto.Description,
				FleetNumber = dto.FleetNumber,
				RegistrationNumber = dto.RegistrationNumber,
				SiteId = dto.SiteId,
				ConnectDate = dto.ConnectDate,
				DisconnectDate = dto.DisconnectDate,
				HexTrailerId = dto.HexTrailerId,
				LastAssetId = dto.LastAssetId,
				OrganisationId = dto.OrganisationId,
				SetOdometer = dto.SetOdometer,
				SetOdometerDate = dto.SetOdometerDate,
				TrailerId = dto.TrailerId,
				TrailerIdDate = dto.TrailerIdDate,
			};

			return dataModel;
		}

		public static List<Data.TrailerData> ToDataStoreModelCollection(this List<TrailerDto> dtoList)
		{
			List<Data.TrailerData> dataModelCollection = new List<Data.TrailerData>();

			// The result is never null, so callers can enumerate it without their own null check.
			if (dtoList == null || dtoList.Count == 0)
			{
				return dataModelCollection;
			}

			// ToDataStoreModel is an extension method, so calling it on a null element runs its
			// null guard instead of throwing. The Where then drops that null result. For example,
			// [a, null, b] becomes two records.
			dataModelCollection = dtoList
				.Select(model => model.ToDataStoreModel())
				.Where(itemModel => itemModel != null)
				.ToList();

			return dataModelCollection;
		}


		public static Data.TrailerData ToDataStoreModel(this TrailerModel uiModel)
		{
			if (uiModel == null)
			{
				return null;
			}

			// Unlike the DTO overload, this keeps Id, IsLocallyCreated, LastUsed and
			// RequestedInspectionType. A record read through ToUIModel and saved back through here
			// therefore keeps those values.
			Data.TrailerData dataModel = new Data.TrailerData
			{
				Id = uiModel.Id,
				AssetId = uiModel.AssetId,
				AssetImageUrl = uiModel.AssetImageUrl,
				Description = uiModel.Description,
				FleetNumber = uiModel.FleetNumber,
				RegistrationNumber = uiModel.RegistrationNumber,
				SiteId = uiModel.SiteId,
				ConnectDate = uiModel.ConnectDate,
				TrailerIdDate = uiModel.TrailerIdDate,
				DisconnectDate = uiModel.DisconnectDate,
				IsLocallyCreated = uiModel.IsLocallyCreated,
				HexTrailerId = uiModel.HexTrailerId,
				LastAssetId = uiModel.LastAssetId,
				LastUsed = uiModel.LastUsed,
				OrganisationId = uiModel.OrganisationId,
				SetOdometer = uiModel.SetOdometer,
				SetOdometerDate = uiModel.SetOdometerDate,
				TrailerId = uiModel.TrailerId,
				RequestedInspectionType = uiModel.RequestedInspectionType
			};

			return dataModel;
		}

		public static List<Data.TrailerData> ToDataStoreModelCollection(this List<TrailerModel> uiModelList)
		{
			List<Data.TrailerData> dataModelCollection = new List<Data.TrailerData>();

			if (uiModelList == null || uiModelList.Count == 0)
			{
				return dataModelCollection;
			}

			dataModelCollection = uiModelList
				.Select(model => model.ToDataStoreModel())
				.Where(itemModel => itemModel != null)
				.ToList();

			return dataModelCollection;
		}

		public static TrailerModel ToUIModel(this Data.TrailerData dataModel)
		{
			if (dataModel == null)
			{
				return null;
			}

			// ConnectDate, DisconnectDate, SetOdometerDate and TrailerIdDate pass through
			// SpecifyUTC on the way to the UI. LastUsed is copied without it.
			TrailerModel uiModel = new TrailerModel
			{
				Id = dataModel.Id,
				AssetId = dataModel.AssetId,
				AssetImageUrl = dataModel.AssetImageUrl,
				Description = dataModel.Description,
				FleetNumber = dataModel.FleetNumber,
				RegistrationNumber = dataModel.RegistrationNumber,
				SiteId = dataModel.SiteId,
				ConnectDate = dataModel.ConnectDate.SpecifyUTC(),
				DisconnectDate = dataModel.DisconnectDate.SpecifyUTC(),
				IsLocallyCreated = dataModel.IsLocallyCreated,
				HexTrailerId = dataModel.HexTrailerId,
				LastAssetId = dataModel.LastAssetId,
				LastUsed = dataModel.LastUsed,
				OrganisationId = dataModel.OrganisationId,
				SetOdometer = dataModel.SetOdometer,
				SetOdometerDate = dataModel.SetOdometerDate.SpecifyUTC(),
				TrailerId = dataModel.TrailerId,
				TrailerIdDate = dataModel.TrailerIdDate.SpecifyUTC(),
				RequestedInspectionType = dataModel.RequestedInspectionType
			};

			return uiModel;
		}

		public static List<TrailerModel> ToUIModelCollection(this List<Data.TrailerData> dataModelList)
		{
			List<TrailerModel> uiModelCollection = new List<TrailerModel>();

			if (dataModelList == null || dataModelList.Count == 0)
			{
				return uiModelCollection;
			}

			uiModelCollection = dataModelList
				.Select(model => model.ToUIModel())
				.Where(itemModel => itemModel != null)
				.ToList();

			return uiModelCollection;
		}


		// UI Converters

		public static CheckboxListItemModel ToCheckListItem(this TrailerModel model, System.Windows.Input.ICommand command)
		{
			if (model == null)
			{
				return null;
			}

			// The title is the description alone when there is no registration. Otherwise it joins
			// the two, so "Flatbed" with "AB12" gives "Flatbed - AB12". ToImageListItemModel
			// builds the same string.
			string subName = String.IsNullOrEmpty(model.RegistrationNumber) ? model.Description : model.Description + " - " + model.RegistrationNumber;

			// When called from ToCheckListItemCollection, every item gets the same command
			// instance.
			return new CheckboxListItemModel
			{
				AssetId = model.AssetId,
				Title = subName,
				Subtitle = model.FleetNumber,
				TappedCommand = command
			};
		}

		public static List<CheckboxListItemModel> ToCheckListItemCollection(this List<TrailerModel> uiModelList, System.Windows.Input.ICommand command)
		{
			List<CheckboxListItemModel> uiModelCollection = new List<CheckboxListItemModel>();

			if (uiModelList == null || uiModelList.Count == 0)
			{
				return uiModelCollection;
			}

			uiModelCollection = uiModelList
				.Select(model => model.ToCheckListItem(command))
				.Where(itemModel => itemModel != null)
				.ToList();

			return uiModelCollection;
		}


		/// <summary>
		/// Id is not set here, unlike VehicleConverter.ToImageListItem, which fills Id from
		/// AssetId.
		/// </summary>
		public static ImageListItemModel ToImageListItemModel(this TrailerModel model)
		{
			if (model == null)
			{
				return null;
			}

			string subName = String.IsNullOrEmpty(model.RegistrationNumber) ? model.Description : model.Description + " - " + model.RegistrationNumber;

			return new ImageListItemModel
			{
				Title = subName,
				Subtitle = model.FleetNumber,
				ImageUrl = model.AssetImageUrl
			};
		}

		public static List<ImageListItemModel> ToImageListItemModelCollection(this List<TrailerModel> modelList)
		{
			List<ImageListItemModel> modelCollection = new List<ImageListItemModel>();

			if (modelList == null || modelList.Count == 0)
			{
				return modelCollection;
			}

			modelCollection = modelList
				.Select(trailerModel => trailerModel.ToImageListItemModel())
				.Where(model => model != null)
				.ToList();

			return modelCollection;
		}

		public static List<TrailerCardWithRemoveModel> ToAssetCardWithRemoveModelCollection(
			this List<TrailerModel> modelList,
			Func<TrailerCardWithRemoveModel, Task> startTrailerCheckCommand,
			System.Windows.Input.ICommand removeAssetCommand,
			Func<bool> canExecuteAdd)
		{
			List<TrailerCardWithRemoveModel> modelCollection = new List<TrailerCardWithRemoveModel>();

			if (modelList == null || modelList.Count == 0)
			{
				return modelCollection;
			}

			// Each card gets its own AsyncRelayCommand wrapping the shared
			// startTrailerCheckCommand delegate. Its can-execute predicate ignores the card
			// argument and calls canExecuteAdd whenever CanExecute is queried, so enablement
			// reflects the state at query time, not at build time. The remove command instance is
			// shared by all cards. List entries are read directly here, so they must not be null.
			modelCollection = modelList
				.Select(trailerModel => new TrailerCardWithRemoveModel
				{
					AssetId = trailerModel.AssetId,
					SelectedAsset = trailerModel.ToImageListItemModel(),
					RemoveAssetCommand = removeAssetCommand,
					StartTrailerCheckCommand = new AsyncRelayCommand<TrailerCardWithRemoveModel>(startTrailerCheckCommand, _ => canExecuteAdd()),
					IsLocallyCreated = trailerModel.IsLocallyCreated
				})
				.Where(model => model != null)
				.ToList();

			return modelCollection;
		}
	}
}
