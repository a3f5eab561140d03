using PelraRio.Domain;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Message between <see cref="PelraRio.Common.ViewModels.Pages.Tabbed.Fish.CatchReportViewModel"/>
    /// and <see cref="PelraRio.Common.ViewModels.Pages.Tabbed.Fish.FishTopLevelViewModel"/> when the user selects a fishing type
    /// </summary>
    public class TripTypeSelectedMessage : MvxMessage
    {
        public Method TripType { get; }

        /// <summary>
        /// Method is the chosen fishing type.
        /// </summary>
        public TripTypeSelectedMessage(object sender, Method tripType) : base(sender)
        {
            TripType = tripType;
        }
    }
}
