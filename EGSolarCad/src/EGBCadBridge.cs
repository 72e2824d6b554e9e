using System.Collections.Generic;
using MathNet.Spatial.Euclidean;
using Teigha.DatabaseServices;
using Teigha.Geometry;

namespace EGSolarCad
{
    /// <summary>
    /// Links the drawing to the model: each inserted array reference and its array's invariant name.
    /// </summary>
    public static class EGBCadBridge
    {
        public static Dictionary<ObjectId, string> AllObjIDNameCollection { get; } = new Dictionary<ObjectId, string>();
    }

    /// <summary>
    /// The model's MathNet geometry as the CAD host's.
    /// </summary>
    public static class EGBCadExtensionMethods
    {
        public static Point3d ToBcadPoint3d(this Point3D pt)
        {
            return new Point3d(pt.X, pt.Y, pt.Z);
        }

        public static Vector3d ToBcadVector3d(this UnitVector3D vec)
        {
            return new Vector3d(vec.X, vec.Y, vec.Z);
        }
    }
}
