/*
 * One run of path points, held as a mutable list.
 */
using System.Collections.Generic;
using PelraRio.Domain;

namespace PelraRio.Common.Models.Mapping
{
    public class PathSegment
    {
        public List<PathPoint> LinePoints { get; set; }
    }
}
