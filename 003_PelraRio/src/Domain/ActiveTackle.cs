/*
 * Pairs an optional id with display text for each piece of tackle in use; every id is nullable, so
 * any piece may be absent.
 */
namespace PelraRio.Domain
{
	public class ActiveTackle
	{
		public long? UserRigId { get; set; } //deprecated
        public string RodProfileText { get; set; }

        public long? UserBaitId { get; set; }
        public string BaitText { get; set; }

        public long? UserLureId { get; set; }
        public string LureText { get; set; }

        public long? UserFlyId { get; set; }
        public string FlyText { get; set; }
    }
}
