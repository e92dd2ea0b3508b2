using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Fleet.Common.Models
{
    /// <summary>
    /// Holds an image as raw bytes and a URL with name, image type, content type, width and height;
    /// nothing here checks that these agree with Data.
    /// </summary>
    public class ModelGenericImageEntity
    {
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
