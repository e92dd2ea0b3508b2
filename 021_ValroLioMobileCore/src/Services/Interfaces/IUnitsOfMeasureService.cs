/*
 * Exposes the selected unit system as a string and stores a new selection.
 */
namespace ValroLio.Mobile.Core.Services.Interfaces
{
    public interface IUnitsOfMeasureService
    {
        string SelectedUoM { get; }
        void Save(string selected);
    }
}
