/*
 * Exposes an interaction that carries SiwaAction requests to the view.
 */
using PelraRio.Common.Models.Interaction;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Login
{
    public interface ISiwaViewModel
    {
        IMvxInteraction<SiwaAction> SiwaInteraction { get; }
    }
}
