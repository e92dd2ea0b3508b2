/*
 * Image record that can carry raw bytes in Data or a location in ImageUrl. It also holds the image
 * name, AssetImageType, content type, width and height.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets
{
    public class ModelGenericImage : ModelBase
    {
        public ModelGenericImage()
        {
        }

        public long Id { get; set; }
        public byte[] Data { get; set; }
        public string ImageName { get; set; }
        public string ImageUrl { get; set; }
        public CoreEnums.AssetImageType ImageType { get; set; }
        public string ContentType { get; set; }
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
    }
}
