/*
 * Serializable image holder that can carry the picture as raw bytes, as a string or as a URL, with
 * name, type, size and format. A factory builds an empty placeholder.
 */
using System;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets
{
    [Serializable]
    public class DtoGenericImage : DtoBase
    {
        #region Properties

        public DtoGenericImage()
        {
            ContentType = string.Empty;
            Data = null;
            DataString = null;
            ImageUrl = null;
            // A new instance defaults to a 200 by 200 PNG with no data.
            ImageWidth = 200;
            ImageHeight = 200;
            ImageFormat = "image/png";
        }

        public long Id { get; set; }

        public byte[] Data { get; set; }

        public string DataString { get; set; }

        public string ImageName { get; set; }

        public string ImageUrl { get; set; }

        public byte ImageType { get; set; }

        public string ContentType { get; set; }

        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }

        public string ImageFormat { get; set; }

        #endregion Properties

        public static DtoGenericImage CreateGenericImage(long id, int height, int width)
        {
            // Unlike the constructor, the factory sets Data to an empty array, not null. The
            // parameters come as height then width.
            return new DtoGenericImage { ImageWidth = width, ImageHeight = height, Id = id, ImageFormat = "image/png", Data = new byte[0] };
        }
    }
}
