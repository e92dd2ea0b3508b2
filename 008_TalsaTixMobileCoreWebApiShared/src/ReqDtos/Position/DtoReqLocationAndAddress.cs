/*
 * Request that carries addresses and/or coordinates together with a company id.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Position
{
    public sealed class DtoReqLocationAndAddress : DtoRequestBase
    {
        public DtoReqLocationAndAddress()
        {
            Addresses = new List<string>();
            Locations = new List<DtoLatitudeLongitude>();
        }

        public IList<string> Addresses { get; set; }

        public IList<DtoLatitudeLongitude> Locations { get; set; }

        public string CompanyId { get; set; }

        public override string GetParameters()
        {
            // When both lists have entries, only the first address is logged and the locations are
            // ignored.
            if (Addresses != null && Addresses.Count > 0)
            {
                return base.GetParameters() + ", Addresses=" + Addresses[0] + ", CompanyId=" + CompanyId;
            }
            // Only the first coordinate pair is logged, e.g. "Latitude=1.5 : Longitude=2.5".
            if (Locations != null && Locations.Count > 0)
            {
                return $"{base.GetParameters()}, Latitude={Locations[0].Latitude} : Longitude={Locations[0].Longitude}, CompanyId={CompanyId}";
            }
            // With no addresses or locations, CompanyId is not logged either.
            return base.GetParameters() ?? "";
        }
    }
}
