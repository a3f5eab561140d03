// Stand-in for Esri ArcGIS Runtime (geometry): geometries keep the values they are given, and the
// computations the callers make are done for real: projection between WGS84 (4326) and Web Mercator
// (3857/102100), planar distance between points, comparison within a tolerance and extents. Datum
// transformations are kept but not applied: the stand-in knows only the WGS84 datum.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Esri.ArcGISRuntime.Geometry
{
    public class SpatialReference : IEquatable<SpatialReference>
    {
        public SpatialReference(int wkid) => Wkid = wkid == 102100 ? 3857 : wkid;

        public int Wkid { get; }
        /// <summary>
        /// Only 4326 counts as geographic here; in ArcGIS Runtime any geographic coordinate system
        /// gives true.
        /// </summary>
        public bool IsGeographic => Wkid == 4326;

        public bool Equals(SpatialReference other) => other != null && other.Wkid == Wkid;
        public override bool Equals(object obj) => Equals(obj as SpatialReference);
        public override int GetHashCode() => Wkid;
    }

    public static class SpatialReferences
    {
        public static SpatialReference Wgs84 { get; } = new SpatialReference(4326);
        public static SpatialReference WebMercator { get; } = new SpatialReference(3857);
    }

    public abstract class Geometry
    {
        protected Geometry(SpatialReference spatialReference) => SpatialReference = spatialReference;

        public SpatialReference SpatialReference { get; }

        /// <summary>Same kind, same spatial reference and every coordinate within the tolerance.</summary>
        public abstract bool Equals(Geometry other, double tolerance);

        /// <summary>True when the geometry has no coordinates (a coordinate is not a number).</summary>
        public bool IsEmpty => Vertices.Any(v => double.IsNaN(v.X) || double.IsNaN(v.Y));

        internal abstract IEnumerable<MapPoint> Vertices { get; }
    }

    public class MapPoint : Geometry
    {
        public MapPoint(double x, double y, SpatialReference spatialReference = null) : this(x, y, double.NaN, spatialReference)
        {
        }

        public MapPoint(double x, double y, double z, SpatialReference spatialReference = null) : base(spatialReference)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override bool Equals(Geometry other, double tolerance) =>
            other is MapPoint p && Equals(SpatialReference, p.SpatialReference)
            && Math.Abs(X - p.X) <= tolerance && Math.Abs(Y - p.Y) <= tolerance;

        internal override IEnumerable<MapPoint> Vertices { get { yield return this; } }
    }

    public class Envelope : Geometry
    {
        public Envelope(MapPoint corner1, MapPoint corner2)
            : this(Math.Min(corner1.X, corner2.X), Math.Min(corner1.Y, corner2.Y),
                Math.Max(corner1.X, corner2.X), Math.Max(corner1.Y, corner2.Y),
                Math.Min(corner1.Z, corner2.Z), Math.Max(corner1.Z, corner2.Z), corner1.SpatialReference)
        {
        }

        public Envelope(double xMin, double yMin, double xMax, double yMax, double zMin, double zMax, SpatialReference spatialReference)
            : base(spatialReference)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
            ZMin = zMin;
            ZMax = zMax;
        }

        public double XMin { get; }
        public double YMin { get; }
        public double XMax { get; }
        public double YMax { get; }
        public double ZMin { get; }
        public double ZMax { get; }

        public override bool Equals(Geometry other, double tolerance) =>
            other is Envelope e && Equals(SpatialReference, e.SpatialReference)
            && Math.Abs(XMin - e.XMin) <= tolerance && Math.Abs(YMin - e.YMin) <= tolerance
            && Math.Abs(XMax - e.XMax) <= tolerance && Math.Abs(YMax - e.YMax) <= tolerance;

        internal override IEnumerable<MapPoint> Vertices =>
            new[] { new MapPoint(XMin, YMin, ZMin, SpatialReference), new MapPoint(XMax, YMax, ZMax, SpatialReference) };

        internal static Envelope Around(IEnumerable<MapPoint> points)
        {
            var list = points.ToList();
            if (list.Count == 0) return null;
            return new Envelope(list.Min(p => p.X), list.Min(p => p.Y), list.Max(p => p.X), list.Max(p => p.Y),
                list.Min(p => p.Z), list.Max(p => p.Z), list[0].SpatialReference);
        }
    }

    /// <summary>Builds an envelope from its corners.</summary>
    public class EnvelopeBuilder
    {
        public EnvelopeBuilder(double xMin, double yMin, double xMax, double yMax, SpatialReference spatialReference)
            => _envelope = new Envelope(xMin, yMin, xMax, yMax, double.NaN, double.NaN, spatialReference);

        private readonly Envelope _envelope;

        public Envelope ToGeometry() => _envelope;
    }

    /// <summary>Points in one spatial reference, used to build a polyline.</summary>
    public class PointCollection : IEnumerable<MapPoint>
    {
        private readonly List<MapPoint> _points = new List<MapPoint>();

        public PointCollection(SpatialReference spatialReference) => SpatialReference = spatialReference;

        public SpatialReference SpatialReference { get; }
        public int Count => _points.Count;

        public void Add(double x, double y) => _points.Add(new MapPoint(x, y, SpatialReference));
        public void Clear() => _points.Clear();

        public IEnumerator<MapPoint> GetEnumerator() => _points.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Polyline : Geometry
    {
        /// <summary>Copies the collection's points; later changes to the collection leave the line as it is.</summary>
        public Polyline(PointCollection points) : base(points.SpatialReference) => Points = points.ToList();

        public IReadOnlyList<MapPoint> Points { get; }

        public override bool Equals(Geometry other, double tolerance) =>
            other is Polyline line && Equals(SpatialReference, line.SpatialReference) && Points.Count == line.Points.Count
            && Points.Zip(line.Points, (a, b) => a.Equals(b, tolerance)).All(same => same);

        internal override IEnumerable<MapPoint> Vertices => Points;
    }

    public abstract class DatumTransformation
    {
    }

    public class GeographicTransformationStep
    {
        public GeographicTransformationStep(int wkid) => Wkid = wkid;

        public int Wkid { get; }
    }

    public class GeographicTransformation : DatumTransformation
    {
        public GeographicTransformation(GeographicTransformationStep step) => Steps = new[] { step };

        public IReadOnlyList<GeographicTransformationStep> Steps { get; }
    }

    public static class GeometryEngine
    {
        private const double EarthRadius = 6378137.0;
        private const double MaxMercatorLatitude = 85.0511287798066;

        public static Geometry Project(Geometry geometry, SpatialReference outputSpatialReference) =>
            Project(geometry, outputSpatialReference, null);

        /// <summary>Projects within the WGS84 datum; the transformation is not applied.</summary>
        public static Geometry Project(Geometry geometry, SpatialReference outputSpatialReference, DatumTransformation datumTransformation)
        {
            if (geometry == null) return null;
            if (Equals(geometry.SpatialReference, outputSpatialReference)) return geometry;

            switch (geometry)
            {
                case MapPoint point:
                    return ProjectPoint(point, outputSpatialReference);
                case Envelope envelope:
                    return new Envelope(ProjectPoint(new MapPoint(envelope.XMin, envelope.YMin, envelope.ZMin, envelope.SpatialReference), outputSpatialReference),
                        ProjectPoint(new MapPoint(envelope.XMax, envelope.YMax, envelope.ZMax, envelope.SpatialReference), outputSpatialReference));
                case Polyline line:
                    var points = new PointCollection(outputSpatialReference);
                    // The projected polyline keeps only X and Y, because Add drops Z, whereas
                    // ArcGIS Runtime keeps the vertices' z-values.
                    foreach (var p in line.Points.Select(p => ProjectPoint(p, outputSpatialReference)))
                        points.Add(p.X, p.Y);
                    return new Polyline(points);
                default:
                    throw new NotSupportedException($"Cannot project a {geometry.GetType().Name}.");
            }
        }

        /// <summary>
        /// Only WGS84 to Web Mercator and back are supported, and any datum transformation given to
        /// Project is ignored; ArcGIS Runtime projects between any supported spatial references and
        /// applies the transformation it is given. Every other pair throws NotSupportedException
        /// here.
        /// </summary>
        private static MapPoint ProjectPoint(MapPoint point, SpatialReference output)
        {
            var from = point.SpatialReference?.Wkid;
            var to = output?.Wkid;
            if (from == 4326 && to == 3857)
            {
                var lat = Math.Max(-MaxMercatorLatitude, Math.Min(MaxMercatorLatitude, point.Y));
                var x = point.X * Math.PI / 180.0 * EarthRadius;
                var y = Math.Log(Math.Tan(Math.PI / 4.0 + lat * Math.PI / 360.0)) * EarthRadius;
                return new MapPoint(x, y, point.Z, output);
            }

            if (from == 3857 && to == 4326)
            {
                var lon = point.X / EarthRadius * 180.0 / Math.PI;
                var lat = (2.0 * Math.Atan(Math.Exp(point.Y / EarthRadius)) - Math.PI / 2.0) * 180.0 / Math.PI;
                return new MapPoint(lon, lat, point.Z, output);
            }

            throw new NotSupportedException($"Cannot project from spatial reference {from?.ToString() ?? "none"} to {to?.ToString() ?? "none"}.");
        }

        /// <summary>Planar distance between two points, in the units of the first one's spatial reference.</summary>
        public static double Distance(Geometry geometry1, Geometry geometry2)
        {
            // Only two points are measured here; ArcGIS Runtime computes the distance between
            // geometries of any kind.
            if (!(geometry1 is MapPoint a) || !(geometry2 is MapPoint b))
                throw new NotSupportedException("Distance is computed between points only.");
            if (a.SpatialReference != null && b.SpatialReference != null)
                b = (MapPoint)Project(b, a.SpatialReference);
            var dx = a.X - b.X;
            var dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        internal static Envelope CombineExtents(IEnumerable<Geometry> geometries) =>
            Envelope.Around(geometries.Where(g => g != null).SelectMany(g => g.Vertices));
    }
}
