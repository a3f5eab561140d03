// Stand-in for MvvmCross (presenters): the presenter interface the platform implements, presentation hints and the
// base presentation attribute.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}

namespace MvvmCross.Presenters.Hints
{
    public class MvxPresentationHint
    {
        public MvxPresentationHint() : this(new MvxBundle()) { }
        public MvxPresentationHint(MvxBundle body) => Body = body ?? new MvxBundle();
        public MvxPresentationHint(IDictionary<string, string> hints) : this(new MvxBundle(hints)) { }

        public MvxBundle Body { get; }
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose) => ViewModelToClose = viewModelToClose;
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose, MvxBundle body) : base(body) => ViewModelToClose = viewModelToClose;
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose, IDictionary<string, string> hints) : base(hints) => ViewModelToClose = viewModelToClose;

        public IMvxViewModel ViewModelToClose { get; }
    }
}

namespace MvvmCross.Presenters.Attributes
{
    /// <summary>
    /// This stub has no members, unlike the MvvmCross base presentation attribute, which carries
    /// the view type and view model type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MvxBasePresentationAttribute : Attribute
    {
    }
}
