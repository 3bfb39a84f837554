// Stand-in for the ArcObjects geometry library: plain in-memory geometries. Project only re-tags the
// spatial reference; there is no projection math. Spatial references come from a small table of
// factory codes, and the predefined geographic transformations from a small list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType { esriGeometryNull, esriGeometryPoint, esriGeometryMultipoint, esriGeometryPolyline, esriGeometryPolygon, esriGeometryEnvelope, esriGeometryPath, esriGeometryLine, esriGeometryRing, esriGeometryBag }
    public enum esriTransformDirection { esriTransformForward, esriTransformReverse }
    public enum esriUnits { esriUnknownUnits, esriMeters, esriDecimalDegrees }

    public struct WKSPoint
    {
        public double X;
        public double Y;
    }

    public interface ISpatialReference
    {
        string Name { get; }
        int FactoryCode { get; }
    }

    public interface IGeographicCoordinateSystem : ISpatialReference { }

    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        IGeographicCoordinateSystem GeographicCoordinateSystem { get; }
    }

    public class GeographicCoordinateSystemClass : IGeographicCoordinateSystem
    {
        public string Name { get; internal set; }
        public int FactoryCode { get; internal set; }
    }

    public class ProjectedCoordinateSystemClass : IProjectedCoordinateSystem
    {
        public string Name { get; internal set; }
        public int FactoryCode { get; internal set; }
        public IGeographicCoordinateSystem GeographicCoordinateSystem { get; internal set; }
    }

    public interface IGeoTransformation
    {
        string Name { get; }
        void GetSpatialReferences(out ISpatialReference fromSpatialReference, out ISpatialReference toSpatialReference);
    }

    public class GeoTransformationClass : IGeoTransformation
    {
        internal ISpatialReference From, To;
        public string Name { get; internal set; }

        public void GetSpatialReferences(out ISpatialReference fromSpatialReference, out ISpatialReference toSpatialReference)
        {
            fromSpatialReference = From;
            toSpatialReference = To;
        }
    }

    public interface IGeoTransformationOperationSet
    {
        void Set(esriTransformDirection direction, IGeoTransformation transformation);
        bool Find(esriTransformDirection direction, IGeoTransformation transformation);
    }

    public class GeoTransformationOperationSetClass : IGeoTransformationOperationSet
    {
        private readonly List<KeyValuePair<esriTransformDirection, string>> set = new List<KeyValuePair<esriTransformDirection, string>>();

        public void Set(esriTransformDirection direction, IGeoTransformation transformation)
        {
            set.Add(new KeyValuePair<esriTransformDirection, string>(direction, transformation.Name));
        }

        public bool Find(esriTransformDirection direction, IGeoTransformation transformation)
        {
            return set.Contains(new KeyValuePair<esriTransformDirection, string>(direction, transformation.Name));
        }
    }

    public interface ISpatialReferenceFactory
    {
        IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int factoryCode);
        IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int factoryCode);
    }

    public interface ISpatialReferenceFactory2 : ISpatialReferenceFactory
    {
        ESRI.ArcGIS.esriSystem.ISet CreatePredefinedGeographicTransformations();
    }

    [ProgId("esriGeometry.SpatialReferenceEnvironment")]
    public class SpatialReferenceEnvironmentClass : ISpatialReferenceFactory2
    {
        private static readonly Dictionary<int, string> geographic = new Dictionary<int, string>
        {
            { 4326, "GCS_WGS_1984" }, { 4258, "GCS_ETRS_1989" }, { 4289, "GCS_Amersfoort" },
        };
        // Projected code: name and geographic code.
        private static readonly Dictionary<int, KeyValuePair<string, int>> projected = new Dictionary<int, KeyValuePair<string, int>>
        {
            { 28992, new KeyValuePair<string, int>("RD_New", 4289) },
            { 25831, new KeyValuePair<string, int>("ETRS_1989_UTM_Zone_31N", 4258) },
            { 3857, new KeyValuePair<string, int>("WGS_1984_Web_Mercator_Auxiliary_Sphere", 4326) },
        };
        private static readonly string[][] transformations =
        {
            new[] { "Amersfoort_To_WGS_1984", "4289", "4326" },
            new[] { "Amersfoort_To_WGS_1984_2008_MB", "4289", "4326" },
            new[] { "Amersfoort_To_ETRS_1989_MB", "4289", "4258" },
            new[] { "ETRS_1989_To_WGS_1984", "4258", "4326" },
        };

        public IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int factoryCode)
        {
            // Only the three codes in the table are known and any other throws ArgumentException,
            // while ArcObjects knows the full range of well-known codes.
            if (!projected.ContainsKey(factoryCode))
                throw new ArgumentException("Unknown projected coordinate system " + factoryCode);
            return new ProjectedCoordinateSystemClass { Name = projected[factoryCode].Key, FactoryCode = factoryCode, GeographicCoordinateSystem = CreateGeographicCoordinateSystem(projected[factoryCode].Value) };
        }

        public IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int factoryCode)
        {
            // The same holds here: only the three geographic codes in the table are known.
            if (!geographic.ContainsKey(factoryCode))
                throw new ArgumentException("Unknown geographic coordinate system " + factoryCode);
            return new GeographicCoordinateSystemClass { Name = geographic[factoryCode], FactoryCode = factoryCode };
        }

        public ESRI.ArcGIS.esriSystem.ISet CreatePredefinedGeographicTransformations()
        {
            ESRI.ArcGIS.esriSystem.ISet set = new ESRI.ArcGIS.esriSystem.SetClass();
            foreach (string[] t in transformations)
                set.Add(new GeoTransformationClass { Name = t[0], From = CreateGeographicCoordinateSystem(int.Parse(t[1])), To = CreateGeographicCoordinateSystem(int.Parse(t[2])) });
            return set;
        }
    }

    public interface IGeometry
    {
        ISpatialReference SpatialReference { get; set; }
        esriGeometryType GeometryType { get; }
        IEnvelope Envelope { get; }
        void Project(ISpatialReference newReferenceSystem);
    }

    public interface IZAware
    {
        bool ZAware { get; set; }
    }

    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        void PutCoords(double x, double y);
    }

    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }
        double YMin { get; set; }
        double XMax { get; set; }
        double YMax { get; set; }
    }

    public interface IPointCollection
    {
        int PointCount { get; }
        IPoint get_Point(int index);
        void AddPoint(IPoint point, ref object before, ref object after);
    }

    public interface IPointCollection4 : IPointCollection { }

    public interface IGeometryCollection
    {
        int GeometryCount { get; }
        IGeometry get_Geometry(int index);
        void AddGeometry(IGeometry geometry, ref object before, ref object after);
        void GeometriesChanged();
    }

    public interface ISegment : IGeometry
    {
        IPoint FromPoint { get; }
        IPoint ToPoint { get; }
    }

    public interface ILine : ISegment
    {
        void PutCoords(IPoint from, IPoint to);
    }

    public interface ISegmentCollection
    {
        void AddSegment(ISegment segment, ref object before, ref object after);
    }

    public interface IMultipoint : IGeometry { }
    public interface IPath : IGeometry { }
    public interface IRing : IPath { }
    public interface IGeometryBag : IGeometry { }

    public interface IPolyline : IGeometry
    {
        double Length { get; }
    }

    public interface IPolygon : IGeometry
    {
        double Length { get; }
    }

    public interface ITopologicalOperator
    {
        IGeometry Buffer(double distance);
    }

    /// <summary>What every stand-in geometry shares: its spatial reference, Z awareness and points.</summary>
    public abstract class GeometryBase : IGeometry, IZAware
    {
        public ISpatialReference SpatialReference { get; set; }
        public bool ZAware { get; set; }
        public abstract esriGeometryType GeometryType { get; }

        internal abstract IEnumerable<IPoint> AllPoints();

        /// <summary>A copy that shares no points with this geometry.</summary>
        internal GeometryBase Copy()
        {
            GeometryBase copy = (GeometryBase)MemberwiseClone();
            copy.CopyParts();
            return copy;
        }

        protected virtual void CopyParts() { }

        public void Project(ISpatialReference newReferenceSystem)
        {
            SpatialReference = newReferenceSystem;
            foreach (IPoint point in AllPoints().Where(p => p != this))
                point.SpatialReference = newReferenceSystem;
        }

        public IEnvelope Envelope
        {
            get
            {
                // For a geometry with no points the Min call throws InvalidOperationException,
                // whereas ArcObjects gives an empty envelope.
                List<IPoint> points = AllPoints().ToList();
                return new EnvelopeClass { SpatialReference = SpatialReference, XMin = points.Min(p => p.X), YMin = points.Min(p => p.Y), XMax = points.Max(p => p.X), YMax = points.Max(p => p.Y) };
            }
        }
    }

    public class PointClass : GeometryBase, IPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }

        public void PutCoords(double x, double y)
        {
            X = x;
            Y = y;
        }

        internal override IEnumerable<IPoint> AllPoints() { yield return this; }
    }

    public class EnvelopeClass : GeometryBase, IEnvelope
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryEnvelope; } }

        internal override IEnumerable<IPoint> AllPoints()
        {
            yield return new PointClass { X = XMin, Y = YMin };
            yield return new PointClass { X = XMax, Y = YMax };
        }

        internal bool Intersects(IEnvelope other)
        {
            return XMin <= other.XMax && other.XMin <= XMax && YMin <= other.YMax && other.YMin <= YMax;
        }
    }

    public class LineClass : GeometryBase, ILine
    {
        public IPoint FromPoint { get; private set; }
        public IPoint ToPoint { get; private set; }
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryLine; } }

        public void PutCoords(IPoint from, IPoint to)
        {
            FromPoint = from;
            ToPoint = to;
        }

        internal override IEnumerable<IPoint> AllPoints() { return new[] { FromPoint, ToPoint }; }
    }

    /// <summary>A list of points: a multipoint, or one part of a polyline or polygon.</summary>
    public abstract class PointList : GeometryBase, IPointCollection4
    {
        internal List<IPoint> Points = new List<IPoint>();

        protected override void CopyParts() { Points = Points.Select(p => (IPoint)((GeometryBase)p).Copy()).ToList(); }

        public int PointCount { get { return Points.Count; } }

        public IPoint get_Point(int index) { return Points[index]; }

        public void AddPoint(IPoint point, ref object before, ref object after)
        {
            // The before and after arguments are ignored and the point is always appended, unlike
            // ArcObjects, which uses them to insert the point at a given index.
            Points.Add(point);
        }

        internal override IEnumerable<IPoint> AllPoints() { return Points; }

        internal double PathLength()
        {
            double length = 0;
            for (int i = 1; i < Points.Count; i++)
                length += Math.Sqrt(Math.Pow(Points[i].X - Points[i - 1].X, 2) + Math.Pow(Points[i].Y - Points[i - 1].Y, 2));
            return length;
        }
    }

    public class MultipointClass : PointList, IMultipoint, ITopologicalOperator
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryMultipoint; } }

        /// <summary>The envelope of the points grown by the distance, as a polygon.</summary>
        public IGeometry Buffer(double distance)
        {
            // The result is always a four-cornered rectangle in this stub, unlike the ArcObjects
            // buffer, whose outline rounds off around each point.
            IEnvelope box = Envelope;
            RingClass ring = new RingClass();
            object missing = Type.Missing;
            double xMin = box.XMin - distance, yMin = box.YMin - distance, xMax = box.XMax + distance, yMax = box.YMax + distance;
            foreach (double[] corner in new[] { new[] { xMin, yMin }, new[] { xMin, yMax }, new[] { xMax, yMax }, new[] { xMax, yMin } })
                ring.AddPoint(new PointClass { X = corner[0], Y = corner[1], SpatialReference = SpatialReference }, ref missing, ref missing);
            ring.Close();
            PolygonClass polygon = new PolygonClass { SpatialReference = SpatialReference };
            polygon.AddGeometry(ring, ref missing, ref missing);
            return polygon;
        }
    }

    public class PathClass : PointList, IPath, ISegmentCollection
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPath; } }

        /// <summary>
        /// Here too before and after are ignored and the segment's end point is always appended,
        /// unlike ArcObjects, which can insert at a given index.
        /// </summary>
        public void AddSegment(ISegment segment, ref object before, ref object after)
        {
            if (Points.Count == 0)
                Points.Add(segment.FromPoint);
            Points.Add(segment.ToPoint);
        }
    }

    public class RingClass : PathClass, IRing
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryRing; } }

        public void Close()
        {
            if (Points.Count > 0 && (Points[0].X != Points.Last().X || Points[0].Y != Points.Last().Y))
                Points.Add(new PointClass { X = Points[0].X, Y = Points[0].Y, Z = Points[0].Z, SpatialReference = SpatialReference });
        }

        /// <summary>Exterior rings run clockwise.</summary>
        public bool IsExterior
        {
            get
            {
                double twiceArea = 0;
                for (int i = 0; i < Points.Count; i++)
                {
                    IPoint p = Points[i], q = Points[(i + 1) % Points.Count];
                    twiceArea += p.X * q.Y - q.X * p.Y;
                }
                return twiceArea < 0;
            }
        }

        public void ReverseOrientation()
        {
            Points.Reverse();
        }
    }

    /// <summary>A geometry made of parts: the paths of a polyline or the rings of a polygon.</summary>
    public abstract class MultipartGeometry : GeometryBase, IGeometryCollection, IPointCollection4
    {
        internal List<IGeometry> Parts = new List<IGeometry>();

        protected override void CopyParts() { Parts = Parts.Select(p => (IGeometry)((GeometryBase)p).Copy()).ToList(); }

        internal abstract PointList NewPart();

        public int GeometryCount { get { return Parts.Count; } }

        public IGeometry get_Geometry(int index) { return Parts[index]; }

        public void AddGeometry(IGeometry geometry, ref object before, ref object after)
        {
            // Before and after are ignored and the part always goes last, unlike ArcObjects, which
            // can insert it at a given index.
            Parts.Add(geometry);
        }

        /// <summary>
        /// Does nothing in this stub, unlike ArcObjects, which uses this call to refresh its cached
        /// state after parts were edited in place; here the envelope, length and point count are
        /// all computed afresh on every read.
        /// </summary>
        public void GeometriesChanged() { }

        public int PointCount { get { return AllPoints().Count(); } }

        public IPoint get_Point(int index) { return AllPoints().ElementAt(index); }

        /// <summary>Adds the point to the last part, starting one when there is none.</summary>
        public void AddPoint(IPoint point, ref object before, ref object after)
        {
            if (Parts.Count == 0)
                Parts.Add(NewPart());
            ((PointList)Parts.Last()).AddPoint(point, ref before, ref after);
        }

        public void AddPointCollection(IPointCollection points)
        {
            object missing = Type.Missing;
            for (int i = 0; i < points.PointCount; i++)
                AddPoint(points.get_Point(i), ref missing, ref missing);
        }

        public double Length { get { return Parts.Cast<PointList>().Sum(p => p.PathLength()); } }

        internal override IEnumerable<IPoint> AllPoints() { return Parts.Cast<PointList>().SelectMany(p => p.Points); }
    }

    public class PolylineClass : MultipartGeometry, IPolyline
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolyline; } }
        internal override PointList NewPart() { return new PathClass { SpatialReference = SpatialReference }; }
    }

    public class PolygonClass : MultipartGeometry, IPolygon
    {
        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPolygon; } }
        internal override PointList NewPart() { return new RingClass { SpatialReference = SpatialReference }; }
    }

    public interface IGeometryBridge2
    {
        void SetWKSPoints(IPointCollection4 points, ref WKSPoint[] wksPoints);
    }

    public class GeometryEnvironmentClass : IGeometryBridge2
    {
        /// <summary>
        /// The cast makes a polyline or polygon throw InvalidCastException in this stub, although
        /// ArcObjects fills any point collection this way.
        /// </summary>
        public void SetWKSPoints(IPointCollection4 points, ref WKSPoint[] wksPoints)
        {
            ((PointList)points).Points.Clear();
            foreach (WKSPoint wks in wksPoints)
                ((PointList)points).Points.Add(new PointClass { X = wks.X, Y = wks.Y });
        }
    }

    public interface IUnitConverter
    {
        double ConvertUnits(double value, esriUnits inUnits, esriUnits outUnits);
    }

    /// <summary>Metres and decimal degrees, one degree of the equator being 111319.49 m.</summary>
    public class UnitConverterClass : IUnitConverter
    {
        public double ConvertUnits(double value, esriUnits inUnits, esriUnits outUnits)
        {
            Func<esriUnits, double> metres = units => units == esriUnits.esriDecimalDegrees ? 111319.49 : 1;
            return value * metres(inUnits) / metres(outUnits);
        }
    }
}
