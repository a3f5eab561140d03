/*
 * Builds the rod selection page in code: two segmented controls stacked at the top of the content
 * container and a list of rod models filling the space below, all bound to the view model.
 * OnCreateView creates the views in a fixed order because each one's constraints refer to the view
 * placed before it. SetupModelBindings reads the same fields, so it relies on them having been
 * created. Selecting a rod model enables the call-to-action button through a bound property on the
 * fragment itself.
 */
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using LorveNex.Droid.UI.Adapter;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Views.Fragments;
using AnglrXam = PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod.VirtualRodSelectRodViewModel;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews;
using Android.Views.Animations;
using LorveNex.Droid.UI.ProductOnboarding.Base;
using LorveNex.Droid.UI.Adapter.ProductOnboarding.ViewHolders;
using Android.Views.InputMethods;
using Android.Widget;

namespace LorveNex.Droid.UI.ProductOnboarding.VirtualRod
{
    public class VirtualRodSelectRodFragment : BaseContentFragment<AnglrXam>
    {
        /// <summary>
        /// Both controls are created in code rather than from a layout, and each gets a generated
        /// id so the constraint sets can reference it.
        /// </summary>
        BindableSegmentedControl _rodTypeSegmentedControl;
        BindableSegmentedControl _productTypeSegmentedControl;
        /// <summary>
        /// The list shows the rod models, and its adapter field is the target for the item source
        /// and click command bindings.
        /// </summary>
        MvxRecyclerView _rodModelRecyclerView;
        AnglrRecyclerAdapter _rodModelRecyclerAdapter;

        /// <summary>
        /// Order matters: the rod type control is pinned below the product type control, the list
        /// below the rod type control, and the adapter is assigned to the list, so the list must
        /// already exist.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            SetupProductTypeSegmentedControl();
            SetupRodTypeSegmentedControl();
            SetupRecyclerView();
            SetupRecyclerAdapter();

            return view;
        }

        /// <summary>
        /// Base bindings run first; each segmented control takes its items, selection command,
        /// colours and selected index from the view model, with both colours passed through the
        /// NativeColor converter.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_productTypeSegmentedControl).For(v => v.Items).To(vm => vm.ProductTypes);
            BindingSet.Bind(_productTypeSegmentedControl).For(v => v.SegmentSelectedCommand).To(vm => vm.ProductTypeSelectedCommand);
            BindingSet.Bind(_productTypeSegmentedControl).For(v => v.SelectedSegmentColor).To(vm => vm.BrandingAccentColor).WithConversion("NativeColor");
            BindingSet.Bind(_productTypeSegmentedControl).For(v => v.UnselectedSegmentColor).To(vm => vm.SegmentedControlUnselectedColor).WithConversion("NativeColor");
            BindingSet.Bind(_productTypeSegmentedControl).For(v => v.SelectedIndex).To(vm => vm.SelectedProductType);

            BindingSet.Bind(_rodTypeSegmentedControl).For(v => v.Items).To(vm => vm.RodTypes);
            BindingSet.Bind(_rodTypeSegmentedControl).For(v => v.SegmentSelectedCommand).To(vm => vm.RodTypeSelectedCommand);
            BindingSet.Bind(_rodTypeSegmentedControl).For(v => v.SelectedSegmentColor).To(vm => vm.BrandingAccentColor).WithConversion("NativeColor");
            BindingSet.Bind(_rodTypeSegmentedControl).For(v => v.UnselectedSegmentColor).To(vm => vm.SegmentedControlUnselectedColor).WithConversion("NativeColor");
            BindingSet.Bind(_rodTypeSegmentedControl).For(v => v.SelectedIndex).To(vm => vm.SelectedType);

            // Through the Visibility converter, the list stays hidden until a rod type is chosen.
            BindingSet.Bind(_rodModelRecyclerView).For(nameof(_rodModelRecyclerView.Visibility)).To(vm => vm.RodTypeIsSelected).WithConversion("Visibility");
            BindingSet.Bind(_rodModelRecyclerAdapter).For(v => v.ItemsSource).To(vm => vm.RodModelsForSelectedType);
            BindingSet.Bind(_rodModelRecyclerAdapter).For(v => v.ItemClick).To(vm => vm.RodModelSelectedCommand);
            // Binding to this fragment's own property lets the view model's selection state enable
            // or dim the call-to-action button.
            BindingSet.Bind(this).For(v => v.RodModelIsSelected).To(vm => vm.RodModelIsSelected);

            return true;
        }

        void SetupProductTypeSegmentedControl()
        {
            // A 0 by 0 size inside a ConstraintLayout means match constraints, so the width spans
            // between the two 15 dp side margins and ConstrainHeight fixes the height at 50 dp.
            var layoutParameters = new AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams(0, 0);
            _productTypeSegmentedControl = new BindableSegmentedControl(Context)
            {
                LayoutParameters = layoutParameters,
                Id = View.GenerateViewId()
            };

            // The control is added to the container before the constraint set is applied, so the
            // constraints have a child to act on.
            ContentContainer.AddView(_productTypeSegmentedControl);

            using (var constraintSet = ContentContainer.GetNewConstraintSet())
            {
                constraintSet.Connect(_productTypeSegmentedControl.Id, ConstraintSet.Left, ContentContainer.Id, ConstraintSet.Left, (int)Context.PixelsFromDP(15f));
                constraintSet.Connect(_productTypeSegmentedControl.Id, ConstraintSet.Right, ContentContainer.Id, ConstraintSet.Right, (int)Context.PixelsFromDP(15f));
                constraintSet.Connect(_productTypeSegmentedControl.Id, ConstraintSet.Top, ContentContainer.Id, ConstraintSet.Top, (int)Context.PixelsFromDP(15f));
                constraintSet.ConstrainHeight(_productTypeSegmentedControl.Id, (int)Context.PixelsFromDP(50f));
                constraintSet.ApplyTo(ContentContainer);
            }
        }

        void SetupRodTypeSegmentedControl()
        {
            var layoutParameters = new AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams(0, 0);
            _rodTypeSegmentedControl = new BindableSegmentedControl(Context)
            {
                LayoutParameters = layoutParameters,
                Id = View.GenerateViewId()
            };

            ContentContainer.AddView(_rodTypeSegmentedControl);

            using (var constraintSet = ContentContainer.GetNewConstraintSet())
            {
                constraintSet.Connect(_rodTypeSegmentedControl.Id, ConstraintSet.Left, ContentContainer.Id, ConstraintSet.Left, (int)Context.PixelsFromDP(15f));
                constraintSet.Connect(_rodTypeSegmentedControl.Id, ConstraintSet.Right, ContentContainer.Id, ConstraintSet.Right, (int)Context.PixelsFromDP(15f));
                // The top hangs 20 dp below the product type control, so that control must already
                // exist with its id and constraints.
                constraintSet.Connect(_rodTypeSegmentedControl.Id, ConstraintSet.Top, _productTypeSegmentedControl.Id, ConstraintSet.Bottom, (int)Context.PixelsFromDP(20f));
                constraintSet.ConstrainHeight(_rodTypeSegmentedControl.Id, (int)Context.PixelsFromDP(50f));
                constraintSet.ApplyTo(ContentContainer);
            }
        }

        void SetupRecyclerView()
        {
            var layoutParameters = new AndroidX.ConstraintLayout.Widget.ConstraintLayout.LayoutParams(0, 0);
            var inflater = (LayoutInflater)Context.GetSystemService(Android.Content.Context.LayoutInflaterService);

            // The list is inflated from a layout resource rather than constructed, then given the
            // same match-constraint parameters as the controls.
            _rodModelRecyclerView = (MvxRecyclerView)inflater.Inflate(Resource.Layout.defaultrecyclerview, null, false);
            _rodModelRecyclerView.LayoutParameters = layoutParameters;
            // Vertical and not reversed, so models list from top to bottom.
            _rodModelRecyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, AndroidX.RecyclerView.Widget.RecyclerView.Vertical, false));

            ContentContainer.AddView(_rodModelRecyclerView);

            using (var constraintSet = ContentContainer.GetNewConstraintSet())
            {
                // Left and right follow the rod type control with no margin, so the list inherits
                // its 15 dp inset; top and bottom constraints with zero height make it fill the
                // rest of the container, less 20 dp at each end.
                constraintSet.Connect(_rodModelRecyclerView.Id, ConstraintSet.Left, _rodTypeSegmentedControl.Id, ConstraintSet.Left, 0);
                constraintSet.Connect(_rodModelRecyclerView.Id, ConstraintSet.Right, _rodTypeSegmentedControl.Id, ConstraintSet.Right, 0);
                constraintSet.Connect(_rodModelRecyclerView.Id, ConstraintSet.Top, _rodTypeSegmentedControl.Id, ConstraintSet.Bottom, (int)Context.PixelsFromDP(20f));
                constraintSet.Connect(_rodModelRecyclerView.Id, ConstraintSet.Bottom, ContentContainer.Id, ConstraintSet.Bottom, (int)Context.PixelsFromDP(20f));
                constraintSet.ApplyTo(ContentContainer);
            }
        }

        void SetupRecyclerAdapter()
        {
            // Each row is created as a VirtualRodModelViewHolder through the fragment's binding
            // context.
            _rodModelRecyclerAdapter = new AnglrRecyclerAdapter(MvxAndroidBindingContext, (v, c) => new VirtualRodModelViewHolder(v, c));
            _rodModelRecyclerView.Adapter = _rodModelRecyclerAdapter;
        }

        /// <summary>
        /// Reads back the button's enabled state; setting it also sets opacity to full when true or
        /// half when false, so a disabled button looks dimmed.
        /// </summary>
        public bool RodModelIsSelected
        {
            get => CallToActionButton.Enabled;
            set
            {
                CallToActionButton.Enabled = value;
                CallToActionButton.Alpha = value ? 1f : 0.5f;
            }
        }
    }
}
