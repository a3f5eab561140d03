/*
 * Generic row holder for any graph view model derived from BaseGraphViewModel. The caller passes
 * the GraphView's resource id, so one holder type serves different row layouts. When the first
 * DataContext arrives, DelayBind builds a binding set and hands it to the overridable SetBindings.
 */
using System.Linq.Expressions;
using Android.Views;
using PelraRio.Common.ViewModels.Base.Graphs;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.ViewHolders
{
    public class GraphViewHolder<TViewModel> : MvxRecyclerViewHolder
        where TViewModel : BaseGraphViewModel
    {
        private readonly GraphView _graphView;

        public GraphViewHolder(View itemView, IMvxAndroidBindingContext bindingContext, int graphViewId) : base(itemView, bindingContext)
        {
            _graphView = itemView.FindViewById<GraphView>(graphViewId);

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<GraphViewHolder<TViewModel>, TViewModel>();
                SetBindings(bindingSet);
                bindingSet.Apply();
            });
        }

        /// <summary>
        /// Subclasses can override this to add bindings; calling base keeps the graph bound. It
        /// runs from the delayed bind, after construction has finished.
        /// </summary>
        protected virtual void SetBindings(MvxFluentBindingDescriptionSet<GraphViewHolder<TViewModel>, TViewModel> set)
        {
            // Binds the whole row view model, not one property, so the GraphView receives a new
            // ViewModel each time the row's DataContext changes.
            set.Bind(_graphView).For(v => v.ViewModel).To(vm => vm);
        }
    }
}
