/*
 * Narrows AddGearBaseViewModel to user gear types and adds no members.
 */
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ViewModels.Gear.RodCombos
{
    public abstract class AddRodComboBaseViewModel<T> : AddGearBaseViewModel<T> where T : PelraRio.Domain.UserGear.UserGear
    {

    }
}
