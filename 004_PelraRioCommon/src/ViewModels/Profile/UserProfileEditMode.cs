/*
 * Whether the profile editor is handling a new user or an existing one.
 */
namespace PelraRio.Common.ViewModels.Profile
{
    public enum UserProfileEditMode
    {
        NewUser,
        ExistingUser
    }
}
