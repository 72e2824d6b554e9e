using System;
using System.Collections.Generic;
using System.Linq;
using ERXBase;
using GarteBex;
using MathNet.Spatial.Euclidean;
using Teigha.Geometry;
using Plane = Teigha.Geometry.Plane;

namespace EGSolarCad
{
    /// <summary>
    /// What the array jig's steps share: the array, the roof outline and three planes through the
    /// outline's first point. The support plane is the roof's, its X axis along the rows: along
    /// the first outline edge (roof line) or east (geographic north). The solar plane holds the
    /// panels: the roof plane turned about the rows by the array's tilt toward the side its
    /// azimuth faces, or the roof plane itself when flat on the roof. The placement plane is the
    /// solar plane with the rows along its X axis and the panel height along its Y axis, rising
    /// from the roof.
    /// </summary>
    public class EGJDCreatePanelArray : ERXJigData
    {
        public EGJDCreatePanelArray(EGSPanelsArray arr, IEnumerable<IEnumerable<Point3d>> bdryPtsLst)
        {
            PanelArray = arr;
            BoundingPointsLst = bdryPtsLst;
            List<Vector3D> outline = bdryPtsLst.First().Select(p => new Vector3D(p.X, p.Y, p.Z)).ToList();
            // Newell's normal of the outer loop, turned to point up.
            Vector3D sum = new Vector3D(0, 0, 0);
            for (int i = 0; i < outline.Count; i++)
            {
                sum = sum + outline[i].CrossProduct(outline[(i + 1) % outline.Count]);
            }
            UnitVector3D roofNormal = (sum.Z < 0 ? sum.Negate() : sum).Normalize();
            EGSLocationDetails loc = GarteBexApp.Instance().TheDocument.LocationDetails;
            Vector3D rowDir = arr.PlacementPref.IsPAgeonorth ? loc.GetGeographicEast() : outline[1] - outline[0];
            UnitVector3D rowAxis = (rowDir - rowDir.DotProduct(roofNormal) * roofNormal).Normalize();
            UnitVector3D acrossRows = roofNormal.CrossProduct(rowAxis);
            // The azimuth turns clockwise from north, seen from above.
            double azimuth = arr.AzimuthDeg * Math.PI / 180.0;
            Vector3D facing = Math.Cos(azimuth) * loc.GeograhicNorth.Normalize() + Math.Sin(azimuth) * loc.GetGeographicEast().Normalize();
            bool isFlat = arr.PlacementPref.IsPPFlat;
            UnitVector3D faceSide = (!isFlat && facing.DotProduct(acrossRows) >= 0) ? acrossRows : acrossRows.Negate();
            double tilt = isFlat ? 0.0 : arr.TiltDeg * Math.PI / 180.0;
            UnitVector3D solarNormal = (Math.Cos(tilt) * roofNormal + Math.Sin(tilt) * faceSide).Normalize();
            UnitVector3D heightDir = (Math.Sin(tilt) * roofNormal - Math.Cos(tilt) * faceSide).Normalize();
            Point3d origin = bdryPtsLst.First().First();
            SupportPlane = new Plane(origin, rowAxis.ToBcadVector3d(), acrossRows.ToBcadVector3d());
            SolarPlane = new Plane(origin, solarNormal.ToBcadVector3d());
            PanelPlacementPlane = new Plane(origin, heightDir.CrossProduct(solarNormal).ToBcadVector3d(), heightDir.ToBcadVector3d());
        }

        public EGSPanelsArray PanelArray { get; private set; }
        public Plane SupportPlane { get; private set; }
        public Plane SolarPlane { get; private set; }
        public Plane PanelPlacementPlane { get; private set; }
        public IEnumerable<IEnumerable<Point3d>> BoundingPointsLst { get; private set; }
        public List<EGSPanelInstCadData> PanelInstCadData { get; set; }
    }
}
