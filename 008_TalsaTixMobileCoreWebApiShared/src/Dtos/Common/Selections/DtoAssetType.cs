using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    /// <summary>
    /// This Dto class is designed to isolate and store the asset type data.
    /// </summary>
    [Serializable]
    public class DtoAssetType : DtoBase
    {
        /// <summary>
        /// Lookup entry for an asset type. Image is a string and not raw bytes.
        /// </summary>
        public DtoAssetType() => Initialise();

        void Initialise()
        {
            Id = 0;
            Name = null;
            Image = null;
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
    }
}
