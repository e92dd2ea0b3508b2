/*
 * Describes a saved map location for an organisation: its name, address, type, colour, shape and
 * geometry. The constructor sets nothing, so every reference property, including PolyPoints,
 * starts null and Radius starts with no value.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoLocationDetail : DtoBase
    {
        public DtoLocationDetail()
        {
        }

        public long Id { get; set; }
        public long OrgId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public DtoGenericItemWithStringId LocationType { get; set; }
        public DtoLocationShapeType ShapeType { set; get; }
        public DtoLocationColour ColourName { get; set; }
        public bool IncludeInEventNotifications { get; set; }
        public int? Radius { get; set; }
        public decimal Opacity { get; set; }
        public long ShapeId { get; set; }
        /// <summary>
        /// Nothing here ties ShapeType to the geometry fields, so the caller decides which of
        /// CentrePoint, the corner points, Radius or PolyPoints to fill.
        /// </summary>
        public DtoLatitudeLongitude CentrePoint { get; set; }
        public DtoLatitudeLongitude LowerRightPoint { get; set; }
        public DtoLatitudeLongitude UpperLeft { get; set; }
        public IList<DtoLatitudeLongitude> PolyPoints { get; set; }
    }
}
