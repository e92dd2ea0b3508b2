/*
 * Get-by-id request in which ExtraString starts as null and is written after Id in the parameter
 * text, appearing empty while null.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
	public sealed class DtoReqGenericGetById : DtoRequestBase
	{
		public DtoReqGenericGetById() : base()
		{
			Id = 0;
			ExtraString = null;
		}

		public string ExtraString { get; set; }

		public override string GetParameters()
		{
			return $"{base.GetParameters()}, Id={Id}, ExtraString={ExtraString}";
		}
	}
}
