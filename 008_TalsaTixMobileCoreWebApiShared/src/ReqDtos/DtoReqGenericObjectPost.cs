/*
 * Request that wraps a single DTO of type T for posting.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
    public sealed class DtoReqGenericObjectPost<T> : DtoRequestBase where T : DtoBase, new()
    {
        public DtoReqGenericObjectPost()
        {
            // For a class T, default(T) is null, so Dto starts empty.
            Dto = default(T);
        }

        public T Dto { get; set; }
    }
}
