/*
 * Module marker that gives this reactive module a fixed name to identify itself.
 */
using ValroLio.Core.Interfaces;

namespace ValroLio.Reactive.Modules;

public class ReactiveModule : IModuleMarker
{
    public string Name => "Sollazo.Reactive";
}
