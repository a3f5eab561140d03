/*
 * Holds a product's server id, name and image name, all set once by the constructor and read-only
 * to outside code afterwards.
 */
namespace PelraRio.Common.Models.Domain
{
    public class SearchableProduct
    {
        public long ServerId { get; private set; }
        
        public string ImageName { get; private set; }
        
        public string Name { get; private set; }
        
        public SearchableProduct(long serverId, string name, string imageName)
        {
            ServerId = serverId;
            Name = name;
            ImageName = imageName;
        }
    }
}
