/*
 * Session-based request whose parameter text shows SessionToken as *** when it is set and leaves
 * out ExtraDateTime and DebugLevel. ExtraBoolean is inherited from the base type.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
	public sealed class DtoReqGenericGetBySession : DtoRequestBase
	{
		public DtoReqGenericGetBySession() : base()
		{
			ExtraDateTime = null;
		}

		public string SessionToken { get; set; }
		public DateTime? ExtraDateTime { get; set; }
		public int DebugLevel { get; set; }

		public override string GetParameters()
		{
			return $"{base.GetParameters()}, SessionToken={(string.IsNullOrEmpty(SessionToken) ? string.Empty : "***")},ExtraBoolean={ExtraBoolean}";
		}
	}
}
