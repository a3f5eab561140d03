/*
 * Turns an HTTP response into an ApiServiceResult by switching on its status code. For 200, 201
 * and 202, the generic ResponseHelper<T> deserializes the JSON body into T. For profile, feed and
 * notification types it swaps the base model for a subtype by reading a type field and parsing the
 * same JSON again. The non-generic ResponseHelper only classifies the status. On 401, both resolve
 * ApiService from the IoC container, await RefreshJwt, and still return a failure, so the caller
 * must resend the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Feed;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.ServiceDefinition;
using PelraRio.OldModels;
using MvvmCross;
using MvvmCross.Plugin.Location;
using Newtonsoft.Json;

namespace PelraRio.Common.Services.Api {
    internal static class ResponseHelper<T> {
        private class ResponseDeserializationException : Exception {
            public ResponseDeserializationException(string message, Exception innerException) : base(message, innerException) {}
        }
        /// <summary>
        /// The body is read before the switch, so it is consumed for every status, including ones
        /// that ignore it. Passing false for refreshJwtOnUnauthorized skips the token refresh and
        /// checks for the invalid-credentials body instead.
        /// </summary>
        public static async Task<ApiServiceResult<T>> ProcessResult(HttpResponseMessage response, bool refreshJwtOnUnauthorized = true) {
            string content = await response.Content.ReadAsStringAsync();

            switch (response.StatusCode) {
                case HttpStatusCode.RequestTimeout:
                    // The message is the enum member's name, not the body.
                    return ApiServiceResult<T>.IsFailure(EnumServerResult.TimedOut.ToString(), response.StatusCode);

                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                    // Any exception thrown by the deserialization steps below, including a failed
                    // cast, is caught and logged with the raw body. It is then returned as a
                    // failure carrying only the exception's message.
                    try {
                        T updatedObject = JsonConvert.DeserializeObject<T>(content);

                        // These typeof checks match T exactly, so asking for a subtype such as
                        // FriendProfileModel skips the special handling and returns the plain
                        // deserialization.
                        if(typeof(T) == typeof(PublicProfileModel)) {
                            // The API returns a PublicProfileModel, but it could be a FriendProfileModel, so handle it here
                            PublicProfileModel ppm = (PublicProfileModel) (object) updatedObject;
                            if(ppm.IsFriend) {
                                // The body is parsed a second time as the subtype so its extra
                                // fields are filled in; the cast through object lets the subtype
                                // be returned as T.
                                updatedObject = (T) (object) JsonConvert.DeserializeObject<FriendProfileModel>(content);
                            }
                        }

                        if(typeof(T) == typeof(FeedItemModel[])) {
                            // The API returns a FeedItemModel[], but it could include TripFeedItemModels or BadgeEarnedFeedItemModels, so handle it here
                            object[] feedItemModels = JsonConvert.DeserializeObject<object[]>(content);

                            List<FeedItemModel> feedItems = new List<FeedItemModel>();
                            foreach(object feedItemModel in feedItemModels) {
                                FeedItemModel feedItem = (FeedItemModel) (object) JsonConvert.DeserializeObject<FeedItemModel>(feedItemModel.ToString());
                                // Types other than Trip and BadgeEarned keep the base
                                // FeedItemModel, and the order of items is preserved.
                                switch (feedItem.Type) {
                                    case FeedItemTypeEnum.Trip:
                                        feedItem = (FeedItemModel) (object) JsonConvert.DeserializeObject<TripFeedItemModel>(feedItemModel.ToString());
                                        break;
                                    case FeedItemTypeEnum.BadgeEarned:
                                        feedItem = (FeedItemModel) (object) JsonConvert.DeserializeObject<BadgeEarnedFeedItemModel>(feedItemModel.ToString());
                                        break;
                                }
                                feedItems.Add(feedItem);
                            }

                            updatedObject = (T) (object) feedItems.ToArray();
                        }

                        if(typeof(T) == typeof(FeedItemModel)) {
                            // The API returns a single FeedItemModel, but it could be a TripFeedItemModel or BadgeEarnedFeedItemModel, so handle it here
                            FeedItemModel feedItemModel = (FeedItemModel) (object) updatedObject;

                            // Same dispatch as for arrays, with the whole body parsed again as the
                            // subtype.
                            switch (feedItemModel.Type) {
                                case FeedItemTypeEnum.Trip:
                                    feedItemModel = (FeedItemModel) (object) JsonConvert.DeserializeObject<TripFeedItemModel>(content);
                                    break;
                                case FeedItemTypeEnum.BadgeEarned:
                                    feedItemModel = (FeedItemModel) (object) JsonConvert.DeserializeObject<BadgeEarnedFeedItemModel>(content);
                                    break;
                            }

                            updatedObject = (T) (object) feedItemModel;
                        }

                        if(typeof(T) == typeof(JalvoTro.Web.Api.Models.Notifications.NotificationModel[])) {
                            // The API returns a NotificationModel[] but they could be TripNotificationModel or FeedItemCommentNotificationModel so handle it here
                            object[] notificationModels = JsonConvert.DeserializeObject<object[]>(content);

                            List<JalvoTro.Web.Api.Models.Notifications.NotificationModel> notifications = new List<JalvoTro.Web.Api.Models.Notifications.NotificationModel>();
                            foreach(object notificationModel in notificationModels) {
                                JalvoTro.Web.Api.Models.Notifications.NotificationModel notification = (JalvoTro.Web.Api.Models.Notifications.NotificationModel) (object) JsonConvert.DeserializeObject<JalvoTro.Web.Api.Models.Notifications.NotificationModel>(notificationModel.ToString());
                                // Both trip kinds map to TripNotificationModel, and any type not
                                // listed stays the base NotificationModel.
                                switch (notification.Type) {
                                    case NotificationTypeEnum.FeedItemComment:
                                        notification = (JalvoTro.Web.Api.Models.Notifications.NotificationModel) (object) JsonConvert.DeserializeObject<JalvoTro.Web.Api.Models.Notifications.FeedItemCommentNotificationModel>(notificationModel.ToString());
                                        break;
                                    case NotificationTypeEnum.FeedItemBump:
                                        notification = (JalvoTro.Web.Api.Models.Notifications.NotificationModel) (object) JsonConvert.DeserializeObject<JalvoTro.Web.Api.Models.Notifications.FeedItemNotificationModel>(notificationModel.ToString());
                                        break;
                                    case NotificationTypeEnum.TripComplete:
                                    case NotificationTypeEnum.TripShared:
                                        notification = (JalvoTro.Web.Api.Models.Notifications.NotificationModel) (object) JsonConvert.DeserializeObject<JalvoTro.Web.Api.Models.Notifications.TripNotificationModel>(notificationModel.ToString());
                                        break;
                                }
                                notifications.Add(notification);
                            }

                            updatedObject = (T) (object) notifications.ToArray();
                        }

                        // For a T outside these four types, the first plain deserialization is
                        // returned; a body of JSON null then gives a success with a default
                        // payload.
                        return ApiServiceResult<T>.IsSuccess(updatedObject, response.StatusCode);
                    }
                    catch (Exception e) {
                        // The logged exception holds the full body, while the returned message
                        // holds only the inner exception's message.
                        var deserializeException = new ResponseDeserializationException($"Error in Deserializing JSON: {content}", e);
                        LoggingService.LogException(deserializeException);
                        return ApiServiceResult<T>.IsFailure(e.Message, response.StatusCode);
                    }

                case HttpStatusCode.NoContent:
                    // No body is expected, so the success carries default(T), which is null for
                    // reference types.
                    return ApiServiceResult<T>.IsSuccess(default, response.StatusCode);

                case HttpStatusCode.Unauthorized:
                    // The request is not retried here; the failure tells the caller that a new
                    // token has been fetched.
                    if(refreshJwtOnUnauthorized) {
                        ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();
                        await _apiService.RefreshJwt();
                        return ApiServiceResult<T>.IsFailure("Unauthorized, token refreshed", response.StatusCode);
                    }

                    // The comparison includes the surrounding quotes because the text arrives as a
                    // JSON string literal; it is only reached when refresh is turned off.
                    if(content == "\"Invalid credentials provided.\"") {
                        return ApiServiceResult<T>.IsFailure("Invalid credentials provided.", response.StatusCode);
                    }

                    return ApiServiceResult<T>.IsFailure("Unauthorized, token not refreshed", response.StatusCode);

                case HttpStatusCode.Conflict:
                    try {
                        // On a conflict, the server's copy parsed as T travels as the failure's
                        // payload so the caller can read it.
                        T remoteObject = JsonConvert.DeserializeObject<T>(content);
                        return ApiServiceResult<T>.IsFailure("Conflict", remoteObject, HttpStatusCode.Conflict);
                    }
                    catch(Exception e) {
                        LoggingService.LogException(e, "Failed to deserialize remote object on HTTP Conflict");
                        return ApiServiceResult<T>.IsFailure("Failed to deserialize remote copy on conflict", HttpStatusCode.Conflict);
                    }

                case HttpStatusCode.Forbidden:
                    return ApiServiceResult<T>.IsFailure("Forbidden", response.StatusCode);

                default:
                    // Empty or whitespace bodies give the generic message without any attempt at
                    // JSON parsing.
                    if (string.IsNullOrWhiteSpace(content)) {
                        return ApiServiceResult<T>.IsFailure("Unknown Error", response.StatusCode);
                    }

                    try {
                        // The body is read as a flat JSON object of string values. Example:
                        // {"ErrorCode":"E1","Detail":"Bad date"} gives "Bad date", the first entry
                        // whose key is not ErrorCode. {"Message":"Bad date"} gives "Bad date", and
                        // an object with neither key gives "Unknown".
                        Dictionary<string, string> errorObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);

                        string message = "Unknown";
                        if(errorObject.ContainsKey("ErrorCode"))
                            message = errorObject.First(kvp => kvp.Key != "ErrorCode").Value;
                        else if (errorObject.ContainsKey("Message")) {
                            message = errorObject["Message"];
                        }

                        return ApiServiceResult<T>.IsFailure(message, response.StatusCode);
                    }
                    catch (Exception) {
                        // Reached when the body is not such an object, or when ErrorCode is its
                        // only key and First throws. The raw body is returned with its outer
                        // double quotes trimmed, so the JSON string "Not found" becomes Not found.
                        return ApiServiceResult<T>.IsFailure(content.Trim('"'), response.StatusCode);
                    }
            }
        }
    }
    /// <summary>
    /// Status-only variant: no payload is parsed, NoContent counts as success alongside 200, 201
    /// and 202, and 401 has no invalid-credentials check.
    /// </summary>
    internal static class ResponseHelper {
        public static async Task<ApiServiceResult> ProcessResult(HttpResponseMessage response, bool refreshJwtOnUnauthorized = true) {
            switch (response.StatusCode) {
                case HttpStatusCode.OK:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.Created:
                case HttpStatusCode.NoContent:
                    return ApiServiceResult.IsSuccess(response.StatusCode);

                case HttpStatusCode.Unauthorized:
                    if(refreshJwtOnUnauthorized) {
                        ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();
                        await _apiService.RefreshJwt();
                        return ApiServiceResult.IsFailure("Unauthorized, token refreshed", response.StatusCode);
                    }

                    return ApiServiceResult.IsFailure("Unauthorized, token not refreshed", response.StatusCode);

                case HttpStatusCode.RequestTimeout:
                    return ApiServiceResult.IsFailure(EnumServerResult.TimedOut.ToString(), response.StatusCode);
            }

            // The body is read only for codes not handled above, including 403 and 409, which here
            // go through the generic error parsing.
            string content = await response.Content.ReadAsStringAsync();

            try {
                if (string.IsNullOrWhiteSpace(content)) {
                    return ApiServiceResult.IsFailure("Unknown Error", response.StatusCode);
                }

                Dictionary<string, string> errorObject = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);

                string message = "Unknown";
                if(errorObject.ContainsKey("ErrorCode"))
                    message = errorObject.First(kvp => kvp.Key != "ErrorCode").Value;
                else if (errorObject.ContainsKey("Message")) {
                    message = errorObject["Message"];
                }

                return ApiServiceResult.IsFailure(message, response.StatusCode);
            }
            catch (Exception) {
                // Unlike the generic helper, a parse failure, including an ErrorCode-only object,
                // is reported with an "Error parsing JSON: " prefix followed by the untrimmed
                // body.
                return ApiServiceResult.IsFailure("Error parsing JSON: " + content, response.StatusCode);
            }
        }
    }
}
