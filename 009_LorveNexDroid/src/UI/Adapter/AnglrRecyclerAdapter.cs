/*
 * Backs an MvvmCross RecyclerView where the caller decides how each view holder is built, and
 * reports rows to a command as they attach to the window. OnCreateViewHolder inflates the row view
 * with a new binding context and passes both to the supplied factory, whose holder is then used
 * for binding.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter
{
	public class AnglrRecyclerAdapter : MvxRecyclerAdapter
	{
		public ICommand CellAppearingCommand { get; set; }
		private Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> _createViewHolderFunc;

		public AnglrRecyclerAdapter(IMvxAndroidBindingContext bindingContext, Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> createViewHolderFunc) : base(bindingContext)
		{
			_createViewHolderFunc = createViewHolderFunc;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// Each holder gets its own binding context, sharing the adapter's layout inflater
			// holder, so rows bind independently of one another.
			var itemBindingContext = new MvxAndroidBindingContext(parent.Context, base.BindingContext.LayoutInflaterHolder);
			var viewHolderView = base.InflateViewForHolder(parent, viewType, itemBindingContext);
			return _createViewHolderFunc(viewHolderView, itemBindingContext);
		}

		public override void OnViewAttachedToWindow(Java.Lang.Object holder)
		{
			base.OnViewAttachedToWindow(holder);

			if (holder is MvxRecyclerViewHolder viewHolder)
			{
				// With no command set nothing runs; CanExecute is given the position as int, while
				// Execute gets it cast to uint.
				if (CellAppearingCommand?.CanExecute(viewHolder.AdapterPosition) ?? false)
					CellAppearingCommand.Execute((uint)viewHolder.AdapterPosition);
			}
		}
	}
}
