/*
 * An empty navigation result; receiving one carries no data beyond its type.
 */
namespace PelraRio.Common.Models.Navigation.Results
{
    public class FullScreenTripMapResult
    {
        public FullScreenTripMapResult()
        {
            
        }
    }
}
