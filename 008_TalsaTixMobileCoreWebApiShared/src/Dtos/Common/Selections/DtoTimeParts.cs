/*
 * Holds a time of day as separate hour and minute integers, with no range checks.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoTimeParts : DtoBase
    {
        public Int32 Hours { get; set; }
        public Int32 Minutes { get; set; }
    }
}
