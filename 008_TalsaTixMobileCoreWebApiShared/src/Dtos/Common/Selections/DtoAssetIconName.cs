using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    /// <summary>
    /// This Dto class is designed to isolate and store the asset icon name and associated image data.
    /// </summary>
    [Serializable]
    public class DtoAssetIconName : DtoBase
    {
        /// <summary>
        /// IconData holds raw image bytes and is null until it is loaded.
        /// </summary>
        public DtoAssetIconName() => Initialise();

        void Initialise()
        {
            Id = 0;
            IconName = null;
            IconData = null;
            IsDefault = false;
        }

        public int Id { get; set; }
        public string IconName { get; set; }
        public byte[] IconData { get; set; }
        public bool IsDefault { get; set; }
    }
}
