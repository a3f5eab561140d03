/*
 * Builds the gear home screen in code and binds it to the view model. The screen has a "Hang
 * tight" placeholder, a featured-item carousel with its page indicator, and four tappable
 * navigation rows. OnCreateView must build the indicator before the carousel, because the carousel
 * constructor takes it, and it appends the rows afterwards. The bound InitialTackleSyncIsComplete
 * property shows or hides the placeholder by attaching or detaching it, so the view's parent is
 * the only record of that state. OnPause empties the carousel and OnResume refills it from the
 * view model.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Gear;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.Subviews;
using LorveNex.Droid.Views.Subviews.Gear.Browse;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    /// <summary>
    /// MvvmCross shows this fragment inside the MainViewModel host's view_pump container, and the
    /// true argument adds it to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.view_pump, true)]
    public class GearFragment : FragmentBase<GearViewModel>
    {
        /// <summary>
        /// Holds the placeholder. It is attached here only while InitialTackleSyncIsComplete is
        /// false.
        /// </summary>
        RelativeLayout _waitForSyncContainer;
        LinearLayout _contentContainer;
        /// <summary>
        /// Built in code rather than inflated, so it exists before inflation and is attached or
        /// detached by InitialTackleSyncIsComplete.
        /// </summary>
        EmptyStateView _waitForSyncView;
        FeaturedGearCarouselViewPager _featuredGearViewPager;
        CirclePagerIndicator _pageIndicator;

        /// <summary>
        /// The four navigation rows built by SetupNavigationItems. Their Click events are bound to
        /// view-model commands.
        /// </summary>
        RelativeLayout _myGearContainer;
        RelativeLayout _popularGearContainer;
        RelativeLayout _connectedDevicesContainer;
        RelativeLayout _browseContainer;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded. The view this method returns is the one from
            // BindingInflate below.
            base.OnCreateView(inflater, container, savedInstanceState);

            // The placeholder is configured but not attached here. It appears only when the bound
            // sync flag is set to false.
            _waitForSyncView = new EmptyStateView(Context);
            _waitForSyncView.SetImage(Resource.Drawable.gear_search);
            _waitForSyncView.SetTitle("Hang tight!");
            _waitForSyncView.SetFlavorText("We're syncing down\nour gear catalog.\n\nIt'll just be a minute!");
            _waitForSyncView.SetButtonText("Check Again");

            // With attachToRoot false the layout is not added to container; the returned view is
            // attached by the fragment machinery.
            var view = this.BindingInflate(Resource.Layout.fragment_gear, container, false);
            _contentContainer = view.FindViewById<LinearLayout>(Resource.Id.lnrlayout_content);
            _waitForSyncContainer = view.FindViewById<RelativeLayout>(Resource.Id.rltv_waitForSync);

            // The order matters. The indicator must exist before the carousel constructor receives
            // it, and the rows are appended after the carousel so they sit below it in
            // _contentContainer.
            SetupPagerIndicator();
            SetupFeaturedItemsCarousel();
            SetupNavigationItems();
            return view;
        }

        protected override bool SetupModelBindings()
        {
            // Binding to the fragment's own property lets the view-model flag attach or detach the
            // placeholder through the setter below.
            BindingSet.Bind(this).For(v => v.InitialTackleSyncIsComplete).To(vm => vm.InitialTackleSyncIsComplete);

            // The placeholder's "Check Again" button runs LoadCommand.
            BindingSet.Bind(_waitForSyncView).For(v => v.ActionCommand).To(vm => vm.LoadCommand);

            BindingSet.Bind(_featuredGearViewPager).For(v => v.Items).To(vm => vm.FeaturedItemViewModels);
            BindingSet.Bind(_featuredGearViewPager).For(v => v.SelectionChangedCommand).To(vm => vm.FeaturedItemSelectedCommand);

            // The rows are plain RelativeLayouts, so their taps are bound through the "Click"
            // event by name.
            BindingSet.Bind(_myGearContainer).For("Click").To(vm => vm.MyGearCommand);
            BindingSet.Bind(_popularGearContainer).For("Click").To(vm => vm.PopularGearCommand);
            BindingSet.Bind(_connectedDevicesContainer).For("Click").To(vm => vm.ConnectedDevicesCommand);
            BindingSet.Bind(_browseContainer).For("Click").To(vm => vm.BrowseCommand);

            return true;
        }

        private void SetupPagerIndicator()
        {
            // The indicator takes the full width and only the height of its content, centred
            // horizontally under the carousel.
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.CenterHorizontal
            };

            // Fill and stroke share one colour. Sizes are given in dp and converted to pixels for
            // the current screen density.
            _pageIndicator = new CirclePagerIndicator(Context)
            {
                LayoutParameters = layoutParams,
                StrokeWidth = Context.PixelsFromDP(2),
                Radius = Context.PixelsFromDP(4),
                FillColor = Android.Graphics.Color.Black,
                StrokeColor = Android.Graphics.Color.Black
            };

            // The cast drops any fraction. For example, 10 dp at a density of 2.75 gives 27.5,
            // which becomes 27 px.
            int pad = (int)Context.PixelsFromDP(10);
            _pageIndicator.SetPadding(pad, pad, pad, pad);
            _pageIndicator.Enabled = false;
        }

        public override void OnPause()
        {
            // The carousel holds no items while the fragment is paused. OnResume assigns the view
            // model's list again.
            _featuredGearViewPager.Items = null;
            base.OnPause();
        }

        public override void OnResume()
        {
            // Guards the case where the carousel has not been created yet, so there is nothing to
            // refill.
            if (_featuredGearViewPager != null)
            {
                _featuredGearViewPager.Items = ViewModel.FeaturedItemViewModels;
            }
            base.OnResume();
        }

        private void SetupFeaturedItemsCarousel()
        {
            // Full width and a fixed 300 dp height, converted to pixels.
            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)Context.PixelsFromDP(300));
            // The carousel receives this fragment's child fragment manager and the indicator it
            // drives.
            _featuredGearViewPager = new FeaturedGearCarouselViewPager(Context, ChildFragmentManager, _pageIndicator)
            {
                LayoutParameters = layoutParams
            };

            // Pager first, then indicator, so the dots follow the carousel in the layout.
            _contentContainer.AddView(_featuredGearViewPager);
            _contentContainer.AddView(_pageIndicator);
        }

        private void SetupNavigationItems()
        {
            // Builds one row. The icon sits on the left, the label to its right, a chevron on the
            // far right and a 1 px divider along the bottom. glyph is either icon-font text, when
            // isFontAwesome is true, or a drawable resource name.
            Func<string, string, bool, RelativeLayout> containerFactory = new Func<string, string, bool, RelativeLayout>((glyph, name, isFontAwesome) =>
            {
                // A zero height with weight 1 makes the rows share the leftover height equally.
                // For example, 800 px left over gives each of the four rows 200 px.
                var linearLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0)
                {
                    Weight = 1
                };
                var _containerLayout = new RelativeLayout(Context)
                {
                    LayoutParameters = linearLayoutParams,
                    Enabled = true
                };
                // The padding is in raw pixels (25 px each side), not dp.
                _containerLayout.SetPadding(25, 0, 25, 0);

                var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                layoutParams.AddRule(LayoutRules.AlignParentLeft);
                layoutParams.AddRule(LayoutRules.CenterVertical);

                // Both branches overwrite this with a generated id, which the label's RightOf rule
                // needs.
                int iconViewId = -1;

                if (isFontAwesome)
                {
                    // GenerateViewId gives the icon a unique id so the label can be placed
                    // relative to it.
                    var iconView = new TextView(Context)
                    {
                        Id = View.GenerateViewId(),
                        LayoutParameters = layoutParams,
                        TextSize = 18,
                        Typeface = FontAwesome,
                        Text = glyph
                    };
                    iconView.SetTextColor(Android.Graphics.Color.DarkGray);
                    iconViewId = iconView.Id;
                    _containerLayout.AddView(iconView);
                }
                else
                {
                    var iconView = new ImageView(Context)
                    {
                        Id = View.GenerateViewId(),
                        LayoutParameters = layoutParams,
                    };
                    iconView.SetScaleType(ImageView.ScaleType.FitCenter);
                    // The glyph string is resolved as a drawable name, for example "gear_icon" for
                    // the My Gear row.
                    iconView.SetImageDrawable(Context.DrawableForName(glyph));

                    iconViewId = iconView.Id;
                    _containerLayout.AddView(iconView);
                }
                var textViewLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                // The label sits right of whichever icon was created, with a 35 px gap, and is
                // vertically centred.
                textViewLayoutParams.AddRule(LayoutRules.RightOf, iconViewId);
                textViewLayoutParams.AddRule(LayoutRules.CenterVertical);
                textViewLayoutParams.SetMargins(35, 0, 0, 0);

                var textView = new TextView(Context)
                {
                    LayoutParameters = textViewLayoutParams,
                    TextSize = 25,
                    Text = name
                };
                textView.SetTextColor(Android.Graphics.Color.Black);

                var chevronLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                chevronLayoutParams.AddRule(LayoutRules.AlignParentRight);
                chevronLayoutParams.AddRule(LayoutRules.CenterVertical);

                var chevronView = new TextView(Context)
                {
                    LayoutParameters = chevronLayoutParams,
                    TextSize = 18,
                    Typeface = FontAwesome,
                    Text = "chevron-right"
                };
                chevronView.SetTextColor(Android.Graphics.Color.Black);

                // A 1 px-high full-width view pinned to the bottom serves as the row divider.
                var lineLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1);
                lineLayoutParams.AddRule(LayoutRules.AlignParentBottom);

                var lineView = new View(Context)
                {
                    LayoutParameters = lineLayoutParams
                };
                lineView.SetBackgroundColor(Android.Graphics.Color.Rgb(200, 200, 200));

                // The icon was already added above. Text, chevron and divider follow, so later
                // children draw on top.
                _containerLayout.AddView(textView);
                _containerLayout.AddView(chevronView);
                _containerLayout.AddView(lineView);

                return _containerLayout;
            });

            // Only My Gear uses a drawable. The other rows pass icon-font glyph names.
            _myGearContainer = containerFactory("gear_icon", "My Gear", false);
            _popularGearContainer = containerFactory("fire", "Popular Gear", true);
            _connectedDevicesContainer = containerFactory("link", "Devices", true);
            _browseContainer = containerFactory("shopping-cart", "Browse", true);

            // The order of these calls sets the on-screen order of the rows under the carousel.
            _contentContainer.AddView(_myGearContainer);
            _contentContainer.AddView(_popularGearContainer);
            _contentContainer.AddView(_connectedDevicesContainer);
            _contentContainer.AddView(_browseContainer);
        }

        /// <summary>
        /// The getter reports true when the placeholder has no parent, and also when it has not
        /// been created yet, because of the ?. operator. The setter adds or removes the view only
        /// when the state actually changes, since Android rejects adding a child that already has a
        /// parent.
        /// </summary>
        public bool InitialTackleSyncIsComplete
        {
            get => _waitForSyncView?.Parent == null;
            set
            {
                if (value && _waitForSyncView.Parent != null)
                {
                    _waitForSyncContainer.RemoveView(_waitForSyncView);
                }
                else if (!value && _waitForSyncView.Parent == null)
                {
                    _waitForSyncContainer.AddView(_waitForSyncView);
                }
            }
        }
    }
}
