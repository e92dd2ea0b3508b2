using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    /// <summary>
    /// This Dto class is designed to isolate and store the asset color details.
    /// </summary>
    [Serializable]
    public class DtoAssetIconColor : DtoBase
    {
        /// <summary>
        /// Defaults to no name, no value and not default.
        /// </summary>
        public DtoAssetIconColor() => Initialise();

        void Initialise()
        {
            Id = 0;
            ColorName = null;
            ColorHexValue = null;
            IsDefault = false;
        }
        public int Id { get; set; }
        public string ColorName { get; set; }
        /// <summary>
        /// This holds the colour value as text, not a parsed colour.
        /// </summary>
        public string ColorHexValue { get; set; }
        public bool IsDefault { get; set; }
    }
}
