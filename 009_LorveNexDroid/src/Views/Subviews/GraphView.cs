/*
 * Hosts an OxyPlot chart with an empty-state message and a loading spinner stacked over it, all
 * driven by a graph view model. Assigning ViewModel copies its plot model, empty flag and empty
 * text into the child views and subscribes to PropertyChanged, after which each named property
 * change updates the matching child. Visibility changes are posted to the UI thread of the hosting
 * activity. Detaching from the window unsubscribes and clears the view model, so it must be
 * assigned again before updates resume.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using PelraRio.Common.ViewModels.Base.Graphs;
using LorveNex.Droid.Extensions;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using OxyPlot;
using OxyPlot.Xamarin.Android;

namespace LorveNex.Droid.Views.Subviews
{
    public class GraphView : MvxFrameControl
    {
        private PlotView _plotView;
        private TextView _emptyStateTextView;
        private ProgressBar _progressBar;

        private const int _emptyStatePadding = 15;

        public GraphView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected GraphView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public GraphView(int templateId, Context context, IAttributeSet attrs) : base(templateId, context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The plot and the empty-state text share this match-parent layout, so both cover the
            // whole frame in the order added: plot below, text above, spinner on top.
            var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            _plotView = new PlotView(Context) { LayoutParameters = layoutParams };
            AddView(_plotView);

            _emptyStateTextView = new TextView(Context)
            {
                LayoutParameters = layoutParams,
                Gravity = GravityFlags.Center,
                TextSize = 16,
                Visibility = ViewStates.Invisible
            };
            // SetPadding takes raw pixels, so the 15 is not scaled by screen density.
            _emptyStateTextView.SetPadding(_emptyStatePadding, 0, _emptyStatePadding, _emptyStatePadding);
            _emptyStateTextView.SetTextColor(Color.White);
            // Black at alpha 50 of 255 lays a light dim over the plot behind the message.
            _emptyStateTextView.SetBackgroundColor(new Color(0, 0, 0, 50));
            AddView(_emptyStateTextView);

            // The spinner is 55 dp converted to pixels, truncated to an int for both sides, and
            // centred in the frame.
            var px = (int)Context.PixelsFromDP(55f);
            _progressBar = new ProgressBar(Context, null, Android.Resource.Attribute.ProgressBarStyle)
            {
                Indeterminate = true,
                LayoutParameters = new FrameLayout.LayoutParams(px, px, GravityFlags.Center),
                Visibility = ViewStates.Invisible
            };
            // SrcIn keeps the spinner's shape and replaces its color with black.
            _progressBar.IndeterminateDrawable.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
            AddView(_progressBar);
        }

        private void ToggleEmptyState(bool isEmpty)
        {
            if (isEmpty)
            {
                (Context as Android.App.Activity)?.RunOnUiThread(() => _emptyStateTextView.Visibility = ViewStates.Visible);
            }
            else
            {
                (Context as Android.App.Activity)?.RunOnUiThread(() => _emptyStateTextView.Visibility = ViewStates.Invisible);
            }
        }

        private void ToggleLoadingState(bool isLoading)
        {
            if (isLoading)
            {
                (Context as Android.App.Activity)?.RunOnUiThread(() => _progressBar.Visibility = ViewStates.Visible);
            }
            else
            {
                (Context as Android.App.Activity)?.RunOnUiThread(() => _progressBar.Visibility = ViewStates.Invisible);
            }
        }

        public PlotModel PlotModel
        {
            set
            {
                // A null plot model is ignored, leaving the previous chart on screen.
                if (value != null)
                    _plotView.Model = value;
            }
        }

        public bool ShowEmptyState
        {
            set => ToggleEmptyState(value);
        }

        public bool IsLoading
        {
            set => ToggleLoadingState(value);
        }

        void ViewModelWasSet()
        {
            if (ViewModel != null)
            {
                PlotModel = ViewModel.PlotModel;
                ShowEmptyState = ViewModel.IsEmpty;
                _emptyStateTextView.Text = ViewModel.EmptyStateText;
                // Removing before adding prevents a second subscription when the same view model
                // is assigned again.
                ViewModel.PropertyChanged -= ViewModelPropertyChanged;
                ViewModel.PropertyChanged += ViewModelPropertyChanged;
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModelPropertyChanged;
                // Setting the property to null runs ViewModelWasSet, which does nothing for null.
                ViewModel = null;
            }
        }

        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BaseGraphViewModel.PlotModel))
            {
                PlotModel = ViewModel.PlotModel;
            }
            if (e.PropertyName == nameof(BaseGraphViewModel.IsEmpty))
            {
                ShowEmptyState = ViewModel.IsEmpty;
            }
            if (e.PropertyName == nameof(BaseGraphViewModel.EmptyStateText))
            {
                _emptyStateTextView.Text = ViewModel.EmptyStateText;
            }
            if (e.PropertyName == nameof(BaseGraphViewModel.IsLoading))
            {
                IsLoading = ViewModel.IsLoading;
            }
        }

        BaseGraphViewModel _viewModel;

        public BaseGraphViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                ViewModelWasSet();
            }
        }
    }
}
