/*
 * Request for timezone data about one or more entities of a given EntityType. The two constructors
 * differ only in whether they take a single id or a list.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Asset
{
    public sealed class DtoReqAssetTimezone : DtoRequestBase
    {
        /// <summary>
        /// Wraps the single id in a new one-element list, so AssetOrUserIdList is never null on
        /// this path.
        /// </summary>
        public DtoReqAssetTimezone(EntityType entityType, long orgId, long currentUserId, long correlationId, long assetOrUserId)
        {
            EntityType = entityType;
            OrgId = orgId;
            CurrentUserId = currentUserId;
            AssetOrUserIdList = new List<long> { assetOrUserId };
            CorrelationId = correlationId;
        }

        /// <summary>
        /// Stores the caller's list reference as given, so later changes the caller makes to that
        /// list show up in this request.
        /// </summary>
        public DtoReqAssetTimezone(EntityType entityType, long orgId, long currentUserId, long correlationId, IList<long> assetOrUserIdList)
        {
            EntityType = entityType;
            OrgId = orgId;
            CurrentUserId = currentUserId;
            AssetOrUserIdList = assetOrUserIdList;
            CorrelationId = correlationId;
        }

        public EntityType EntityType { get; set; }

        public IList<long> AssetOrUserIdList { get; set; }

        public long CurrentUserId { get; set; }

        public long CorrelationId { get; set; }

        public override string GetParameters()
        {
            // Only the first id is logged; for a list {4, 8} this gives EntityId=4, and an empty
            // list gives EntityId=0.
            return $"{base.GetParameters()}, EntityType={EntityType}, EntityId={AssetOrUserIdList.FirstOrDefault()}";
        }
    }
}
