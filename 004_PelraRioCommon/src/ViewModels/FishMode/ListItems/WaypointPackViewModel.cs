/*
 * Presents a waypoint pack as a bindable list item with its name, notes and an on/off flag.
 */
using PelraRio.LocalStorage.Models.Packs;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.ListItems
{
    public class WaypointPackViewModel : MvxViewModel
    {
        private string _name;
        private string _notes;
        private bool _enabled;
      
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Notes
        {
            get => _notes;
            set => SetProperty(ref _notes, value);
        }

        public bool Enabled
        {
            get => _enabled;
            set => SetProperty(ref _enabled, value);
        }

        /// <summary>
        /// Keeps the original pack; edits to Name or Notes stay in this view model and are not
        /// written back to it.
        /// </summary>
        public Pack Pack { get; }

        public WaypointPackViewModel(Pack pack, bool enabled)
        {
            Pack = pack;
            // Name and notes are copied once here. A null pack throws at this line.
            Name = pack.Name;
            Notes = pack.Notes;
            Enabled = enabled;
        }
    }
}
