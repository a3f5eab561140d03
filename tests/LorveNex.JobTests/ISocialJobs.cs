/*
 * Drives the app through its social jobs: the feed and live anglers, bumps and comments, finding
 * and befriending anglers, other anglers' profiles, sharing a challenge, and notifications with
 * the push token. Each test signs up the app's angler, then makes a second angler on the backend
 * with OtherAngler. As switches the stored login to that angler for one ApiService call and
 * restores the app's own login afterwards. The app side runs through scripted steps and view
 * models, and results are confirmed both in the app and through the other angler's own API calls.
 * PublicTrip builds public trips stamped as newest, and OpenFeed brings the feed up once its sync
 * blocker clears.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ApiServer;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using LorveNex.Droid.Service;
using MvvmCross;
using PelraRio;
using PelraRio.Common.Services.Api;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Discussion;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.Friends;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Friends;
using PelraRio.LocalStorage.Models.Trips;
using PelraRio.OldModels;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>
    /// I. Social: the feed, fist-bumps and comments, friends, profiles of others and notifications. The
    /// other angler of each job is made on the backend through the app's own ApiService.
    /// </summary>
    public class SocialJobs : JobTestBase
    {
        [Fact]
        public async Task I1_SeeTheFeedAndLiveAnglers()
        {
            await SignUpNewAngler("feeder");
            var bob = await OtherAngler("bob");
            await As(bob, api => api.SaveTrip(PublicTrip("Cedar River", ended: true), NoOne));
            await As(bob, api => api.SaveTrip(PublicTrip("Lake Marrow", ended: false), NoOne));

            await OpenFeed();

            var all = Current<FeedViewModel>().AllTabViewModel;
            // Assert.Single with this filter fails if bob has no trip item or more than one, so
            // the running trip must not appear as a trip item.
            var trip = Assert.Single(all.FeedViewModel.FeedItemViewModels.OfType<TripFeedItemViewModel>(), i => i.ProfileImageViewModel.UserId == bob.Guid);
            Assert.Equal("Cedar River", trip.TripName);
            Assert.Equal(bob.Guid, trip.ProfileImageViewModel.UserId);
            Assert.Contains(all.LiveRibbonViewModel.LiveAnglers, a => a.ProfileImageViewModel.UserId == bob.Guid);
        }

        [Fact]
        public async Task I2_FistBumpAndCommentOnAFeedItemItsOwnerSees()
        {
            await SignUpNewAngler("commenter");
            var me = Guid.Parse(LoginManager.UserId);
            var bob = await OtherAngler("bob");
            await As(bob, api => api.SaveTrip(PublicTrip("Cedar River", ended: true), NoOne));
            await OpenFeed();

            var item = Current<FeedViewModel>().AllTabViewModel.FeedViewModel.FeedItemViewModels.OfType<TripFeedItemViewModel>().Single(i => i.ProfileImageViewModel.UserId == bob.Guid);
            var row = Row("TripName=\"Cedar River\"");
            await Do($"tap {row}.BumpCommand");
            // A single bump turns the text to "1 Bump" on the same item view model.
            Assert.Equal("1 Bump", item.TotalBumpsText);
            await Do($"tap {row}.CommentDiscussionTappedCommand");
            await WaitFor<DiscussionViewModel>();
            await Do("set Comment Nice bass", "tap SaveCommentCommand");

            Assert.Equal("Nice bass", Current<DiscussionViewModel>().ListOfComments.Single().Text);
            var seen = (await As(bob, api => api.GetFeedItem(item.FeedItemId))).Payload;
            // Compares the totals, the commenter's id and the text as one tuple, so any mismatch
            // fails in a single assertion.
            Assert.Equal((1, 1, me, "Nice bass"), (seen.TotalBumps, seen.TotalComments, seen.Comments.Single().User.UserId, seen.Comments.Single().Text));
        }

        [Fact]
        public async Task I3_FindAnAnglerAndAddThemAsAFriend()
        {
            await SignUpNewAngler("finder");
            var me = LoginManager.UserId;
            var bob = await OtherAngler("bob");
            await OpenFeed();
            // The handle carries a random suffix, so searching for it finds only bob.
            await Do("tap FindFriendCommand", $"set SearchText {bob.Handle}");

            var found = Assert.Single(Current<FindFriendViewModel>().SearchResults.Anglers);
            await Do($"tap {Row(bob.Handle)}.Relationship.RelationshipCommand");
            Assert.Equal("Pending", found.Relationship.RequestButtonText);
            Assert.True((await As(bob, api => api.AcceptRequestAsync(me))).Success);
            // UserId is compared as a string because me holds LoginManager's string id.
            Assert.Contains((await As(bob, api => api.GetFriends(bob.Guid))).Payload, f => f.UserId.ToString() == me);
        }

        [Fact]
        public async Task I_SearchingForAnAnglerNobodyIsFindsNoOne()
        {
            await SignUpNewAngler("seeker");
            await OpenFeed();
            await Do("tap FindFriendCommand", "set SearchText nobody-by-this-name");

            var results = Current<FindFriendViewModel>().SearchResults;
            Assert.Empty(results.Anglers);
            Assert.True(results.HideGroup);
            Assert.Equal("Searching, no results found yet, please wait...", results.NoAnglersMessage);
        }

        [Fact]
        public async Task I4_AcceptAFriendRequestAndSeeTheFriendListed()
        {
            await SignUpNewAngler("accepter");
            var me = LoginManager.UserId;
            var bob = await OtherAngler("bob");
            await As(bob, api => api.SendRequestAsync(me));
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap NotificationsSelectedCommand");

            // Exactly one event may carry a Relationship: the friend request.
            var request = Current<NotificationsViewModel>().Events.Single(e => e.Relationship != null);
            Assert.Equal("Accept", request.Relationship.RequestButtonText);
            await Do($"tap {Row("sent you a friend request")}.Relationship.RelationshipCommand");
            await WaitFor(() => !Current<NotificationsViewModel>().Events.Contains(request), "the request leaving the list");
            Assert.DoesNotContain(request, Current<NotificationsViewModel>().Events);
            // Back leaves notifications, and the header's see-all command opens the friend list.
            await Do("back", "tap UserProfileHeaderViewModel.SeeAllFriendsCommand");

            Assert.Equal(bob.Guid, Current<FriendsViewModel>().SortedFriends.Single().ProfileImageViewModel.UserId);
        }

        [Fact]
        public async Task I5_OpenAnotherAnglersProfileAndAskToBeFriends()
        {
            await SignUpNewAngler("visitor");
            var bob = await OtherAngler("bob");
            await As(bob, api => api.SaveTrip(PublicTrip("Cedar River", ended: true), NoOne));
            await OpenFeed();
            await Do($"tap {Row("TripName=\"Cedar River\"")}.ViewProfileCommand");
            await WaitFor<OtherUserProfileViewModel>();

            var header = Current<OtherUserProfileViewModel>().UserProfileHeaderViewModel;
            // "bob Tester" comes from OtherAngler's first name and the fixed last name.
            Assert.Equal(("bob Tester", "1"), (header.DisplayName, header.TripCount));
            await Do("tap UserProfileHeaderViewModel.Relationship.RelationshipCommand");
            Assert.Equal("Pending", header.Relationship.RequestButtonText);
            var me = LoginManager.UserId;
            Assert.Contains((await As(bob, api => api.GetNotifications(0, 20))).Payload,
                n => n.Type == NotificationTypeEnum.FriendRequest && n.SourceUser.UserId.ToString() == me);
        }

        [Fact]
        public async Task I6_ShareAChallengeToAFriend()
        {
            await SignUpNewAngler("sharer");
            var bob = await OtherAngler("bob");
            var me = LoginManager.UserId;
            // Bob sends the request and the app's angler accepts it through the API, so bob is the
            // only friend the share page offers.
            await As(bob, api => api.SendRequestAsync(me));
            await Api.AcceptRequestAsync(bob.Id);
            await OpenFeed();
            await Do("tap ShowExploreTabCommand");
            var challenge = Current<FeedViewModel>().ExploreViewModel.Challenges.First();
            // The command is executed directly with the challenge as its parameter rather than
            // through a tap step.
            challenge.ShowChallengeDetailsCommand.Execute(challenge);
            await WaitFor("ShareChallengeCommand");
            await Do("tap ShareChallengeCommand");

            var share = Current<ShareViewModel>();
            var friend = Assert.Single(share.Friends);
            Assert.Equal(bob.Guid, friend.UserId);
            share.FriendSelectedCommand.Execute(friend);
            Assert.True(share.ShareToFriendsEnabled);
            var shown = await Do("tap ShareToFriendsCommand");
            Assert.Contains("Shared successfully.", shown);
            await Do("answer OK");

            // As a link: the share sheet shows the challenge's link; back returns to the app.
            shown = await Do("tap ShareLinkCommand");
            Assert.Contains("share sheet: ", shown);
            // The shared text must contain the invitation and a link ending in /challenge/
            // followed by digits.
            Assert.Matches(@"text: .* has invited you to take on the .*\. Do you accept\? http://\S+/challenge/\d+", shown);
            await Do("back");
            Assert.DoesNotContain("share sheet", App.Screen());
            Current<ShareViewModel>();
            // Back from the share sheet must also complete the share service's pending task.
            Assert.True(LorveNex.Droid.Plugins.ShareService.ShareTcs.Task.IsCompleted);
        }

        [Fact]
        public async Task I7_NotificationsInboxAndPushToken()
        {
            await SignUpNewAngler("notified");
            var me = LoginManager.UserId;
            var bob = await OtherAngler("bob");
            await As(bob, api => api.SendRequestAsync(me));
            await Api.AcceptRequestAsync(bob.Id);
            await As(bob, api => api.SaveTrip(PublicTrip("Cedar River", ended: true), NoOne));
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap NotificationsSelectedCommand");

            var note = Current<NotificationsViewModel>().Events.Single(e => e.NotificationType == NotificationTypeEnum.TripComplete);
            Assert.Equal(bob.Guid, note.ProfileImageViewModel.UserId);

            // Firebase hands the app a new push token.
            new MyFirebaseMessagingService().OnNewToken("push-token-1");
            // Polls up to 50 times, 100 ms apart (about 5 seconds), until the token reaches the
            // server's user record.
            for (var i = 0; i < 50 && Server.Users[me].PushToken == null; i++)
                await Task.Delay(100);
            Assert.Equal("push-token-1", Server.Users[me].PushToken);
        }

        // Another angler on the backend, made and acted as through the app's own ApiService.

        static readonly TripParticipant[] NoOne = new TripParticipant[0];

        /// <summary>
        /// What the other angler's login returned, which is enough for As to act as them. Guid
        /// parses Id each time it is read.
        /// </summary>
        sealed class Angler
        {
            public string Id, Email, Handle, Jwt, Refresh;
            public Guid Guid => Guid.Parse(Id);
        }

        /// <summary>
        /// Resolved from the container on each access.
        /// </summary>
        static ApiService Api => Mvx.IoCProvider.Resolve<ApiService>();

        static async Task<Angler> OtherAngler(string name)
        {
            // The random suffixes keep the email and handle unique across tests, so registering
            // "bob" again never clashes. The handle is the name plus 8 hex characters.
            var email = $"{name}-{Guid.NewGuid():N}@example.com";
            var handle = name + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.True((await Api.UserRegister(new UserModelForCreate { Email = email, Password = Password, UserHandle = handle, FirstName = name, LastName = "Tester" })).Success);
            // Logs in straight after registering to get the tokens As needs.
            var login = (await Api.UserLogin(new LoginModel(email, Password))).Payload;
            return new Angler { Id = login.Id, Email = email, Handle = handle, Jwt = login.ActiveJWTToken, Refresh = login.RefreshToken };
        }

        /// <summary>Makes one call as the other angler, then is the app's own angler again.</summary>
        static async Task<T> As<T>(Angler other, Func<ApiService, Task<T>> call)
        {
            // Captures the app angler's login, trimming the handle's leading '@', so the same
            // values can be saved back.
            var (token, id, email, handle, refresh) = (LoginManager.LoginToken, LoginManager.UserId, LoginManager.UserEmail, LoginManager.UserHandle.TrimStart('@'), LoginManager.RefreshToken);
            LoginManager.SaveLoginKeyLocally(other.Jwt, other.Id, other.Email, other.Handle, other.Refresh);
            // The finally restores the app's login even when the call throws, so a failed call
            // never leaves the app signed in as the other angler.
            try { return await call(Api); }
            finally { LoginManager.SaveLoginKeyLocally(token, id, email, handle, refresh); }
        }

        /// <summary>
        /// Stores each time both as ticks and as round-trip "o" strings. It starts two hours ago,
        /// and a running trip keeps a null end.
        /// </summary>
        static Trip PublicTrip(string name, bool ended)
        {
            // Newest in the feed, so on its first page.
            var start = DateTimeOffset.Now.AddHours(-2);
            var end = DateTimeOffset.Now;
            return new Trip
            {
                Name = name, Permissions = Permissions.Public, TripStart = start.Ticks, TripStartDto = start.ToString("o"),
                LastUpdated = end.Ticks, LastUpdatedDto = end.ToString("o"), TripEnd = ended ? end.Ticks : (long?)null, TripEndDto = ended ? end.ToString("o") : null,
            };
        }

        /// <summary>The Feed tab of the bottom bar, from another tab, and its first load.</summary>
        async Task OpenFeed()
        {
            // Selecting tab 3 first makes the selection of tab 0 a real change, even when tab 0
            // was already selected.
            await Do("set BottomNavBar.SelectedTabIndex 3", "set BottomNavBar.SelectedTabIndex 0");
            // Waits up to 50 × 200 ms, about 10 seconds, for the sync blocker to clear before
            // opening the All tab.
            for (var i = 0; i < 50 && Current<FeedViewModel>().ShowSyncBlocker; i++)
                await Task.Delay(200);
            await Do("tap ShowAllTabCommand");
        }
    }
}
