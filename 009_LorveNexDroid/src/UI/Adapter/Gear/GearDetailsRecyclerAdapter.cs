/*
 * Generic recycler adapter for a user's gear details, with type parameters tying it to one gear
 * type, its data service and its edit view model.
 */
using System;
using Android.Content;
using Android.Views;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.Common.Services.Data.Gear.UserGear;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;

namespace LorveNex.Droid.UI.Adapter.Gear
{
    /// <summary>
    /// Adds no members of its own; all behaviour comes from MixedGridRecyclerAdapter.
    /// </summary>
    public class GearDetailsRecyclerAdapter<T, TDataService, TEditGearViewModel> : MixedGridRecyclerAdapter
        where T : UserGear
        where TDataService : IUserGearDataService<T>
        where TEditGearViewModel : AddGearBaseViewModel<T>
    {
        public GearDetailsRecyclerAdapter(IMvxAndroidBindingContext bindingContext, Func<View, IMvxAndroidBindingContext, MvxRecyclerViewHolder> viewHolderFunc) : base(bindingContext, viewHolderFunc)
        {
        }
    }
}
