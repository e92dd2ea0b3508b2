// Stands in for TMapViews' bindable map models (TMapViews.Models) that the map view models expose.
namespace TMapViews.Models
{
    public interface I2DLocation
    {
        double Latitude { get; set; }
        double Longitude { get; set; }
    }

    public class Binding2DLocation : I2DLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public interface IBindingMapAnnotation
    {
        I2DLocation Location { get; }
    }

    public interface IBindingMapOverlay { }
}
