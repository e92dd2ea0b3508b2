namespace ValroLio.VehicleInspection.Mobile.Controls.Images.Models;

/// <summary>
/// A photo of a step or an open issue: its file name, where the file is, and the image to show.
/// </summary>
public class ImageCollectionModel
{
    public string ImageName { get; set; }

    public string ImagePath { get; set; }

    /// <summary>
    /// The image shown; when unset the file at ImagePath is shown.
    /// </summary>
    public ImageSource ImageData { get; set; }

    public ImageSource DisplayImage => ImageData ?? (string.IsNullOrEmpty(ImagePath) ? null : ImageSource.FromFile(ImagePath));
}
