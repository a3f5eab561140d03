/*
 * Hands out an array of location predictors through GetNewProviders.
 */
namespace PelraRio.Common.Services.Location
{
    public interface IFilterProvider
    {
        ILocationPrediction[] GetNewProviders();
    }
}
