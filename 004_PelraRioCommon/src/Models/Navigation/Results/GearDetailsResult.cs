/*
 * Returns a gear item of any UserGear subtype from its details screen, with WasDeleted telling
 * whether the item was deleted.
 */
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.Models.Navigation.Results
{
    public class GearDetailsResult<T> where T : UserGear
    {
        public bool WasDeleted { get; private set; }
        public T Item { get; private set; }

        public GearDetailsResult(T item, bool wasDeleted)
        {
            Item = item;
            WasDeleted = wasDeleted;
        }
    }
}
