/*
 * Splits a date into day, month and year, with the month held as text rather than as a number.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoDateTimeParts : DtoBase
    {
        public Int32 Day { get; set; }
        public String Month { get; set; }
        public Int32 Year { get; set; }
    }
}
