// Stand-in for the CAD host's .NET API (BricsCAD, Teigha.DatabaseServices entities and
// Teigha.BoundaryRepresentation): block references, box solids with their faces, regions,
// polylines, subentity paths and a region's boundary representation. Not the real thing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MathNet.Spatial.Euclidean;
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
    public abstract class Entity : DBObject
    {
        internal ObjectId LayerId { get; private set; }

        public void SetLayerId(ObjectId newValue, bool allowHidden)
        {
            LayerId = newValue;
        }

        public abstract void TransformBy(Matrix3d transform);

        /// <summary>
        /// Null when the entity has no such subentity.
        /// </summary>
        public virtual Entity GetSubentity(FullSubentityPath path) => null;
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            BlockTableRecord = blockTableRecord;
            BlockTransform = Matrix3d.Displacement(position.GetAsVector());
        }

        public ObjectId BlockTableRecord { get; }
        internal Matrix3d BlockTransform { get; private set; }

        public override void TransformBy(Matrix3d transform)
        {
            BlockTransform = transform * BlockTransform;
        }
    }

    /// <summary>
    /// A box. Its faces are subentities 1 to 6, facing -X, +X, -Y, +Y, -Z, +Z before it is transformed.
    /// </summary>
    public class Solid3d : Entity
    {
        private double[] m_halfSizes = new double[3];
        private Matrix3d m_transform = Matrix3d.Identity;

        /// <summary>
        /// Centred on the origin.
        /// </summary>
        public void CreateBox(double lengthAlongX, double lengthAlongY, double lengthAlongZ)
        {
            m_halfSizes = new[] { lengthAlongX / 2, lengthAlongY / 2, lengthAlongZ / 2 };
            m_transform = Matrix3d.Identity;
        }

        public override void TransformBy(Matrix3d transform)
        {
            m_transform = transform * m_transform;
        }

        /// <summary>
        /// A face comes back as a region whose corners run counterclockwise seen from outside.
        /// </summary>
        public override Entity GetSubentity(FullSubentityPath path)
        {
            if (path.SubentId.Type != SubentityType.Face || path.SubentId.Index < 1 || path.SubentId.Index > 6)
                return null;
            int axis = (path.SubentId.Index - 1) / 2, a = (axis + 1) % 3, b = (axis + 2) % 3;
            double sign = path.SubentId.Index % 2 == 0 ? 1 : -1;
            var corners = new[] { new[] { -1, -1 }, new[] { 1, -1 }, new[] { 1, 1 }, new[] { -1, 1 } }.Select(ab =>
            {
                double[] c = new double[3];
                c[axis] = sign * m_halfSizes[axis];
                c[a] = ab[0] * m_halfSizes[a];
                c[b] = ab[1] * m_halfSizes[b];
                return new Point3d(c[0], c[1], c[2]).TransformBy(m_transform);
            }).ToList();
            if (sign < 0)
                corners.Reverse();
            return new Region(new List<List<Point3d>> { corners });
        }
    }

    /// <summary>
    /// A planar area bounded by closed loops, the outer one first. Its normal follows the outer
    /// loop's direction (counterclockwise around the normal).
    /// </summary>
    public class Region : Entity
    {
        internal Region(List<List<Point3d>> loops) { Loops = loops; }

        internal List<List<Point3d>> Loops { get; private set; }

        public Vector3d Normal
        {
            get
            {
                List<Point3d> loop = Loops[0];
                Vector3D sum = new Vector3D(0, 0, 0);
                for (int i = 0; i < loop.Count; i++)
                    sum = sum + loop[i].GetAsVector().ToVector3D().CrossProduct(loop[(i + 1) % loop.Count].GetAsVector().ToVector3D());
                return Vector3d.From(sum.Normalize().ToVector3D());
            }
        }

        /// <summary>
        /// One region for each closed Polyline3d among the curves, bounded by its vertices.
        /// </summary>
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments)
        {
            DBObjectCollection regions = new DBObjectCollection();
            foreach (Polyline3d pl in curveSegments.OfType<Polyline3d>().Where(p => p.Closed))
                regions.Add(new Region(new List<List<Point3d>> { pl.Vertices.ToList() }));
            return regions;
        }

        public override void TransformBy(Matrix3d transform)
        {
            Loops = Loops.Select(l => l.Select(p => p.TransformBy(transform)).ToList()).ToList();
        }
    }

    public class Polyline : Entity
    {
        public override void TransformBy(Matrix3d transform) { }
    }

    public enum Poly3dType { SimplePoly }

    public class Polyline3d : Entity
    {
        public Polyline3d(Poly3dType type, Point3dCollection vertices, bool closed)
        {
            Vertices = vertices.ToList();
            Closed = closed;
        }

        internal List<Point3d> Vertices { get; private set; }
        internal bool Closed { get; }

        public override void TransformBy(Matrix3d transform)
        {
            Vertices = Vertices.Select(p => p.TransformBy(transform)).ToList();
        }
    }

    public class DBObjectCollection : Collection<DBObject> { }

    public enum SubentityType { Null, Face }

    public struct SubentityId
    {
        public SubentityId(SubentityType type, int index) { Type = type; Index = index; }
        public SubentityType Type { get; }
        internal int Index { get; }
    }

    public struct FullSubentityPath
    {
        private readonly ObjectId[] m_ids;

        public FullSubentityPath(ObjectId[] objectIds, SubentityId subentityId)
        {
            m_ids = objectIds;
            SubentId = subentityId;
        }

        public static FullSubentityPath Null => new FullSubentityPath(new ObjectId[0], new SubentityId());
        public SubentityId SubentId { get; }
        public ObjectId[] GetObjectIds() => m_ids;
    }
}

namespace Teigha.BoundaryRepresentation
{
    using Teigha.DatabaseServices;

    /// <summary>
    /// A region's boundary representation: one face, bounded by the region's loops. Other entities
    /// have no faces here.
    /// </summary>
    public class Brep : IDisposable
    {
        public Brep(Entity entity)
        {
            Region region = entity as Region;
            Faces = region == null ? new Face[0] : new[] { new Face(new ExternalBoundedSurface(region.Loops)) };
        }

        public IEnumerable<Face> Faces { get; }

        public void Dispose() { }
    }

    public class Face
    {
        internal Face(Surface surface) { Surface = surface; }
        public Surface Surface { get; }
    }
}
