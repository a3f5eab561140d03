/*
 * Binds each DeviceViewModel row to the platform's two-line list item through MvvmCross: each row
 * holder gets its own binding context, and the holder's bindings are applied once that context
 * receives the row's view model.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.FishMode.Toolkit;

namespace LorveNex.Droid.Base
{
    /// <summary>
    /// The toolkit's list of known devices: one two-line row per device, its name over its
    /// connection status. A tap runs the adapter's ItemClick with the row's DeviceViewModel.
    /// </summary>
    public class ConnectedDevicesRecyclerAdapter : MvxRecyclerAdapter
    {
        public ConnectedDevicesRecyclerAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        /// <summary>
        /// Every position reports the same view type, the platform two-line layout id, and
        /// OnCreateViewHolder passes this id on as the layout to inflate.
        /// </summary>
        public override int GetItemViewType(int position) => Android.Resource.Layout.SimpleListItem2;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // A separate binding context per row lets each holder's bindings follow its own data
            // context; it shares the adapter's layout inflater holder.
            var itemBindingContext = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);
            var view = InflateViewForHolder(parent, viewType, itemBindingContext);
            return new DeviceViewHolder(view, itemBindingContext) { Click = ItemClick };
        }

        class DeviceViewHolder : MvxRecyclerViewHolder
        {
            public DeviceViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
            {
                // Text1 and Text2 are the upper and lower TextViews of the two-line layout.
                var nameTextView = itemView.FindViewById<TextView>(Android.Resource.Id.Text1);
                var statusTextView = itemView.FindViewById<TextView>(Android.Resource.Id.Text2);

                // DelayBind holds the binding set back until the holder's DataContext is set, so
                // vm.Device is read from the row's own DeviceViewModel.
                this.DelayBind(() =>
                {
                    var set = this.CreateBindingSet<DeviceViewHolder, DeviceViewModel>();
                    set.Bind(nameTextView).To(vm => vm.Device.DisplayName);
                    set.Bind(statusTextView).To(vm => vm.Device.DisplayConnectionStatus);
                    set.Apply();
                });
            }
        }
    }
}
