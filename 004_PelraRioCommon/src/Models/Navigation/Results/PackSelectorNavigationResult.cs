/*
 * Returns the packs chosen on a pack selector; the list is kept as given, neither copied nor
 * checked for null.
 */
using System.Collections.Generic;
using PelraRio.LocalStorage.Models.Packs;

namespace PelraRio.Common.Models.Navigation.Results
{
    public class PackSelectorNavigationResult
    {
        public List<Pack> SelectedPacks { get; }

        public PackSelectorNavigationResult(List<Pack> selectedPacks)
        {
            SelectedPacks = selectedPacks;
        }
    }
}
