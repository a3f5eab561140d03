using System.Collections.Generic;
using PelraRio.Domain;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Indicates the progress of the PelraRio that could be recorded at any time during a trip
    /// Supports for background location upates
    /// </summary>
    public class AppendedTripPathMessage : MvxMessage
    {
        public PathPoint[] PathPoints { get; }

        public AppendedTripPathMessage(object sender, IEnumerable<PathPoint> pathPoints) : base(sender)
        {
            // Turned into an array once so every subscriber sees the same fixed points.
            PathPoints = pathPoints.SafeToArray();
        }
    }
}
