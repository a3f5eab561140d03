/*
 * Draws one segment of a segmented control as a radio button whose rounded background follows an
 * item view model. SetItem binds the item and shapes the corners, SetColors sets the palette, and
 * PropertyChanged on Name or IsSelected updates the text or fill. The handler is removed on detach
 * and added again on attach, so a button off screen stops reacting to its view model.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using PelraRio.Common.ViewModels;
using LorveNex.Droid.Extensions;
using Java.Lang;

namespace LorveNex.Droid.Views.Subviews
{
    public class BindableSegmentedControlButton : RadioButton
    {
        private PelraRio.Common.ViewModels.SegmentedControlItemViewModel _viewModel;
        private GradientDrawable _backgroundDrawable;

        /// <summary>
        /// Radius in pixels, applied only to the outer corners chosen in SetItem.
        /// </summary>
        private const int _cornerRadius = 15;
        /// <summary>
        /// Used until SetColors is called: white fill when selected, black otherwise.
        /// </summary>
        private Color _selectedColor = Color.White;
        private Color _unselectedColor = Color.Black;

        public BindableSegmentedControlButton(Context context) : base(context)
        {
            Initialize();
        }

        protected BindableSegmentedControlButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public BindableSegmentedControlButton(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public BindableSegmentedControlButton(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        public BindableSegmentedControlButton(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // One drawable is kept for the button's life; SetItem reshapes it and SetColor refills
            // it rather than replacing the background.
            _backgroundDrawable = new GradientDrawable();
            _backgroundDrawable.SetShape(ShapeType.Rectangle);
            Background = _backgroundDrawable;
        }

        public void SetItem(SegmentedControlItemViewModel item, SegmentPosition position)
        {
            // Unhooking the previous item first stops an old view model from changing this button
            // after it is reused.
            if (_viewModel != null)
                _viewModel.PropertyChanged -= ViewModelPropertyChanged;

            _viewModel = item;
            // A null item leaves the current text and fill as they were, but the corners below are
            // still reset.
            if (_viewModel != null)
            {
                Text = _viewModel.Name;
                SetColor();
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
            }

            // GradientDrawable takes x and y radii for top-left, top-right, bottom-right and
            // bottom-left in that order, so Left rounds only the left-hand corners, Right only the
            // right-hand ones, and any other position gets square corners.
            _backgroundDrawable.SetCornerRadii(new float[]{
                position == SegmentPosition.Left ? _cornerRadius : 0, 
                position == SegmentPosition.Left ? _cornerRadius : 0 ,
                position == SegmentPosition.Right ? _cornerRadius : 0 ,
                position == SegmentPosition.Right ? _cornerRadius : 0,
                position == SegmentPosition.Right ? _cornerRadius : 0,
                position == SegmentPosition.Right ? _cornerRadius : 0,
                position == SegmentPosition.Left ? _cornerRadius : 0,
                position == SegmentPosition.Left ? _cornerRadius : 0
            });
        }

        public void SetColors(Color selectedColor, Color unselectedColor, Color textColor)
        {
            _selectedColor = selectedColor;
            _unselectedColor = unselectedColor;
            SetColor();

            // The text color applies even without a view model, while the background changes only
            // once an item is set.
            SetTextColor(textColor);
        }

        private void SetColor()
        {
            if (_viewModel == null)
                return;

            _backgroundDrawable.SetColor(_viewModel.IsSelected ? _selectedColor : _unselectedColor);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            if (_viewModel != null)
            {
                // Removing before adding leaves exactly one subscription when SetItem has already
                // attached the handler.
                _viewModel.PropertyChanged -= ViewModelPropertyChanged;
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
                // Refreshing here picks up changes made while detached, when no notifications
                // arrived.
                Text = _viewModel.Name;
                SetColor();
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= ViewModelPropertyChanged;
            }
        }

        private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SegmentedControlItemViewModel.Name))
            {
                Text = _viewModel.Name;
            }

            if (e.PropertyName == nameof(SegmentedControlItemViewModel.IsSelected))
            {
                SetColor();
            }
        }
    }
}
