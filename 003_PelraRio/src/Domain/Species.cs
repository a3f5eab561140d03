/*
 * A species record that holds only a name on top of DomainBase.
 */
namespace PelraRio.Domain
{
    public class Species : DomainBase
    {
        public string Name { get; set; }
    }
}
