/*
 * Sends a tracking event by token, with optional callback name and value pairs.
 */
namespace PelraRio.Common.Services.Adjust
{
    public interface IAdjustPlugin
    {
        void TrackEvent(string eventToken, params (string callBackParam, string value)[] callbackParams);
    }
}
