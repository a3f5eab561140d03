/*
 * A species id and name as plain auto-properties that raise no change notifications.
 */
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class SpeciesModel : MvxViewModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
