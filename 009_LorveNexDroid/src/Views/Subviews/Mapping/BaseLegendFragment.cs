/*
 * Base fragment for a single map legend page. OnCreateView inflates the shared legend_header
 * layout with MvvmCross binding, keeps the content container for subclasses to fill, and reads the
 * legend from the view model. OnViewCreated, which Android runs after OnCreateView, then writes
 * the legend's name into the header label.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using Android.OS;
using PelraRio.Common.Models.Mapping.Tools;
using LorveNex.Droid.ViewModels.ViewPagerFragmentViewModels.Mapping;

namespace LorveNex.Droid.Views.Subviews.Mapping
{
    public class BaseLegendFragment : MvxFragment
    {
        private TextView _nameTextView;

        protected RelativeLayout ContentContainer;
        protected LegendForLayer LegendInfo;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.legend_header, null);

            _nameTextView = view.FindViewById<TextView>(Resource.Id.nameLabel);
            ContentContainer = view.FindViewById<RelativeLayout>(Resource.Id.contentContainer);

            // ViewModel must be a LegendFragmentViewModel; for any other type the as-cast yields
            // null and reading Legend throws.
            LegendInfo = (ViewModel as LegendFragmentViewModel).Legend;

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _nameTextView.Text = LegendInfo.LegendName;
        }
    }
}
