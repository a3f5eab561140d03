/*
 * Outcome of the go-live flow: do nothing, start and go live, or share.
 */
namespace PelraRio.Common.ViewModels.FishMode
{
    public enum GoLiveResultState
    {
        DoNothing,
        StartAndGoLive,
        Share
    }
}
