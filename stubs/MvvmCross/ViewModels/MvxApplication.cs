// Stand-in for MvvmCross (application): the app class whose Initialize registers services and the start view
// model, and the app start that navigates to it.
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
        Task Startup();
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        public virtual Task Startup() => Task.CompletedTask;

        /// <summary>Makes TViewModel the first screen: the app start navigates to it.</summary>
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(() => Mvx.IoCProvider.IoCConstruct<MvxAppStart<TViewModel>>());
    }

    public interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
        bool IsStarted { get; }
    }

    public class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        private readonly IMvxApplication _application;
        private readonly IMvxNavigationService _navigationService;
        private int _started;

        public MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            _application = application;
            _navigationService = navigationService;
        }

        public bool IsStarted => _started != 0;

        /// <summary>Runs once: the app's Startup, then navigation to the start view model.</summary>
        public async Task StartAsync(object hint = null)
        {
            if (System.Threading.Interlocked.Exchange(ref _started, 1) != 0) return;
            await _application.Startup().ConfigureAwait(false);
            await _navigationService.Navigate<TViewModel>().ConfigureAwait(false);
        }
    }
}
