/*
 * Registers a named HTTP client, its three delegating handlers and a module marker, with a primary
 * handler that decompresses gzip and deflate responses. The logging handler is added last, so it
 * sits innermost. That means it sees the Authorization and TargetDataCentre headers already set by
 * the two earlier handlers.
 */
using ValroLio.Clients.Handlers;
using ValroLio.Clients.Modules;
using ValroLio.Core.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Net.Http;
namespace ValroLio.Clients.Extensions
{
    public static class BuilderExtensions
    {
        /// <summary>
        /// Registers the named "SollazoClient" client; its handlers run in the order added,
        /// authentication first and then data centre.
        /// </summary>
        public static IServiceCollection RegisterHttpClient(this IServiceCollection services)
        {
            services.AddSingleton<IModuleMarker, HttpClientModule>();
            services.AddTransient<AuthenticationHeaderHandler>();
            services.AddTransient<TargetDataCentreHandler>();
            services.AddTransient<RequestLoggerHandler>();
            services.AddHttpClient("SollazoClient", x =>
            {
                // The twenty-second limit covers the whole send through every handler;
                // ExpectContinue false stops the client sending Expect: 100-continue and waiting
                // before the body.
                x.Timeout = TimeSpan.FromSeconds(20);
                x.DefaultRequestHeaders.ExpectContinue = false;
            })
            .RemoveAllLoggers()
            .AddHttpMessageHandler<AuthenticationHeaderHandler>()
            .AddHttpMessageHandler<TargetDataCentreHandler>()
            .AddHttpMessageHandler<RequestLoggerHandler>()
            .ConfigurePrimaryHttpMessageHandler(_ =>
            {
                return new HttpClientHandler
                {
                    AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                };
            });
            return services;
        }
    }
}
