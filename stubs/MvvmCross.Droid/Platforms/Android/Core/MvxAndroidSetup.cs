// Stand-in for MvvmCross (Android setup): the setup base an Android head's Setup derives from, and the process-wide
// singleton that makes and initializes that setup once. The setup keeps the core sequence (see MvxSetup in the core
// stand-in: platform services, presenter, dispatcher, navigation service, app Initialize, last chance) and adds the
// Android part: the application context, the view assemblies (the setup's own assembly unless overridden) and the
// presenter made from them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using MvvmCross.Core;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup : MvxSetup
    {
        public Context ApplicationContext { get; private set; }

        public virtual void PlatformInitialize(Context applicationContext) => ApplicationContext = applicationContext;

        /// <summary>The assemblies whose activities and fragments present view models.</summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

        protected override IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);
    }

    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider) => iocProvider.IoCConstruct<TApplication>();
    }

    /// <summary>The one setup of the process: made from the setup type the application registered, initialized once, started once.</summary>
    public class MvxAndroidSetupSingleton
    {
        private static readonly object Lock = new object();
        private static Func<MvxAndroidSetup> _setupFactory;
        private static MvxAndroidSetupSingleton _instance;
        private readonly Context _applicationContext;
        private Task _startTask;

        private MvxAndroidSetupSingleton(Context applicationContext) => _applicationContext = applicationContext;

        public MvxAndroidSetup Setup { get; private set; }

        public static void RegisterSetupType<TSetup>() where TSetup : MvxAndroidSetup, new()
        {
            lock (Lock)
            {
                _setupFactory = () => new TSetup();
                _instance = null;
            }
        }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (Lock)
                return _instance ?? (_instance = new MvxAndroidSetupSingleton(applicationContext));
        }

        /// <summary>Makes the setup and runs its sequence, once; later calls return at once.</summary>
        public void EnsureInitialized()
        {
            MvxAndroidSetup setup;
            lock (Lock)
            {
                if (Setup == null)
                {
                    Setup = (_setupFactory ?? throw new MvxException("No Android setup registered: the application registers its setup type"))();
                    Setup.PlatformInitialize(_applicationContext);
                }
                setup = Setup;
            }
            setup.Initialize();
        }

        /// <summary>Initializes if needed, then runs the app start once; later calls hand back the same task.</summary>
        public Task StartAsync()
        {
            EnsureInitialized();
            lock (Lock)
                return _startTask ?? (_startTask = Setup.StartAsync());
        }
    }
}
