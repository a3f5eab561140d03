// Stand-in for MvvmCross (setup): the platform-neutral setup sequence a platform's setup derives from. Initialize()
// makes the container, registers the core services and the plugins (messenger, location watcher), lets the
// platform register its services, its presenter and its view dispatcher, registers the navigation service, then
// builds the app, loads the deep-link routes its assembly (the view models') declares and runs its Initialize.
// StartAsync() then runs the app start the app registered.
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Location;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    public abstract class MvxSetup
    {
        private readonly object _lock = new object();

        public IMvxIoCProvider IoCProvider { get; private set; }

        public bool IsInitialized { get; private set; }

        /// <summary>Runs the setup sequence once; later calls return at once.</summary>
        public void Initialize()
        {
            lock (_lock)
            {
                if (IsInitialized) return;

                var ioc = IoCProvider = MvxIoCProvider.Initialize();
                ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
                ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader(ioc));
                ioc.RegisterSingleton<IMvxLocationWatcher>(new MvxLocationWatcher());

                InitializePlatformServices(ioc);

                var presenter = CreateViewPresenter();
                ioc.RegisterSingleton(presenter);
                var dispatcher = CreateViewDispatcher(presenter);
                ioc.RegisterSingleton(dispatcher);
                ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);

                InitializeNavigationService(ioc);

                var app = CreateApp(ioc);
                ioc.RegisterSingleton(app);
                MvxNavigationService.LoadRoutes(new[] { app.GetType().Assembly });
                app.Initialize();

                InitializeLastChance(ioc);
                IsInitialized = true;
            }
        }

        /// <summary>Initializes if needed, then runs the registered app start (navigation to the first view model).</summary>
        public Task StartAsync(object hint = null)
        {
            Initialize();
            return IoCProvider.Resolve<IMvxAppStart>().StartAsync(hint);
        }

        /// <summary>Registrations only the platform can make (device services); a registration here replaces a core one.</summary>
        protected virtual void InitializePlatformServices(IMvxIoCProvider iocProvider) { }

        protected abstract IMvxViewPresenter CreateViewPresenter();

        protected virtual IMvxViewDispatcher CreateViewDispatcher(IMvxViewPresenter presenter) => new MvxViewDispatcher(presenter);

        /// <summary>Registers IMvxNavigationService; a platform whose app brings its own navigation service registers that one here.</summary>
        protected virtual void InitializeNavigationService(IMvxIoCProvider iocProvider)
            => iocProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();

        protected abstract IMvxApplication CreateApp(IMvxIoCProvider iocProvider);

        protected virtual void InitializeLastChance(IMvxIoCProvider iocProvider) { }
    }

    public abstract class MvxSetup<TApplication> : MvxSetup where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider) => iocProvider.IoCConstruct<TApplication>();
    }
}
