/*
 * Feeds a mixed grid in which each item's runtime view model type chooses its layout and view
 * holder. RegisterCell links a type to a layout id and a factory. That id serves both as the
 * RecyclerView view type and as the layout resource inflated in OnCreateViewHolder.
 * GetItemViewType returns the id for an item's type, and OnCreateViewHolder inflates that id and
 * calls its factory.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using LorveNex.Droid.UI.Adapter.User.ViewHolders;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using System.Collections.Generic;

namespace LorveNex.Droid.UI.Adapter.User
{
    public class UserProfileRecyclerAdapter : MixedGridRecyclerAdapter
    {
        private readonly Dictionary<Type, int> _viewTypeDictionary = new Dictionary<Type, int>();
        private readonly Dictionary<int, Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder>> _viewHolderFactoryDictionary = new Dictionary<int, Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder>>();

        public UserProfileRecyclerAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext, null)
        {
        }

        public void RegisterCells(params (Type viewModelType, int viewId, Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> viewHolderFunc)[] viewModelMaps)
        {
            foreach (var map in viewModelMaps)
                RegisterCell(map.viewModelType, map.viewId, map.viewHolderFunc);
        }

        public void RegisterCell<TViewModel>(int viewId, Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> viewHolderFunc) where TViewModel : MvvmCross.ViewModels.MvxViewModel => RegisterCell(typeof(TViewModel), viewId, viewHolderFunc);

        /// <summary>
        /// The first registration wins: a later one for the same type or the same id is dropped
        /// whole, which keeps the two maps one-to-one.
        /// </summary>
        private void RegisterCell(Type viewModelType, int viewId, Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> viewHolderFunc)
        {
            if (_viewTypeDictionary.ContainsKey(viewModelType))
                return;

            if (_viewHolderFactoryDictionary.ContainsKey(viewId))
                return;

            _viewTypeDictionary.Add(viewModelType, viewId);
            _viewHolderFactoryDictionary.Add(viewId, viewHolderFunc);
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Each holder gets its own binding context, built on the adapter's layout inflater.
            var bindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = bindingContext.BindingInflate(viewType, parent, false);

            return _viewHolderFactoryDictionary[viewType](view, bindingContext);
        }

        public override int GetItemViewType(int position)
        {
            // Matches the exact runtime type. A subclass of a registered view model is therefore
            // not found and, like any unregistered type, makes the indexer throw
            // KeyNotFoundException.
            return _viewTypeDictionary[GetItem(position).GetType()];
        }
    }
}
