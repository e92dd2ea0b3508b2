/*
 * A string-keyed id and text pair.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoGenericItemWithStringId : DtoBase
    {
        public String Id { get; set; }
        public String Description { get; set; }
        /// <summary>
        /// An alias of Description with no storage of its own, so setting either property changes
        /// both.
        /// </summary>
        public String Name
        {
            get { return Description; }
            set { Description = value; }
        }
    }
}
