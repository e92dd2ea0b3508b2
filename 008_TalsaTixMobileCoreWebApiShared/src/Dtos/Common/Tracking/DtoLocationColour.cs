/*
 * Map location colour with an int Id and Name, HexCode and EnumName strings, which default to 0 or
 * null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoLocationColour : DtoBase
    {
        public DtoLocationColour()
        {
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string HexCode { get; set; }
        public string EnumName { get; set; }
    }
}
