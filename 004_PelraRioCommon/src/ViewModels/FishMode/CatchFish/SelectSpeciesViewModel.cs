/*
 * Lets the user pick species in one of two modes, seeded by Prepare from a JSON bundle. Picks are
 * kept in SelectedSpecies and toggled by id. The chosen species are published as a
 * SelectedSpeciesMessage: in Caught mode when Done runs, and in Targets mode whenever the view
 * closes, so targets are sent even without Done. In Caught mode Done's call to CloseAsync
 * publishes nothing more, so one message goes out.
 */
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.Style;

namespace PelraRio.Common.ViewModels.FishMode.CatchFish
{
    public class SelectSpeciesViewModel : ViewModelBase, IMvxViewModel<InitBundleShim>
    {
        private readonly IMvxMessenger _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        public List<SubSpecies> SelectedSpecies { get; } = new List<SubSpecies>();

        public Mode CurrentMode { get; private set; }
        public string Title => CurrentMode == Mode.Caught ? "SELECT SPECIES" : "TARGETS";

        public IMvxCommand DoneCommand => new MvxCommand(Done);

        public SelectSpeciesViewModel()
        {
        }

        public void Prepare(InitBundleShim parameter)
        {
            // The bundle is deserialized from the parameter's JSON and supplies both the mode and
            // the preselected species.
            var bundle = parameter.Json.ToBundle<InitBundle>();
            CurrentMode = bundle.Mode;

            // The list property is get-only, so it is emptied and refilled rather than replaced.
            SelectedSpecies.Clear();
            SelectedSpecies.AddRange(bundle.SelectedSpecies);
        }

        protected override Task CloseAsync()
        {
            if (CurrentMode == Mode.Targets)
            {
                var message = new SelectedSpeciesMessage(this, SelectedSpecies.ToArray());
                _messenger.Publish(message);
            }

            return base.CloseAsync();
        }

        public void ToggleSelectedSpecies(SubSpecies subSpecies)
        {
            // Matching is by Id, so a different object with the same Id removes the stored entry
            // instead of adding a duplicate.
            var found = SelectedSpecies.FirstOrDefault(ts => ts.Id == subSpecies.Id);
            if (found == null)
            {
                SelectedSpecies.Add(subSpecies);
            }
            else
            {
                SelectedSpecies.Remove(found);
            }
        }

        private void Done()
        {
            if (CurrentMode == Mode.Caught)
            {
                var message = new SelectedSpeciesMessage(this, SelectedSpecies.ToArray());
                _messenger.Publish(message);
            }

            CloseAsync();
        }


        public class InitBundle : InitBundleBase
        {
            public Mode Mode { get; set; }
            public List<SubSpecies> SelectedSpecies { get; set; } = new List<SubSpecies>();
        }

        public enum Mode
        {
            Targets,
            Caught
        }
    }

    /// <summary>
    /// Pairs a species with a container header string for one list row, and holds no behaviour.
    /// </summary>
    public class SpeciesListItem
    {
        public string ContainerHeader { get; }
        public SubSpecies SubSpecies { get; }

        public SpeciesListItem(string containerHeader, SubSpecies subSpecies)
        {
            ContainerHeader = containerHeader;
            SubSpecies = subSpecies;
        }
    }
}
