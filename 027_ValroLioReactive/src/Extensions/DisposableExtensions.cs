/*
 * Adds a disposable to a composite so it is disposed along with the composite, then returns it so
 * calls can be chained.
 */
using System.Reactive.Disposables;

namespace ValroLio.Reactive.Extensions;

public static class DisposableExtensions
{
    public static IDisposable DisposeWith(this IDisposable disposable, CompositeDisposable composite)
    {
        if (composite is null)
        {
            throw new ArgumentNullException(nameof(composite));
        }

        composite.Add(disposable);
        return disposable;
    }
}
