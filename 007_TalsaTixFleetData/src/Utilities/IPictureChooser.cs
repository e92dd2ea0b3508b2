using System.Threading.Tasks;

namespace TalsaTix.Fleet.Utilities.Platform.PictureChooser
{
    /// <summary>
    /// Picture taking and picking; an empty array when nothing was picked.
    /// </summary>
    public interface IPictureChooser
    {
        Task<byte[]> TakePictureAsync(object sender);

        Task<byte[]> ChoosePictureFromLibraryAsync(object sender);
    }
}
