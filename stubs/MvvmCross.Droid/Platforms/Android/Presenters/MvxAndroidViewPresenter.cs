// Stand-in for MvvmCross (Android presenter): the working presenter base. It receives every Show and Close, finds the
// view for a view model (the view/view-model pairing of MvxActivity<T>, MvxFragment<T>, ... in the view assemblies)
// and how to show it (its presentation attribute), and keeps the stack of shown views: each view model with its view
// and, for a fragment, its host and container. Android is not on these machines, so the presenter also does Android's
// part for what it shows, and no more: it creates the activity or fragment, hands it its view model, runs the view's
// Android lifecycle as Android calls it (an activity's OnCreate, then OnStart/OnResume when on screen, OnPause/OnStop
// when covered, OnDestroy when finished, OnNewIntent when a singleTask one is started again; a fragment is added to its
// host's fragment manager, which creates it and its view, and removed from it when closed), gives an activity the
// fragment containers its fragments name that its own content lacks, raises the activity's resume, and runs the view
// model's view lifecycle (created, appearing/appeared, disappearing/disappeared, destroy) as views are shown, covered,
// uncovered and closed. As on Android's main thread,
// requests, finished activities and the back button are handled one at a time, in the order they come; the async part of a
// view model's lifecycle call is followed until it ends (IsWorking). An exception a view's lifecycle code throws is raised
// as ViewFailed (the view stays shown); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Base;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>One shown view: its view model, its view (the Activity or Fragment) and, for a fragment, where it is.</summary>
    public class MvxShownView
    {
        internal MvxShownView(IMvxViewModel viewModel, object view, MvxAndroidPresentationAttribute attribute, MvxShownView host, int containerId, bool addedToBackStack)
        {
            ViewModel = viewModel;
            View = view;
            Attribute = attribute;
            Host = host;
            ContainerId = containerId;
            AddedToBackStack = addedToBackStack;
        }

        public IMvxViewModel ViewModel { get; }

        public object View { get; }

        public Type ViewType => View.GetType();

        public MvxAndroidPresentationAttribute Attribute { get; }

        /// <summary>The activity, or the fragment, whose fragment manager holds this fragment; null for an activity.</summary>
        public MvxShownView Host { get; }

        public int ContainerId { get; }

        public bool AddedToBackStack { get; }

        public bool IsActivity => View is Activity;

        public bool IsDialog => Attribute is MvxDialogFragmentPresentationAttribute;

        /// <summary>On screen: in the top activity and the newest fragment of its container.</summary>
        public bool IsVisible { get; internal set; }

        internal bool IsCreated { get; set; }

        public override string ToString() => $"{ViewType.Name} ({ViewModel?.GetType().Name})";
    }

    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        private readonly object _lock = new object();
        private readonly object _mainThread = new object();
        private int _calls;
        private readonly List<(int Call, MvxShownView Shown)> _working = new List<(int, MvxShownView)>();
        private readonly List<MvxShownView> _shown = new List<MvxShownView>();
        private Dictionary<Type, List<Type>> _viewsByViewModel;
        private readonly Dictionary<Type, IList<MvxAndroidPresentationAttribute>> _attributes = new Dictionary<Type, IList<MvxAndroidPresentationAttribute>>();
        private IMvxViewModel _closing;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            AndroidViewAssemblies = androidViewAssemblies.ToList();
        }

        /// <summary>The presenter the setup registered, if any.</summary>
        internal static MvxAndroidViewPresenter Current
            => Mvx.IoCProvider.TryResolve<IMvxViewPresenter>(out var presenter) ? presenter as MvxAndroidViewPresenter : null;

        public IReadOnlyList<Assembly> AndroidViewAssemblies { get; }

        /// <summary>Every shown view, oldest first.</summary>
        public IReadOnlyList<MvxShownView> ShownViews
        {
            get { lock (_lock) return _shown.ToList(); }
        }

        /// <summary>The views on screen, oldest first: the top activity, the newest fragment of each of its containers, its dialogs.</summary>
        public IReadOnlyList<MvxShownView> VisibleViews
        {
            get { lock (_lock) return _shown.Where(s => s.IsVisible).ToList(); }
        }

        /// <summary>Raised after the stack changed.</summary>
        public event EventHandler ShownViewsChanged;

        /// <summary>A view's lifecycle code threw (the sender is the view); without a listener it is written to the trace.</summary>
        public event EventHandler<Exception> ViewFailed;

        /// <summary>How many times a view model's view lifecycle has been called (as a change of the stack calls it) so far.</summary>
        public int LifecycleCalls
        {
            get { lock (_lock) return _calls; }
        }

        /// <summary>
        /// True while the async part of a lifecycle call made after the given one (an async void ViewAppeared that asks the
        /// server what to show, say) still runs and its view is on screen: what it brings is on its way.
        /// </summary>
        public bool IsWorking(int afterCall)
        {
            lock (_lock)
                return _working.Any(w => w.Call > afterCall && w.Shown.IsVisible);
        }

        /// <summary>A fragment request waiting for its host activity to resume.</summary>
        protected MvxViewModelRequest PendingRequest { get; set; }

        public virtual Activity CurrentActivity
        {
            get { lock (_lock) return (Activity)TopActivity()?.View; }
        }

        protected virtual FragmentManager CurrentFragmentManager => (CurrentActivity as FragmentActivity)?.SupportFragmentManager;

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            using var turn = MainThread();
            var attribute = (MvxAndroidPresentationAttribute)GetPresentationAttribute(request);
            switch (attribute)
            {
                case MvxActivityPresentationAttribute activity:
                    return ShowActivity(activity.ViewType, activity, request);
                case MvxDialogFragmentPresentationAttribute dialog:
                    return ShowDialogFragment(dialog.ViewType, dialog, request);
                case MvxFragmentPresentationAttribute fragment:
                    return ShowFragment(fragment.ViewType, fragment, request);
                default:
                    throw new MvxException($"No presentation for {attribute?.GetType().Name}");
            }
        }

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint)
            => hint is MvxClosePresentationHint close ? Close(close.ViewModelToClose) : Task.FromResult(false);

        /// <summary>Closes the newest view of the view model; a view model that no view shows is not closed.</summary>
        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            using var turn = MainThread();
            MvxShownView shown;
            lock (_lock)
                shown = _shown.LastOrDefault(s => ReferenceEquals(s.ViewModel, viewModel));
            if (shown == null)
                return Task.FromResult(false);

            _closing = viewModel;
            try
            {
                switch (shown.Attribute)
                {
                    case MvxActivityPresentationAttribute activity:
                        return CloseActivity(viewModel, activity);
                    case MvxDialogFragmentPresentationAttribute dialog:
                        return CloseDialogFragment(viewModel, dialog);
                    default:
                        return CloseFragment(viewModel, (MvxFragmentPresentationAttribute)shown.Attribute);
                }
            }
            finally
            {
                _closing = null;
            }
        }

        /// <summary>
        /// The attribute of the view that presents the request's view model. A view with several fragment attributes
        /// takes the one whose host is the current activity's view model, else its first.
        /// </summary>
        public virtual MvxBasePresentationAttribute GetPresentationAttribute(MvxViewModelRequest request)
        {
            var viewType = GetViewType(request.ViewModelType);
            var attributes = GetAttributes(viewType);
            if (attributes.Count == 1)
                return attributes[0];
            var hostType = GetCurrentActivityViewModelType();
            return attributes.OfType<MvxFragmentPresentationAttribute>().FirstOrDefault(a => a.ActivityHostViewModelType == hostType)
                   ?? attributes[0];
        }

        protected virtual Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (BringToFront(view))
                return Task.FromResult(true);
            var viewModel = LoadViewModel(request);
            var activity = (Activity)CreateView(view, viewModel);
            var containers = CreateFragmentContainers(activity, viewModel.GetType());
            activity.SetContentView(containers);
            Run(activity, activity.PerformCreate);
            AddMissingContainers(activity, containers);
            Change(() =>
            {
                var below = TopActivity();
                _shown.Add(new MvxShownView(viewModel, activity, attribute, null, 0, true));
                // An activity marked NoHistory (its [Activity]) finishes once another is started over it, as on Android.
                if (below?.ViewType.GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    RemoveWithChildren(below);
            });
            Resumed(activity);
            ActivityLifetimeListenerOnActivityChanged(this, new MvxActivityEventArgs(activity, MvxActivityState.OnCreate));
            ActivityLifetimeListenerOnActivityChanged(this, new MvxActivityEventArgs(activity, MvxActivityState.OnResume));
            return Task.FromResult(true);
        }

        /// <summary>Launches the activity of the fragment's host view model (a new one, as Android starts it).</summary>
        protected virtual void ShowHostActivity(MvxFragmentPresentationAttribute attribute)
        {
            var hostViewType = GetViewType(attribute.ActivityHostViewModelType);
            var hostAttribute = GetAttributes(hostViewType).OfType<MvxActivityPresentationAttribute>().FirstOrDefault()
                                ?? throw new MvxException($"{hostViewType.Name} is not an activity");
            ShowActivity(hostViewType, hostAttribute, new MvxViewModelRequest(attribute.ActivityHostViewModelType));
        }

        /// <summary>
        /// A resumed activity shows the fragment request that waited for it. (Android resumes an activity the
        /// presenter launched, or the one below a finished activity.)
        /// </summary>
        protected virtual async void ActivityLifetimeListenerOnActivityChanged(object sender, MvxActivityEventArgs e)
        {
            if (e.ActivityState == MvxActivityState.OnResume && PendingRequest != null)
            {
                var request = PendingRequest;
                PendingRequest = null;
                await Show(request);
            }
        }

        protected virtual Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            if (attribute.FragmentHostViewType != null)
            {
                ShowNestedFragment(view, attribute, request);
                return Task.FromResult(true);
            }
            if (attribute.ActivityHostViewModelType == null)
                attribute.ActivityHostViewModelType = GetCurrentActivityViewModelType();
            if (attribute.ActivityHostViewModelType != GetCurrentActivityViewModelType())
            {
                PendingRequest = request;
                ShowHostActivity(attribute);
                return Task.FromResult(false);
            }
            PerformShowFragmentTransaction(CurrentFragmentManager, attribute, request);
            return Task.FromResult(true);
        }

        protected virtual void ShowNestedFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var host = GetFragmentByViewType(attribute.FragmentHostViewType)
                       ?? throw new MvxException($"Could not find the host fragment {attribute.FragmentHostViewType.Name} of {view.Name}");
            PerformShowFragmentTransaction(host.ChildFragmentManager, attribute, request);
        }

        protected virtual Task<bool> ShowDialogFragment(Type view, MvxDialogFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var viewModel = LoadViewModel(request);
            var dialog = CreateView(view, viewModel);
            Change(() =>
            {
                var host = TopActivity() ?? throw new MvxException($"No activity to show the dialog {view.Name} on");
                _shown.Add(new MvxShownView(viewModel, dialog, attribute, host, 0, attribute.AddToBackStack));
            });
            return Task.FromResult(true);
        }

        /// <summary>
        /// Shows the request's fragment in the container of the manager's host. It replaces the container's newest
        /// fragment (that one stays, covered, when this transaction is on the back stack) unless the attribute asks to
        /// add over it. A back-stack name on the attribute first pops the back stack down to that entry.
        /// </summary>
        protected virtual void PerformShowFragmentTransaction(FragmentManager fragmentManager, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var viewModel = LoadViewModel(request);
            var fragment = CreateView(attribute.ViewType, viewModel);
            Change(() =>
            {
                var host = HostOf(fragmentManager) ?? TopActivity() ?? throw new MvxException($"No activity to show {attribute.ViewType.Name} in");
                if (!string.IsNullOrEmpty(attribute.PopBackStackImmediateName))
                    PopDownTo(host, attribute.PopBackStackImmediateName, attribute.PopBackStackImmediateFlag == MvxPopBackStack.Inclusive);
                var previous = _shown.LastOrDefault(s => s.Host == host && s.ContainerId == attribute.FragmentContentId && !s.IsDialog);
                if (previous != null && !attribute.AddFragment && !attribute.AddToBackStack)
                    RemoveWithChildren(previous);
                _shown.Add(new MvxShownView(viewModel, fragment, attribute, host, attribute.FragmentContentId, attribute.AddToBackStack));
            });
        }

        protected virtual Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            MvxShownView shown;
            lock (_lock)
                shown = _shown.LastOrDefault(s => ReferenceEquals(s.ViewModel, viewModel) && s.IsActivity);
            if (shown == null)
                return Task.FromResult(false);
            var activity = (Activity)shown.View;
            activity.Finish();
            OnActivityFinished(activity);
            return Task.FromResult(true);
        }

        protected virtual Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
        {
            if (attribute.FragmentHostViewType != null)
            {
                var host = GetFragmentByViewType(attribute.FragmentHostViewType);
                if (host != null && TryPerformCloseFragmentTransaction(host.ChildFragmentManager, attribute))
                    return Task.FromResult(true);
            }
            return Task.FromResult(TryPerformCloseFragmentTransaction(CurrentFragmentManager, attribute));
        }

        protected virtual Task<bool> CloseDialogFragment(IMvxViewModel viewModel, MvxDialogFragmentPresentationAttribute attribute)
        {
            MvxShownView shown;
            lock (_lock)
                shown = _shown.LastOrDefault(s => ReferenceEquals(s.ViewModel, viewModel) && s.IsDialog);
            if (shown == null)
                return Task.FromResult(false);
            Change(() => RemoveWithChildren(shown));
            return Task.FromResult(true);
        }

        /// <summary>
        /// Closes the newest fragment of the attribute's view in the manager's host (the one of the view model being
        /// closed, if it is there). False when the manager's host holds none.
        /// </summary>
        protected virtual bool TryPerformCloseFragmentTransaction(FragmentManager fragmentManager, MvxFragmentPresentationAttribute fragmentAttribute)
        {
            var closed = false;
            Change(() =>
            {
                var host = HostOf(fragmentManager);
                if (host == null)
                    return;
                var candidates = _shown.Where(s => s.Host == host && s.ViewType == fragmentAttribute.ViewType).ToList();
                var shown = candidates.LastOrDefault(s => ReferenceEquals(s.ViewModel, _closing)) ?? candidates.LastOrDefault();
                if (shown == null)
                    return;
                RemoveWithChildren(shown);
                closed = true;
            });
            return closed;
        }

        /// <summary>The newest shown fragment of the view type, in the current activity.</summary>
        protected virtual Fragment GetFragmentByViewType(Type type)
        {
            lock (_lock)
            {
                var activity = TopActivity();
                return (Fragment)_shown.LastOrDefault(s => s.ViewType == type && s.View is Fragment && RootOf(s) == activity)?.View;
            }
        }

        protected virtual Type GetCurrentActivityViewModelType() => (CurrentActivity as IMvxAndroidView)?.ViewModel?.GetType();

        /// <summary>An activity finished: it leaves the stack with all it hosts, and the activity below resumes.</summary>
        internal void OnActivityFinished(Activity activity)
        {
            using var turn = MainThread();
            Activity resumed = null;
            var removed = false;
            Change(() =>
            {
                var shown = _shown.LastOrDefault(s => s.View == activity);
                if (shown == null)
                    return;
                var wasTop = shown == TopActivity();
                RemoveWithChildren(shown);
                removed = true;
                if (wasTop)
                    resumed = (Activity)TopActivity()?.View;
            });
            if (!removed)
                return;
            ActivityLifetimeListenerOnActivityChanged(this, new MvxActivityEventArgs(activity, MvxActivityState.OnDestroy));
            Resumed(resumed);
            if (resumed != null)
                ActivityLifetimeListenerOnActivityChanged(this, new MvxActivityEventArgs(resumed, MvxActivityState.OnResume));
        }

        /// <summary>Android tells the application's activity callbacks that the activity resumed.</summary>
        private static void Resumed(Activity activity)
        {
            if (activity != null)
                (Application.Context as Application)?.DispatchActivityResumed(activity);
        }

        /// <summary>
        /// As Android does, the fragments a view's own code added to it (a Forms page's fragment; not views of this presenter)
        /// follow it: paused when it is covered or closed, resumed when it is uncovered.
        /// </summary>
        private void ResumeHosted(IEnumerable<MvxShownView> views, bool resume, List<MvxShownView> before)
        {
            var presented = new HashSet<object>(before.Concat(ShownViews).Select(s => s.View));
            foreach (var shown in views.ToList())
            {
                var manager = ManagerIn(shown.View);
                foreach (var hosted in manager?.Fragments.Where(f => !presented.Contains(f)) ?? Enumerable.Empty<Fragment>())
                {
                    if (resume)
                        hosted.OnResume();
                    else
                        hosted.OnPause();
                }
            }
        }

        /// <summary>A fragment went away by itself (a dialog dismissed): it leaves the stack.</summary>
        internal void OnFragmentGone(Fragment fragment)
        {
            using var turn = MainThread();
            Change(() =>
            {
                var shown = _shown.LastOrDefault(s => s.View == fragment);
                if (shown != null)
                    RemoveWithChildren(shown);
            });
        }

        /// <summary>The back button in the activity: its newest dialog, else its newest back-stacked fragment, leaves. False when there is none.</summary>
        internal bool PopBackStack(Activity activity)
        {
            using var turn = MainThread();
            var popped = false;
            Change(() =>
            {
                var root = _shown.LastOrDefault(s => s.View == activity);
                if (root == null)
                    return;
                var inActivity = _shown.Where(s => s != root && RootOf(s) == root).ToList();
                var shown = inActivity.LastOrDefault(s => s.IsDialog) ?? inActivity.LastOrDefault(s => s.AddedToBackStack);
                if (shown == null)
                    return;
                RemoveWithChildren(shown);
                popped = true;
            });
            return popped;
        }

        private IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instance && instance.ViewModelInstance != null)
                return instance.ViewModelInstance;
            return Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
        }

        /// <summary>Creates the view as Android would (its constructor only) and hands it its view model.</summary>
        private static object CreateView(Type viewType, IMvxViewModel viewModel)
        {
            var view = Activator.CreateInstance(viewType, true);
            if (view is IMvxAndroidView androidView)
                androidView.ViewModel = viewModel;
            return view;
        }

        /// <summary>The containers the activity's own content (set in its OnCreate) lacks are added to it.</summary>
        private static void AddMissingContainers(Activity activity, FrameLayout containers)
        {
            if (activity.ContentView == containers)
                return;
            if (!(activity.ContentView is ViewGroup content))
            {
                activity.SetContentView(containers);
                return;
            }
            for (var i = containers.ChildCount - 1; i >= 0; i--)
            {
                var container = containers.GetChildAt(i);
                if (content.FindViewById(container.Id) != null)
                    continue;
                containers.RemoveView(container);
                content.AddView(container);
            }
        }

        /// <summary>
        /// Android's main thread, held while a request, a finished activity or the back button is handled: they are handled one
        /// at a time, in the order they come; one that the handling's own code makes (on its thread) is handled within it.
        /// </summary>
        private IDisposable MainThread() => new Turn(_mainThread);

        private sealed class Turn : IDisposable
        {
            private readonly object _gate;

            public Turn(object gate) => System.Threading.Monitor.Enter(_gate = gate);

            public void Dispose() => System.Threading.Monitor.Exit(_gate);
        }

        /// <summary>
        /// Calls the view model's view lifecycle method; one that is async (async void) is followed until it ends, in a context that
        /// its start takes (and leaves at once, so that what it starts in turn runs as before).
        /// </summary>
        private void Call(MvxShownView shown, string method, Action<IMvxViewModel> call)
        {
            if (shown.ViewModel == null)
                return;
            var previous = System.Threading.SynchronizationContext.Current;
            if (shown.ViewModel.GetType().GetMethod(method, Type.EmptyTypes)?.GetCustomAttribute<System.Runtime.CompilerServices.AsyncStateMachineAttribute>() != null)
                System.Threading.SynchronizationContext.SetSynchronizationContext(new LifecycleCall(this, shown, previous));
            try
            {
                call(shown.ViewModel);
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private sealed class LifecycleCall : System.Threading.SynchronizationContext
        {
            private readonly MvxAndroidViewPresenter _presenter;
            private readonly (int Call, MvxShownView Shown) _call;
            private readonly System.Threading.SynchronizationContext _previous;

            public LifecycleCall(MvxAndroidViewPresenter presenter, MvxShownView shown, System.Threading.SynchronizationContext previous)
            {
                _presenter = presenter;
                _previous = previous;
                lock (presenter._lock)
                    _call = (++presenter._calls, shown);
            }

            public override void OperationStarted()
            {
                lock (_presenter._lock)
                    _presenter._working.Add(_call);
                SetSynchronizationContext(_previous);
            }

            public override void OperationCompleted()
            {
                lock (_presenter._lock)
                    _presenter._working.Remove(_call);
            }
        }

        /// <summary>Runs a step of a view's lifecycle; what it throws is raised as ViewFailed.</summary>
        private void Run(object view, Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                if (ViewFailed != null)
                    ViewFailed(view, e);
                else
                    System.Diagnostics.Trace.WriteLine($"{view.GetType().Name}: {e}");
            }
        }

        /// <summary>The fragment manager a shown fragment belongs to: its host's.</summary>
        private static FragmentManager ManagerOf(MvxShownView shown) => ManagerIn(shown.Host?.View);

        /// <summary>The fragment manager of a view's fragments: an activity's, or a fragment's child manager.</summary>
        private static FragmentManager ManagerIn(object view)
            => view is FragmentActivity activity ? activity.SupportFragmentManager : (view as Fragment)?.ChildFragmentManager;

        /// <summary>Android's part as views are shown, covered, uncovered and closed.</summary>
        private void RunLifecycle(List<MvxShownView> hidden, List<MvxShownView> destroyed, List<MvxShownView> created, List<MvxShownView> appeared)
        {
            foreach (var shown in Enumerable.Reverse(hidden).Where(s => !destroyed.Contains(s) || s.IsActivity))
                Run(shown.View, () =>
                {
                    if (shown.View is Activity activity)
                        activity.PerformStop();
                    else if (shown.View is Fragment fragment && fragment.FragmentManager != null)
                    {
                        fragment.OnPause();
                        fragment.OnStop();
                    }
                });
            foreach (var shown in Enumerable.Reverse(destroyed))
                Run(shown.View, () =>
                {
                    if (shown.View is Activity activity)
                        activity.PerformDestroy();
                    else if (shown.View is Fragment fragment)
                        ManagerOf(shown)?.BeginTransaction().Remove(fragment).Commit();
                });
            foreach (var shown in created.Where(s => !s.IsActivity))
                Run(shown.View, () =>
                {
                    var manager = ManagerOf(shown);
                    var tag = (shown.Attribute as MvxFragmentPresentationAttribute)?.Tag;
                    if (shown.View is DialogFragment dialog)
                        dialog.Show(manager, tag);
                    else if (manager != null)
                        manager.BeginTransaction().Add(shown.ContainerId, (Fragment)shown.View, tag).Commit();
                });
            foreach (var shown in appeared)
                Run(shown.View, () =>
                {
                    if (shown.View is Activity activity)
                        activity.PerformResume();
                    else if (!created.Contains(shown) && shown.View is Fragment fragment && fragment.FragmentManager != null)
                    {
                        fragment.OnStart();
                        fragment.OnResume();
                    }
                });
        }

        /// <summary>The activity's content: an empty container for each fragment container id its fragments name.</summary>
        private FrameLayout CreateFragmentContainers(Activity activity, Type viewModelType)
        {
            var content = new FrameLayout(activity);
            var ids = ViewsByViewModel().Values.SelectMany(v => v).Distinct()
                .SelectMany(GetAttributes).OfType<MvxFragmentPresentationAttribute>()
                .Where(a => !(a is MvxDialogFragmentPresentationAttribute) && a.FragmentHostViewType == null
                            && (a.ActivityHostViewModelType == null || a.ActivityHostViewModelType.IsAssignableFrom(viewModelType)))
                .Select(a => a.FragmentContentId).Distinct();
            foreach (var id in ids)
                content.AddView(new FrameLayout(activity) { Id = id });
            return content;
        }

        protected virtual Type GetViewType(Type viewModelType)
        {
            if (viewModelType == null || !ViewsByViewModel().TryGetValue(viewModelType, out var views))
                throw new MvxException($"No view found for {viewModelType?.FullName}");
            return views[0];
        }

        /// <summary>View model type -> view types: the non-abstract Android views of the view assemblies, paired by their generic argument.</summary>
        private Dictionary<Type, List<Type>> ViewsByViewModel()
        {
            lock (_lock)
            {
                if (_viewsByViewModel != null)
                    return _viewsByViewModel;
                var map = new Dictionary<Type, List<Type>>();
                foreach (var type in AndroidViewAssemblies.SelectMany(LoadableTypes))
                {
                    if (type.IsAbstract || type.IsGenericTypeDefinition || !typeof(IMvxAndroidView).IsAssignableFrom(type))
                        continue;
                    var viewModelType = ViewModelTypeOf(type);
                    if (viewModelType == null)
                        continue;
                    if (!map.TryGetValue(viewModelType, out var list))
                        map[viewModelType] = list = new List<Type>();
                    list.Add(type);
                }
                foreach (var list in map.Values)
                    list.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
                return _viewsByViewModel = map;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>The view model type argument of the nearest generic Android view base (MvxActivity&lt;T&gt;, MvxFragment&lt;T&gt;, ...).</summary>
        private static Type ViewModelTypeOf(Type viewType)
        {
            for (var type = viewType; type != null; type = type.BaseType)
            {
                if (!type.IsGenericType)
                    continue;
                var definition = type.GetGenericTypeDefinition();
                if (definition.Assembly != typeof(MvxAndroidViewPresenter).Assembly)
                    continue;
                var argument = type.GetGenericArguments()[0];
                if (typeof(IMvxViewModel).IsAssignableFrom(argument))
                    return argument;
            }
            return null;
        }

        /// <summary>The view's presentation attributes (read once, view type and view model type filled in); an activity without one is shown as an activity, a fragment as a fragment of the current activity.</summary>
        private IList<MvxAndroidPresentationAttribute> GetAttributes(Type viewType)
        {
            lock (_lock)
            {
                if (_attributes.TryGetValue(viewType, out var cached))
                    return cached;
                var attributes = viewType.GetCustomAttributes(typeof(MvxAndroidPresentationAttribute), true).Cast<MvxAndroidPresentationAttribute>().ToList();
                if (attributes.Count == 0)
                    attributes.Add(typeof(Activity).IsAssignableFrom(viewType)
                        ? new MvxActivityPresentationAttribute()
                        : typeof(DialogFragment).IsAssignableFrom(viewType) ? new MvxDialogFragmentPresentationAttribute() : (MvxAndroidPresentationAttribute)new MvxFragmentPresentationAttribute());
                foreach (var attribute in attributes)
                {
                    attribute.ViewType = viewType;
                    attribute.ViewModelType = ViewModelTypeOf(viewType);
                }
                return _attributes[viewType] = attributes;
            }
        }

        // The stack. Callers hold _lock.

        private MvxShownView TopActivity() => _shown.LastOrDefault(s => s.IsActivity);

        private static MvxShownView RootOf(MvxShownView shown)
        {
            while (shown.Host != null)
                shown = shown.Host;
            return shown;
        }

        /// <summary>The activity whose support fragment manager, or the fragment whose child fragment manager, this is.</summary>
        private MvxShownView HostOf(FragmentManager fragmentManager)
        {
            if (fragmentManager == null)
                return null;
            return _shown.LastOrDefault(s => s.View is FragmentActivity a ? a.SupportFragmentManager == fragmentManager
                                            : s.View is Fragment f && f.ChildFragmentManager == fragmentManager);
        }

        private void RemoveWithChildren(MvxShownView shown)
        {
            foreach (var child in _shown.Where(s => s.Host == shown).Reverse().ToList())
                RemoveWithChildren(child);
            _shown.Remove(shown);
        }

        /// <summary>
        /// A singleTask activity (its [Activity] launch mode) already in the task is not created again: as on Android, it
        /// gets the new intent, the activities above it finish, and it comes to the front and resumes with its view model.
        /// </summary>
        private bool BringToFront(Type view)
        {
            MvxShownView existing;
            lock (_lock)
                existing = _shown.LastOrDefault(s => s.ViewType == view);
            if (existing == null || view.GetCustomAttribute<ActivityAttribute>()?.LaunchMode != global::Android.Content.PM.LaunchMode.SingleTask)
                return false;
            var activity = (Activity)existing.View;
            Run(activity, () => activity.PerformNewIntent(new global::Android.Content.Intent(activity, view)));
            Change(() =>
            {
                foreach (var gone in _shown.Skip(_shown.IndexOf(existing) + 1).Where(s => s.Host == null).ToList())
                    RemoveWithChildren(gone);
            });
            Resumed(activity);
            ActivityLifetimeListenerOnActivityChanged(this, new MvxActivityEventArgs(activity, MvxActivityState.OnResume));
            return true;
        }

        /// <summary>Pops the host's back-stacked fragments, newest first, down to the one of that tag (itself too when inclusive).</summary>
        private void PopDownTo(MvxShownView host, string name, bool inclusive)
        {
            var inHost = _shown.Where(s => s.Host == host && s.AddedToBackStack).ToList();
            var index = inHost.FindLastIndex(s => TagOf(s) == name);
            if (index < 0)
                return;
            for (var i = inHost.Count - 1; i > index || (inclusive && i == index); i--)
                RemoveWithChildren(inHost[i]);
        }

        private static string TagOf(MvxShownView shown) => (shown.Attribute as MvxFragmentPresentationAttribute)?.Tag ?? shown.ViewType.FullName;

        private bool IsOnScreen(MvxShownView shown, MvxShownView topActivity)
        {
            if (shown.IsActivity)
                return shown == topActivity;
            if (!_shown.Contains(shown.Host) || !IsOnScreen(shown.Host, topActivity))
                return false;
            if (shown.IsDialog)
                return true;
            var later = _shown.Skip(_shown.IndexOf(shown) + 1).Where(s => s.Host == shown.Host && s.ContainerId == shown.ContainerId && !s.IsDialog);
            return later.All(s => ((MvxFragmentPresentationAttribute)s.Attribute).AddFragment);
        }

        /// <summary>
        /// Changes the stack under the lock, then (outside it, as the view model may navigate) runs the view lifecycle
        /// of the view models whose views left, were covered, were created or came on screen, tells the listeners of the
        /// stack, and runs those views' Android lifecycle.
        /// </summary>
        private void Change(Action change)
        {
            var before = new List<MvxShownView>();
            var hidden = new List<MvxShownView>();
            var destroyed = new List<MvxShownView>();
            var created = new List<MvxShownView>();
            var appeared = new List<MvxShownView>();
            lock (_lock)
            {
                before.AddRange(_shown);
                change();
                var top = TopActivity();
                foreach (var shown in _shown)
                {
                    var onScreen = IsOnScreen(shown, top);
                    if (!shown.IsCreated)
                    {
                        shown.IsCreated = true;
                        created.Add(shown);
                    }
                    if (onScreen && !shown.IsVisible)
                        appeared.Add(shown);
                    else if (!onScreen && shown.IsVisible)
                        hidden.Add(shown);
                    shown.IsVisible = onScreen;
                }
                foreach (var gone in before.Where(s => !_shown.Contains(s)))
                {
                    if (gone.IsVisible)
                        hidden.Add(gone);
                    gone.IsVisible = false;
                    destroyed.Add(gone);
                }
            }

            foreach (var shown in Enumerable.Reverse(hidden))
            {
                shown.ViewModel?.ViewDisappearing();
                shown.ViewModel?.ViewDisappeared();
            }
            foreach (var shown in Enumerable.Reverse(destroyed))
                shown.ViewModel?.ViewDestroy(true);
            foreach (var shown in created)
                Call(shown, nameof(IMvxViewModel.ViewCreated), viewModel => viewModel.ViewCreated());
            foreach (var shown in appeared)
            {
                Call(shown, nameof(IMvxViewModel.ViewAppearing), viewModel => viewModel.ViewAppearing());
                Call(shown, nameof(IMvxViewModel.ViewAppeared), viewModel => viewModel.ViewAppeared());
            }
            ResumeHosted(hidden, false, before);
            ResumeHosted(appeared.Except(created), true, before);
            ShownViewsChanged?.Invoke(this, EventArgs.Empty);
            RunLifecycle(hidden, destroyed, created, appeared);
        }
    }
}
