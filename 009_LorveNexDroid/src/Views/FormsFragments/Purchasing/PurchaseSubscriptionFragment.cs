using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Purchasing;
using PelraRio.Forms.Views.Purchasing;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.Views.FormsFragments.Purchasing
{
    /// <summary>
    /// Shown over the upsell in MainViewModel's frame_container and added to the back stack; the
    /// base class binds the page to its view model.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.frame_container, true,
        int.MinValue, int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue, null,
        false, null, "", MvxPopBackStack.LastFragment, false)]
    public class PurchaseSubscriptionFragment : FormsFragmentBase<PurchaseSubscriptionPage, PurchaseSubscriptionViewModel>
    {
        private MvxInteractionHelper<AcknowledgeAction> _purchaseSucceededInteraction;

        /// <summary>
        /// Restored purchases are acknowledged with a message whose callback closes the screen.
        /// </summary>
        public IMvxInteraction<AcknowledgeAction> PurchaseSucceededInteraction
        {
            get => _purchaseSucceededInteraction?.Interaction;
            set => _purchaseSucceededInteraction = new MvxInteractionHelper<AcknowledgeAction>(value, action => ActivityBase.ShowMessage(action.Title, action.Message, action.Callback));
        }

        protected override bool SetupModelBindings()
        {
            var set = this.CreateBindingSet<PurchaseSubscriptionFragment, PurchaseSubscriptionViewModel>();
            set.Bind(this).For(v => v.PurchaseSucceededInteraction).To(vm => vm.InteractionAcknowledgePurchaseSucceeded);
            set.Apply();

            return base.SetupModelBindings();
        }

        public override void OnDestroyView()
        {
            if (_purchaseSucceededInteraction?.Interaction != null)
                _purchaseSucceededInteraction.Interaction = null;

            base.OnDestroyView();
        }
    }
}
