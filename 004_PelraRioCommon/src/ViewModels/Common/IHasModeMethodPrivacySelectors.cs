/*
 * Implemented by view models that expose the mode, method and privacy selector view models
 * together.
 */
namespace PelraRio.Common.ViewModels.Common
{
    public interface IHasModeMethodPrivacySelectors
    {
        ModeSelectionViewModel ModeSelectionViewModel { get; }
        MethodSelectionViewModel MethodSelectionViewModel { get; }
        PrivacySelectionViewModel PrivacySelectionViewModel { get; }
    }
}
