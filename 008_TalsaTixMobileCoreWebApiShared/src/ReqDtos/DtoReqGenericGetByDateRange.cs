/*
 * Request for one or more ids over a date range. It either uses a default window around the
 * current time or copies its values from a trip-list request. GetParameters writes Id and both
 * dates but leaves out IdList and IsTimeLineRequest.
 */
using System;
using System.Collections.Generic;

using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
	public sealed class DtoReqGenericGetByDateRange : DtoRequestBase
	{
		public DtoReqGenericGetByDateRange() : base()
		{
			Id = 0;
			IdList = new List<long>();
			// The default window runs from 30 days before to 2 days after the local time at
			// construction, a 32-day span.
			FromDate = DateTime.Now.AddDays(-30).ToZonedDateTime();
			ToDate = DateTime.Now.AddDays(2).ToZonedDateTime();
			IsTimeLineRequest = false;
		}

		public DtoReqGenericGetByDateRange(DtoReqTripsGetTripListByTypeBase request) : base(request)
		{
			// The one asset or driver id fills both Id and IdList. IsTimeLineRequest is not set
			// here, so it keeps the bool default of false.
			Id = request.AssetOrDriverId;
			IdList = new List<long>() { request.AssetOrDriverId };
			FromDate = request.FromDate;
			ToDate = request.ToDate;
		}

		public List<long> IdList { get; set; }
		public DtoZonedDateTime FromDate { get; set; }
		public DtoZonedDateTime ToDate { get; set; }
		public bool IsTimeLineRequest { get; set; }

		public override string GetParameters()
		{
			return $"{base.GetParameters()}, Id={Id}, FromDate={FromDate}, ToDate={ToDate}";
		}
	}
}
