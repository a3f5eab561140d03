/*
 * Turns one notification model from the API into display fields for a row in a notification list,
 * or into a bare header row when either header flag is set. The constructor does all binding once:
 * it formats a relative time, builds the sender's avatar view model, then switches on the
 * notification type and casts the model to its subtype to fill the title, activity name, comment
 * text, trip replay URL or friend relationship. The tap commands later reuse the stored entity id,
 * type and URL. A discussion tap fetches the feed item through the API service and opens its
 * comments through a newly built feed item view model, while trip commands navigate to an embedded
 * web view. Header rows leave the avatar, relationship and text fields unset.
 */
using System;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Feed;
using JalvoTro.Web.Api.Models.Notifications;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Friends;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels.Profile
{
    public class NotificationItemViewModel : MvxViewModel
    {
        /// <summary>
        /// Resolved from the IoC container on every read, so it reflects the palette that is
        /// current at the time of the read rather than one cached at construction.
        /// </summary>
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        /// <summary>
        /// Each read creates a new command; the binding step passes it to the avatar view model, so
        /// tapping the avatar opens the sender's profile.
        /// </summary>
        public MvxAsyncCommand ViewProfileCommand => new MvxAsyncCommand(ViewProfile);

        /// <summary>
        /// Works on the item passed as the command parameter rather than on this instance, but
        /// still uses this instance's API and data services to fetch and resolve the feed item.
        /// </summary>
        public IMvxAsyncCommand<NotificationItemViewModel> ShowDiscussionCommand => new MvxAsyncCommand<NotificationItemViewModel>(async showitem =>
        {
            await HandleOnNotificationTap(showitem);            
        });

        /// <summary>
        /// Only TripComplete and TripShared notifications set TripReplayUrl; for any other item the
        /// URL is null and OpenTripView returns without navigating.
        /// </summary>
        public IMvxAsyncCommand<NotificationItemViewModel> SharedCompleteTripViewCommand => new MvxAsyncCommand<NotificationItemViewModel>(async showtrip =>
        {
            await ShowCompleteOrSharedTrips(showtrip);
        });

        // Method to Handle display trip video event   
        private async Task ShowCompleteOrSharedTrips(NotificationItemViewModel showtrip)
        {
            await OpenTripView(showtrip.TripReplayUrl);
        }

        /// <summary>
        /// Assigned during binding only for FriendRequest notifications, from the constructor
        /// argument; the notifications list passes its remove command here so acting on a request
        /// can drop the row.
        /// </summary>
        public IMvxCommand<NotificationItemViewModel> FriendRequestCommand { get; set; }

        /// <summary>
        /// Handles open trip video event
        /// </summary>
        public async Task OpenTripView(string tripurl)
        {
            // A null, empty or whitespace URL means there is no replay to show, so the method
            // quietly does nothing.
            if (string.IsNullOrWhiteSpace(tripurl))
                return;

            await NavigationService.Navigate<EmbeddedWebViewViewModel, EmbeddedWebViewBundle>(new EmbeddedWebViewBundle(tripurl, true));
        }

        /// <summary>
        /// Friend profile and avatar info 
        /// </summary>
        public ProfileImageViewModel ProfileImageViewModel { get; private set; }

        public string DisplayName { get; private set; }

        /// <summary>
        /// Title of notification like badge earned, acceptance of challenge, or shared video of a trip
        /// </summary>
        public string NotificationTitle { get; private set; }

        /// <summary>
        /// Name of badge, challenge , location, or brand the notification tail in reference with 
        /// </summary>
        public string ActivityName { get; private set; }

        public string CommentText { get; private set; }

        public string RelativeTime { get; private set; }

        public long NotificationId { get; private set; }

        public long NotificationEntityId { get; private set; }

        public string TripReplayUrl { get; private set; }

        /// <summary>
        /// The two header flags are set only by the constructor, and a header row carries no
        /// notification data besides them.
        /// </summary>
        public bool IsFriendRequestHeader { get; set; }

        public bool IsActivityHeader { get; set; }

        /// <summary>
        /// Type of notification
        /// </summary>
        public NotificationTypeEnum NotificationType { get; private set; }

        public RelationshipViewModel Relationship { get; private set; }

        /// <summary>
        /// Write-only and forwarded to the avatar view model, which exists only for non-header
        /// items, so setting this on a header row throws a NullReferenceException.
        /// </summary>
        public bool EnableLiveBadge
        {
            set
            {
                ProfileImageViewModel.EnableLiveBadge = value;
            }
        }

        /// <summary>
        /// Event to handle after given back a view
        /// </summary>
        private event EventHandler FinishInitializeAsync = delegate { };

        /// <summary>
        /// Field initializers run before the constructor body, so these services are already
        /// resolved when NotificationItemsBinding runs.
        /// </summary>
        protected readonly IMvxNavigationService NavigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        private readonly ChallengeDataService _challengeDataService = Mvx.IoCProvider.Resolve<ChallengeDataService>();

        private readonly BrandDataService _brandDataService = Mvx.IoCProvider.Resolve<BrandDataService>();

        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();

        /// <summary>
        /// notificationItem may be null only when a header flag is true; otherwise binding
        /// dereferences it immediately.
        /// </summary>
        public NotificationItemViewModel(NotificationModel notificationItem, bool isFriendRequestHeader = false, bool isActivityHeader = false, IMvxAsyncCommand<NotificationItemViewModel> friendRequestCommand = null)
        {
            NotificationItemsBinding(notificationItem, isFriendRequestHeader, isActivityHeader, friendRequestCommand);         
        }

        /// <summary>
        /// Removes itself from the event, so each subscription runs this handler once.
        /// </summary>
        private void FinishInitializeEvent(object sender, EventArgs e)
        {
            FinishInitializeAsync -= FinishInitializeEvent;
        }

        /// <summary>
        /// Handle App palette change event 
        /// </summary>
        public void AppPaletteChanged()
        {
            // Relationship is created only for FriendRequest notifications, so calling this on any
            // other item throws.
            Relationship.AppPaletteChanged();
        }

        protected Task ViewProfile()
        {
            return NavigationService.Navigate<OtherUserProfileViewModel, string>(ProfileImageViewModel.UserId.ToString());
        }

        /// <summary>
        /// Compares against the local clock using the absolute difference, so a timestamp in the
        /// future is formatted as if it were in the past. Each branch chooses a bucket by total
        /// seconds, then prints the matching TimeSpan component. Within each bucket that component
        /// equals the whole count: for example, 3 h 20 min is 12000 s, which is under 24 h, and
        /// gives "3 hours ago".
        /// </summary>
        private string RelativeDate(DateTimeOffset notificationdate)
        {
            int SECOND = 1;
            int MINUTE = 60 * SECOND;
            int HOUR = 60 * MINUTE;
            int DAY = 24 * HOUR;
            int MONTH = 30 * DAY;

            var ts = new TimeSpan(Math.Abs(DateTime.Now.Subtract(notificationdate.LocalDateTime).Ticks));
            double delta = ts.TotalSeconds;

            if (delta < MINUTE)
            {
                // delta is under 60 here, so ts.Seconds is the whole difference; a difference of
                // zero seconds reads "0 secs ago".
                return ts.Seconds == 1 ? "a second ago" : ts.Seconds + " secs ago";
            }
            if (delta < 2 * MINUTE)
            {
                return "a minute ago";
            }
            if (delta < 45 * MINUTE)
            {
                return ts.Minutes + " minutes ago";
            }
            // Example: 50 minutes is 3000 s, which passes the 45-minute check and falls under 5400
            // s, so it reads "an hour ago".
            if (delta < 90 * MINUTE)
            {
                return "an hour ago";
            }
            if (delta < 24 * HOUR)
            {
                return ts.Hours + " hours ago";
            }
            if (delta < 48 * HOUR)
            {
                return "yesterday";
            }
            if (delta < 30 * DAY)
            {
                return ts.Days + " days ago";
            }
            if (delta < 12 * MONTH)
            {
                // Months are counted as 30 days. Example: 75 days gives floor(2.5) = 2, "2 months
                // ago", while 45 days gives 1, "a month ago".
                int months = Convert.ToInt32(Math.Floor((double)ts.Days / 30));
                return months <= 1 ? "a month ago" : months + " months ago";
            }
            else
            {
                // This branch starts at 360 days but divides by 365, so 362 days gives 0 years,
                // which the <= 1 test turns into "a year ago".
                int years = Convert.ToInt32(Math.Floor((double)ts.Days / 365));
                return years <= 1 ? "a year ago" : years + " years ago";
            }
        }

        private void NotificationItemsBinding(NotificationModel notificationItem, bool isFriendRequestHeader, bool isActivityHeader, IMvxAsyncCommand<NotificationItemViewModel> friendRequestCommand)
        {
            // Binding Friend and Activity Header in the List View
            if (isActivityHeader || isFriendRequestHeader)
            {
                IsFriendRequestHeader = isFriendRequestHeader;
                IsActivityHeader = isActivityHeader;
                
            }
            else
            {
                // Main Notification list Binding Items
                NotificationId = notificationItem.Id;
                // Computed once at construction, so the text does not advance while the row stays
                // on screen.
                RelativeTime = RelativeDate(notificationItem.Timestamp);
                NotificationType = notificationItem.Type;
                
                // Without an entity id, NotificationEntityId stays 0, and a later discussion tap
                // requests feed item 0.
                if (notificationItem.EntityId.HasValue)
                {
                    NotificationEntityId = notificationItem.EntityId.Value;
                }

                var user = notificationItem.SourceUser;
                ProfileImageViewModel = new ProfileImageViewModel(user.UserId, user.ProfilePhoto, false, ProfileImageType.ShowMinimal, user.HasPro, user.LiveTripUrl, ViewProfileCommand);

                // Notification types not listed here leave the title and activity name null.
                switch (notificationItem.Type)
                {
                    // processing notification when someone commented of a feed activity
                    case NotificationTypeEnum.FeedItemComment:
                        // The cast depends on the API returning the subtype that matches Type; a
                        // mismatch throws InvalidCastException.
                        var feedComment = (FeedItemCommentNotificationModel)notificationItem;
                        NotificationTitle = user.DisplayName + " commented on ";
                        // Every branch below overwrites this value. Trip uses the raw name, and
                        // the others go through GetTypeName, so a ChallengeAccepted comment reads
                        // "<user> commented on " with the activity "Accepted <name>".
                        ActivityName = GetTypeName(feedComment.Activity.Type, feedComment.Activity.Name);

                        if (feedComment.Activity.Type == FeedItemTypeEnum.Trip)
                        {
                            NotificationTitle += "trip ";
                            ActivityName = feedComment.Activity.Name;
                        }
                        else if (feedComment.Activity.Type == FeedItemTypeEnum.BadgeEarned)
                        {
                            NotificationTitle += "earned ";
                            ActivityName = GetTypeName(feedComment.Activity.Type, feedComment.Activity.Name);
                        }
                        else
                            ActivityName = GetTypeName(feedComment.Activity.Type, feedComment.Activity.Name);
                        // Wraps the comment in quotes after cutting it to 30 characters plus
                        // "...". A null comment passes through TruncateComments unchanged and
                        // string.Format renders it as empty, which leaves just the two quote
                        // marks.
                        CommentText = string.Format("\"{0}\"",TruncateComments(feedComment.Comment, 30));
                        break;
                    // processing notification when someone given a like to feed activity
                    case NotificationTypeEnum.FeedItemBump:
                        var feedLike = (FeedItemNotificationModel)notificationItem;
                        // Builds the title and activity name the same way as the comment case, but
                        // a bump carries no comment text.
                        NotificationTitle = user.DisplayName + " fist bumped ";
                        ActivityName = GetTypeName(feedLike.Activity.Type, feedLike.Activity.Name);

                        if (feedLike.Activity.Type == FeedItemTypeEnum.Trip)
                        {
                            NotificationTitle += "trip ";
                            ActivityName = feedLike.Activity.Name;
                        }
                        else if (feedLike.Activity.Type == FeedItemTypeEnum.BadgeEarned)
                        {
                            NotificationTitle += "earned ";
                            ActivityName = GetTypeName(feedLike.Activity.Type, feedLike.Activity.Name);
                        }                           
                        else
                            ActivityName = GetTypeName(feedLike.Activity.Type, feedLike.Activity.Name);
                        break;
                    // processing notification when someone sent a friend request
                    case NotificationTypeEnum.FriendRequest:
                        NotificationTitle = user.DisplayName + " sent you a friend request";
                        FriendRequestCommand = friendRequestCommand;
                        // Passes this item to the relationship view model together with the friend
                        // request command.
                        Relationship = new RelationshipViewModel(user.UserId.ToString(), user.IsFriend,user.PendingRequest, true, false, true, FriendRequestCommand, this);
                        break;
                    // processing notification when someone end a trip activity
                    case NotificationTypeEnum.TripComplete:
                        var endTrip = (TripNotificationModel)notificationItem;
                        NotificationTitle = user.DisplayName + " ended trip ";
                        ActivityName = endTrip.LocationName;
                        // Stored so the trip command can open the replay later without another API
                        // call.
                        TripReplayUrl = endTrip.TripReplayUrl;
                        break;
                    // processing notification when someone share a trip activity
                    case NotificationTypeEnum.TripShared:
                        var shareTrip = (TripNotificationModel)notificationItem;
                        NotificationTitle = user.DisplayName + " shared trip ";
                        ActivityName = shareTrip.LocationName;
                        TripReplayUrl = shareTrip.TripReplayUrl;
                        break;
                }

                // finish
                FinishInitializeAsync += FinishInitializeEvent;
                // The handler removes itself as it runs. The empty delegate that initializes the
                // event keeps Invoke from meeting a null event after that removal.
                FinishInitializeAsync.Invoke(this, EventArgs.Empty);
            }
        }

        private string TruncateComments(string value, int maxLength = 30)
        {
            // Null, empty or whitespace input is returned unchanged. Otherwise, for example, a
            // 31-character comment with maxLength 30 becomes the first 30 characters plus "...",
            // which is 33 in all.
            if (string.IsNullOrWhiteSpace(value)) return value;
            var truncatedComment = string.Empty;
            if (value.Length > maxLength)
            { 
                truncatedComment = value.Substring(0, maxLength);               
                truncatedComment += "...";
                return truncatedComment;
            }
            else
            {
                truncatedComment = value;
                return truncatedComment;
            }
        }

        /// <summary>
        ///  Handles on notification tap event
        /// </summary>
        public async Task HandleOnNotificationTap(NotificationItemViewModel item)
        {
            // Each tap makes a fresh API call; if it fails, the tap does nothing and shows no
            // error.
            var feedItemResult = await _apiService.GetFeedItem(item.NotificationEntityId);
            if (feedItemResult.Failure) return;
            var feedItem = feedItemResult.Payload;

            // Builds the avatar of the feed item's owner, which may differ from the notification's
            // sender; no tap command is attached.
            var profile = new ProfileImageViewModel(feedItem.User.UserId, feedItem.User.ProfilePhoto, false, ProfileImageType.ShowMinimal, feedItem.User.HasPro, feedItem.User.LiveTripUrl);
            var displayName = feedItem.User.DisplayName;

            switch (feedItem.Type)
            {
                case FeedItemTypeEnum.Trip:
                    var tripFeedItem = (TripFeedItemModel)feedItem;
                    // Check for notification type
                    // View trip viewmodel in case of ShareTrip type,Stats view filter enum need to be change
                    if (item.NotificationType == NotificationTypeEnum.FeedItemComment || item.NotificationType == NotificationTypeEnum.FeedItemBump)
                    {
                        TripFeedItemViewModel tripViewModel = new TripFeedItemViewModel(tripFeedItem, profile, displayName, FeedControlsGroupViewModel.FeedTypeEnum.Profile);
                        // Child view models are initialized before the discussion command runs, as
                        // in both challenge cases; the badge case runs its command without this
                        // call.
                        tripViewModel.InitializeChildViewModel();
                        await tripViewModel.CommentDiscussionTappedCommand.ExecuteAsync();
                    }
                    else
                        await OpenTripView(tripFeedItem.ReplayUrl);                        
                    break;
                case FeedItemTypeEnum.BadgeEarned:
                    var achievementFeedItem = (BadgeEarnedFeedItemModel)feedItem;
                    // The badge's brand comes from the local brand data service; if that lookup
                    // fails, the tap does nothing.
                    var getBrandResult = _brandDataService.Get((int)achievementFeedItem.BrandId);
                    if (getBrandResult.Success)
                    {
                        var badgeBrand = getBrandResult.Payload;
                        BadgeEarnedFeedItemViewModel badgeEarnedViewModel = new BadgeEarnedFeedItemViewModel(achievementFeedItem, profile, displayName, badgeBrand, FeedControlsGroupViewModel.FeedTypeEnum.Profile);
                        await badgeEarnedViewModel.CommentDiscussionTappedCommand.ExecuteAsync();
                    }              
                    break;
                case FeedItemTypeEnum.ChallengeAccepted:
                    // The challenge is looked up by the feed item's EntityId cast to int; if the
                    // lookup fails, the tap does nothing.
                    var challengeAcceptedResult = _challengeDataService.GetChallengeDetails((int)feedItem.EntityId);
                    if (challengeAcceptedResult.Success)
                    {
                        var challenge = challengeAcceptedResult.Payload;
                        // The header text is built here, for example "Accepted the " followed by
                        // the challenge name.
                        var challengesAcceptedFeedItemViewModel = new ChallengesFeedItemViewModel("Accepted the " + challenge.Name, profile, feedItem, displayName, challenge, FeedControlsGroupViewModel.FeedTypeEnum.Profile);
                        challengesAcceptedFeedItemViewModel.InitializeChildViewModel();
                        await challengesAcceptedFeedItemViewModel.CommentDiscussionTappedCommand.ExecuteAsync();
                    }                        
                    break;
                case FeedItemTypeEnum.ChallengeCompleted:
                    var challengeCompleteResult = _challengeDataService.GetChallengeDetails((int)feedItem.EntityId);
                    if (challengeCompleteResult.Success)
                    {
                        var challenge = challengeCompleteResult.Payload;
                        var challengesFeedItemViewModel = new ChallengesFeedItemViewModel("Completed the " + challenge.Name, profile, feedItem, displayName, challenge, FeedControlsGroupViewModel.FeedTypeEnum.Profile);
                        challengesFeedItemViewModel.InitializeChildViewModel();
                        await challengesFeedItemViewModel.CommentDiscussionTappedCommand.ExecuteAsync();
                    }                        
                    break;
            }
        }

        /// <summary>
        /// Example: for BadgeEarned with "Gold" it returns "Gold Badge"; ChallengeCompleted gives
        /// "Completed Gold".
        /// </summary>
        private string GetTypeName(FeedItemTypeEnum type, string activityName)
        {
            switch (type)
            {
               case FeedItemTypeEnum.BadgeEarned:
                    return activityName + " Badge";
               case FeedItemTypeEnum.ChallengeAccepted:
                    return "Accepted " +activityName;
               case FeedItemTypeEnum.ChallengeCompleted:
                    return "Completed " +activityName;
                // Trip and every other type not listed return the name unchanged.
                default:
                    return activityName;
            }
        }

    }
}
