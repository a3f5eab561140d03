/*
 * Lets callers act through the active view model: show a toast or a message, pick a photo from a
 * given source, or raise prompt interactions.
 */
using PelraRio.Common.Models.Enums;
using MvvmCross.ViewModels;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels
{
    public interface IActiveViewModel
    {
        void InvokeToast(string message, string  toastIcon, string iconFont, string toastBackgroundColor);

        /// <summary>
        /// Returns the photo as bytes, and the cancellation token is optional.
        /// </summary>
        Task<byte[]> SelectPhoto(PhotoSource photoSource, CancellationToken cancelToken = default(CancellationToken));
        void InvokeShowMessage(string title, string message);

        MvxInteraction<Models.Interaction.PromptAction> PromptInteraction { get; }
    }
}
