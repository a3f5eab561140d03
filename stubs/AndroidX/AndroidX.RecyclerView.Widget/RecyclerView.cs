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
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener> ();

        public RecyclerView (Context context)
            : base (context)
        {
        }

        public RecyclerView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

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
            this.adapter = adapter;
        }

        Adapter adapter;

        public virtual LayoutManager GetLayoutManager () => layoutManager;

        public virtual void SetLayoutManager (LayoutManager layout)
        {
            layoutManager = layout;
        }

        LayoutManager layoutManager;

        public int ItemDecorationCount => decorations.Count;

        public virtual void AddItemDecoration (ItemDecoration decor) => decorations.Add (decor);

        public virtual void RemoveItemDecoration (ItemDecoration decor) => decorations.Remove (decor);

        public virtual void AddOnScrollListener (OnScrollListener listener) => scrollListeners.Add (listener);

        public virtual void RemoveOnScrollListener (OnScrollListener listener) => scrollListeners.Remove (listener);

        public virtual void ClearOnScrollListeners () => scrollListeners.Clear ();

        public virtual bool HasFixedSize { get; private set; }

        public virtual void SetHasFixedSize (bool hasFixedSize) => HasFixedSize = hasFixedSize;

        public virtual void ScrollToPosition (int position)
        {
        }

        public virtual void SmoothScrollToPosition (int position)
        {
        }

        public const int NoPosition = -1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int ScrollStateSettling = 2;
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

            public virtual void OnBindViewHolder (ViewHolder holder, int position, IList<Java.Lang.Object> payloads) => OnBindViewHolder (holder, position);

            public virtual int GetItemViewType (int position) => 0;

            public virtual long GetItemId (int position) => NoId;

            public virtual bool HasStableIds { get; set; }

            public virtual void OnViewRecycled (ViewHolder holder)
            {
            }

            public virtual void OnViewAttachedToWindow (Java.Lang.Object holder)
            {
            }

            public virtual void OnViewDetachedFromWindow (Java.Lang.Object holder)
            {
            }

            public virtual void OnAttachedToRecyclerView (RecyclerView recyclerView)
            {
            }

            public virtual void OnDetachedFromRecyclerView (RecyclerView recyclerView)
            {
            }

            public virtual void RegisterAdapterDataObserver (AdapterDataObserver observer) => observers.Add (observer);

            public virtual void UnregisterAdapterDataObserver (AdapterDataObserver observer) => observers.Remove (observer);

            public void NotifyDataSetChanged ()
            {
                foreach (var o in observers.ToArray ()) o.OnChanged ();
            }

            public void NotifyItemChanged (int position) => NotifyItemRangeChanged (position, 1);

            public void NotifyItemRangeChanged (int positionStart, int itemCount)
            {
                foreach (var o in observers.ToArray ()) o.OnItemRangeChanged (positionStart, itemCount);
            }

            public void NotifyItemInserted (int position) => NotifyItemRangeInserted (position, 1);

            public void NotifyItemRangeInserted (int positionStart, int itemCount)
            {
                foreach (var o in observers.ToArray ()) o.OnItemRangeInserted (positionStart, itemCount);
            }

            public void NotifyItemRemoved (int position) => NotifyItemRangeRemoved (position, 1);

            public void NotifyItemRangeRemoved (int positionStart, int itemCount)
            {
                foreach (var o in observers.ToArray ()) o.OnItemRangeRemoved (positionStart, itemCount);
            }

            public void NotifyItemMoved (int fromPosition, int toPosition)
            {
                foreach (var o in observers.ToArray ()) o.OnItemRangeMoved (fromPosition, toPosition, 1);
            }
        }

        public const long NoId = -1;

        [Register ("androidx/recyclerview/widget/RecyclerView$ViewHolder", DoNotGenerateAcw = true)]
        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder (View itemView)
            {
                ItemView = itemView ?? throw new ArgumentException ("itemView may not be null");
            }

            protected ViewHolder (IntPtr javaReference, JniHandleOwnership transfer)
                : base (javaReference, transfer)
            {
            }

            public View ItemView { get; }

            /// <summary>Nothing binds holders to positions here: NoPosition, as for a holder not in a list.</summary>
            public int AdapterPosition => NoPosition;

            public int LayoutPosition => NoPosition;

            public int BindingAdapterPosition => NoPosition;

            public int AbsoluteAdapterPosition => NoPosition;

            public int ItemViewType { get; internal set; }

            public bool IsRecyclable { get; private set; } = true;

            public void SetIsRecyclable (bool recyclable) => IsRecyclable = recyclable;
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$LayoutManager", DoNotGenerateAcw = true)]
        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager ()
            {
            }

            protected LayoutManager (IntPtr javaReference, JniHandleOwnership transfer)
                : base (javaReference, transfer)
            {
            }

            public virtual bool CanScrollHorizontally () => false;

            public virtual bool CanScrollVertically () => false;

            public virtual void ScrollToPosition (int position)
            {
            }

            public int ChildCount => 0;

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

            protected ItemDecoration (IntPtr javaReference, JniHandleOwnership transfer)
                : base (javaReference, transfer)
            {
            }

            public virtual void GetItemOffsets (Android.Graphics.Rect outRect, View view, RecyclerView parent, State state)
            {
            }

            public virtual void OnDraw (Android.Graphics.Canvas c, RecyclerView parent, State state)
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

            protected OnScrollListener (IntPtr javaReference, JniHandleOwnership transfer)
                : base (javaReference, transfer)
            {
            }

            public virtual void OnScrolled (RecyclerView recyclerView, int dx, int dy)
            {
            }

            public virtual void OnScrollStateChanged (RecyclerView recyclerView, int newState)
            {
            }
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$AdapterDataObserver", DoNotGenerateAcw = true)]
        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            protected AdapterDataObserver ()
            {
            }

            protected AdapterDataObserver (IntPtr javaReference, JniHandleOwnership transfer)
                : base (javaReference, transfer)
            {
            }

            public virtual void OnChanged ()
            {
            }

            public virtual void OnItemRangeChanged (int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeInserted (int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeRemoved (int positionStart, int itemCount)
            {
            }

            public virtual void OnItemRangeMoved (int fromPosition, int toPosition, int itemCount)
            {
            }
        }

        [Register ("androidx/recyclerview/widget/RecyclerView$State", DoNotGenerateAcw = true)]
        public class State : Java.Lang.Object
        {
            public int ItemCount { get; internal set; }
        }
    }
}
