using Microsoft.Extensions.DependencyInjection;
using ValroLio.Core.Interfaces;
using ValroLio.Reactive.Interfaces;
using ValroLio.Reactive.Modules;
using ValroLio.Reactive.Services;

namespace ValroLio.Reactive.Extensions;

public static class BuilderExtensions
{
    /// <summary>
    /// Registers the module marker, the mediator, the message broker and the subscription manager,
    /// all as singletons.
    /// </summary>
    public static IServiceCollection RegisterReactive(this IServiceCollection services)
    {
        services.AddSingleton<IModuleMarker, ReactiveModule>();
        services.AddSingleton<IMediator, Mediator>();
        services.AddSingleton<IMessageBroker, MessageBroker>();
        services.AddSingleton<ISubscriptionManager, SubscriptionManager>();
        return services;
    }
}
