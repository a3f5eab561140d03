using Android.OS;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.Extensions;
using MvvmCross.Platforms.Android.Views.Fragments;
using PelraRio.Common.ViewModels.Badges;

namespace LorveNex.Droid.UI.Badges
{
    /// <summary>
    /// One page of the earned badges carousel: the theme's header image over its background, then
    /// the badge's name, what earned it and when. The values never change, so they are set once.
    /// </summary>
    public class EarnedBadgeCarouselItemFragment : MvxFragment<BadgeEarnedCarouselItemViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var textColor = ViewModel.ContentTextColor.ToNative();
            var view = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            view.SetGravity(GravityFlags.CenterHorizontal);
            view.Background = Context.DrawableForName(ViewModel.BackgroundImageResource);

            var headerImageView = new ImageView(Context);
            headerImageView.SetImageDrawable(Context.DrawableForName(ViewModel.HeaderImageResource));
            view.AddView(headerImageView);

            foreach (var text in new[] { ViewModel.BadgeName, ViewModel.BadgeDescription, ViewModel.BadgeEarnedText })
            {
                var textView = new TextView(Context) { Text = text, Gravity = GravityFlags.CenterHorizontal };
                textView.SetTextColor(textColor);
                view.AddView(textView);
            }

            return view;
        }
    }
}
