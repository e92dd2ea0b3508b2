/*
 * Date format option with a string id, a format string and a description; Initialise is empty, so
 * all three start null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoDateFormat : DtoBase
    {
        public DtoDateFormat() => Initialise();
        void Initialise()
        {
        }

        public string DateFormatId { get; set; }
        public string FormatString { get; set; }
        public string Description { get; set; }
    }
}
