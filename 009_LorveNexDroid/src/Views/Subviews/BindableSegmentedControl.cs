/*
 * Shows a horizontal row of radio-style segments, one per item in a bindable collection, and turns
 * the user's choice into a command call with the segment's index. Segments are inflated in
 * DrawItem, and their colours and left, middle or right position are fixed at that moment.
 * Replacing Items or either colour therefore clears and rebuilds every segment. Changes to the
 * collection are handled by CollectionChanged. The checked-change handler is attached at
 * construction, re-attached on window attach and removed on detach.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.Subviews
{
    /// <summary>
    /// Keeps every member, such as the JNI constructor used by the Android runtime, from being
    /// removed by the linker.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class BindableSegmentedControl : RadioGroup
    {
        private LayoutInflater _layoutInflater;
        private MvxObservableCollection<SegmentedControlItemViewModel> _items;
        private Color _selectedSegmentColor = Color.White;
        private Color _unselectedSegmentColor = Color.Black;

        public ICommand SegmentSelectedCommand { get; set; }

        public BindableSegmentedControl(Context context) : base(context)
        {
            Initialize();
        }

        protected BindableSegmentedControl(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Horizontal orientation together with the zero width and weight 1 set in DrawItem
            // gives each segment an equal share of the row.
            Orientation = Orientation.Horizontal;

            CheckedChange += CheckChanged;
            _layoutInflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Removing before adding keeps the handler from Initialize from being attached twice,
            // while still restoring it after an earlier detach.
            CheckedChange -= CheckChanged;
            CheckedChange += CheckChanged;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            CheckedChange -= CheckChanged;
        }

        private void CheckChanged(object sender, CheckedChangeEventArgs e)
        {
            // CheckedId is the child Id assigned in DrawItem, so the command receives the
            // segment's zero-based index.
            if (SegmentSelectedCommand?.CanExecute(e.CheckedId) == true)
            {
                SegmentSelectedCommand.Execute(e.CheckedId);
            }
        }

        private void ClearItems()
        {
            RemoveAllViews();
        }

        private void DrawItems()
        {
            if (Items == null) return;

            foreach (var item in Items)
            {
                DrawItem(item);
            }
        }

        private void DrawItem(SegmentedControlItemViewModel item)
        {
            var layoutParams = new LayoutParams(0, LayoutParams.MatchParent) {Weight = 1};
            // Inflating with a null root leaves the view without layout parameters, which is why
            // they are set on the next line.
            var child = (BindableSegmentedControlButton) _layoutInflater.Inflate(Resource.Layout.segmented_control_item, null);
            child.LayoutParameters = layoutParams;
            // The Id equals the segment's position, because it is read before AddView increases
            // ChildCount.
            child.Id = ChildCount;
            child.SetColors(SelectedSegmentColor, UnselectedSegmentColor, Color.White);
            var position = SegmentPosition.Middle;
            // With three items, the segments at positions 0, 1 and 2 become Left, Middle and
            // Right. A single item is Left, because the first test wins.
            if (ChildCount == 0) position = SegmentPosition.Left;
            else if (ChildCount == Items.Count - 1) position = SegmentPosition.Right;
            child.SetItem(item, position);
            AddView(child);
        }

        private int? _selectedIndex;
        public int? SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                // The value is used as a child position, so it must lie within the drawn segments.
                // Null only clears the stored value and leaves the current check in place.
                if (value.HasValue) ((RadioButton) GetChildAt(value.Value)).Checked = true;
            }
        }

        public MvxObservableCollection<SegmentedControlItemViewModel> Items
        {
            get => _items;
            set
            {
                // Detaching from the old collection stops its later changes from adding segments
                // to this control.
                if (_items != null)
                {
                    _items.CollectionChanged -= CollectionChanged;
                }

                _items = value;

                if (_items != null)
                {
                    _items.CollectionChanged += CollectionChanged;
                }

                // Every assignment rebuilds, and null leaves the control empty.
                ClearItems();
                DrawItems();
            }
        }

        private void CollectionChanged(object sender, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Added items are appended as new segments after those already drawn; any other
            // change redraws every segment.
            if (e.Action != global::System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                ClearItems();
                DrawItems();
                return;
            }

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    DrawItem(item as SegmentedControlItemViewModel);
                }
            }
        }

        public Color SelectedSegmentColor
        {
            get => _selectedSegmentColor;
            set
            {
                // Colours reach the segments only through SetColors in DrawItem, so existing
                // segments are rebuilt to pick up the change.
                _selectedSegmentColor = value;
                ClearItems();
                DrawItems();
            }
        }

        public Color UnselectedSegmentColor
        {
            get => _unselectedSegmentColor;
            set
            {
                _unselectedSegmentColor = value;
                ClearItems();
                DrawItems();
            }
        }
    }
}
