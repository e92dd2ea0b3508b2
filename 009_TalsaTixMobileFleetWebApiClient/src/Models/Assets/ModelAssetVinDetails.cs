using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets
{
    /// <summary>
    /// ModelAssetVinDetails
    /// </summary>
    /// <remarks>
    /// <see cref="ModelBase"/>
    /// <see cref="Core.WebApi.Shared.Dtos.Common.Assets.DtoAssetVinDetails"/>
    /// </remarks>
    public class ModelAssetVinDetails : ModelBase
    {
        #region Properties
        /// <summary>
        /// Identification number of the vehicle
        /// </summary>
        public string VinNumber { get; set; }
        /// <summary>
        /// Brand of the vehicle
        /// </summary>
        public string Make { get; set; }
        /// <summary>
        /// Model of the vehicle
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// Build year of the vehicle
        /// </summary>
        public string Year { get; set; }
        /// <summary>
        /// Fuel type of the vehicle
        /// </summary>
        public string FuelType { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Parameterless constructor keeps the type creatable by the generic base-model conversion
        /// and by deserializers.
        /// </summary>
        public ModelAssetVinDetails() { }
        #endregion
    }
}
