namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    /// <summary>
    /// Marks a reward screen whose closing opens the user's gear on the rod combos tab.
    /// </summary>
    public interface IRewardsReturnsToRodCombo
    {
    }
}
