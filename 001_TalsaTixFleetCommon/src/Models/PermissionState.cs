/*
 * Records the result of a permission request, built only through NewResponse, which copies the
 * request's permission and keeps the request; only Status stays settable afterwards.
 */
using Plugin.Permissions.Abstractions;

namespace TalsaTix.Fleet.Common.Models
{
    public class PermissionState
    {
        public Permission Permission { get; private set; }
        public PermissionRequest Request { get; private set; }
        public PermissionStatus Status { get; set; }

        private PermissionState()
        { }

        public static PermissionState NewResponse(PermissionRequest request, PermissionStatus status)
        {
            // Reading request.Permission throws NullReferenceException when request is null.
            return new PermissionState
            {
                Permission = request.Permission,
                Request = request,
                Status = status
            };
        }
    }
}
