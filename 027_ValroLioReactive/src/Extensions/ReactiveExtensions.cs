/*
 * Wraps an observable so that unsubscribing runs the inner disposal on a given scheduler.
 */
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace ValroLio.Reactive.Extensions;

public static class ReactiveExtensions
{
    public static IObservable<T> DisposeOn<T>(this IObservable<T> source, IScheduler scheduler)
    {
        return Observable.Create<T>(observer =>
        {
            var subscription = source.Subscribe(observer);
            return Disposable.Create(() =>
            {
                // Dispose only queues this work, so the inner subscription ends when the scheduler
                // runs it, not when Dispose returns.
                scheduler.Schedule(() =>
                {
                    subscription.Dispose();
                });
            });
        });
    }
}
