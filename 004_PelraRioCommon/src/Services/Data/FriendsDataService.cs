/*
 * Wraps the friend and angler-discovery calls of ApiService so that each one returns a
 * ServiceResult instead of throwing. Every method follows the same path: check device
 * connectivity, and fail with "No connection" when offline. Otherwise it awaits the API call, then
 * passes that call's failure through or wraps its payload as a success. Exceptions are caught and
 * turned into a failure carrying the exception message, so callers check Success or Failure rather
 * than catching.
 */
using PelraRio.Common.Services.Api;
using PelraRio.Common.ServiceDefinition;
using JalvoTro.Web.Api.Models.Profile;
using MvvmCross;
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity;

namespace PelraRio.Common.Services.Data
{
    public class FriendsDataService
    {
        /// <summary>
        /// Resolved from the MvvmCross container when the instance is created, so ApiService must
        /// be registered before this class is constructed. A failed resolution throws during
        /// construction, outside every try block below.
        /// </summary>
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();

        /// <summary>
        /// userId selects whose friends are fetched, and the returned array is the API payload
        /// unchanged.
        /// </summary>
        public async Task<ServiceResult<ProfileModel[]>> GetAllFriends (Guid userId, CancellationToken cancellationToken = default)
        {
            try
            {
                // Connectivity is read once, before the call. Losing the connection during the
                // request shows up as an exception or an API failure, not as this message.
                if (CrossConnectivity.Current.IsConnected)
                {
                    var apiRequest = await _apiService.GetFriends(userId, cancellationToken);
                    // IsFailure(apiRequest) carries the API result's own failure through instead
                    // of composing a new message.
                    if (apiRequest.Failure)
                        return ServiceResult<ProfileModel[]>.IsFailure(apiRequest);
                    
                    return ServiceResult<ProfileModel[]>.IsSuccess(apiRequest.Payload);
                }
                else
                {
                    return ServiceResult<ProfileModel[]>.IsFailure("No connection", null);
                }
            }
            catch (Exception e)
            {
                // If cancellation surfaces as an OperationCanceledException, it also lands here
                // and is reported as a failure with that message rather than rethrown.
                return ServiceResult<ProfileModel[]>.IsFailure(e.Message, null);
            }
        }

        /// <summary>
        /// Takes no user id, so which user's friends are counted is decided by ApiService.
        /// </summary>
        public async Task<ServiceResult<int>> GetFriendCount (CancellationToken cancellationToken = default)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var apiRequest = await _apiService.GetFriendCount(cancellationToken);
                    if (apiRequest.Failure)
                        return ServiceResult<int>.IsFailure(apiRequest);

                    return ServiceResult<int>.IsSuccess(apiRequest.Payload);
                }
                else
                {
                    return ServiceResult<int>.IsFailure("No connection", null);
                }
            }
            catch (Exception e)
            {
                return ServiceResult<int>.IsFailure(e.Message, null);
            }
        }
        
        /// <summary>
        /// userId is a string here, whereas GetAllFriends takes a Guid. The FriendRequest payload
        /// reaches the caller unchanged.
        /// </summary>
        public async Task<ServiceResult<ProfileModel.FriendRequest>> SendRequestAsync (string userId, CancellationToken cancellationToken = default)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var apiRequest = await _apiService.SendRequestAsync(userId, cancellationToken);
                    if (apiRequest.Failure)
                        return ServiceResult<ProfileModel.FriendRequest>.IsFailure(apiRequest);

                    return ServiceResult<ProfileModel.FriendRequest>.IsSuccess(apiRequest.Payload);
                }
                else
                {
                    return ServiceResult<ProfileModel.FriendRequest>.IsFailure("No connection", null);
                }
            }
            catch (Exception e)
            {
                return ServiceResult<ProfileModel.FriendRequest>.IsFailure(e.Message, null);
            }
        }

        /// <summary>
        /// Returns a FriendRequest payload, as SendRequestAsync does, wrapped in the same way.
        /// </summary>
        public async Task<ServiceResult<ProfileModel.FriendRequest>> UnfriendAsync (string userId, CancellationToken cancellationToken = default)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var apiRequest = await _apiService.UnfriendAsync(userId, cancellationToken);
                    if (apiRequest.Failure)
                        return ServiceResult<ProfileModel.FriendRequest>.IsFailure(apiRequest);

                    return ServiceResult<ProfileModel.FriendRequest>.IsSuccess(apiRequest.Payload);
                }
                else
                {
                    return ServiceResult<ProfileModel.FriendRequest>.IsFailure("No connection", null);
                }
            }
            catch (Exception e)
            {
                return ServiceResult<ProfileModel.FriendRequest>.IsFailure(e.Message, null);
            }
        }

        /// <summary>
        /// Uses the non-generic ServiceResult, so any API payload is dropped and a success carries
        /// no value.
        /// </summary>
        public async Task<ServiceResult> AcceptRequestAsync (string userId, CancellationToken cancellationToken = default)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var apiRequest = await _apiService.AcceptRequestAsync(userId, cancellationToken);
                    if (apiRequest.Failure)
                        return ServiceResult.IsFailure(apiRequest);

                    return ServiceResult.IsSuccess();
                }
                else
                {
                    return ServiceResult.IsFailure("No connection", null);
                }
            }
            catch (Exception e)
            {
                return ServiceResult.IsFailure(e.Message, null);
            }
        }

        /// <summary>
        /// skip and take page through the matches and are forwarded unchecked. For example, skip 20
        /// with take 10 asks for the third page of ten.
        /// </summary>
        public async Task<ServiceResult<SearchResults>> SearchForAnglers (string searchText, int skip, int take, CancellationToken cancellationToken = default)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var apiRequest = await _apiService.SearchForAnglers(searchText, skip, take, cancellationToken);
                    if (apiRequest.Failure)
                        return ServiceResult<SearchResults>.IsFailure(apiRequest);
                    
                    return ServiceResult<SearchResults>.IsSuccess(apiRequest.Payload);
                }
                else
                {
                    return ServiceResult<SearchResults>.IsFailure("No connection", null);
                }
            }
            catch (Exception e)
            {
                return ServiceResult<SearchResults>.IsFailure(e.Message, null);
            }
        }

        /// <summary>
        /// Uses the same paging as SearchForAnglers but returns a plain profile array rather than a
        /// SearchResults wrapper.
        /// </summary>
        public async Task<ServiceResult<ProfileModel[]>> GetAnglersYouMayKnow (int skip, int take, CancellationToken cancellationToken = default)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var apiRequest = await _apiService.GetAnglersYouMayKnow(skip, take, cancellationToken);
                    if (apiRequest.Failure)
                        return ServiceResult<ProfileModel[]>.IsFailure(apiRequest);

                    return ServiceResult<ProfileModel[]>.IsSuccess(apiRequest.Payload);
                }
                else
                {
                    return ServiceResult<ProfileModel[]>.IsFailure("No connection", null);
                }
            }
            catch (Exception e)
            {
                return ServiceResult<ProfileModel[]>.IsFailure(e.Message, null);
            }
        }

        /// <summary>
        /// Same paging and error handling as GetAnglersYouMayKnow, applied to the experts list.
        /// </summary>
        public async Task<ServiceResult<ProfileModel[]>> GetZaldevanExperts (int skip, int take, CancellationToken cancellationToken = default)
        {
            try
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    var apiRequest = await _apiService.GetZaldevanExperts(skip, take, cancellationToken);
                    if (apiRequest.Failure)
                        return ServiceResult<ProfileModel[]>.IsFailure(apiRequest);

                    return ServiceResult<ProfileModel[]>.IsSuccess(apiRequest.Payload);
                }
                else
                {
                    return ServiceResult<ProfileModel[]>.IsFailure("No connection", null);
                }
            }
            catch (Exception e)
            {
                return ServiceResult<ProfileModel[]>.IsFailure(e.Message, null);
            }
        }
    }
}
