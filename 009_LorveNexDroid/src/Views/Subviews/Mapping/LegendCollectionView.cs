/*
 * Hosts a swipeable strip of map legends with a small white time label in the top-left corner.
 * Callers add legends, which become fragment pages keyed by layer id, and remove them by that same
 * id. After every change the pager gets a brand-new adapter built over the shared list of fragment
 * infos. The FragmentManager property is read each time an adapter is built, so it has to be set
 * before legends are added for the pages to be hosted.
 */
using System.Collections.Generic;
using System.Linq;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Esri.ArcGISRuntime;
using LorveNex.Droid.Extensions;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.ViewModels;
using Plugin.CurrentActivity;
using PelraRio.Common.Models.Mapping.Tools;
using PelraRio.Common.Models.Enums;
using LorveNex.Droid.ViewModels.ViewPagerFragmentViewModels.Mapping;

namespace LorveNex.Droid.Views.Subviews.Mapping
{
    public class LegendCollectionView : RelativeLayout
    {
        public FragmentManager FragmentManager { get; set; }
        private ViewPager _legendViewPager;
        private MvxCachingFragmentStatePagerAdapter _viewPagerAdapter;
        private TextView _timeExtentTextView;

        /// <summary>
        /// Page list shared with every adapter built in ResetPagerAdapter; each entry's Tag holds a
        /// legend's LayerId, which RemoveLegend matches against.
        /// </summary>
        private readonly List<MvxViewPagerFragmentInfo> _fragmentInfos = new List<MvxViewPagerFragmentInfo>();

        public LegendCollectionView(Context context) : base(context)
        {
            Initialize();
        }

        public LegendCollectionView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public LegendCollectionView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetupTimeExtentTextView();
            SetupViewPager();

            ResetPagerAdapter();
        }

        public void AddLegend(LegendForLayer legend)
        {
            switch (legend.LegendType)
            {
                case MapLayerLegendType.ColorGradient:
                    // Only ColorGradient legends become pages, and a layer already present by
                    // LayerId is skipped, so other legend types or repeats still rebuild the
                    // adapter and scroll but add nothing.
                    if (!_fragmentInfos.Any(i => i.Tag == legend.LayerId))
                    {
                        _fragmentInfos.Add(new MvxViewPagerFragmentInfo(nameof(ColorGradientLegendFragment), legend.LayerId, typeof(ColorGradientLegendFragment), new MvxViewModelInstanceRequest(new LegendFragmentViewModel(legend))));
                    }
                    break;
            }

            ResetPagerAdapter();
            ScrollToNewLegend();
        }

        public void RemoveLegend(string legendId)
        {
            var legendViewPagerFragmentInfo = _fragmentInfos.FirstOrDefault(f => f.Tag == legendId);
            if (legendViewPagerFragmentInfo != null)
            {
                _fragmentInfos.Remove(legendViewPagerFragmentInfo);
                ResetPagerAdapter();
            }
        }

        private void SetupTimeExtentTextView()
        {
            var layoutParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            layoutParams.SetMargins((int)Context.PixelsFromDP(15), (int)Context.PixelsFromDP(5), 0, 0);

            _timeExtentTextView = new TextView(Context)
            {
                LayoutParameters = layoutParams,
                TextSize = 12
            };
            _timeExtentTextView.SetTextColor(Color.White);
            AddView(_timeExtentTextView);
        }

        private void SetupViewPager()
        {
            // A generated Id is set because fragment pager adapters place their pages into the
            // container by its view id.
            _legendViewPager = new ViewPager(Context) { LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent), Id = GenerateViewId() };
            AddView(_legendViewPager);
        }

        private void ResetPagerAdapter()
        {
            // RunOnUiThread runs the action at once when already on the UI thread, so in that case
            // the new adapter is in place before ScrollToNewLegend reads its Count.
            CrossCurrentActivity.Current.Activity.RunOnUiThread(() =>
            {
                _viewPagerAdapter = new MvxCachingFragmentStatePagerAdapter(Context, FragmentManager, _fragmentInfos);
                _legendViewPager.Adapter = _viewPagerAdapter;
            });
        }

        private void ScrollToNewLegend()
        {
            // Count is one past the last index; ViewPager clamps it to the last page, which is
            // where AddLegend appends new entries.
            _legendViewPager.SetCurrentItem(_viewPagerAdapter.Count, true);
        }

        public void UpdateTimeExtent(TimeExtent newExtent)
        {
            // Shows only the start time, converted to local time and formatted as abbreviated
            // month, day, 12-hour time and AM/PM marker in the current culture.
            _timeExtentTextView.Text = newExtent.StartTime.ToLocalTime().ToString("MMM d h:mm tt");
        }

        public void ClearTimeExtent() => _timeExtentTextView.Text = null;
    }
}
