/*
 * Request carrying a list of event ids.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Event
{
    public sealed class DtoReqEventIds : DtoRequestBase
    {
        public DtoReqEventIds()
        {
            EventIds = new List<long>();
        }

        public IList<long> EventIds { get; set; }

        public override string GetParameters()
        {
            // Replaces a null list with an empty one, so logging a request with no ids does not
            // fail.
            if (EventIds == null)
            {
                EventIds = new List<long>();
            }

            string idCollection = "";
            if (EventIds.Count > 0)
            {
                idCollection = EventIds.Aggregate("", (current, id) => current + $"{id}, ");
            }

            // Ids {1, 2} with OrgId 3 give "OrgId=3,EventIds=1, 2, ", each id followed by ", ".
            return base.GetParameters() + ",EventIds=" + idCollection;
        }
    }
}
