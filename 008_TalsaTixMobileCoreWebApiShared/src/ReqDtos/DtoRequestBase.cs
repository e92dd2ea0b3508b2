/*
 * Base for all request DTOs: the organisation id, a generic id, extra flag and enum slots, a cache
 * flag, and the parameter text that subclasses extend.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
    public abstract class DtoRequestBase
    {
        protected DtoRequestBase()
        {
            OrgId = 0;
            FetchFromCache = false;
        }

        /// <summary>
        /// Copies only OrgId from the other request; every other field keeps the default set by the
        /// chained constructor.
        /// </summary>
        protected DtoRequestBase(DtoRequestBase request) : this()
        {
            OrgId = request.OrgId;
        }

        public long OrgId { get; set; }

        public long Id { get; set; }

        public bool ExtraBoolean { get; set; }

        public byte ExtraEnum { get; set; }

        public bool FetchFromCache { get; set; }

        /// <summary>
        /// Subclasses prepend this result, so every parameter string starts with "OrgId=".
        /// </summary>
        public virtual string GetParameters()
        {
            return $"OrgId={OrgId}";
        }
    }
}
