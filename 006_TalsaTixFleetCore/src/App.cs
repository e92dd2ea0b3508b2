using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Core.Helpers;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Interfaces;
using TalsaTix.Fleet.Core.Routers;
using TalsaTix.Fleet.Core.Routers.Interfaces;
using TalsaTix.Fleet.Core.Validation;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Data;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using MvvmCross;
using MvvmCross.Core;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core
{
    /// <summary>
    /// The composition root. The platform's setup registers its services (TalsaTix.Fleet.Utilities.Platform.*,
    /// ITimeFormatUtil) first; view models are built by navigation, their [MvxInject] properties filled from
    /// these registrations.
    /// </summary>
    public class App
    {
        public virtual void Initialize(IMvxLogProvider logProvider)
        {
            MvxSetup.RegisterServices(logProvider);

            // The client starts on the server-list address; signing in moves it to the chosen server.
            Mvx.RegisterSingleton<ITalsaTixFleetMobileApiClient>(() => new TalsaTixFleetMobileApiClient(new HttpClientOptions(ServerUrls.ServerListURL)));
            Mvx.LazyConstructAndRegisterSingleton<ICacheManager, CacheManager>();
            Mvx.LazyConstructAndRegisterSingleton<IUserSettings, UserSettings>();
            Mvx.LazyConstructAndRegisterSingleton<IDataController, DataController>();
            Mvx.LazyConstructAndRegisterSingleton<ISharedContext, SharedContext>();
            Mvx.LazyConstructAndRegisterSingleton<ITabsRouter, TabsRouter>();
            Mvx.LazyConstructAndRegisterSingleton<IValidateRequest, ValidateRequest>();
            Mvx.LazyConstructAndRegisterSingleton<IRootUtil, RootUtil>();

            // As CreatableTypes().EndingWith("Manager").AsInterfaces().RegisterAsLazySingleton(): one lazy singleton per manager interface.
            var register = typeof(Mvx).GetMethod(nameof(Mvx.LazyConstructAndRegisterSingleton));
            foreach (var manager in typeof(App).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.Name.EndsWith("Manager")))
                foreach (var contract in manager.GetInterfaces().Where(i => i.Assembly == typeof(App).Assembly))
                    register.MakeGenericMethod(contract, manager).Invoke(null, null);
        }

        /// <summary>
        /// The first screen: sign-in, which tries the stored session before asking.
        /// </summary>
        public virtual Task Start() => Mvx.Resolve<IMvxNavigationService>().Navigate<LoginViewModel>();
    }
}
