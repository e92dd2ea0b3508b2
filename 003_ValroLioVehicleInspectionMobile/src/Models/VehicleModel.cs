/*
 * Extends AssetModel with settable vehicle details: identifier, image, asset type id, icon and its
 * colour, last-used time, make, model, odometer, site, VIN and year.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Text.Json.Serialization;
using ValroLio.VehicleInspection.Api.Shared;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class VehicleModel : AssetModel
    {
        public long Id { get; set; }
        public string? AssetImage { get; set; }
        public int AssetTypeId { get; set; }
        public string? Icon { get; set; }
        public string? IconColour { get; set; }
        /// <summary>
        /// LastUsed and Odometer are nullable, so a missing value stays null rather than becoming
        /// zero.
        /// </summary>
        public DateTime? LastUsed { get; set; }
        public string? Make { get; set; }
        public string? Model { get; set; }
        public float? Odometer { get; set; }
        public long SiteId { get; set; }
        public string? VinNumber { get; set; }
        public string? Year { get; set; }
    }
}
