/*
 * Save request that wraps a DTO of type T, with an optional string id.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
    public sealed class DtoReqGenericSave<T> : DtoRequestBase where T : DtoBase, new()
    {
        public DtoReqGenericSave()
        {
            Id = 0;
            Dto = default(T);
        }

        public string IdString { get; set; }

        public T Dto { get; set; }

        /// <summary>
        /// A shallow copy holding Id, OrgId and the same Dto reference; IdString, FetchFromCache
        /// and the extra fields fall back to their defaults.
        /// </summary>
        public DtoReqGenericSave<T> Clone()
        {
            return new DtoReqGenericSave<T>()
            {
                Id = this.Id,
                OrgId = this.OrgId,
                Dto = this.Dto,
            };
        }
    }
}
