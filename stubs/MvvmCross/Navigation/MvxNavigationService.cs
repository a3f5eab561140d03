// Stand-in for MvvmCross (navigation): the working navigation service. It loads the view model (lifecycle through
// IMvxViewModelLoader), shows it through the view dispatcher (and so the platform's presenter), awaits the result
// that Close(viewModel, result) hands back, sends presentation hints, and raises the navigate/close events. Deep-link
// routes are the MvxNavigation attributes of the view-model assemblies, loaded by the setup sequence.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
    public class MvxNavigationService : IMvxNavigationService
    {
        public MvxNavigationService(IMvxViewModelLoader viewModelLoader, IMvxViewDispatcher viewDispatcher, IMvxIoCProvider iocProvider)
        {
            ViewModelLoader = viewModelLoader;
            ViewDispatcher = viewDispatcher;
            IocProvider = iocProvider;
        }

        protected IMvxViewModelLoader ViewModelLoader { get; }
        protected IMvxViewDispatcher ViewDispatcher { get; }
        protected IMvxIoCProvider IocProvider { get; }

        /// <summary>Deep-link routes: a URL matching the pattern opens the view model (or facade) type.</summary>
        protected static Dictionary<Regex, Type> Routes { get; } = new Dictionary<Regex, Type>();

        /// <summary>Adds the routes the assemblies declare with MvxNavigation attributes (a URL matches regardless of case).</summary>
        public static void LoadRoutes(IEnumerable<Assembly> assemblies)
        {
            lock (Routes)
                foreach (var route in assemblies.SelectMany(a => a.GetCustomAttributes<MvxNavigationAttribute>()))
                    Routes[new Regex(route.UriRegex, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase)] = route.ViewModelOrFacade;
        }

        public event EventHandler<IMvxNavigateEventArgs> WillNavigate;
        public event EventHandler<IMvxNavigateEventArgs> DidNavigate;
        public event EventHandler<IMvxNavigateEventArgs> WillClose;
        public event EventHandler<IMvxNavigateEventArgs> DidClose;
        public event EventHandler<ChangePresentationEventArgs> WillChangePresentation;
        public event EventHandler<ChangePresentationEventArgs> DidChangePresentation;

        protected virtual bool TryGetRoute(string url, out KeyValuePair<Regex, Type> entry)
        {
            lock (Routes)
                entry = Routes.FirstOrDefault(route => route.Key.IsMatch(url));
            return entry.Key != null;
        }

        /// <summary>The named groups the URL filled (an optional group it left out is no parameter).</summary>
        protected virtual IDictionary<string, string> BuildParamDictionary(Regex regex, Match match)
            => regex.GetGroupNames().Where(name => !int.TryParse(name, out _) && match.Groups[name].Success)
                .ToDictionary(name => name, name => match.Groups[name].Value);

        protected virtual Task<MvxViewModelInstanceRequest> NavigationRouteRequest(string path, IMvxBundle presentationBundle = null)
        {
            if (!TryGetRoute(path, out var entry))
                throw new MvxException($"Navigation route request could not be obtained for path: {path}");

            // Here a route's type is always loaded as a view model, even when it is an
            // IMvxNavigationFacade. MvvmCross instead resolves the facade and asks its
            // BuildViewModelRequest for the request.
            var request = new MvxViewModelInstanceRequest(entry.Value)
            {
                PresentationValues = presentationBundle?.SafeGetData(),
                ParameterValues = BuildParamDictionary(entry.Key, entry.Key.Match(path)),
            };
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, null);
            return Task.FromResult(request);
        }

        public virtual Task<bool> CanNavigate(string path) => Task.FromResult(TryGetRoute(path, out _));

        public virtual async Task<bool> Navigate(string path, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            // The cancellationToken is ignored by every method of this stub. MvvmCross, by
            // contrast, closes a view model with a default result when the token of a navigation
            // for a result is cancelled.
            var request = await NavigationRouteRequest(path, presentationBundle).ConfigureAwait(false);
            return await Show(request, request.ViewModelInstance, null).ConfigureAwait(false);
        }

        public virtual Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
            => Navigate(typeof(TViewModel), presentationBundle, cancellationToken);

        public virtual Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
            => Navigate(typeof(TViewModel), param, presentationBundle, cancellationToken);

        public virtual Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModelResult<TResult>
        {
            var request = Request(typeof(TViewModel), presentationBundle);
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, null);
            return ShowForResult<TResult>(request, (IMvxViewModelResult<TResult>)request.ViewModelInstance);
        }

        public virtual Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var request = Request(typeof(TViewModel), presentationBundle);
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, param);
            return ShowForResult<TResult>(request, (IMvxViewModelResult<TResult>)request.ViewModelInstance);
        }

        public virtual Task<bool> Navigate(Type viewModelType, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = Request(viewModelType, presentationBundle);
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, null);
            return Show(request, request.ViewModelInstance, null);
        }

        public virtual Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = Request(viewModelType, presentationBundle);
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, param);
            return Show(request, request.ViewModelInstance, null);
        }

        private static MvxViewModelInstanceRequest Request(Type viewModelType, IMvxBundle presentationBundle)
            => new MvxViewModelInstanceRequest(viewModelType) { PresentationValues = presentationBundle?.SafeGetData() };

        /// <summary>
        /// Raises WillNavigate, shows through the dispatcher, waits for the view model's Initialize to finish
        /// (its failure stays on InitializeTask), then raises DidNavigate.
        /// </summary>
        private async Task<bool> Show(MvxViewModelRequest request, IMvxViewModel viewModel, Action beforeShow)
        {
            var args = new MvxNavigateEventArgs(viewModel, NavigationMode.Show);
            WillNavigate?.Invoke(this, args);
            beforeShow?.Invoke();
            var shown = await ViewDispatcher.ShowViewModel(request).ConfigureAwait(false);
            if (viewModel.InitializeTask != null)
                await viewModel.InitializeTask.TaskCompleted.ConfigureAwait(false);
            DidNavigate?.Invoke(this, args);
            return shown;
        }

        /// <summary>Completes with the result handed to Close(viewModel, result), or default when the view went away without one.</summary>
        private async Task<TResult> ShowForResult<TResult>(MvxViewModelRequest request, IMvxViewModelResult<TResult> viewModel)
        {
            var closed = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            await Show(request, viewModel, () => viewModel.CloseCompletionSource = closed).ConfigureAwait(false);
            try
            {
                return await closed.Task.ConfigureAwait(false) is TResult result ? result : default;
            }
            catch (OperationCanceledException)
            {
                return default;
            }
        }

        public virtual async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            var args = new MvxNavigateEventArgs(viewModel, NavigationMode.Close);
            WillClose?.Invoke(this, args);
            var closed = await ViewDispatcher.ChangePresentation(new MvxClosePresentationHint(viewModel)).ConfigureAwait(false);
            DidClose?.Invoke(this, args);
            return closed;
        }

        /// <summary>The result reaches the awaiting caller before the view closes, so the view's teardown cannot cancel it.</summary>
        public virtual Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            viewModel.CloseCompletionSource?.TrySetResult(result);
            return Close(viewModel, cancellationToken);
        }

        public virtual async Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
        {
            var args = new ChangePresentationEventArgs(hint);
            WillChangePresentation?.Invoke(this, args);
            var changed = await ViewDispatcher.ChangePresentation(hint).ConfigureAwait(false);
            DidChangePresentation?.Invoke(this, args);
            return changed;
        }
    }
}
