/*
 * Request for an image by id, with a width and height that default to 135 when left unset.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos
{
    public sealed class DtoReqGenericGetImageById : DtoRequestBase
    {
        public DtoReqGenericGetImageById()
        {
            OrgId = 0;
            Id = 0;
        }

        /// <summary>
        /// A stored value of 0 means unset. The getter then reports 135, so an explicit 0 can never
        /// be read back.
        /// </summary>
        private int _imageWidth;
        public int ImageWidth
        {
            get { return _imageWidth == 0 ? 135 : _imageWidth; }
            set { _imageWidth = value; }
        }

        private int _imageHeight;
        public int ImageHeight
        {
            get { return _imageHeight == 0 ? 135 : _imageHeight; }
            set { _imageHeight = value; }
        }

        public override string GetParameters()
        {
            // Unset sizes are logged as 135 here, because the getters are used rather than the
            // backing fields.
            return $"{base.GetParameters()},Id={Id}, ImageWidth={ImageWidth}, ImageHeight={ImageHeight}";
        }
    }
}
