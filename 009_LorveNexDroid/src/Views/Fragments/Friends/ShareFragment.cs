/*
 * Bottom-sheet dialog for sharing. Three buttons, for sharing to friends, as a link and on
 * Facebook, each get their title and command from the view model, and a recycler view lists
 * friends to pick from. Two bindable properties on the fragment turn view-model flags into direct
 * view changes: ShareToFriendsEnabled recolors its button, and ShowEmptyState swaps the list for
 * an empty-state label. Both setters touch views assigned in OnCreateView, so they need the layout
 * to be inflated before bindings push values into them.
 */
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using PelraRio.Common;
using PelraRio.Common.ViewModels;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Friends.ViewHolders;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace LorveNex.Droid.Views.Fragments.Friends
{
	[MvxDialogFragmentPresentation]
	public class ShareFragment : BottomSheetBase<ShareViewModel>
	{
		private Button _shareToFriendsButton;
		private Button _shareAsLinkButton;
		private Button _shareOnFacebookButton;
		private MvxRecyclerView _friendsListView;
		private AnglrRecyclerAdapter _recyclerAdapter;
        private TextView _emptyStateTextView;
		private bool _shareToFriendsEnabled;
		private bool _showEmptyState;

		/// <summary>
		/// Changes only the button's color, using full yellow when the flag is true and pale yellow
		/// when it is false; the button's Enabled state is bound separately in SetupModelBindings.
		/// </summary>
		public bool ShareToFriendsEnabled
		{
			get { return _shareToFriendsEnabled; }
			set
			{
				_shareToFriendsEnabled = value;
				_shareToFriendsButton.SetBackgroundColor(value ? ZaldevanStyle.ZaldevanYellowColor.ToNative() : ZaldevanStyle.ZaldevanPaleYellowColor.ToNative());
			}
		}

		/// <summary>
		/// Exactly one of the empty-state label and the friends list is visible at a time; Gone
		/// also removes the hidden one from layout.
		/// </summary>
		public bool ShowEmptyState
		{
			get => _showEmptyState;
			set
			{
				_showEmptyState = value;
				_emptyStateTextView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
				_friendsListView.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
			}
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.fragment_share, null);

			_shareAsLinkButton = view.FindViewById<Button>(Resource.Id.share_share_as_link_button);
			_shareOnFacebookButton = view.FindViewById<Button>(Resource.Id.share_share_on_facebook_button);
			_shareToFriendsButton = view.FindViewById<Button>(Resource.Id.share_share_to_friends_button);
            _friendsListView = view.FindViewById<MvxRecyclerView>(Resource.Id.share_friends_recycler_view);
            _emptyStateTextView = view.FindViewById<TextView>(Resource.Id.share_empty_state_textview);

			_friendsListView.Background = new ColorDrawable(ZaldevanStyle.CollectionViewBackground.ToNativeColor());
			// The adapter uses this fragment's binding context, so friend rows bind within it; the
			// factory lambda builds each row as a SelectFriendItemViewHolder.
			_recyclerAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)this.BindingContext, (v, c) => new SelectFriendItemViewHolder(v, c));
			_friendsListView.Adapter = _recyclerAdapter;

			return view;
		}

		protected override bool SetupModelBindings()
		{
			base.SetupModelBindings();

			// The share-to-friends button gets three bindings: its title text, its enabled state
			// and its command.
			this.BindingSet.Bind(_shareToFriendsButton).For("Title").To(vm => vm.ShareToFriendsButtonText);
			this.BindingSet.Bind(_shareToFriendsButton).For(v => v.Enabled).To(vm => vm.ShareToFriendsEnabled);
			this.BindingSet.Bind(_shareToFriendsButton).To(vm => vm.ShareToFriendsCommand);

            this.BindingSet.Bind(_shareAsLinkButton).For("Title").To(vm => vm.ShareLinkButtonText);
            this.BindingSet.Bind(_shareAsLinkButton).To(vm => vm.ShareLinkCommand);
			
			this.BindingSet.Bind(_shareOnFacebookButton).For("Title").To(vm => vm.ShareOnFacebookButtonText);
			this.BindingSet.Bind(_shareOnFacebookButton).To(vm => vm.ShareOnFacebookCommand);
			
			// The list's items come from Friends, and tapping a row executes
			// FriendSelectedCommand.
			this.BindingSet.Bind(_friendsListView).For(v => v.ItemsSource).To(vm => vm.Friends);
			this.BindingSet.Bind(_friendsListView).For(v => v.ItemClick).To(v => v.FriendSelectedCommand);

			// Binding to the fragment's own properties runs the setters above, which recolor the
			// button and toggle the empty state.
			this.BindingSet.Bind(this).For(v => v.ShareToFriendsEnabled).To(vm => vm.ShareToFriendsEnabled);
            this.BindingSet.Bind(this).For(v => v.ShowEmptyState).To(vm => vm.ShowEmptyState);
			
			this.BindingSet.Bind(_emptyStateTextView).To(vm => vm.EmptyStateText);

			return true;
		}
    }
}
