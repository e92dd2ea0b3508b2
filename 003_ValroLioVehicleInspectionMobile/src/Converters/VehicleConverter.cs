/*
 * Copies vehicle data between API DTOs, local data-store records (Data.VehicleData) and UI models
 * (VehicleModel), in both directions between UI and DTO. It also builds action-list rows and
 * image-list rows for the screens. Single-item methods return null for null input. Collection
 * methods return a new empty list for null or empty input, skip elements whose conversion returned
 * null, and keep the input order. Unlike TrailerConverter, the data-to-UI conversion does no date
 * adjustment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValroLio.Mobile.Controls.ListItems.Models;
using ValroLio.Mobile.Core.Styles;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
	internal static class VehicleConverter
	{
		// CRUD

		public static Data.VehicleData ToDataStoreModel(this VehicleDto dto)
		{
			if (dto == null)
			{
				return null;
			}

			// Id, LastUsed, IsLocallyCreated and RequestedInspectionType are not set from a DTO,
			// so they keep their defaults on the new record.
			Data.VehicleData dataModel = new Data.VehicleData
			{
				AssetId = dto.AssetId,
				AssetImage = dto.AssetImage,
				AssetImageUrl = dto.AssetImageUrl,
				AssetTypeId = dto.AssetTypeId,
				Description = dto.Description,
				FleetNumber = dto.FleetNumber,
				Icon = dto.Icon,
				IconColour = dto.IconColour,
				Make = dto.Make,
				Model = dto.Model,
				Odometer = dto.Odometer,
				OrganisationId = dto.OrganisationId,
				RegistrationNumber = dto.RegistrationNumber,
				SiteId = dto.SiteId,
				VinNumber = dto.VinNumber,
				Year = dto.Year
			};

			return dataModel;
		}

		public static List<Data.VehicleData> ToDataStoreModelCollection(this List<VehicleDto> dtoList)
		{
			List<Data.VehicleData> dataModelCollection = new List<Data.VehicleData>();

			if (dtoList == null || !dtoList.Any())
			{
				return dataModelCollection;
			}

			// A null element goes through the extension's null guard, returns null and is skipped.
			// The result matches the Select/Where form used in TrailerConverter.
			foreach (VehicleDto dto in dtoList)
			{
				Data.VehicleData dataModel = dto.ToDataStoreModel();

				if (dataModel != null)
				{
					dataModelCollection.Add(dataModel);
				}
			}

			return dataModelCollection;
		}

		public static Data.VehicleData ToDataStoreModel(this VehicleModel uiModel)
		{
			if (uiModel == null)
			{
				return null;
			}

			// This keeps Id, LastUsed, IsLocallyCreated and RequestedInspectionType, so a record
			// passed through ToUIModel and saved back here keeps its identity and local state.
			Data.VehicleData dataModel = new Data.VehicleData
			{
				Id = uiModel.Id,
				AssetId = uiModel.AssetId,
				AssetImage = uiModel.AssetImage,
				AssetImageUrl = uiModel.AssetImageUrl,
				AssetTypeId = uiModel.AssetTypeId,
				Description = uiModel.Description,
				FleetNumber = uiModel.FleetNumber,
				Icon = uiModel.Icon,
				IconColour = uiModel.IconColour,
				LastUsed = uiModel.LastUsed,
				IsLocallyCreated = uiModel.IsLocallyCreated,
				Make = uiModel.Make,
				Model = uiModel.Model,
				Odometer = uiModel.Odometer,
				OrganisationId = uiModel.OrganisationId,
				RegistrationNumber = uiModel.RegistrationNumber,
				SiteId = uiModel.SiteId,
				VinNumber = uiModel.VinNumber,
				Year = uiModel.Year,
				RequestedInspectionType = uiModel.RequestedInspectionType
			};

			return dataModel;
		}

		public static VehicleDto ToDtoModel(this VehicleModel uiModel)
		{
			if (uiModel == null)
			{
				return null;
			}

			// Id, LastUsed, IsLocallyCreated and RequestedInspectionType, which the data-store and
			// UI conversions carry, are not copied into the outgoing DTO.
			VehicleDto dtoModel = new VehicleDto
			{
				AssetId = uiModel.AssetId,
				AssetImage = uiModel.AssetImage,
				AssetImageUrl = uiModel.AssetImageUrl,
				AssetTypeId = uiModel.AssetTypeId,
				Description = uiModel.Description,
				FleetNumber = uiModel.FleetNumber,
				Icon = uiModel.Icon,
				IconColour = uiModel.IconColour,
				Make = uiModel.Make,
				Model = uiModel.Model,
				Odometer = uiModel.Odometer,
				OrganisationId = uiModel.OrganisationId,
				RegistrationNumber = uiModel.RegistrationNumber,
				SiteId = uiModel.SiteId,
				VinNumber = uiModel.VinNumber,
				Year = uiModel.Year
			};

			return dtoModel;
		}

		public static List<Data.VehicleData> ToDataStoreModelCollection(this List<VehicleModel> uiModelList)
		{
			List<Data.VehicleData> dataModelCollection = new List<Data.VehicleData>();

			if (uiModelList == null || !uiModelList.Any())
			{
				return dataModelCollection;
			}

			foreach (VehicleModel uiModel in uiModelList)
			{
				Data.VehicleData dataModel = uiModel.ToDataStoreModel();

				if (dataModel != null)
				{
					dataModelCollection.Add(dataModel);
				}
			}

			return dataModelCollection;
		}

		public static List<VehicleDto> ToDtoModelCollection(this List<VehicleModel> uiModelList)
		{
			List<VehicleDto> dtoModelCollection = new List<VehicleDto>();

			if (uiModelList == null || !uiModelList.Any())
			{
				return dtoModelCollection;
			}

			foreach (VehicleModel uiModel in uiModelList)
			{
				VehicleDto dtoModel = uiModel.ToDtoModel();

				if (dtoModel != null)
				{
					dtoModelCollection.Add(dtoModel);
				}
			}

			return dtoModelCollection;
		}


		public static VehicleModel ToUIModel(this Data.VehicleData dataModel)
		{
			if (dataModel == null)
			{
				return null;
			}

			// Every field, LastUsed included, is copied unchanged. There is no SpecifyUTC step,
			// unlike TrailerConverter.ToUIModel.
			VehicleModel uiModel = new VehicleModel
			{
				Id = dataModel.Id,
				AssetId = dataModel.AssetId,
				AssetImage = dataModel.AssetImage,
				AssetImageUrl = dataModel.AssetImageUrl,
				AssetTypeId = dataModel.AssetTypeId,
				Description = dataModel.Description,
				FleetNumber = dataModel.FleetNumber,
				Icon = dataModel.Icon,
				IconColour = dataModel.IconColour,
				LastUsed = dataModel.LastUsed,
				IsLocallyCreated = dataModel.IsLocallyCreated,
				Make = dataModel.Make,
				Model = dataModel.Model,
				Odometer = dataModel.Odometer,
				OrganisationId = dataModel.OrganisationId,
				RegistrationNumber = dataModel.RegistrationNumber,
				SiteId = dataModel.SiteId,
				VinNumber = dataModel.VinNumber,
				Year = dataModel.Year,
				RequestedInspectionType = dataModel.RequestedInspectionType
			};

			return uiModel;
		}

		public static List<VehicleModel> ToUIModelCollection(this List<Data.VehicleData> dataModelList)
		{
			List<VehicleModel> uiModelCollection = new List<VehicleModel>();

			if (dataModelList == null || !dataModelList.Any())
			{
				return uiModelCollection;
			}

			foreach (Data.VehicleData dataModel in dataModelList)
			{
				VehicleModel uiModel = dataModel.ToUIModel();

				if (uiModel != null)
				{
					uiModelCollection.Add(uiModel);
				}
			}

			return uiModelCollection;
		}


		// UI Converters

		public static ActionListItemModel ToActionListItem(this VehicleModel model, System.Windows.Input.ICommand command)
		{
			if (model == null)
			{
				return null;
			}

			// For example, "Tipper" with registration "XY34" gives "Tipper - XY34". An empty or
			// null registration leaves just "Tipper".
			string subName = String.IsNullOrEmpty(model.RegistrationNumber) ? model.Description : model.Description + " - " + model.RegistrationNumber;

			// AssetId is turned into a string because this row model takes it as text. Every row
			// shows the chevron in the accent colour, and ToActionListItemCollection passes the
			// same command instance to each row.
			return new ActionListItemModel
			{
				AssetId = model.AssetId.ToString(),
				Title = subName,
				Subtitle = model.FleetNumber,
				ShowChevronIcon = true,
				ActionColour = ValroLio.Mobile.Core.Styles.Colors.Accent,
				ActionTappedCommand = command
			};
		}

		public static List<ActionListItemModel> ToActionListItemCollection(this List<VehicleModel> uiModelList, System.Windows.Input.ICommand command)
		{
			List<ActionListItemModel> uiModelCollection = new List<ActionListItemModel>();

			if (uiModelList == null || !uiModelList.Any())
			{
				return uiModelCollection;
			}

			foreach (VehicleModel uiModel in uiModelList)
			{
				ActionListItemModel listItemModel = uiModel.ToActionListItem(command);

				if (listItemModel != null)
				{
					uiModelCollection.Add(listItemModel);
				}
			}

			return uiModelCollection;
		}




		/// <summary>
		/// This takes an AssetModel rather than a VehicleModel. It is the only image-row builder
		/// here that sets Id, which it fills from AssetId.
		/// </summary>
		public static ImageListItemModel ToImageListItem(this AssetModel model)
		{
			if (model == null)
			{
				return null;
			}

			string subName = String.IsNullOrEmpty(model.RegistrationNumber) ? model.Description : model.Description + " - " + model.RegistrationNumber;

			return new ImageListItemModel
			{
				Id = model.AssetId,
				Title = subName,
				Subtitle = model.FleetNumber,
				ImageUrl = model.AssetImageUrl,
			};
		}
	}
}
