/*
 * A country with a string Id, a Name and an integer DialingCode. Initialise resets all three to
 * their default values.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelCountry : ModelBase
    {
        public ModelCountry()
        {
            Initialise();
        }

        private void Initialise()
        {
            Id              = null;
            Name            = null;
            DialingCode     = 0;
        }

        public string Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// A read-only alias of Id with no separate storage, so setting Id also changes Code.
        /// </summary>
        public string Code { get { return Id; } }
        
        public int DialingCode { get; set; }
    }
}
