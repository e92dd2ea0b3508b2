/*
 * Marks a module and exposes its name, such as a ModuleNames constant.
 */
namespace ValroLio.Core.Interfaces
{
    public interface IModuleMarker
    {
        string Name { get; }
    }
}
