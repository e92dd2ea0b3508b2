/*
 * Request for the events of a set of ids between an optional start time and end time.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Event
{
    public sealed class DtoReqEventsGetEventListByDateRange : DtoRequestBase
    {
        public DtoReqEventsGetEventListByDateRange()
        {
            IdList = new List<long>();
            StartTime = null;
            EndTime = null;
        }

        public IList<long> IdList { get; set; }

        public DtoZonedDateTime StartTime { get; set; }

        public DtoZonedDateTime EndTime { get; set; }

        public override string GetParameters()
        {
            // Replaces a null IdList with an empty list before counting.
            if (IdList == null)
            {
                IdList = new List<long>();
            }

            string idCollection = "";
            if (IdList.Count > 0)
            {
                idCollection = IdList.Aggregate("", (current, id) => current + $"{id}, ");
            }

            // The start and end times are interpolated through their own ToString, and a null time
            // shows as empty, e.g. "StartTime=, EndTime=".
            return $"{base.GetParameters()},IdList={idCollection}, StartTime={StartTime}, EndTime={EndTime}";
        }
    }
}
