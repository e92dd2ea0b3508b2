/*
 * Request for the latest positions of a set of assets and drivers.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Position
{
    public sealed class DtoReqPositionGetLatestPositions : DtoRequestBase
    {
        public DtoReqPositionGetLatestPositions()
        {
            AssetIds = new List<long>();
            DriverIds = new List<long>();
        }

        public IList<long> AssetIds { get; set; }

        public IList<long> DriverIds { get; set; }

        public override string GetParameters()
        {
            // Both lists are replaced with empty lists when null, and this replacement persists on
            // the request after logging.
            if (AssetIds == null)
            {
                AssetIds = new List<long>();
            }

            if (DriverIds == null)
            {
                DriverIds = new List<long>();
            }

            string driverIds = "";
            string assetIds = "";
            if (AssetIds.Count > 0)
            {
                assetIds = AssetIds.Aggregate("", (current, id) => current + $"{id}, ");
            }

            if (DriverIds.Count > 0)
            {
                driverIds = DriverIds.Aggregate("", (current, id) => current + $"{id}, ");
            }

            // AssetIds {1} and DriverIds {2, 3} with OrgId 4 give "OrgId=4, AssetIds=1,  :
            // DriverIds=2, 3, ".
            return base.GetParameters() + ", AssetIds=" + assetIds + " : DriverIds=" + driverIds;
        }
    }
}
