/*
 * Each converter returns null for null input and otherwise a new default instance of the target
 * type, built through the new() constraint; no values are read from the source.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Clients
{
    public static class BaseConverters
    {
        public static TD ToBaseDto<TD, TM>(this TM model) where TD : DtoBase, new() where TM : ModelBase, new()
        {
            if (model == null) return null;

            return new TD();
        }

        public static TM ToBaseModel<TM, TD>(this TD dto) where TM : ModelBase, new() where TD : DtoBase, new()
        {
            if (dto == null) return null;

            return new TM();
        }
    }
}
