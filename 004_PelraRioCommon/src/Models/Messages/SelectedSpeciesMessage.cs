/*
 * Publishes the species the user picked. The array reference is stored as passed, so later changes
 * to that array show through to subscribers.
 */
using PelraRio.Domain;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    public class SelectedSpeciesMessage : MvxMessage
    {
        public SubSpecies[] SelectedSpecies { get; }
        public SelectedSpeciesMessage(object sender, SubSpecies[] selectedSpecies) : base(sender)
        {
            SelectedSpecies = selectedSpecies;
        }
    }
}
