namespace PelraRio.Common.Models.Navigation.Results
{
    /// <summary>
    /// Pass by the <see cref="SelectRodComboViewModel"/> to let the caller know what
    /// rig was selected alongside what tackle
    /// </summary>
    public class SelectRodComboNavigationResult
    {
        /// <summary>
        /// <see cref="UserRig"/>
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Refer to <see cref="UserRig.Id"/>
        /// </summary>
        public long SelectedUserRigId { get; private set; }

        /// <summary>
        /// Carries only the rig's display name and id, not the rig object itself.
        /// </summary>
        public SelectRodComboNavigationResult(string displayName, long selectedUserRigId)
        {
            DisplayName = displayName;
            SelectedUserRigId = selectedUserRigId;
        }
    }
}
