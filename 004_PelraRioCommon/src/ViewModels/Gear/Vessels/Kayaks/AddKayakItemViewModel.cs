/*
 * Holds the user's vessels as an array, converted once from the sequence passed to the
 * constructor.
 */
using System.Collections.Generic;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ViewModels.Gear.Vessels.Kayaks
{
    public class AddKayakItemViewModel
    {
        public UserVessel[] UserVessels { get; }

        public AddKayakItemViewModel(IEnumerable<UserVessel> userVessels)
        {
            UserVessels = userVessels.SafeToArray();
        }
    }
}
