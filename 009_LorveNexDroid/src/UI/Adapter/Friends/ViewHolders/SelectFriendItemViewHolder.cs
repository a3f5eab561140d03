/*
 * Shows a friend row that can be marked as selected, and signals selection by the colour of the
 * avatar's circular border. The view model's Selected flag is bound to IsSelected. Its setter
 * recolours the single CircleTransformation held in _border and reloads the image so the border is
 * redrawn.
 */
using Android.Views;
using Android.Widget;
using PelraRio.Common.ValueConverters;
using PelraRio.Common.ViewModels.Friends;
using FFImageLoading.Cross;
using FFImageLoading.Transformations;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using static Android.Widget.ImageView;

namespace LorveNex.Droid.UI.Adapter.Friends.ViewHolders
{
    public class SelectFriendItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _iconImageView;
        private readonly TextView _nameTextView;
        private readonly TextView _handleTextView;

        private bool _isSelected;
        /// <summary>
        /// Setting the value always recolours and reloads, even when it has not changed: the border
        /// is #5286ED when selected and #EDEDED otherwise.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                _border.BorderHexColor = value ? "#5286ED" : "#EDEDED";
                _iconImageView.Reload();
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this instance exists when it is
        /// added to the image's transformations. It is the same object the IsSelected setter
        /// recolours.
        /// </summary>
        private CircleTransformation _border = new CircleTransformation(32, "#EDEDED");

        public SelectFriendItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _iconImageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.item_receiver_image);
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.item_receiver_name);
            _handleTextView = itemView.FindViewById<TextView>(Resource.Id.item_receiver_handle);
            _iconImageView.Transformations.Add(_border);
            _iconImageView.DownsampleWidth = _iconImageView.Width;
            // Applies the transformations to placeholder images too, so the border also appears
            // before the avatar has loaded.
            _iconImageView.TransformPlaceholders = true;
            _iconImageView.LoadingDelay = 0;
            _iconImageView.SetScaleType(ScaleType.FitCenter);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<SelectFriendItemViewHolder, SelectFriendViewModel>();
                set.Bind(_iconImageView).For(v => v.ImagePath).To(vm => vm.ImagePath);
                set.Bind(_nameTextView).To(vm => vm.Name);
                set.Bind(_handleTextView).To(vm => vm.Handle).WithConversion(new StringFormatterConverter("@{0}"));
                set.Bind(this).For(v => v.IsSelected).To(vm => vm.Selected);

                set.Apply();
            });
        }
    }
}
