/*
 * A string input request that passes its title, message and placeholder straight to
 * UserInputRequest<string> and adds no members.
 */
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class NameTheTrip : UserInputRequest<string>
    {
        public NameTheTrip(string title, string message, string placeholder) : base(title, message, placeholder)
        {
        }
    }
}
