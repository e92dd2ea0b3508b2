/*
 * Carries one user's picture as raw bytes, together with its content type text and the user's
 * string id.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Users
{
    public class ModelSystemUserPicture : ModelBase
    {
        public ModelSystemUserPicture()
        {
        }

        public string UserId { get; set; }
        public byte[] Picture { get; set; }
        public string ContentType { get; set; }
    }
}
