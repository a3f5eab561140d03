using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Models.Interaction;

namespace LorveNex.Droid.Views.Subviews
{
    /// <summary>
    /// The content of a bottom sheet: the action's title and message, then one row per item.
    /// Tapping a row raises ItemSelected, then runs the item's callback; destructive items are red.
    /// </summary>
    public class ActionSheet : LinearLayout
    {
        public event EventHandler<ActionSheetItem> ItemSelected;

        public ActionSheet(Context context, ActionSheetAction action) : base(context)
        {
            Orientation = Orientation.Vertical;
            SetPadding(25, 25, 25, 25);

            if (!string.IsNullOrEmpty(action.Title))
            {
                var titleTextView = new TextView(context) { Text = action.Title, TextSize = 18 };
                titleTextView.SetTypeface(titleTextView.Typeface, TypefaceStyle.Bold);
                AddView(titleTextView);
            }

            if (!string.IsNullOrEmpty(action.Message))
                AddView(new TextView(context) { Text = action.Message });

            foreach (var item in action.ActionItems ?? new ActionSheetItem[0])
            {
                var itemTextView = new TextView(context) { Text = item.Name, TextSize = 16 };
                itemTextView.SetPadding(0, 30, 0, 30);
                itemTextView.SetTextColor(item.IsDestructive ? Color.Red : Color.Black);
                itemTextView.Click += (sender, e) =>
                {
                    ItemSelected?.Invoke(this, item);
                    item.Callback?.Invoke();
                };
                AddView(itemTextView);
            }
        }
    }
}
