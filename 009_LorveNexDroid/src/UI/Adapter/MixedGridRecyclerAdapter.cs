/*
 * Lets a mixed grid layout ask whether a given item spans two columns.
 */
using Android.Views;
using PelraRio.Common.ViewModels.ListItems;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;

namespace LorveNex.Droid.UI.Adapter
{
    public class MixedGridRecyclerAdapter : AnglrRecyclerAdapter, IMixedGridLayoutDelegate
    {
        public MixedGridRecyclerAdapter (IMvxAndroidBindingContext bindingContext, Func< View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> createViewHolderFunc) : base (bindingContext, createViewHolderFunc)
        {
        }


        public bool IsItemDoubleWide (int itemPosition)
		{
            // The item at that position must implement IMixedGridItemViewModel, because DoubleWide
            // is read from it.
            var item = GetItem(itemPosition) as IMixedGridItemViewModel;
            return item.DoubleWide;
		}
    }
}
