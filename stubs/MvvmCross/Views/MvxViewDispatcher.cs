// Stand-in for MvvmCross (views): the view dispatcher through which navigation reaches the platform's presenter.
// MvxViewDispatcher runs the work on the calling thread; a platform with a UI thread derives from it.
using System;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public interface IMvxViewDispatcher : IMvxMainThreadAsyncDispatcher
    {
        Task<bool> ShowViewModel(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }

    public class MvxViewDispatcher : IMvxViewDispatcher
    {
        public MvxViewDispatcher(IMvxViewPresenter presenter) => Presenter = presenter;

        public IMvxViewPresenter Presenter { get; }

        public virtual Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
            => ExecuteOnMainThreadAsync(() => { action(); return Task.CompletedTask; }, maskExceptions);

        public virtual async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            try
            {
                await action().ConfigureAwait(false);
            }
            catch (Exception) when (maskExceptions)
            {
            }
        }

        public virtual async Task<bool> ShowViewModel(MvxViewModelRequest request)
        {
            var shown = false;
            await ExecuteOnMainThreadAsync(async () => shown = await Presenter.Show(request).ConfigureAwait(false), false).ConfigureAwait(false);
            return shown;
        }

        /// <summary>A close hint (also a subclass of it) closes its view model through the presenter; any other hint goes to the presenter's ChangePresentation.</summary>
        public virtual async Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            var changed = false;
            await ExecuteOnMainThreadAsync(async () =>
            {
                changed = hint is MvxClosePresentationHint close
                    ? await Presenter.Close(close.ViewModelToClose).ConfigureAwait(false)
                    : await Presenter.ChangePresentation(hint).ConfigureAwait(false);
            }, false).ConfigureAwait(false);
            return changed;
        }
    }
}
