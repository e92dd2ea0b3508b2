/*
 * A point on an asset's trail on the map, copying the shared position state from an existing
 * PositionViewModel and adding speed, direction, image and movement text. The Display properties
 * join raw values into text for the view. ShareCommand and ToggleActiveTrailCommand act on
 * ParentMapViewModel, so it must be set before either runs.
 */
using MvvmCross;
using MvvmCross.Commands;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities;
using System.Globalization;

namespace TalsaTix.Fleet.Core
{
	public class TrailPositionViewModel : PositionViewModel
	{
		private readonly ITimeFormatUtil _timeFormatUtil;
		private readonly IUserSettings _userSettings;

		/// <summary>
		/// Copies each position field across, then resolves the time-format and settings services
		/// from the Mvx container, so both must be registered before any trail point is built.
		/// </summary>
		public TrailPositionViewModel(PositionViewModel positionViewModel)
		{
			IsSelected = positionViewModel.IsSelected;
			LocationName = positionViewModel.LocationName;
			ReverseGeo = positionViewModel.ReverseGeo;
			Location = positionViewModel.Location;
			MapTripOption = positionViewModel.MapTripOption;
			IsFollowed = positionViewModel.IsFollowed;
			IsMbsPosition = positionViewModel.IsMbsPosition;
			Trip = positionViewModel.Trip;
			FavouriteIcon = positionViewModel.FavouriteIcon;
			FavouriteIconColour = positionViewModel.FavouriteIconColour;
			TimeStamp = positionViewModel.TimeStamp;
			FullTimeStamp = positionViewModel.FullTimeStamp;

			// Service for localised datetime
			_timeFormatUtil = Mvx.Resolve<ITimeFormatUtil>();
			_userSettings = Mvx.Resolve<IUserSettings>();
		}

		public MapViewModel ParentMapViewModel { get; set; }

		/// <summary>
		/// Formats the local ISO timestamp in the culture named by the user's language setting and
		/// appends the time zone code, e.g. a formatted date followed by " " and the zone code;
		/// null when there is no ISO string.
		/// </summary>
		public string TimeStampStr
		{
			get
			{
				if (!string.IsNullOrEmpty(FullTimeStamp.IsoDateTimeString))
				{
					return FullTimeStamp.IsoDateTimeString.ToCultureDateString(
							_timeFormatUtil,
							CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + FullTimeStamp.TimeZoneShortCode;
				}
				return null;
			}
		}

		private string _speed;
		public string Speed
		{
			get => _speed;
			set => SetProperty(ref _speed, value);
		}

		private string _speedUnit;
		public string SpeedUnit
		{
			get => _speedUnit;
			set => SetProperty(ref _speedUnit, value);
		}

		/// <summary>
		/// Joins value and unit, e.g. "42" and "km/h" give "42 km/h"; an empty or null speed gives
		/// an empty string whatever the unit.
		/// </summary>
		public string DisplaySpeed
		{
			get
			{
				if (!string.IsNullOrEmpty(_speed))
				{
					return _speed + " " + _speedUnit;
				}
				return string.Empty;
			}
		}

		private string _imageUrl;
		public string ImageUrl
		{
			get => _imageUrl;
			set => SetProperty(ref _imageUrl, value);
		}

		private string _movementStatus;
		public string MovementStatus
		{
			get => _movementStatus;
			set => SetProperty(ref _movementStatus, value);
		}

		/// <summary>
		/// E.g. 90 degrees and "E" give "90° E"; with no description the text ends after the degree
		/// sign and space.
		/// </summary>
		public string DisplayDirection
		{
			get
			{
				return DirectionDegrees + "° " + DirectionDescription;
			}
		}

		private short _directionDegrees;
		public short DirectionDegrees
		{
			get => _directionDegrees;
			set => SetProperty(ref _directionDegrees, value);
		}

		private string _directionDescription;
		public string DirectionDescription
		{
			// Null is read back as an empty string so the joined direction text never contains
			// "null".
			get => _directionDescription ?? "";
			set => SetProperty(ref _directionDescription, value);
		}

		private MvxCommand _shareCommand;
		public IMvxCommand ShareCommand
		{
			get
			{
				// Writes this point into the parent map's shared ShareInfo object, tagged as an
				// active-trail current position, then raises the parent's share interaction to
				// start sharing.
				_shareCommand = _shareCommand ?? new MvxCommand(() =>
				{
					var shareInfo = ParentMapViewModel.ShareInfo;
					shareInfo.FavouriteId = ParentMapViewModel.ActiveTrail.FavouriteId;
					shareInfo.AssociatedName = ParentMapViewModel.ActiveTrail.AssociatedName;
					shareInfo.IsDriver = ParentMapViewModel.ActiveTrail.IsDriver;
					shareInfo.FavouritePosition = new ExtendedPositionEntity()
					{
						Latitude = Location.Latitude,
						Longitude = Location.Longitude,
						Location = ReverseGeo,
						HeadingDegrees = DirectionDegrees.ToString(),
						HeadingDescription = DirectionDescription,
						Speed = Speed,
						SpeedUnit = SpeedUnit,
						TimeStampIsoDTStr = FullTimeStamp.IsoDateTimeString,
						TimeStampTZShortCode = FullTimeStamp.TimeZoneShortCode,
						TimeStampUtcIsoDTStr = FullTimeStamp.UtcIsoDateTimeString
					};
					shareInfo.MapContentType = MapContentType.ActiveTrails;
					shareInfo.MapShareType = MapShareType.CurrentPosition;
					ParentMapViewModel.ShareInteraction.Raise();
				});
				return _shareCommand;
			}
		}

		private MvxCommand _toggleActiveTrailCommand;
		public IMvxCommand ToggleActiveTrailCommand
		{
			get
			{
				// Deselects the map annotation first, then clears the active trail without
				// fetching new data.
				_toggleActiveTrailCommand = _toggleActiveTrailCommand ?? new MvxCommand(() =>
				{
					ParentMapViewModel.UnselectAnnotation();
					ParentMapViewModel.SetActiveTrail(null, fetchData: false);
				});
				return _toggleActiveTrailCommand;
			}
		}
	}
}
