
/*
 * Sealed holder for a server Url and a Secret; Initialise is empty, so both start null.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities
{
    public sealed class DtoPingLocalServer : DtoBase
    {
        public DtoPingLocalServer() => Initialise();
        private void Initialise() { }

        public string Url { get; set; }

        public string Secret { get; set; }
    }
}
