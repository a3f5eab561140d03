/*
 * Shared outputs of every filter: the accepted location and a reason text.
 */
using MvvmCross.Plugin.Location;

namespace PelraRio.Common.Services.Location.Filters;
public class FilterBase
{
    public MvxGeoLocation LocationEstimated { get; protected set; }
    public string Message { get; protected set; }
}
