using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using ApiServer;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.BodiesOfWater;
using JalvoTro.Web.Api.Models.Feed;
using JalvoTro.Web.Api.Models.Notifications;
using JalvoTro.Web.Api.Models.Profile;
using MvvmCross.Plugin.Location;
using PelraRio;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.OldModels;
using Xunit;

namespace LorveNex.Tests.Api
{
    /// <summary>
    /// The app's own ApiService against the backend stand-in: one test per route family.
    /// </summary>
    public class ApiServerTests : ServerTestBase
    {
        [Fact]
        public async Task Accounts_RegisterSignInAndRefreshAnExpiredToken()
        {
            var ann = await SignUp("ann");

            // Registering the same email again does not fail at the HTTP level. The refusal is
            // reported inside the payload.
            var again = await Api.UserRegister(new UserModelForCreate { Email = ann.Email, Password = Password });
            Assert.Equal((false, RegisterModelResult.RegisterResultError.EmailInUse), (again.Payload.Success, again.Payload.RegisterResultEnum));
            var wrong = await Api.UserLogin(new LoginModel(ann.Email, "wrong-password"));
            Assert.Equal(("Invalid credentials provided.", (HttpStatusCode?)HttpStatusCode.Unauthorized), (wrong.FailureMessage, wrong.StatusCode));
            // A valid token makes an authorized call succeed. This is the baseline before the
            // expiry is forced.
            Assert.True((await Api.GetFriendCount()).Success);

            // The server's token table maps each JWT to its user and expiry. Backdating the expiry
            // by one minute makes the current token invalid.
            lock (Server.Gate) Server.Tokens[ann.Jwt] = (ann.Id, DateTimeOffset.UtcNow.AddMinutes(-1));
            var expired = await Api.GetFriendCount();

            // The call made with the expired token fails and is not retried. In doing so the
            // client refreshes and saves new tokens, which the next two asserts check.
            Assert.Equal("Unauthorized, token refreshed", expired.FailureMessage);
            Assert.NotEqual((ann.Jwt, ann.Refresh), (LoginManager.LoginToken, LoginManager.RefreshToken));
            Assert.True((await Api.GetFriendCount()).Success);
        }

        [Fact]
        public async Task Trips_ComeBackAfterTheirDate_AndAStaleSaveGetsTheServerCopy()
        {
            await SignUp("tom");
            var start = DateTimeOffset.Now.AddHours(-3);
            // Taken after start and before the save, so the trip's server change time falls after
            // this moment.
            var before = DateTimeOffset.Now;

            var saved = (await Api.SaveTrip(NewTrip("Lake Marrow", start, start), NoOne)).Payload;
            var changed = await Api.GetNewOrUpdatedTrips(before);
            // A cutoff taken after the save returns nothing, so the query only returns trips
            // changed after the given moment.
            var later = await Api.GetNewOrUpdatedTrips(DateTimeOffset.Now);

            Assert.Equal(saved.TripId, changed.Payload.Single().TripId);
            Assert.Empty(later.Payload);

            // Saving with the server id and a change time of now replaces the server copy.
            Assert.True((await Api.SaveTrip(NewTrip("Server copy", start, DateTimeOffset.Now, serverId: saved.TripId), NoOne)).Success);
            // This save's change time (start plus one minute) is older than the stored one, so the
            // server refuses it.
            var stale = await Api.SaveTrip(NewTrip("Stale", start, start.AddMinutes(1), serverId: saved.TripId), NoOne);

            Assert.Equal((HttpStatusCode?)HttpStatusCode.Conflict, stale.StatusCode);
            // A conflict response carries the server's current copy, so the client can take it.
            Assert.Equal((saved.TripId, "Server copy"), (stale.Payload.TripId, stale.Payload.LocationName));
        }

        [Fact]
        public async Task Friends_ARequestBecomesANotificationThenAFriendship()
        {
            var ann = await SignUp("ann");
            var bob = await SignUp("bob");

            Act(ann);
            var request = (await Api.SendRequestAsync(bob.Id)).Payload;
            Assert.Equal((ann.Guid, bob.Guid), (request.SourceId, request.TargetId));
            Act(bob);
            var note = (await Api.GetNotifications(0, 20)).Payload.Single();
            // Bob sees the request as a notification whose source is Ann.
            Assert.Equal((NotificationTypeEnum.FriendRequest, ann.Guid), (note.Type, note.SourceUser.UserId));

            await Api.AcceptRequestAsync(ann.Id);

            Assert.Equal(1, (await Api.GetFriendCount()).Payload);
            Assert.Equal(ann.Guid, (await Api.GetFriends(bob.Guid)).Payload.Single().UserId);
            Assert.IsType<FriendProfileModel>((await Api.GetProfile(ann.Guid)).Payload);
            // Accepting removes the request notification.
            Assert.Empty((await Api.GetNotifications(0, 20)).Payload);
        }

        [Fact]
        public async Task Feed_AFriendsTripTakesABumpAndACommentTheOwnerSees()
        {
            var ann = await SignUp("ann");
            var bob = await SignUp("bob");
            await MakeFriends(ann, bob);
            var start = DateTimeOffset.Now.AddHours(-2);
            // MakeFriends ends acting as Bob, so this finished trip (it has an end time) is Bob's.
            var trip = (await Api.SaveTrip(NewTrip("Cedar River", start, DateTimeOffset.Now, DateTimeOffset.Now), NoOne)).Payload;

            Act(ann);
            // Ann sees her friend Bob's trip in the friends-only feed as a trip item.
            var item = Assert.IsType<TripFeedItemModel>((await Api.GetFeedItems(Permissions.FriendsOnly, null, 0, 20)).Payload.Single());
            Assert.Equal((trip.TripId, "Cedar River", bob.Guid), (item.EntityId, item.Name, item.User.UserId));
            // A friend's finished trip also notifies Ann.
            Assert.Equal(NotificationTypeEnum.TripComplete, (await Api.GetNotifications(0, 20)).Payload.Single().Type);
            Assert.True((await Api.BumpFeedItem(item.FeedItemId)).Payload.BumpedByUser);
            Assert.Equal(1, (await Api.CommentOnFeedItem(item.FeedItemId, "Nice bass")).Payload.TotalComments);

            Act(bob);
            var seen = (await Api.GetFeedItem(item.FeedItemId)).Payload;
            // Bob's view of the item shows Ann's bump and comment.
            Assert.Equal((1, "Nice bass", ann.Guid), (seen.TotalBumps, seen.Comments.Single().Text, seen.Comments.Single().User.UserId));
            Assert.Equal(ann.Guid, (await Api.GetBumpers(item.FeedItemId)).Payload.Single().UserId);
            var notes = (await Api.GetNotifications(0, 20)).Payload;
            // The comment notification carries the comment text; the bump has its own notification
            // type.
            Assert.Equal("Nice bass", notes.OfType<FeedItemCommentNotificationModel>().Single().Comment);
            Assert.Contains(notes, n => n.Type == NotificationTypeEnum.FeedItemBump && n.SourceUser.UserId == ann.Guid);
        }

        [Fact]
        public async Task Shares_AShareToFriendsNotifiesOnlyFriends()
        {
            var ann = await SignUp("ann");
            var carl = await SignUp("carl");
            var bob = await SignUp("bob");
            await MakeFriends(ann, bob);
            var start = DateTimeOffset.Now.AddHours(-1);
            // Bob is still the actor after MakeFriends, so he owns and shares the trip.
            var trip = (await Api.SaveTrip(NewTrip("Lake Marrow", start, start), NoOne)).Payload;

            var link = (await Api.GetGloballyPublicPermalinkForTrip(trip.TripId)).Payload;
            // Carl is not Bob's friend, yet he is included as a recipient.
            await Api.ShareToFriends(link.Id, SharedPageTypeEnum.Trip, new[] { ann.Guid, carl.Guid });
            // One share call counts as one trip share, however many friends it names.
            Assert.Equal(1, (await Api.GetShareStatistics()).Payload.TotalTripShares);

            Act(ann);
            var note = Assert.IsType<TripNotificationModel>((await Api.GetNotifications(0, 20)).Payload.Single());
            // Ann's notification carries the permalink's URL as the replay link and the trip's
            // location name.
            Assert.Equal((NotificationTypeEnum.TripShared, link.Url, "Lake Marrow"), (note.Type, note.TripReplayUrl, note.LocationName));
            Act(carl);
            // Carl, who is not a friend, gets no notification.
            Assert.Empty((await Api.GetNotifications(0, 20)).Payload);
        }

        [Fact]
        public async Task Content_IsSelectedFromTheDataFileByPlaceAndDate()
        {
            await SignUp("cas");
            // GetBodiesOfWaterNearLocation is not public, so it is called by reflection. It is
            // passed a location and a default cancellation token, and the returned object is cast
            // back to its task type.
            var near = (Task<ApiServiceResult<SearchResultsByLocation>>)typeof(ApiService)
                .GetMethod("GetBodiesOfWaterNearLocation", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Api, new object[] { new MvxGeoLocation { Coordinates = { Latitude = 35.1, Longitude = -85.2 } }, default(System.Threading.CancellationToken) });

            var waters = (await near).Payload.BodiesOfWater;
            // Both waters are near the given point. The nearer Lake Marrow comes first.
            Assert.Equal(new[] { "Lake Marrow", "Cedar River" }, waters.Select(w => w.Name));
            Assert.Equal((35.05m, -85.31m), (waters[0].Location.Latitude, waters[0].Location.Longitude));
            // Only species changed after the cutoff are returned; here that is just Catfish.
            Assert.Equal(new[] { "Catfish" }, (await Api.GetNewOrUpdatedSpecies(new DateTimeOffset(2024, 3, 1, 0, 0, 0, TimeSpan.Zero))).Payload.Select(s => s.Name));
            Assert.Equal(25, (await Api.GetNewOrUpdatedGearFamilies(new DateTimeOffset(2024, 1, 1, 0, 0, 0, TimeSpan.Zero))).Payload.Length);
            // All 25 gear families fall between the two cutoffs. None of them changed after the
            // later one.
            Assert.Empty((await Api.GetNewOrUpdatedGearFamilies(new DateTimeOffset(2024, 2, 1, 0, 0, 0, TimeSpan.Zero))).Payload);
        }

        [Fact]
        public async Task Media_AnUploadIsListedAndDownloadedByItsOwnerAndOthers()
        {
            var bytes = Encoding.UTF8.GetBytes("device log");
            var ann = await SignUp("ann");

            Assert.True((await Api.UploadDeviceLogs(bytes)).Success);
            // The device log is Ann's only file, so the listing has exactly one name.
            var name = (await Api.GetAllUserMediaFiles()).Payload.Single();
            Assert.Equal(bytes, (await Api.DownloadUserMediaFile(name)).Payload);

            // SignUp switches the acting angler to Bob.
            await SignUp("bob");
            Assert.Equal(bytes, (await Api.DownloadThirdPartyMediaFile(ann.Guid, name)).Payload);
            // The owner-scoped download looks in Bob's files, where Ann's file is not found. Bob
            // can reach it only through the third-party route with Ann's id.
            Assert.Equal(HttpStatusCode.NotFound, (await Api.DownloadUserMediaFile(name)).StatusCode);
        }

        [Fact]
        public async Task Subscriptions_AnswerUnpaid()
        {
            await SignUp("pat");

            var apple = await Api.VerifyPurchase(new AppleSubscriptionPurchaseModel());
            var google = await Api.VerifyPurchase(new GoogleSubscriptionPurchaseModel());

            Assert.False(apple.Success || google.Success);
            Assert.Empty((await Api.GetSubscriptions()).Payload);
        }
    }
}
