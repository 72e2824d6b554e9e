/*
 * Gives a drag preview that lays out a grid of panel outlines on a support plane as the cursor
 * moves. Start reads the panel spec, boundary and spacing from the jig data. It then builds panel
 * calculators in the 2D coordinates of the placement plane. Each Sampler call projects the cursor
 * onto the support plane, asks every calculator for panel locations, keeps the common ones, and
 * rebuilds the panel list. WorldDraw draws that list, and Stop hands it back to the jig data.
 * Start must run before sampling, because Sampler reads the calculators and support plane that it
 * sets.
 */
using Bricscad.ApplicationServices;
using Bricscad.Windows;
using ERXBase;
using GarteBex;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsInterface;
using System;
using System.Collections.Generic;
using Bricscad.EditorInput;
using System.Linq;
using MathNet.Spatial.Euclidean;

namespace EGSolarCad
{
    /// <summary>
    /// Jig step whose state lives in three fields: Start sets the calculators and support plane,
    /// Sampler rebuilds the panel list, and WorldDraw and Stop read that list.
    /// </summary>
    class EGJigStepCreateArrayTest : ERXJigStepBase
    {
        /// <summary>
        /// Filled by CreatePanels: one calculator per hole boundary, or a single one with no holes.
        /// It is only appended to, never cleared, in this class.
        /// </summary>
        private List<GarteBex.EGSPanelCalculator> m_Calcs = new List<GarteBex.EGSPanelCalculator>();
        /// <summary>
        /// Holds a default plane until Start replaces it with the jig data's support plane.
        /// </summary>
        private Teigha.Geometry.Plane SupportPlane = new Teigha.Geometry.Plane();
        /// <summary>
        /// Replaced by a new list on each successful sample. The last list built is what Stop
        /// passes back.
        /// </summary>
        private List<EGSPanelInstCadData> m_lstPanelInsts = new List<EGSPanelInstCadData>();

        public EGJigStepCreateArrayTest(ERXJigData ejd) : base(ejd) { }

        public override Bricscad.EditorInput.SamplerStatus Sampler(Bricscad.EditorInput.JigPrompts prompts)
        {
            // using the JigPrompts object, we can prompt for different
            // things - angle, integer, keyword, nested entity...
            // here we will use a vertex prompt
            Bricscad.EditorInput.SamplerStatus status = Bricscad.EditorInput.SamplerStatus.OK;
            Bricscad.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            Bricscad.EditorInput.Editor ed = doc.Editor;

            // A point prompt with a base point, so the rubber band follows the cursor while the
            // user drags.
            JigPromptPointOptions opt = new JigPromptPointOptions("\nVertex(Enter to finish)");
            opt.UseBasePoint = true; // <--- set this so we can see the dragging :)
            // An empty response is accepted, which lets Enter end the prompt as the text says.
            opt.UserInputControls =
                UserInputControls.Accept3dCoordinates
                | UserInputControls.NullResponseAccepted
                | UserInputControls.AcceptMouseUpAsPoint;

            Bricscad.EditorInput.PromptPointResult result = prompts.AcquirePoint(opt);
            // Only Cancel and Error end the jig here. Any other status falls through and uses
            // result.Value.
            if (result.Status == PromptStatus.Cancel ||
                result.Status == PromptStatus.Error)
            {
                status = Bricscad.EditorInput.SamplerStatus.Cancel;
                return status;
            }

            Point3d curPoint = result.Value;

            // A line through the cursor along the view direction meets the support plane where the
            // user's line of sight hits it.
            Teigha.Geometry.Vector3d viewDir = doc.Editor.GetCurrentView().ViewDirection;
            Teigha.Geometry.Line3d dragLine = new Teigha.Geometry.Line3d(curPoint, viewDir);
            Point3d[] hits = this.SupportPlane.IntersectWith(dragLine);
            
            // If hits is null, status stays OK and the panels from the previous sample are kept.
            // An empty result also keeps them, but prints a message.
            if (hits != null)
            {
                if (hits.Any())
                {
                    // Only the first intersection is used.
                    Point3d planeIntPoint = hits[0];
                    EGJDCreatePanelArray jd = this.JigData as EGJDCreatePanelArray;
                    EGID panelSpecId = jd.PanelArray.PanelSpecId;
                    if (panelSpecId != EGID.NullID)
                    {
                        EGSPanelSpec pSpec = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(panelSpecId);
                        if (pSpec != null)
                        {
                            // The hit is snapped to the placement plane and moved into that
                            // plane's local frame. A point at local (3, 2, 0) becomes the seed
                            // Point2D(3, 2), the same 2D space the calculators were built in.
                            Teigha.Geometry.Plane panelPl = jd.PanelPlacementPlane;
                            Teigha.Geometry.Matrix3d toPlane = Teigha.Geometry.Matrix3d.WorldToPlane(panelPl);
                            Teigha.Geometry.Point3d newPlaneInt = panelPl.GetClosestPointTo(planeIntPoint).GetPoint().TransformBy(toPlane);
                            Point2D newPoint = new Point2D(newPlaneInt.X, newPlaneInt.Y);
                            // A location is kept only where every hole's calculator keeps it.
                            // Returned locations get Z = 0 because they are still plane-local.
                            // CreatePanelBoundariesWCS takes the placement plane to map them back
                            // to world coordinates.
                            IEnumerable<Point3d> points = m_Calcs.Select(c => c.CalculatePanelLocationsLLTest(newPoint)).Aggregate((a, b) => a.Intersect(b)).Select(pp => new Point3d(pp.X, pp.Y, 0.0));

                            // A fresh list is filled so that panels from earlier samples are
                            // dropped.
                            m_lstPanelInsts = new List<EGSPanelInstCadData>();
                            EGSolarGeometryHelper.CreatePanelBoundariesWCS(points, pSpec, panelPl, this.SupportPlane, m_lstPanelInsts);

                            status = Bricscad.EditorInput.SamplerStatus.OK;
                        }
                        else
                        {
                            // A spec id that no longer resolves in the panel library cancels the
                            // drag.
                            status = Bricscad.EditorInput.SamplerStatus.Cancel;
                        }
                    }
                    else
                    {
                        ed.WriteMessage("\nPanel specification not selected");
                        status = Bricscad.EditorInput.SamplerStatus.Cancel;
                    }
                }
                else
                {
                    ed.WriteMessage("\n nopoints in SupportPlane.IntersectWith");
                }
            }
            
            // The status is OK unless a cancel path above set it.
            return status;
        }

        /// <summary>
        /// Runs once before sampling. It copies the support plane and builds m_Calcs from the
        /// boundary. Sampler reads both of these, so if this throws, the error is printed and
        /// passed on, and the jig does not start.
        /// </summary>
        public override void Start()
        {
            Bricscad.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            Bricscad.EditorInput.Editor ed = doc.Editor;
            try
            {
                // The jig data is read as EGJDCreatePanelArray; the array, its placement
                // preference and its spec id come from it.
                EGJDCreatePanelArray jigData = this.JigData as EGJDCreatePanelArray;
                EGSPanelsArray arr = jigData.PanelArray;
                bool IsStaggered = arr.PlacementPref.IsPLStaggered;
                EGID panelSpecId = jigData.PanelArray.PanelSpecId;
                if (panelSpecId != EGID.NullID)
                {
                    EGSPanelSpec pSpec = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(panelSpecId);
                    if (pSpec != null)
                    {
                        // The panel's sizes, and the array's gaps before they are projected onto
                        // the solar plane.
                        double panelWidth = pSpec.Width;
                        double panelHeight = pSpec.Height;
                        // The support plane is stored before CreatePanels runs, because Sampler
                        // later intersects the cursor line with it.
                        this.SupportPlane = jigData.SupportPlane;
                        // The first point sequence is the outer boundary, and any later ones are
                        // holes, as CreatePanels reads them.
                        IEnumerable<IEnumerable<Point3d>> BdryPtsLst = jigData.BoundingPointsLst;
                        Teigha.Geometry.Plane placementPlane = jigData.PanelPlacementPlane;
                        double rowSpacing = arr.PanelSpacing.RowSpacing;
                        double columnSpacing = arr.PanelSpacing.ColumnSpacing;
                        double ProjectedRowSpacingAlongSolarPlane;
                        double ProjectedColumnSpacing;

                        EGSolarGeometryHelper.GetProjectedDistanceOnSolarPlane(placementPlane, panelHeight, rowSpacing,
                            panelWidth, columnSpacing, out ProjectedRowSpacingAlongSolarPlane, out ProjectedColumnSpacing);

                        // Only the row spacing is passed in its projected form. The column spacing
                        // goes in as the raw array value, and ProjectedColumnSpacing is
                        // computed but not used.
                        CreatePanels(placementPlane, BdryPtsLst, this.SupportPlane, panelWidth, panelHeight,
                            ProjectedRowSpacingAlongSolarPlane,
                            columnSpacing, IsStaggered);
                    }
                }
            }
            catch (Exception e)
            {
                ed.WriteMessage("\nJig Strat Exception" + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Hands the last sampled panel list to the jig data, so the caller gets what was shown at
        /// the end of the drag.
        /// </summary>
        public override void Stop()
        {
            EGJDCreatePanelArray jd = this.JigData as EGJDCreatePanelArray;
            jd.PanelInstCadData = m_lstPanelInsts;
        }

        /// <summary>
        /// Draws each panel boundary as a transient polyline. An empty list draws nothing, and the
        /// method returns true in every case.
        /// </summary>
        public override bool WorldDraw(Teigha.GraphicsInterface.WorldDraw draw)
        {
            foreach (var panelData in m_lstPanelInsts)
            {
                Point3dCollection boundary = panelData.GetPanelBoundary();
                Teigha.GraphicsInterface.Polyline poly = new Teigha.GraphicsInterface.Polyline();
                poly.Points = boundary;
                Teigha.GraphicsInterface.WorldGeometry geometry = draw.Geometry;
                if (geometry != null) geometry.Polyline(poly);
            }
            return true;
        }

        /// <summary>
        /// Converts the outer boundary and each hole into 2D points on InterMediatePlane. Each
        /// world point is moved to its closest point on the plane, transformed by WorldToPlane, and
        /// reduced to X and Y. These polygons, with the sizes and spacing, seed the calculators in
        /// m_Calcs.
        /// </summary>
        private void CreatePanels(Teigha.Geometry.Plane InterMediatePlane,
            IEnumerable<IEnumerable<Point3d>> sampledBdryWCS, Teigha.Geometry.Plane supportPl,
            double panelWidth, double panelHt, double RowSpacingAlongSolarPlane, double ColumnSpacing, bool IsStaggered)
        {
            Teigha.Geometry.Matrix3d matW2P = Teigha.Geometry.Matrix3d.WorldToPlane(InterMediatePlane);
            MathNet.Spatial.Euclidean.Polygon2D polygonBdry2d = new MathNet.Spatial.Euclidean.Polygon2D(
                    sampledBdryWCS.FirstOrDefault().Select(pt => InterMediatePlane.GetClosestPointTo(pt)).Select(
                        ps => ps.GetPoint()).Select(p => p.TransformBy(matW2P)).Select(
                        pt => new Point2D(pt.X, pt.Y))
                ); // Bdry contour 2d on IntermediatePlane;

            // Everything after the first sequence is treated as a hole.
            var hBdry = sampledBdryWCS.Skip(1).ToList();
            if (hBdry.Any())
            {
                // Only the first hole is checked for points. If it is empty, a single calculator
                // with no holes is built and the later sequences are not read.
                if (hBdry.First().Count() != 0)
                {
                    // A calculator is built for each hole; Sampler keeps the locations that all of
                    // them keep.
                    foreach (var hole in sampledBdryWCS.Skip(1))
                    {
                        IEnumerable<Point2D> holeBdry2d = hole.Select(pt => InterMediatePlane.GetClosestPointTo(pt)).Select(
                            ps => ps.GetPoint()).Select(p => p.TransformBy(matW2P)).Select(
                            pt => new Point2D(pt.X, pt.Y)); // hole boundary 2d on IntermediatePlane
                        Polygon2D holeContour2d = new Polygon2D(holeBdry2d);
                        // Each calculator gets the whole outer boundary but only the one hole from
                        // this loop.
                        m_Calcs.Add(new EGSPanelCalculator(polygonBdry2d, panelWidth, panelHt, RowSpacingAlongSolarPlane, ColumnSpacing, IsStaggered, holeBdry2d));
                    }
                }
                else
                {
                    // With no usable holes there is one calculator, so Sampler's intersection
                    // reduces to that calculator's own locations.
                    IEnumerable<Point2D> holes = Enumerable.Empty<Point2D>();
                    m_Calcs.Add(new EGSPanelCalculator(polygonBdry2d, panelWidth, panelHt, RowSpacingAlongSolarPlane, ColumnSpacing, IsStaggered, holes));
                }
            }
            else
            {
                IEnumerable<Point2D> holes = Enumerable.Empty<Point2D>();
                m_Calcs.Add(new EGSPanelCalculator(polygonBdry2d, panelWidth, panelHt, RowSpacingAlongSolarPlane, ColumnSpacing, IsStaggered, holes));
            }
        }

        /// <summary>
        /// Adds a closed simple 3D polyline through the given points to model space, using its own
        /// transaction.
        /// </summary>
        private static void CreatePolylineEntity(IEnumerable<Point3d> points)
        {
            //Get the current document and database
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Teigha.DatabaseServices.Database acCurDb = acDoc.Database;

            // Start a transaction
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {

                Point3dCollection pts = new Point3dCollection(points.ToArray());
                Teigha.DatabaseServices.Polyline3d polyline = new Teigha.DatabaseServices.Polyline3d(Teigha.DatabaseServices.Poly3dType.SimplePoly, pts, true);

                // Open the Block table for read
                Teigha.DatabaseServices.BlockTable acBlkTbl;
                acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId,
                                                OpenMode.ForRead) as Teigha.DatabaseServices.BlockTable;

                // Open the Block table record Model space for write
                Teigha.DatabaseServices.BlockTableRecord acBlkTblRec;
                // Model space is opened for write, since the new polyline is appended to it.
                acBlkTblRec = acTrans.GetObject(acBlkTbl[Teigha.DatabaseServices.BlockTableRecord.ModelSpace],
                                                OpenMode.ForWrite) as Teigha.DatabaseServices.BlockTableRecord;

                // Add the new object to the block table record and the transaction
                acBlkTblRec.AppendEntity(polyline);
                // The polyline must be registered with the transaction before Commit, or it is not
                // tied to the transaction.
                acTrans.AddNewlyCreatedDBObject(polyline, true);

                // Save the new object to the database
                acTrans.Commit();
            }
        }
    }
}
