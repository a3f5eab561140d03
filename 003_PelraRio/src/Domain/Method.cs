/*
 * Id and name pair for one method entry.
 */
namespace PelraRio.Domain
{
	public class Method
	{
		public int Id { get; set; }
		public string Name { get; set; }
	}
}
