using System.Collections.Generic;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace PelraRio.Common.Models.Navigation.PresentationHints
{
    /// <summary>
    /// This hint should be used when trying to close a Modal that was launched
    /// within a ModalHost <see cref="MvvmCross.Views.Presentation.MvxModalHost"/>.
    /// In addition to the viewModel to close passed into <see cref="MvxClosePresentationHint"/>
    /// the ATModalHost will derive the modal host and close the view as well. This does
    /// what you would expect with <see cref="MvxClosePresentationHint"/> while ALSO providing
    /// some additional cleanup to release the modal host.
    ///
    /// Without this hint, you will end up with blank UIs on after closing the modal inside
    /// Modal Host.
    /// </summary>
    public class CloseModalHostHint : MvxClosePresentationHint
    {
        /// <summary>
        /// Only set by the object-bundle constructor; the other constructors leave it null.
        /// </summary>
        public object Bundle { get; private set; }

        public CloseModalHostHint(IMvxViewModel viewModelToClose) : base(viewModelToClose)
        {
        }

        /// <summary>
        /// The bundle is kept on this hint rather than passed to the base, so the base hint sees no
        /// body from this overload.
        /// </summary>
        public CloseModalHostHint(IMvxViewModel viewModelToClose, object bundle) : base(viewModelToClose)
        {
            Bundle = bundle;
        }

        /// <summary>
        /// The MvxBundle and hint dictionary overloads forward to the base and leave Bundle null.
        /// </summary>
        public CloseModalHostHint(IMvxViewModel viewModelToClose, MvxBundle body) : base(viewModelToClose, body)
        {
        }

        public CloseModalHostHint(IMvxViewModel viewModelToClose, IDictionary<string, string> hints) : base(
            viewModelToClose, hints)
        {
        }
    }
}
