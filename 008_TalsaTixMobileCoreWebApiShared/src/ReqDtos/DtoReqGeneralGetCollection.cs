/*
 * Request with no fields of its own, whose parameter text is the base text with null turned into
 * empty.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
	public sealed class DtoReqGeneralGetCollection : DtoRequestBase
	{
		public DtoReqGeneralGetCollection() : base()
		{
		}

		public override string GetParameters()
		{
			return $"{base.GetParameters() ?? ""}";
		}
	}
}
