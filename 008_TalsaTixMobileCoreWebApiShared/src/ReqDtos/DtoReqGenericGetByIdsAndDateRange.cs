/*
 * Request for several ids over a date range, with the same default window as the single-id
 * date-range request: 30 days back to 2 days ahead. Ids starts with one zero entry rather than
 * empty, so code that only appends ids keeps that zero unless it clears the list first.
 */
using System.Collections.Generic;

using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
	public sealed class DtoReqGenericGetByIdsAndDateRange : DtoRequestBase
	{
		public DtoReqGenericGetByIdsAndDateRange() : base()
		{
			Ids = new List<long>() { 0 };
			FromDate = System.DateTime.Now.AddDays(-30).ToZonedDateTime();
			ToDate = System.DateTime.Now.AddDays(2).ToZonedDateTime();
			IsTimeLineRequest = false;
		}

		public List<long> Ids { get; set; }
		public DtoZonedDateTime FromDate { get; set; }
		public DtoZonedDateTime ToDate { get; set; }
		public bool IsTimeLineRequest { get; set; }

		public override string GetParameters()
		{
			return $"{base.GetParameters()}, Ids={Ids}, FromDate={FromDate}, ToDate={ToDate}";
		}
	}
}
