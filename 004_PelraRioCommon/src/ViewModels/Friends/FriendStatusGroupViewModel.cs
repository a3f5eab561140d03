/*
 * Groups friend rows by relationship status for a sectioned list. Each group wraps its friend view
 * models in status items that share the accept and decline commands passed in, and picks a section
 * title from the status. Only items for incoming requests report that they can be accepted.
 */
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;


namespace PelraRio.Common.ViewModels.Friends
{
    public class FriendStatusGroupViewModel
    {
        public FriendStatus FriendStatus { get; private set; }
        public string SectionName { get; private set; }
        public MvxObservableCollection<FriendStatusItemViewModel> Items { get; private set; }

        public FriendStatusGroupViewModel(FriendStatus status, IEnumerable<FriendItemViewModel> items, ICommand acceptRequestCommand, ICommand declineRequestCommand)
        {
            FriendStatus = status;
            Items = new MvxObservableCollection<FriendStatusItemViewModel>(
                items.Select(i => new FriendStatusItemViewModel(i, status, acceptRequestCommand, declineRequestCommand)));

            // Only the accepted section shows a count. For example, three friends give "My Friends
            // (3)". Any other status value throws ArgumentOutOfRangeException after Items has
            // already been built.
            SectionName = FriendStatus switch
            {
                FriendStatus.Accepted => $"My Friends ({items.Count()})",
                FriendStatus.PendingIncoming => "Friend Requests",
                FriendStatus.PendingOutgoing => "Sent Requests",
                _ => throw new System.ArgumentOutOfRangeException(nameof(status)),
            };
        }
    }

    public class FriendStatusItemViewModel
    {
        public FriendItemViewModel FriendViewModel { get; private set; }
        public ICommand AcceptRequestCommand { get; private set; }
        public ICommand DeclineRequestCommand { get; private set; }
        /// <summary>
        /// Both commands are stored whatever the status. CanAccept is what tells incoming requests
        /// apart, and it is computed on each read.
        /// </summary>
        public bool CanAccept => Status == FriendStatus.PendingIncoming;

        public FriendStatus Status { get; set; }

        public FriendStatusItemViewModel(FriendItemViewModel friend, FriendStatus status, ICommand acceptRequestCommand, ICommand declineRequestCommand)
        {
            FriendViewModel = friend;
            AcceptRequestCommand = acceptRequestCommand;
            DeclineRequestCommand = declineRequestCommand;
            Status = status;
        }
    }
}
