/*
 * Request carrying a list of ids and one zoned date, both created non-null by the constructor. Its
 * parameter text records only Id and ExtraBoolean, not IdList or Date.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
	public sealed class DtoReqGenericGetCollectionById : DtoRequestBase
	{
		public DtoReqGenericGetCollectionById() : base()
		{
			Date = new DtoZonedDateTime();
			IdList = new List<long>();
		}

		public IList<long> IdList { get; set; }
		public DtoZonedDateTime Date { get; set; }

		public override string GetParameters()
		{
			return $"{base.GetParameters()}, Id={Id}, ExtraBoolean={ExtraBoolean}";
		}
	}
}
