// Stand-in for AndroidX.Fragment.App.FragmentManager and FragmentTransaction (AndroidX Fragment). Plain
// bookkeeping as the code relies on it: a manager keeps the fragments added to it (with their container
// id and tag) and the back stack of committed transactions that asked to be on it; popping undoes the
// last such transaction. A fragment is attached and created when added, and gets a view when its host
// activity has a view for its container id. Nothing is drawn and no animation runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    [Register ("androidx/fragment/app/FragmentManager", DoNotGenerateAcw = true)]
    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> fragments = new List<Fragment> ();
        readonly List<FragmentTransaction> backStack = new List<FragmentTransaction> ();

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

        public int BackStackEntryCount => backStack.Count;

        public virtual FragmentTransaction BeginTransaction () => new FragmentTransaction (this);

        internal void Commit (FragmentTransaction transaction)
        {
            transaction.Apply ();
            if (transaction.AddedToBackStack) {
                backStack.Add (transaction);
            }
        }

        internal void AddFragment (Fragment fragment, int containerViewId, string tag)
        {
            fragment.Id = containerViewId;
            fragment.Tag = tag;
            fragment.IsRemoving = false;
            fragments.Add (fragment);
            fragment.FragmentManager = this;
            fragment.OnAttach (Host);
            fragment.OnCreate (null);
            var container = containerViewId == 0 ? null : (ParentFragment?.View ?? Host?.ContentView)?.FindViewById (containerViewId) as ViewGroup;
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
        }

        internal IEnumerable<Fragment> InContainer (int containerViewId) => fragments.Where (f => f.Id == containerViewId).ToList ();

        [Register ("androidx/fragment/app/FragmentManager$BackStackEntry", "", "AndroidX.Fragment.App.FragmentManager/IBackStackEntryInvoker")]
        public interface IBackStackEntry : IJavaObject
        {
            string Name { get; }

            int Id { get; }
        }
    }

    [Register ("androidx/fragment/app/FragmentTransaction", DoNotGenerateAcw = true)]
    public class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
    {
        readonly FragmentManager manager;
        readonly List<Action> apply = new List<Action> ();
        readonly List<Action> undo = new List<Action> ();
        static int lastId;

        internal FragmentTransaction (FragmentManager manager)
        {
            this.manager = manager;
        }

        public string Name { get; private set; }

        public int Id { get; private set; } = -1;

        internal bool AddedToBackStack { get; private set; }

        public FragmentTransaction Add (int containerViewId, Fragment fragment) => Add (containerViewId, fragment, null);

        public FragmentTransaction Add (Fragment fragment, string tag) => Add (0, fragment, tag);

        public FragmentTransaction Add (int containerViewId, Fragment fragment, string tag)
        {
            apply.Add (() => manager.AddFragment (fragment, containerViewId, tag));
            undo.Add (() => manager.RemoveFragment (fragment));
            return this;
        }

        public FragmentTransaction Replace (int containerViewId, Fragment fragment) => Replace (containerViewId, fragment, null);

        public FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag)
        {
            List<(Fragment fragment, string tag)> replaced = null;
            apply.Add (() => {
                replaced = manager.InContainer (containerViewId).Select (f => (f, f.Tag)).ToList ();
                foreach (var old in replaced)
                    manager.RemoveFragment (old.fragment);
                manager.AddFragment (fragment, containerViewId, tag);
            });
            undo.Add (() => {
                manager.RemoveFragment (fragment);
                foreach (var old in replaced)
                    manager.AddFragment (old.fragment, containerViewId, old.tag);
            });
            return this;
        }

        public FragmentTransaction Remove (Fragment fragment)
        {
            int id = 0;
            string tag = null;
            apply.Add (() => {
                id = fragment.Id;
                tag = fragment.Tag;
                manager.RemoveFragment (fragment);
            });
            undo.Add (() => manager.AddFragment (fragment, id, tag));
            return this;
        }

        public FragmentTransaction AddToBackStack (string name)
        {
            AddedToBackStack = true;
            Name = name;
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
                Id = ++lastId;
            manager.Commit (this);
            return Id;
        }

        internal void Apply ()
        {
            foreach (var step in apply)
                step ();
        }

        internal void Undo ()
        {
            for (int i = undo.Count - 1; i >= 0; i--)
                undo[i] ();
        }
    }
}
