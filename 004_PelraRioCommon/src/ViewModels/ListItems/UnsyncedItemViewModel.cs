/*
 * Unsynced row showing a name and an optional failure reason. TextColor is chosen once in the
 * constructor, red when the sync failed and black otherwise. Because DidFailSync can only be set
 * there, the color never goes stale.
 */
using System.Drawing;
using PelraRio.Common.Style;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class UnsyncedItemViewModel: ViewModelBase
    {
        public string Name { get; private set; }
        public bool DidFailSync { get; private set; }
        public string SyncFailureReason { get; private set; }

        public Color TextColor { get; private set; }

        public UnsyncedItemViewModel(string name, bool didFailToSync, string syncFailureReason = null)
        {
            Name = name;
            DidFailSync = didFailToSync;
            SyncFailureReason = syncFailureReason;
            TextColor = DidFailSync ? Color.Red : Color.Black;
        }
    }
}
