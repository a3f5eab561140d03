/*
 * Shows one kayak from a UserKayakItemViewModel. Four text views bind straight to its Name,
 * Paddles, PFD and Mods. The photo arrives as raw bytes bound to the holder's ImageData property,
 * whose setter decodes them into a bitmap for the image view.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.ListItems;

namespace LorveNex.Droid.UI.Adapter.Gear.ViewHolders
{
    /// <summary>
    /// One kayak: its photo, name, paddles, PFD and mods.
    /// </summary>
    public class UserKayakItemViewHolder : MvxRecyclerViewHolder
    {
        readonly ImageView _imageView;
        /// <summary>
        /// The last bytes set, kept only so the getter can return them; the decoded bitmap is not
        /// stored here.
        /// </summary>
        byte[] _imageData;

        public UserKayakItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _imageView = itemView.FindViewById<ImageView>(Resource.Id.user_kayak_item_imageview);
            var nameTextView = itemView.FindViewById<TextView>(Resource.Id.user_kayak_item_name_textview);
            var paddlesTextView = itemView.FindViewById<TextView>(Resource.Id.user_kayak_item_paddles_textview);
            var pfdTextView = itemView.FindViewById<TextView>(Resource.Id.user_kayak_item_pfd_textview);
            var modsTextView = itemView.FindViewById<TextView>(Resource.Id.user_kayak_item_mods_textview);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<UserKayakItemViewHolder, UserKayakItemViewModel>();
                // Binding to this holder's own property lets the raw bytes be decoded before
                // anything reaches the ImageView.
                set.Bind(this).For(v => v.ImageData).To(vm => vm.ImageData);
                set.Bind(nameTextView).To(vm => vm.Name);
                set.Bind(paddlesTextView).To(vm => vm.Paddles);
                set.Bind(pfdTextView).To(vm => vm.PFD);
                set.Bind(modsTextView).To(vm => vm.Mods);
                set.Apply();
            });
        }

        /// <summary>
        /// A kayak without a photo shows no image.
        /// </summary>
        public byte[] ImageData
        {
            get => _imageData;
            set
            {
                _imageData = value;
                // Null and empty arrays both clear the image, so a reused row does not keep the
                // previous kayak's photo. Otherwise the whole array is decoded on every set; for
                // example, 40000 bytes are read from offset 0 with length 40000. BitmapFactory
                // returns null for bytes it cannot decode, which also clears the image.
                _imageView.SetImageBitmap(value == null || value.Length == 0 ? null : BitmapFactory.DecodeByteArray(value, 0, value.Length));
            }
        }
    }
}
