using System;
using System.Collections.Generic;
using System.Linq;
using GarteBex;
using MathNet.Spatial.Euclidean;
using Teigha.Geometry;
using Plane = Teigha.Geometry.Plane;

namespace EGSolarCad
{
    /// <summary>
    /// Geometry between a picked roof face, the plane the panel grid is laid out in and the panels.
    /// </summary>
    public static class EGSolarGeometryHelper
    {
        /// <summary>
        /// The face's outline loops in WCS, outer first, then holes: the start point of each
        /// boundary curve in turn.
        /// </summary>
        public static IEnumerable<IEnumerable<Point3d>> GetSampledBoundaryTest(ExternalBoundedSurface surface)
        {
            return surface.GetContours().Select(loop => loop.GetContour().Select(curve => curve.StartPoint).ToList()).ToList();
        }

        /// <summary>
        /// The array's gaps are measured on a horizontal roof. Seen on the placement plane, a gap
        /// across the rows shortens by the cosine of the plane's tilt from the horizontal, and a
        /// gap along the rows stays as it is. The panel sizes lie in the plane and are not
        /// projected. For example, a row gap of 500 on a plane tilted 60 degrees gives 250.
        /// </summary>
        public static void GetProjectedDistanceOnSolarPlane(Plane placementPlane, double panelHeight, double rowSpacing,
            double panelWidth, double columnSpacing, out double projectedRowSpacing, out double projectedColumnSpacing)
        {
            projectedRowSpacing = rowSpacing * Math.Abs(placementPlane.Normal.Z);
            projectedColumnSpacing = columnSpacing;
        }

        /// <summary>
        /// Each point is a panel's lower-left corner in the placement plane's local XY. It is
        /// carried along the placement plane's normal onto the support plane, so the panel's
        /// lower edge lies on the roof; the panel spans the spec's width along the placement
        /// plane's X axis and its height along its Y axis.
        /// </summary>
        public static void CreatePanelBoundariesWCS(IEnumerable<Point3d> planeLocalPoints, EGSPanelSpec spec,
            Plane placementPlane, Plane supportPlane, List<EGSPanelInstCadData> panels)
        {
            Matrix3d toWorld = Matrix3d.PlaneToWorld(placementPlane);
            Vector3d xAxis = Vector3d.XAxis.TransformBy(toWorld);
            Vector3d yAxis = Vector3d.YAxis.TransformBy(toWorld);
            foreach (Point3d pt in planeLocalPoints)
            {
                Point3d corner = supportPlane.IntersectWith(new Line3d(pt.TransformBy(toWorld), placementPlane.Normal))[0];
                panels.Add(new EGSPanelInstCadData(new Point3D(corner.X, corner.Y, corner.Z), new Vector3D(xAxis.X, xAxis.Y, xAxis.Z).Normalize(),
                    new Vector3D(yAxis.X, yAxis.Y, yAxis.Z).Normalize(), spec.Width, spec.Height));
            }
        }
    }
}
