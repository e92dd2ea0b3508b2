/*
 * Request carrying an old or temporary password and a new one.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.CyroNex
{
    public sealed class DtoReqCyroNexChangePassword : DtoRequestBase
    {
        public DtoReqCyroNexChangePassword() { }

        public string OldOrTempPassword { get; set; }

        public string NewPassword { get; set; }

        public override string GetParameters()
        {
            // Both passwords are replaced with fixed asterisks so they never appear in the
            // parameter text.
            return base.GetParameters() + ", OldOrTemp=*******,New=*******";
        }
    }
}
