/*
 * One located moment: a zoned timestamp, a latitude and longitude pair, and two text descriptions
 * of the place. ModelPositionExtended inherits from it.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions
{
    public class ModelPosition : ModelBase
    {
        public ModelPosition()
        {
        }

        public Helpers.ModelZonedDateTime TimeStamp { get; set; }
        public ModelLatitudeLongitude LatLng { get; set; }
        public string Location { get; set; }
        public string ReverseGeo { get; set; }
    }
}
