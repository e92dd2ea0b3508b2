/*
 * Request to change a system user's username, carrying the user's password.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Session
{
    public sealed class DtoReqChangeSystemUsername : DtoRequestBase
    {
        public string UserPassword { get; set; }

        public long CurrentUserId { get; set; }

        public string CurrentUserName { get; set; }

        public string NewUserName { get; set; }

        public override string GetParameters()
        {
            // UserPassword is left out of the parameter text; the other three fields appear as
            // given.
            return $"{base.GetParameters()}, CurrentUserId={CurrentUserId}, CurrentUserName={CurrentUserName}, NewUserName={NewUserName}";
        }
    }
}
