using System.Linq;
using MathNet.Spatial.Euclidean;
using Teigha.Geometry;

namespace EGSolarCad
{
    /// <summary>
    /// One panel in WCS: its lower-left corner, the unit directions of its width and height, and
    /// its sizes.
    /// </summary>
    public class EGSPanelInstCadData
    {
        public EGSPanelInstCadData(Point3D location, UnitVector3D unitWidthDir, UnitVector3D unitHeightDir, double width, double height)
        {
            Location3D = location;
            UnitWidthDir = unitWidthDir;
            UnitHeightDir = unitHeightDir;
            Width = width;
            Height = height;
        }

        public Point3D Location3D { get; private set; }
        public UnitVector3D UnitWidthDir { get; private set; }
        public UnitVector3D UnitHeightDir { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }

        /// <summary>
        /// The corners in order: lower left, lower right, upper right, upper left.
        /// </summary>
        public Point3dCollection GetPanelBoundary()
        {
            Vector3D w = Width * UnitWidthDir;
            Vector3D h = Height * UnitHeightDir;
            return new Point3dCollection(new[] { Location3D, Location3D + w, Location3D + w + h, Location3D + h }.Select(p => p.ToBcadPoint3d()).ToArray());
        }
    }
}
