/*
 * Generic request carrying a collection of ids to fetch.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
    public sealed class DtoReqGenericGetCollectionByIdList : DtoRequestBase
    {
        public DtoReqGenericGetCollectionByIdList()
        {
            IdList = new List<long>();
        }

        public IEnumerable<long> IdList { get; set; }

        public override string GetParameters()
        {
            // Replaces a null IdList with an empty list, so the calls below cannot fail on null.
            if (IdList == null)
            {
                IdList = new List<long>();
            }

            string idCollection = "";

            if (IdList.ToList().Count > 0)
            {
                // Each id gets a trailing ", ". For example, ids {3, 7} with OrgId 5 give
                // "OrgId=5, IdList=3, 7, ".
                idCollection = IdList.Aggregate("", (current, id) => current + $"{id}, ");
            }

            return base.GetParameters() + ", IdList=" + idCollection;
        }
    }
}
