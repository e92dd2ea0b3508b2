/*
 * Carries one video link: an integer VideoIndex, a format taken from
 * CoreEnums.CathexisVideoFormat, and the link's Url as text.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
	public class ModelCathexisLink : ModelBase
	{
        public ModelCathexisLink()
        {
        }

		public int VideoIndex { get; set; }
		public CoreEnums.CathexisVideoFormat Format { get; set; }
		public string Url { get; set; }
	}
}
