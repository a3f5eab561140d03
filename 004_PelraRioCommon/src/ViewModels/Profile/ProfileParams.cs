/*
 * Bundles a UserProfileHeaderViewModel with its PublicProfileModel so the two travel as one
 * object; both are set once in the constructor and are read-only afterward.
 */
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.ViewModels.Profile.Header;

namespace PelraRio.Common.ViewModels.Profile
{
    public class ProfileParams
    {
        public UserProfileHeaderViewModel UserProfileHeaderViewModel { get; }
        public PublicProfileModel PublicProfileModel { get; }

        public ProfileParams(UserProfileHeaderViewModel userProfileHeaderViewModel, PublicProfileModel publicProfileModel)
        {
            UserProfileHeaderViewModel = userProfileHeaderViewModel;
            PublicProfileModel = publicProfileModel;
        }
    }
}
