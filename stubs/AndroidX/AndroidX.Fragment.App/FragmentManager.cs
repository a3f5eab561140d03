// Stand-in for AndroidX.Fragment.App.FragmentManager and FragmentTransaction (AndroidX Fragment). Plain
// bookkeeping as the code relies on it: a manager keeps the fragments added to it (with their container id
// and tag) and counts the committed transactions that asked to go on the back stack, raising
// BackStackChanged after each has run. A fragment is attached and created when added, and gets a view when
// its host activity (or parent fragment) has a view for its container id; a fragment replaced or removed is
// taken down, and keeps its host until then. As on Android, where they run on the main thread, transactions
// run one at a time: one committed while another runs (from a fragment's lifecycle code, or on another
// thread) runs after it. Nothing is drawn and no animation runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    [Register ("androidx/fragment/app/FragmentManager", DoNotGenerateAcw = true)]
    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> fragments = new List<Fragment> ();
        int backStackEntryCount;

        readonly FragmentActivity host;

        internal FragmentManager (FragmentActivity host, Fragment parent)
        {
            this.host = host;
            ParentFragment = parent;
        }

        /// <summary>The activity of the fragments: the owner activity, or the parent fragment's activity.</summary>
        internal FragmentActivity Host => ParentFragment != null ? ParentFragment.Activity : host;

        internal Fragment ParentFragment { get; }

        public IList<Fragment> Fragments => fragments.ToList ();

        public int BackStackEntryCount => backStackEntryCount;

        public event EventHandler BackStackChanged;

        public virtual FragmentTransaction BeginTransaction () => new FragmentTransaction (this);

        /// <summary>The transactions waiting for the main thread; running, while one runs.</summary>
        static readonly Queue<Action> pending = new Queue<Action> ();
        static bool running;

        /// <summary>Runs the transaction, or queues it while another runs; the thread that runs one runs those queued meanwhile
        /// (what the first of them throws, it throws after them).</summary>
        internal void Commit (FragmentTransaction transaction)
        {
            lock (pending) {
                if (transaction.AddedToBackStack)
                    backStackEntryCount++;
                pending.Enqueue (transaction.AddedToBackStack
                    ? () => { transaction.Apply (); BackStackChanged?.Invoke (this, EventArgs.Empty); }
                    : (Action) transaction.Apply);
                if (running)
                    return;
                running = true;
            }
            ExceptionDispatchInfo failed = null;
            while (true) {
                Action next;
                lock (pending) {
                    if (pending.Count == 0) {
                        running = false;
                        break;
                    }
                    next = pending.Dequeue ();
                }
                try {
                    next ();
                } catch (Exception e) {
                    failed = failed ?? ExceptionDispatchInfo.Capture (e);
                }
            }
            failed?.Throw ();
        }

        internal void AddFragment (Fragment fragment, int containerViewId, string tag)
        {
            fragment.Id = containerViewId;
            fragment.Tag = tag;
            fragment.IsRemoving = false;
            fragments.Add (fragment);
            fragment.FragmentManager = this;
            fragment.Host = Host;
            fragment.OnAttach (Host);
            fragment.OnCreate (null);
            var container = containerViewId == 0 ? null : (ParentFragment?.View?.FindViewById (containerViewId) ?? Host?.ContentView?.FindViewById (containerViewId)) as ViewGroup;
            if (container != null) {
                var view = fragment.OnCreateView (LayoutInflater.From (Host), container, null);
                if (view != null) {
                    fragment.View = view;
                    container.AddView (view);
                    fragment.OnViewCreated (view, null);
                }
            }
            fragment.OnActivityCreated (null);
            fragment.OnStart ();
            fragment.OnResume ();
            fragment.IsResumed = true;
        }

        internal void RemoveFragment (Fragment fragment)
        {
            if (!fragments.Remove (fragment))
                return;
            fragment.IsRemoving = true;
            fragment.IsResumed = false;
            fragment.OnPause ();
            fragment.OnStop ();
            if (fragment.View != null) {
                fragment.OnDestroyView ();
                (fragment.View.Parent as ViewGroup)?.RemoveView (fragment.View);
                fragment.View = null;
            }
            fragment.OnDestroy ();
            fragment.OnDetach ();
            fragment.FragmentManager = null;
            fragment.Host = null;
        }

        internal IEnumerable<Fragment> InContainer (int containerViewId) => fragments.Where (f => f.Id == containerViewId).ToList ();
    }

    [Register ("androidx/fragment/app/FragmentTransaction", DoNotGenerateAcw = true)]
    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> apply = new List<Action> ();
        static int lastId;
        int id = -1;

        internal FragmentTransaction (FragmentManager manager)
        {
            this.manager = manager;
        }

        internal bool AddedToBackStack { get; private set; }

        public FragmentTransaction Add (int containerViewId, Fragment fragment) => Add (containerViewId, fragment, null);

        public FragmentTransaction Add (Fragment fragment, string tag) => Add (0, fragment, tag);

        public FragmentTransaction Add (int containerViewId, Fragment fragment, string tag)
        {
            apply.Add (() => manager.AddFragment (fragment, containerViewId, tag));
            return this;
        }

        public FragmentTransaction Replace (int containerViewId, Fragment fragment) => Replace (containerViewId, fragment, null);

        public FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag)
        {
            apply.Add (() => {
                foreach (var old in manager.InContainer (containerViewId))
                    manager.RemoveFragment (old);
                manager.AddFragment (fragment, containerViewId, tag);
            });
            return this;
        }

        public FragmentTransaction Remove (Fragment fragment)
        {
            apply.Add (() => manager.RemoveFragment (fragment));
            return this;
        }

        public FragmentTransaction AddToBackStack (string name)
        {
            AddedToBackStack = true;
            return this;
        }

        /// <summary>Marks the transaction as one that must not go on the back stack.</summary>
        public FragmentTransaction DisallowAddToBackStack ()
        {
            AddedToBackStack = false;
            return this;
        }

        public int Commit ()
        {
            if (AddedToBackStack)
                id = ++lastId;
            manager.Commit (this);
            return id;
        }

        internal void Apply ()
        {
            foreach (var step in apply)
                step ();
        }
    }
}
