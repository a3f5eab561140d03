/*
 * Action chosen for a photo, returned as a navigation result.
 */
namespace PelraRio.Common.Models.Navigation.Results
{
    public enum PhotoAction
    {
        None,
        Edit,
        Delete,
    }
}
