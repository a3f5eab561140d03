/*
 * Stages of going live: Intro, GoingLive, Live or Error. Intro is the default value.
 */
namespace PelraRio.Common.ViewModels.FishMode
{
    public enum GoLiveState
    {
        Intro,
        GoingLive,
        Live,
        Error
    }
}
