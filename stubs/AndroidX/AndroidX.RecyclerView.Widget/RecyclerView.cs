// Stand-in for AndroidX.RecyclerView.Widget.RecyclerView (AndroidX RecyclerView): a scrolling list of
// views. Nothing is laid out or scrolled here: the recycler keeps its adapter, layout manager,
// decorations and scroll listeners; an adapter tells its registered observers of the changes the code
// announces.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    [Register ("androidx/recyclerview/widget/RecyclerView", DoNotGenerateAcw = true)]
    public partial class RecyclerView : ViewGroup
    {
        readonly List<ItemDecoration> decorations = new List<ItemDecoration> ();

        public RecyclerView (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        protected RecyclerView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual Adapter GetAdapter () => adapter;

        public virtual void SetAdapter (Adapter adapter)
        {
            // In this stub the adapter is only stored. The real recycler registers its own data
            // observer on the new adapter and unregisters it from the old one, so here
            // NotifyDataSetChanged reaches only observers that the code itself registered.
            this.adapter = adapter;
        }

        Adapter adapter;

        public virtual LayoutManager GetLayoutManager () => layoutManager;

        public virtual void SetLayoutManager (LayoutManager layout)
        {
            layoutManager = layout;
        }

        LayoutManager layoutManager;

        public virtual void AddItemDecoration (ItemDecoration decor) => decorations.Add (decor);

        /// <summary>
        /// Does nothing in this stub, whereas the real recycler hands the scroll to its layout
        /// manager.
        /// </summary>
        public virtual void SmoothScrollToPosition (int position)
        {
        }

        internal const int NoPosition = -1;
        public const int Horizontal = 0;
        public const int Vertical = 1;

        [Register ("androidx/recyclerview/widget/RecyclerView$Adapter", DoNotGenerateAcw = true)]
        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<AdapterDataObserver> observers = new List<AdapterDataObserver> ();

            protected Adapter ()
            {
            }

            protected Adapter (IntPtr javaReference, JniHandleOwnership transfer)
                : base (javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder (ViewHolder holder, int position);

            public virtual int GetItemViewType (int position) => 0;

            public virtual void OnViewRecycled (ViewHolder holder)
            {
            }

            public virtual void OnViewAttachedToWindow (Java.Lang.Object holder)
            {
            }

            public virtual void RegisterAdapterDataObserver (AdapterDataObserver observer) => observers.Add (observer);

            public void NotifyDataSetChanged ()
            {
                foreach (var o in observers.ToArray ()) o.OnChanged ();
            }
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$ViewHolder", DoNotGenerateAcw = true)]
        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder (View itemView)
            {
                ItemView = itemView ?? throw new ArgumentException ("itemView may not be null");
            }

            public View ItemView { get; }

            /// <summary>Nothing binds holders to positions here: NoPosition, as for a holder not in a list.</summary>
            public int AdapterPosition => NoPosition;
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$LayoutManager", DoNotGenerateAcw = true)]
        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager ()
            {
            }

            public virtual bool CanScrollHorizontally () => false;

            public virtual bool CanScrollVertically () => false;

            public virtual void ScrollToPosition (int position)
            {
            }

            /// <summary>
            /// Always 0 in this stub. AndroidX gives the item count of the attached recycler's
            /// adapter.
            /// </summary>
            public int ItemCount => 0;

            public View GetChildAt (int index) => null;

            public int GetPosition (View view) => NoPosition;

            public View FindViewByPosition (int position) => null;
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$ItemDecoration", DoNotGenerateAcw = true)]
        public abstract class ItemDecoration : Java.Lang.Object
        {
            protected ItemDecoration ()
            {
            }

            public virtual void OnDrawOver (Android.Graphics.Canvas c, RecyclerView parent, State state)
            {
            }
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$OnScrollListener", DoNotGenerateAcw = true)]
        public abstract class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener ()
            {
            }

            public virtual void OnScrolled (RecyclerView recyclerView, int dx, int dy)
            {
            }
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$AdapterDataObserver", DoNotGenerateAcw = true)]
        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            protected AdapterDataObserver ()
            {
            }

            internal virtual void OnChanged ()
            {
            }

            public virtual void OnItemRangeInserted (int positionStart, int itemCount)
            {
            }
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$State", DoNotGenerateAcw = true)]
        public class State : Java.Lang.Object
        {
        }
    }
}
