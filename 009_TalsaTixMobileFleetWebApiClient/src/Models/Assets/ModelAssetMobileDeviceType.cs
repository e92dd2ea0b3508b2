using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets
{
    /// <summary>
    /// ModelAssetMobileDeviceType
    /// </summary>
    /// <remarks>
    /// <see cref="ModelBase"/>
    /// <see cref="Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetMobileDeviceType"/>
    /// </remarks>
    public class ModelAssetMobileDeviceType : ModelBase
    {
        #region Properties
        /// <summary>
        /// Id, ConfigGroupId and MobileDeviceId are copied straight from the transfer object by the
        /// converter.
        /// </summary>
        public long Id { get; set; }
        public long ConfigGroupId { get; set; }
        public long MobileDeviceId { get; set; }
        /// <summary>
        /// Name/Identifier of the mobile device type
        /// </summary>
        public string Description { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Parameterless constructor keeps the type creatable by the generic base-model conversion
        /// and by deserializers.
        /// </summary>
        public ModelAssetMobileDeviceType() { }
        #endregion
    }
}
