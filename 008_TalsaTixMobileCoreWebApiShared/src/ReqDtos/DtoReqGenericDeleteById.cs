/*
 * Delete-by-id request in which Id and ExtraId start at zero, and only Id is added to the base
 * parameter text.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
	public sealed class DtoReqGenericDeleteById : DtoRequestBase
	{
		public DtoReqGenericDeleteById() : base()
		{
			Id = 0;
			ExtraId = 0;
		}

		public long ExtraId { get; set; }
		public string ExtraString { get; set; }

		public override string GetParameters()
		{
			return $"{base.GetParameters()}, Id={Id}";
		}
	}
}
