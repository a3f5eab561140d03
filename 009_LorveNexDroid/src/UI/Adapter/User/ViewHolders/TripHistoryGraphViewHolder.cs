/*
 * Trip-history graph row that adds a see-all button and a stats label to the bindings of the base
 * GraphViewHolder. SetBindings first applies the base bindings, then binds the button's command.
 * The button and the stats label both take their visibility from EnableSeeAllButton, so they show
 * and hide together.
 */
using PelraRio.Common.ValueConverters;
using PelraRio.Common.ViewModels.Profile;
using LorveNex.Droid.UI.Adapter.ViewHolders;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Widget;
using Android.Views;

namespace LorveNex.Droid.UI.Adapter.User.ViewHolders
{
    public class TripHistoryGraphViewHolder : GraphViewHolder<TripHistoryGraphViewModel>
    {
        private readonly TextView _statsTextView;
        private readonly Button _seeAllButton;

        /// <summary>
        /// graphViewId is passed to the base holder unchanged; only the button and the stats label
        /// are looked up here.
        /// </summary>
        public TripHistoryGraphViewHolder(View itemView, IMvxAndroidBindingContext bindingContext, int graphViewId) : base(itemView, bindingContext, graphViewId)
        {
            _seeAllButton = itemView.FindViewById<Button>(Resource.Id.item_graph_action_see_all);
            _statsTextView = itemView.FindViewById<TextView>(Resource.Id.item_graph_stats);
        }

        protected override void SetBindings(MvxFluentBindingDescriptionSet<GraphViewHolder<TripHistoryGraphViewModel>, TripHistoryGraphViewModel> set)
        {
            base.SetBindings(set);

            set.Bind(_seeAllButton).To(vm => vm.SeeAllCommand);
            set.Bind(_seeAllButton).For("Visibility").To(vm => vm.EnableSeeAllButton).WithConversion("Visibility");
            set.Bind(_statsTextView).For("Visibility").To(vm => vm.EnableSeeAllButton).WithConversion("Visibility");
        }
    }
}
