/*
 * Points to one user gear item by id and gear class name, as held in GearSnapshot lists.
 */
namespace PelraRio.Domain.UserGear
{
    public class UserGearReference
    {
        public int Id { get; set; }

        public string Type { get; set; }

        public override string ToString()
        {
            return $"{nameof(UserGearReference)} | {Type}: {Id}";
        }
    }
}
