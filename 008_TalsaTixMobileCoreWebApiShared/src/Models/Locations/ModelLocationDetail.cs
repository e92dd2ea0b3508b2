/*
 * Describes one saved location: ids, name, address, type, shape type and colour, a notifications
 * flag, and geometry fields. The geometry covers a centre point, two corner points, a polygon
 * point list, a radius and an opacity.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations
{
    public class ModelLocationDetail : ModelBase
    {
        public ModelLocationDetail()
        {
        }

        public long Id { get; set; }
        public long OrgId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public ModelGenericItemWithStringId LocationType { get; set; }
        public ModelLocationShapeType ShapeType { get; set; }
        public ModelLocationColour ColourName { get; set; }
        public bool IncludeInEventNotifications { get; set; }
        /// <summary>
        /// Radius and Opacity are held as text, so any numeric use needs parsing.
        /// </summary>
        public string Radius { get; set; }
        public string Opacity { get; set; }
        public string ShapeId { get; set; }
        public ModelLatitudeLongitude CentrePoint { get; set; }
        public ModelLatitudeLongitude LowerRightPoint { get; set; }
        public ModelLatitudeLongitude UpperLeft { get; set; }
        /// <summary>
        /// Starts null, like every reference property here, because the constructor assigns
        /// nothing.
        /// </summary>
        public IList<ModelLatitudeLongitude> PolyPoints { get; set; }
    }
}
