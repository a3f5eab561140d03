/*
 * Pairs a gear type label with a percentage value for display.
 */
namespace PelraRio.Common.ViewModels.Profile.Stats
{
    public class LureBreakdownViewModel
    {
        public LureBreakdownViewModel()
        {
        }

        public string GearType { get; set; }
        public double Percentage { get; set; }
    }
}
