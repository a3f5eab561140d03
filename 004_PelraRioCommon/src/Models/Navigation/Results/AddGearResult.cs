/*
 * Carries back the gear type picked when adding gear, set once at construction.
 */
using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.Models.Navigation.Results
{
	public class AddGearResult
	{
		public GearType SelectedType { get; private set; }

		public AddGearResult(GearType selectedType)
		{
			SelectedType = selectedType;
		}
	}
}
