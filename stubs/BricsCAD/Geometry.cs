// Stand-in for the CAD host's .NET API (BricsCAD, Teigha.Geometry): points, vectors, matrices,
// planes, lines and a region's bounded surface, computed with MathNet.Spatial. Not the real thing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MathNet.Spatial.Euclidean;

namespace Teigha.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public Point3d TransformBy(Matrix3d m) => From(m.Cs.Transform(ToPoint3D()));
        internal Point3D ToPoint3D() => new Point3D(X, Y, Z);
        internal static Point3d From(Point3D p) => new Point3d(p.X, p.Y, p.Z);
    }

    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public Vector3d TransformBy(Matrix3d m) => From(m.Cs.Transform(ToVector3D()));
        public override string ToString() => $"({X},{Y},{Z})";
        internal Vector3D ToVector3D() => new Vector3D(X, Y, Z);
        internal static Vector3d From(Vector3D v) => new Vector3d(v.X, v.Y, v.Z);
    }

    /// <summary>
    /// A 4x4 transform, held as a MathNet coordinate system (local axes and origin in columns).
    /// </summary>
    public class Matrix3d
    {
        internal Matrix3d(CoordinateSystem cs) { Cs = cs; }
        internal CoordinateSystem Cs { get; }
        internal static Matrix3d Identity => new Matrix3d(new CoordinateSystem());
        public static Matrix3d Displacement(Vector3d v) => new Matrix3d(CoordinateSystem.Translation(v.ToVector3D()));
        public static Matrix3d PlaneToWorld(Plane plane) => new Matrix3d(plane.Cs);
        public static Matrix3d WorldToPlane(Plane plane) => new Matrix3d(plane.Cs.Invert());
        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
            Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
        {
            return new Matrix3d(CoordinateSystem.SetToAlignCoordinateSystems(fromOrigin.ToPoint3D(), fromXAxis.ToVector3D(),
                fromYAxis.ToVector3D(), fromZAxis.ToVector3D(), toOrigin.ToPoint3D(), toXAxis.ToVector3D(), toYAxis.ToVector3D(), toZAxis.ToVector3D()));
        }
        /// <summary>a * b applies b first, then a.</summary>
        public static Matrix3d operator *(Matrix3d a, Matrix3d b) => new Matrix3d(new CoordinateSystem(a.Cs.Multiply(b.Cs)));
    }

    /// <summary>
    /// A plane with its own coordinate system: given axes, or from the normal by the arbitrary-axis rule.
    /// </summary>
    public class Plane
    {
        public Plane() : this(Point3d.Origin, Vector3d.ZAxis) { }

        public Plane(Point3d origin, Vector3d normal)
        {
            UnitVector3D n = normal.ToVector3D().Normalize();
            UnitVector3D x = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? UnitVector3D.YAxis : UnitVector3D.ZAxis).CrossProduct(n);
            Cs = new CoordinateSystem(origin.ToPoint3D(), x, n.CrossProduct(x), n);
        }

        public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis)
        {
            UnitVector3D x = uAxis.ToVector3D().Normalize();
            UnitVector3D n = x.CrossProduct(vAxis.ToVector3D()).Normalize();
            Cs = new CoordinateSystem(origin.ToPoint3D(), x, n.CrossProduct(x), n);
        }

        internal CoordinateSystem Cs { get; }
        public Vector3d Normal => Vector3d.From(Cs.ZAxis);
        private MathNet.Spatial.Euclidean.Plane Math3D => new MathNet.Spatial.Euclidean.Plane(Cs.Origin, Cs.ZAxis.Normalize());

        /// <summary>
        /// Empty when the line runs parallel to the plane.
        /// </summary>
        public Point3d[] IntersectWith(Line3d line)
        {
            Vector3D dir = line.Direction.ToVector3D();
            if (Math.Abs(Cs.ZAxis.DotProduct(dir)) < 1e-12 * dir.Length)
                return new Point3d[0];
            return new[] { Point3d.From(Math3D.IntersectionWith(new Ray3D(line.PointOnLine.ToPoint3D(), dir.Normalize()), 1e-12)) };
        }

        public PointOnSurface GetClosestPointTo(Point3d point) => new PointOnSurface(Point3d.From(Math3D.Project(point.ToPoint3D(), null)));
    }

    public class PointOnSurface
    {
        private readonly Point3d m_point;
        internal PointOnSurface(Point3d point) { m_point = point; }
        public Point3d GetPoint() => m_point;
    }

    /// <summary>
    /// An unbounded line through a point along a direction.
    /// </summary>
    public class Line3d
    {
        public Line3d(Point3d point, Vector3d direction) { PointOnLine = point; Direction = direction; }
        internal Point3d PointOnLine { get; }
        internal Vector3d Direction { get; }
    }

    public class Point3dCollection : Collection<Point3d>
    {
        public Point3dCollection(Point3d[] points) : base(points.ToList()) { }
    }

    public abstract class Surface { }

    /// <summary>
    /// A planar face bounded by closed polygons, the outer one first.
    /// </summary>
    public class ExternalBoundedSurface : Surface
    {
        private readonly List<List<Point3d>> m_loops;
        internal ExternalBoundedSurface(List<List<Point3d>> loops) { m_loops = loops; }
        public CurveBoundary[] GetContours() => m_loops.Select(l => new CurveBoundary(l)).ToArray();
    }

    /// <summary>
    /// One closed loop of a bounded surface: straight edges, each ending where the next starts.
    /// </summary>
    public class CurveBoundary
    {
        private readonly List<Point3d> m_points;
        internal CurveBoundary(List<Point3d> points) { m_points = points; }
        public Curve3d[] GetContour() => m_points.Select(p => new Curve3d(p)).ToArray();
    }

    public class Curve3d
    {
        internal Curve3d(Point3d startPoint) { StartPoint = startPoint; }
        public Point3d StartPoint { get; }
    }
}
