/*
 * Extends the MvvmCross navigation service in three ways: message-driven modal queues, deep-link
 * routing through facades, and a stack of pending modal results that close hints complete.
 * Badge-earned and challenge-completed messages are subscribed in the constructor. Each modal is
 * shown under an async lock, and the next waits for the DidClose event of the matching view model.
 * Route requests match the URL against registered patterns and build parameters from named groups.
 * When the route type is a facade, the facade chooses the view model and its instance.
 */
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.DeveloperTools;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Common.ViewModels.Challenges;
using MvvmCross;
using MvvmCross.Core;
using MvvmCross.Exceptions;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Nito.AsyncEx;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Navigation.PresentationHints;
using PelraRio.Domain;
using PelraRio.Domain.Tournaments;

namespace PelraRio.Common.Navigation
{
    public class ZaldevanNavigationService : MvxNavigationService
    {
        /// <summary>
        /// The start of every deep-link route (its MvxNavigation pattern): the schemes and hosts DeepLinkingActivity
        /// accepts and the hosts of the configs' share links (ShareAppDomain, ProfileBaseUrl).
        /// </summary>
        internal const string LinkPrefix = @"^(?:https?|com\.zaldevan)://(?:[\w.-]+\.links-app\.example|links-site\.example|[\w.-]+\.fishlog\.example)";

        private readonly IMvxMessenger _messenger;
        private readonly IAppConfig _appConfig;
        /// <summary>
        /// MvvmCross messenger subscriptions last only while their token is referenced, so these
        /// fields keep both modal handlers alive for the service's lifetime.
        /// </summary>
        private readonly MvxSubscriptionToken _badgeEarnedSubscriptionToken;
        private readonly MvxSubscriptionToken _challengeCompletedSubscriptionToken;
        /// <summary>
        /// One lock is shared by every ShowModals call, so a badge queue and a challenge queue
        /// never present at the same time.
        /// </summary>
        private readonly AsyncLock _modalLock;

        /// <summary>
        /// Completed last in, first out: each CloseModalHostHint pops the most recently pushed
        /// source and completes it with the hint's bundle.
        /// </summary>
        protected Stack<TaskCompletionSource<Object>> _pendingModalResults;

        public ZaldevanNavigationService(
            IMvxViewModelLoader viewModelLoader,
            IMvxViewDispatcher viewDispatcher,
            IMvxIoCProvider iocProvider)
            : base(viewModelLoader, viewDispatcher, iocProvider)
        {
            _modalLock = new AsyncLock();
            _pendingModalResults = new Stack<TaskCompletionSource<Object>>();
            // The messenger is required and its absence throws, while the app config is taken as
            // resolved and is first read in TryGetRoute.
            _messenger = iocProvider.Resolve<IMvxMessenger>() ??
                throw new ArgumentNullException(nameof(IMvxMessenger));

            _appConfig = iocProvider.Resolve<IAppConfig>();

            _badgeEarnedSubscriptionToken = _messenger.Subscribe<BadgeEarnedMessage>(OnBadgeEarnedMessage);
            _challengeCompletedSubscriptionToken = _messenger.Subscribe<ChallengeCompletedMessage>(OnChallengeCompleted);
        }

        private void OnChallengeCompleted(ChallengeCompletedMessage message)
        {
            // The task is not awaited here, so the messenger callback returns while the
            // participations are still shown one after another.
            ShowModals<UserChallengeDetailsViewModel, Participation>(message.Participations).Ignore();
        }

        private void OnBadgeEarnedMessage(BadgeEarnedMessage badgeEarnedMessage)
        {
            // Only badges whose key is not marked Seen are shown. For example, keys A (seen) and B
            // (unseen) produce a bundle with just B, and if every key is seen no modal opens.
            var badges = badgeEarnedMessage.Badges.Where(kvp => !kvp.Key.Seen);

            if(!badges.Any())
                return;

            // badges is a deferred query that is evaluated again here, pairing each unseen key
            // with its original value.
            var bundle =
                new BadgeEarnedBundle(badges.ToDictionary(kvp => kvp.Key, kvp => kvp.Value), true);

            ShowModal<BadgeEarnedViewModel, BadgeEarnedBundle>(bundle).Ignore();
        }

        private Task ShowModal<TViewModel, TParam>(TParam parameter)
            where TViewModel : IMvxViewModel<TParam>
            where TParam : class
            => ShowModals<TViewModel, TParam>(parameter.SafeYield());

        private async Task ShowModals<TViewModel, TParam>(IEnumerable<TParam> parameters)
            where TViewModel : IMvxViewModel<TParam>
            where TParam : class
        {
            // The lock is held until every parameter has been shown and closed, so a second call
            // waits here and its modals queue rather than overlap.
            using var _ = await _modalLock.LockAsync().ConfigureAwait(false);

            foreach (var parameter in parameters)
            {
                // A fresh completion source is made for each parameter, and it finishes when a
                // view model of type TViewModel closes.
                var tcs = new TaskCompletionSource<Boolean>();

                void Handler(object sender, IMvxNavigateEventArgs args)
                {
                    // Matching is by view model type, not by instance.
                    if (args.ViewModel is TViewModel)
                    {
                        tcs.TrySetResult(true);
                    }
                }

                // The handler is attached before navigating, so a close raised while Navigate is
                // still running is not missed.
                DidClose += Handler;

                await Navigate<TViewModel, TParam>(parameter).ConfigureAwait(false);

                // This wait has no timeout, so the loop and the lock advance only after the close
                // event arrives.
                await tcs.Task.ConfigureAwait(false);

                DidClose -= Handler;

                // Pauses 100 ms between consecutive modals before the next one navigates.
                await Task.Delay(100).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The database restore route is a developer tool: followed only where the config enables it.
        /// </summary>
        protected override bool TryGetRoute(string url, out KeyValuePair<Regex, Type> entry)
            => base.TryGetRoute(url, out entry) && (entry.Value != typeof(RestoreDatabaseViewModel)
                                                    || _appConfig.EnableDatabaseRestoreDeepLink);

        /// <summary>
        /// Resolves a URL into a request that carries a loaded view model instance. For example, a
        /// challenge link ending in "/challenge/42" yields a parameter dictionary holding
        /// challengeId "42" and routes to the challenge facade.
        /// </summary>
        protected override async Task<MvxViewModelInstanceRequest> NavigationRouteRequest(string path,
            IMvxBundle presentationBundle = null)
        {
            // This goes through the overridden TryGetRoute, so a disabled database-restore link
            // throws here like an unknown URL.
            if (!TryGetRoute(path, out var entry))
            {
                throw new MvxException(
                    $"Navigation route request could not be obtained for path: {path}");
            }

            var regex = entry.Key;
            var match = regex.Match(path);

            var paramDict = BuildParamDictionary(regex, match);
            var parameterValues = new MvxBundle(paramDict);

            Type viewModelType = entry.Value;
            var request = new MvxViewModelInstanceRequest(viewModelType)
            {
                PresentationValues = presentationBundle?.SafeGetData(),
                ParameterValues = parameterValues?.SafeGetData(),
            };

            // Facade route types are built through IoC so their constructor dependencies are
            // injected. They are then asked for the real target instead of being loaded as view
            // models.
            if (viewModelType.GetInterfaces().Contains(typeof(IMvxNavigationFacade)))
            {
                var facade = (IMvxNavigationFacade)Mvx.IoCProvider.IoCConstruct(viewModelType);
                try
                {
                    var facadeRequest = await facade.BuildViewModelRequest(path, paramDict).ConfigureAwait(false);
                    if (facadeRequest == null)
                    {
                        throw new MvxException(
                            $"{nameof(MvxNavigationService)}: Facade did not return a valid {nameof(MvxViewModelRequest)}.");
                    }

                    // The facade's view model type replaces the route's type, and its parameters
                    // replace the route's only when non-null. Presentation values from the caller
                    // are kept.
                    request.ViewModelType = facadeRequest.ViewModelType;
                    if (facadeRequest.ParameterValues != null)
                    {
                        request.ParameterValues = facadeRequest.ParameterValues;
                    }

                    // An instance request that carries an instance is used as it is. Otherwise the
                    // loader creates one from the merged request.
                    if (facadeRequest is MvxViewModelInstanceRequest instanceRequest)
                    {
                        request.ViewModelInstance = instanceRequest.ViewModelInstance ??
                                                    ViewModelLoader.LoadViewModel(request, null);
                    }
                    else
                    {
                        request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, null);
                    }
                }
                catch (Exception exception)
                {
                    // Any failure, including a null facade request, is rethrown wrapped with the
                    // URL and the facade type.
                    throw exception.MvxWrap(
                        $"{nameof(MvxNavigationService)}: Exception thrown while processing URL: {path} with RoutingFacade: {viewModelType}");
                }
            }
            else
            {
                // A plain view model route is loaded directly with the parameters taken from the
                // URL.
                request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, null);
            }

            return request;
        }

        public override Task<bool> ChangePresentation(MvxPresentationHint hint,
            CancellationToken cancellationToken = new CancellationToken())
        {
            // Only a CloseModalHostHint touches the stack, and with an empty stack it is simply
            // passed on. Every hint still reaches the base presenter.
            if (hint is CloseModalHostHint closeModalHint)
            {
                if(_pendingModalResults.Any())
                    _pendingModalResults.Pop().TrySetResult(closeModalHint.Bundle);
            }

            return base.ChangePresentation(hint, cancellationToken);
        }
    }
}
