/*
 * MvvmCross Android presenter that changes how fragments are shown and closed. A fragment whose
 * host view model differs from the current activity's is deferred: the request is stored, the host
 * activity is launched, and the request is shown again when an activity resumes. Closing tries the
 * nested host's child fragment manager, then the current fragment manager, and finishes the
 * current activity if neither closes anything. Attribute lookup first makes sure the Android setup
 * singleton is initialized.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace LorveNex.Droid
{
    public class ZaldevanViewPresenter : MvxAndroidViewPresenter
    {
        public ZaldevanViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
            : base(androidViewAssemblies)
        {
        }

        /// <summary>
        /// Runs on every activity lifecycle change, but acts only on resume.
        /// </summary>
        protected override async void ActivityLifetimeListenerOnActivityChanged(object sender, MvxActivityEventArgs e)
        {
            if (e.ActivityState == MvxActivityState.OnResume)
            {
                if (PendingRequest != null)
                {
                    // The stored request is cleared only when showing it succeeds; otherwise it
                    // stays and is tried again on the next resume.
                    var showWasSuccess = await Show(PendingRequest);
                    if (showWasSuccess)
                        PendingRequest = null;
                }
            }
        }

        protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            if (attribute.FragmentHostViewType != null)
            {
                var host = GetFragmentByViewType(attribute.FragmentHostViewType);
                if (host != null)
                {
                    // A nested fragment is closed through its host's child manager when that host
                    // fragment can be found.
                    if (TryPerformCloseFragmentTransaction(host.ChildFragmentManager, attribute))
                    {
                        return Task.FromResult(true);
                    }
                }
            }

            // Without a host, or when the nested close fails, the close falls back to the current
            // activity's fragment manager.
            if (TryPerformCloseFragmentTransaction(CurrentFragmentManager, attribute))
            {
                return Task.FromResult(true);
            }

            // When no fragment transaction closes anything, the whole current activity is
            // finished; the method reports success either way, and does nothing more if there is
            // no current activity.
            CurrentActivity?.Finish();
            return Task.FromResult(true);
        }

        protected override Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (attribute.FragmentHostViewType != null)
            {
                // Nested fragments skip the activity checks below.
                ShowNestedFragment(view, attribute, request);
                return Task.FromResult(true);
            }


            // A missing host type is filled in with the current activity's view-model type, so the
            // comparison below matches and the fragment goes into the current activity.
            if (attribute.ActivityHostViewModelType == null)
                attribute.ActivityHostViewModelType = GetCurrentActivityViewModelType();

            var currentActivityViewModelType = GetCurrentActivityViewModelType();
            if (attribute.ActivityHostViewModelType != currentActivityViewModelType)
            {
                // We want one activity type but are currently displaying another.
                // Therefore we need to first launch that activity, and
                // we should then show the fragment after that activity has launched
                // (and we should present this request again)
                PendingRequest = request;
                // Here the request is stored for the resume handler above and the host activity is
                // launched.
                ShowHostActivity(attribute);
                // False tells the caller the fragment was not shown yet; it appears when the
                // resumed activity replays PendingRequest.
                return Task.FromResult(false);
            }

            // FrameLayout container is A requirement for the V4.Fragment implementation
            var fragmentHolder = CurrentActivity.FindViewById(attribute.FragmentContentId);
            // The attribute's FragmentContentId must name a view in the current activity,
            // otherwise the show fails with this exception before any transaction starts.
            if (fragmentHolder == null)
            {
                throw new NullReferenceException("FrameLayout to show Fragment not found");
            }

            PerformShowFragmentTransaction(CurrentFragmentManager, attribute, request);
            return Task.FromResult(true);
        }


        public override MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            // The setup singleton is made available and initialized before the base method looks
            // up the presentation attribute.
            var singleton = MvxAndroidSetupSingleton.EnsureSingletonAvailable(Application.Context);
            singleton.EnsureInitialized();
            
            return base.GetPresentationAttribute(request);
        }
    }
}
