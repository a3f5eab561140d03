/*
 * Runs a paged tutorial screen that starts at page 1 of 6 and closes through either a skip or a
 * finish command, each of which logs its own event before closing. A stopwatch is started in
 * ViewAppeared and read by GotItCommand, so the finish event carries how long the screen was
 * shown. ViewDestroy cancels the pending CloseCompletionSource when the view is finishing before
 * anything has completed it.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class FishModeTutorialViewModel : ViewModelBase, IMvxViewModelResult<int>
    {
        private const string _skippedEvent = "FishModeTutorialSkipped";
        private const string _gotItEvent = "FishModeTutorialFinished";

        private int _numberOfPages;
        private int _currentPage;

        /// <summary>
        /// Accumulates time from ViewAppeared until GotItCommand stops it; Start resumes without
        /// resetting, so repeated appearances add up.
        /// </summary>
        private Stopwatch _timeOnScreen = new Stopwatch ();

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>
        /// Each read of this property builds a new command instance.
        /// </summary>
        public IMvxAsyncCommand SkipCommand => new MvxAsyncCommand (() => {
            LoggingService.LogEvent (_skippedEvent);
            return CloseAsync ();
        });

        public IMvxAsyncCommand GotItCommand => new MvxAsyncCommand (() => {
            // Stopped before reading, so the logged value is the final elapsed time, e.g. 8400 ms
            // is sent as "8400".
            _timeOnScreen.Stop ();
            var properties = new System.Collections.Generic.Dictionary<string, string> {
                [ "timeOnScreenMs" ] = _timeOnScreen.ElapsedMilliseconds.ToString ()
            };
            LoggingService.LogEvent (_gotItEvent, properties: properties);
            return CloseAsync ();
        });

        public override void Prepare ()
        {
            base.Prepare ();

            CurrentPage = 1;
            NumberOfPages = 6;
        }

        public override void ViewAppeared ()
        {
            base.ViewAppeared ();
            _timeOnScreen.Start ();
        }

        public override void ViewDestroy (bool viewFinishing = true)
        {
            // The completion source is cancelled only when the view is finishing and the task is
            // still pending; otherwise it is left untouched.
            if (viewFinishing
                && CloseCompletionSource != null
                && !CloseCompletionSource.Task.IsCompleted
                && !CloseCompletionSource.Task.IsFaulted) {
                CloseCompletionSource?.TrySetCanceled ();
            }

            base.ViewDestroy (viewFinishing);
        }

        public int NumberOfPages {
            get => _numberOfPages;
            set => SetProperty (ref _numberOfPages, value);
        }

        public int CurrentPage {
            get => _currentPage;
            set => SetProperty (ref _currentPage, value);
        }

        /// <summary>
        /// Closes with no result value.
        /// </summary>
        protected override Task CloseAsync ()
        {
            return NavigationService.Close (this);
        }
    }
}
