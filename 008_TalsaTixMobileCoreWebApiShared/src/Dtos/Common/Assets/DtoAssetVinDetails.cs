/*
 * Serializable vehicle identification data: a VIN with make, model, year and fuel type, all held
 * as plain strings.
 */
using System;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets
{
    [Serializable]
    public class DtoAssetVinDetails : DtoBase
    {
        public DtoAssetVinDetails()
        {
        }

        #region Properties

        public string VinNumber { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string Year { get; set; }

        public string FuelType { get; set; }

        #endregion Properties
    }
}
