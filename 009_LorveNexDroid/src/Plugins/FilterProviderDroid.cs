using PelraRio.Common.Services.Location;
using PelraRio.Common.Services.Location.Filters;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// The location fixes kept on Android: neither (0,0) nor too inaccurate.
    /// </summary>
    public class FilterProviderDroid : IFilterProvider
    {
        public ILocationPrediction[] GetNewProviders() => new ILocationPrediction[]
        {
            new NullIslandFilter(),
            new AccuracyFilter(),
        };
    }
}
