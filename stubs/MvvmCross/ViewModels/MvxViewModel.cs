// Stand-in for MvvmCross (view models): the view model interfaces and bases with their lifecycle
// (Prepare, Initialize, view events) and the result contract used by navigation.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void ReloadState(IMvxBundle state);
        void Prepare();
        Task Initialize();
        MvxNotifyTask InitializeTask { get; set; }
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<in TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }

        public void ReloadState(IMvxBundle state) => ReloadFromBundle(state);

        protected virtual void ReloadFromBundle(IMvxBundle state) { }

        public virtual void Prepare() { }

        public virtual Task Initialize() => Task.CompletedTask;

        /// <summary>
        /// This is an auto-property, so setting it raises no PropertyChanged. MvvmCross's
        /// MvxViewModel sets InitializeTask through SetProperty, so bindings there see the new
        /// task.
        /// </summary>
        public MvxNotifyTask InitializeTask { get; set; }
    }
}
