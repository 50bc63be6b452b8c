/*
 * Wires the shared services into a SimpleInjector container in one call. The plain registrations
 * use SimpleInjector's default transient lifestyle. The mediator is given the container's
 * resolver, handlers are found by scanning the supplied assemblies, and two singleton API services
 * share one class but use different base URLs.
 */
using System.Collections.Generic;
using System.Reflection;
using SimpleInjector;
using DALDAREX.Viewer.Mobile.Shared.Features.Support;
using DALDAREX.Viewer.Mobile.Shared.Logging;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.Network;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using DALDAREX.Viewer.Mobile.Shared.Resolver;
using Envoc.Core.Common.Commands;
using Envoc.Core.Common.Queries;

namespace DALDAREX.Viewer.Mobile.Shared.Configuration
{
    public static class SharedSimpleInjectorConfiguration
    {
        public static void Configure(Container container, IEnumerable<Assembly> assemblies)
        {
            container.Register<ILogger, AppCenterLogger>();
            container.Register<IAlertView, AlertView>();
            container.Register<IResolver, Resolver.Resolver>();
            container.Register<ISupportRequestThrottleService, SupportRequestThrottleService>();

            // The mediator receives container.GetInstance as its factory, so it resolves instances
            // by type through this container.
            container.Register<IAsyncMediator>(() => new AsyncMediator(container.GetInstance));

            // Registers every closed implementation of each open handler interface found in the
            // assemblies; SimpleInjector rejects two implementations of the same closed interface.
            container.Register(typeof(ICommandHandler<,>), assemblies);
            container.Register(typeof(ICommandHandler<>), assemblies);
            container.Register(typeof(IQueryHandler<,>), assemblies);

            // Each lambda runs once, on first resolve, fetching the alert view and logger from the
            // container.
            container.RegisterSingleton<ISoapApiService>(() => new ApiService(AppSettings.SoapApiUrl, container.GetInstance<IAlertView>(), container.GetInstance<ILogger>()));
            container.RegisterSingleton<IWebApiService>(() => new ApiService(AppSettings.WebApiUrl, container.GetInstance<IAlertView>(), container.GetInstance<ILogger>()));
        }
    }
}
