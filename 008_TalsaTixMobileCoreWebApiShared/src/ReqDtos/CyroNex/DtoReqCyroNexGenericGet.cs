/*
 * Generic get request with an optional Range string that starts as null.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.CyroNex
{
    public sealed class DtoReqCyroNexGenericGet : DtoRequestBase
    {
        public DtoReqCyroNexGenericGet() => Range = null;

        public string Range { get; set; }

        public override string GetParameters()
        {
            // A null Range gives a trailing "Range=" with nothing after it.
            return base.GetParameters() + ", Range=" + Range;
        }
    }
}
