/*
 * Lays out a grid of solar panels inside a 2D boundary polygon and returns the bottom-left corner
 * of each panel that fits. The constructor fixes the panel size, the grid steps and the boundary's
 * bounding box. Each CalculatePanelLocations variant aligns the grid to a seed point, walks rows
 * bottom to top and columns left to right, and keeps the cells that pass its fit tests. In
 * staggered mode each row's column range comes from where the boundary crosses that row's bottom
 * and top lines, found by a scan-line helper.
 */
using RenleTra;
using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarteBex
{
   public class EGSPanelCalculator
    {
        double m_PanelWidth;
        double m_PanelLength;
        double m_RowSpacing;
        double m_CoulmnSpacing;
        /// <summary>
        /// Grid pitch is panel length plus row spacing in Y, and panel width plus column spacing in
        /// X. Both must be positive or the placement loops never end.
        /// </summary>
        double m_Yoffset;
        double m_Xoffset;
        Polygon2D m_Bdry;
        EGBoundingBox2D m_BdryBB;
        bool IsStaggeredPanel;
        /// <summary>
        /// Vertices of an interior hole, read only by CalculatePanelLocationsLLTest; an empty
        /// sequence means no hole.
        /// </summary>
        IEnumerable<Point2D> m_holeVertices = Enumerable.Empty<Point2D>();

        public EGSPanelCalculator(Polygon2D bdry, double panelWidth,
            double panelLength, double RowSpacingAlongSolarPlane, double ColumnSpacing,bool IsStaggered,IEnumerable<Point2D> holeBdry)
        {
            m_Bdry = bdry;
            m_PanelLength = panelLength;
            m_PanelWidth = panelWidth;
            m_BdryBB = new EGBoundingBox2D(m_Bdry.Vertices);
            IsStaggeredPanel = IsStaggered;
            m_RowSpacing = RowSpacingAlongSolarPlane;
            m_CoulmnSpacing = ColumnSpacing;
            m_Xoffset = m_PanelWidth + m_CoulmnSpacing;
            m_Yoffset = m_PanelLength + m_RowSpacing ;
            m_holeVertices = holeBdry;
        }

        public IEnumerable<Point2D> CalculatePanelLocationsLL(Point2D seedpt)
        {
            List<Point2D> PanelLoc = new List<Point2D>();
            // A seed outside the boundary that is not exactly one of its vertices yields an empty
            // list.
            if (m_Bdry.EnclosesPoint(seedpt) ||
                m_Bdry.Vertices.Contains(seedpt))
            {
                double bdryMinX = m_BdryBB.MinX;
                double bdryMaxX = m_BdryBB.MaxX;
                double bdryMinY = m_BdryBB.MinY;
                double bdryMaxY = m_BdryBB.MaxY;

                // Extents sit a whole number of steps from the seed, so the grid passes through
                // it. Each count is rounded to the nearest step, so an end row or column can fall
                // up to half a step outside the box; the fit tests then drop those cells.
                double MinX = GetValueRoundedDown(seedpt.X, m_Xoffset, bdryMinX);
                double MaxX = GetValueRoundedUp(seedpt.X, m_Xoffset, bdryMaxX);
                double MinY = GetValueRoundedDown(seedpt.Y, m_Yoffset, bdryMinY);
                double MaxY = GetValueRoundedUp(seedpt.Y, m_Yoffset, bdryMaxY);
                for (double y = MinY; y <= MaxY; y = y + m_Yoffset)
                {
                    if (IsStaggeredPanel)
                    {
                        // Staggered rows drop the seed-aligned X range and start from the
                        // boundary's crossings of this row's bottom and top lines, so columns
                        // shift row by row to follow a sloped edge.
                        MinX = GetStaggeredPanelMinXNew(y);
                        MaxX = GetStaggeredPanelMaxX(y);

                    }
                    // MaxX bounds only the panel's left edge; a panel reaching past the boundary
                    // is rejected by the corner test.
                    for (double x = MinX; x <= MaxX; x = x + m_Xoffset)
                    {
                        double right = x + m_PanelWidth;
                        double top = y + m_PanelLength;

                        Point2D BLpt = new Point2D(x, y);
                        Point2D BTpt = new Point2D(x, top);
                        Point2D BRpt = new Point2D(right, y);
                        Point2D TRpt = new Point2D(right, top);

                        EGBoundingBox2D panelBdryBox = new EGBoundingBox2D(BLpt, TRpt);
                        // GetPanelLocations returns the list it was given, so PanelLoc stays one
                        // list throughout.
                        PanelLoc = GetPanelLocations(PanelLoc, BLpt,
                         BTpt, BRpt, TRpt, panelBdryBox);
                    }
                }
            }
            return PanelLoc;
        }
        /// <summary>
        /// Adds the bottom-left corner when all four corners lie inside the boundary and the panel
        /// box does not report every boundary vertex as inside it. The corners are tested as a set,
        /// so their order does not matter. An exception is logged and leaves lst unchanged for that
        /// cell.
        /// </summary>
        private List<Point2D> GetPanelLocations(List<Point2D> lst, Point2D BL, Point2D BR, Point2D TL, Point2D TR, EGBoundingBox2D panelBdryBox)
        {
            try
            {
                if (m_Bdry.EnclosesPoint(BL) && m_Bdry.EnclosesPoint(BR) && m_Bdry.EnclosesPoint(TL) && m_Bdry.EnclosesPoint(TR))
                {
                    if (!panelBdryBox.AreAllPointsInside(m_Bdry.Vertices))
                    {
                        lst.Add(BL);
                    }
                }
            }
            catch(Exception)
            {
                EGLogger.Instance().Log.Info("");
            }
            return lst;
        }

        /// <summary>
        /// Same grid walk with stricter tests. With a hole, a panel inside the outer boundary is
        /// also rejected if its box holds all hole vertices, if all its corners lie in the hole, or
        /// if a hole edge crosses the box. Without a hole, it is rejected if its box holds all
        /// boundary vertices or a boundary edge crosses it.
        /// </summary>
        public IEnumerable<Point2D> CalculatePanelLocationsLLTest(Point2D seedpt)
        {
            List<Point2D> PanelLoc = new List<Point2D>();
            if (m_Bdry.EnclosesPoint(seedpt) ||
                m_Bdry.Vertices.Contains(seedpt))
            {
                double bdryMinX = m_BdryBB.MinX;
                double bdryMaxX = m_BdryBB.MaxX;
                double bdryMinY = m_BdryBB.MinY;
                double bdryMaxY = m_BdryBB.MaxY;

                double MinX = GetValueRoundedDown(seedpt.X, m_Xoffset, bdryMinX);
                double MaxX = GetValueRoundedUp(seedpt.X, m_Xoffset, bdryMaxX);
                double MinY = GetValueRoundedDown(seedpt.Y, m_Yoffset, bdryMinY);
                double MaxY = GetValueRoundedUp(seedpt.Y, m_Yoffset, bdryMaxY);
                for (double y = MinY; y <= MaxY; y = y + m_Yoffset)
                {
                    if (IsStaggeredPanel)
                    {
                        MinX = GetStaggeredPanelMinXNew(y);
                        MaxX = GetStaggeredPanelMaxX(y);

                    }
                    for (double x = MinX; x <= MaxX; x = x + m_Xoffset)
                    {
                        double right = x + m_PanelWidth;
                        double top = y + m_PanelLength;

                        Point2D BLpt = new Point2D(x, y);
                        Point2D BTpt = new Point2D(x, top);
                        Point2D BRpt = new Point2D(right, y);
                        Point2D TRpt = new Point2D(right, top);

                        EGBoundingBox2D panelBdryBox = new EGBoundingBox2D(BLpt, TRpt);
                        if (m_Bdry.EnclosesPoint(BLpt) && m_Bdry.EnclosesPoint(BTpt) && m_Bdry.EnclosesPoint(BRpt) && m_Bdry.EnclosesPoint(TRpt))
                        {
                            if (m_holeVertices.Any())
                            {
                                Polygon2D bdry2d = new Polygon2D(m_holeVertices);
                                if (!panelBdryBox.AreAllPointsInside(m_holeVertices))
                                {
                                    if(!(bdry2d.EnclosesPoint(BLpt) && bdry2d.EnclosesPoint(BTpt) 
                                        && bdry2d.EnclosesPoint(BRpt) && bdry2d.EnclosesPoint(TRpt)))
                                    {
                                        int n = m_holeVertices.Count();
                                        bool crosses = false;
                                        // Index (i + 1) % n wraps the last vertex back to the
                                        // first, and the loop stops at the first crossing; a
                                        // 4-vertex hole yields edges 1-0, 2-1, 3-2, 0-3.
                                        for (int i = 0; i < n && !crosses; i++)
                                        {
                                            crosses = panelBdryBox.CheckSegIntersection(m_holeVertices.ElementAt((i + 1) % n), m_holeVertices.ElementAt(i));
                                        }
                                        if (!crosses)
                                        {
                                            PanelLoc.Add(BLpt);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (!panelBdryBox.AreAllPointsInside(m_Bdry.Vertices))
                                {
                                    // A panel crossed by an outer edge, as by a notch, is dropped
                                    // even when all four corners test as inside.
                                    int n = m_Bdry.VertexCount;
                                    bool crosses = false;
                                    for (int i = 0; i < n && !crosses; i++)
                                    {
                                        crosses = panelBdryBox.SegIntersects1(m_Bdry.Vertices.ElementAt(i), m_Bdry.Vertices.ElementAt((i + 1) % n));
                                    }
                                    if (!crosses)
                                    {
                                        PanelLoc.Add(BLpt);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return PanelLoc;
        }

        /// <summary>
        /// Keeps every cell whose four corners lie inside the boundary, with no vertex or edge
        /// checks, and uses the 0.5-inset GetStaggeredPanelMinX.
        /// </summary>
        public IEnumerable<Point2D> CalculatePanelLocationsLLOriginal(Point2D seedpt)
        {
            List<Point2D> PanelLoc = new List<Point2D>();
            if (m_Bdry.EnclosesPoint(seedpt) ||
                m_Bdry.Vertices.Contains(seedpt))
            {
                double bdryMinX = m_BdryBB.MinX;
                double bdryMaxX = m_BdryBB.MaxX;
                double bdryMinY = m_BdryBB.MinY;
                double bdryMaxY = m_BdryBB.MaxY;

                double MinX = GetValueRoundedDown(seedpt.X, m_Xoffset, bdryMinX);
                double MaxX = GetValueRoundedUp(seedpt.X, m_Xoffset, bdryMaxX);
                double MinY = GetValueRoundedDown(seedpt.Y, m_Yoffset, bdryMinY);
                double MaxY = GetValueRoundedUp(seedpt.Y, m_Yoffset, bdryMaxY);
                for (double y = MinY; y <= MaxY; y = y + m_Yoffset)
                {
                    if (IsStaggeredPanel)
                    {
                        MinX = GetStaggeredPanelMinX(y);
                        MaxX = GetStaggeredPanelMaxX(y);
                    }
                    for (double x = MinX; x <= MaxX; x = x + m_Xoffset)
                    {
                        double right = x + m_PanelWidth;
                        double top = y + m_PanelLength;

                        Point2D BLpt = new Point2D(x, y);
                        Point2D BTpt = new Point2D(x, top);
                        Point2D BRpt = new Point2D(right, y);
                        Point2D TRpt = new Point2D(right, top);
                        if (m_Bdry.EnclosesPoint(BLpt) && m_Bdry.EnclosesPoint(BTpt) && m_Bdry.EnclosesPoint(BRpt) && m_Bdry.EnclosesPoint(TRpt))
                        {
                            PanelLoc.Add(BLpt);
                        }
                    }
                }
            }
            return PanelLoc;
        }

        /// <summary>
        /// Takes the larger of the leftmost crossings at currY and currY + panel length, never less
        /// than the smallest vertex X. A line with no crossing contributes double.MinValue and so
        /// has no effect. Example: bottom crossings 2 and 20 and top crossings 4 and 18 give 4. On
        /// an exception the error is logged and minX keeps its last value, starting at 0.
        /// </summary>
        private double GetStaggeredPanelMinXNew(double currY)
        {
            double minX = 0;
            try
            {
                double curryTop = currY + m_PanelLength;

                IEnumerable<Point2D> bdryBottomPointsIColl = GetIntersectingPointColl(currY);
                IEnumerable<Point2D> bdryTopPointsIColl = GetIntersectingPointColl(curryTop);

                double minX1 = double.MinValue;
                if (bdryBottomPointsIColl.Any())
                {
                    minX1 = bdryBottomPointsIColl.Min(pt => pt.X);
                }
                double minX2 = double.MinValue;
                if (bdryTopPointsIColl.Any())
                {
                    minX2 = bdryTopPointsIColl.Min(pt => pt.X);
                }
                minX = Math.Max(minX2, minX1);
                minX = Math.Max(minX, m_Bdry.Vertices.Min(pt => pt.X));
            }
            catch(Exception Ex)
            {
                EGLogger.Instance().Log.Error("exception: " + Ex.Message);
            }
       

            return minX;
        }


        /// <summary>
        /// Takes the smaller of the rightmost crossings at the bottom and top lines, each pulled in
        /// by 0.5; a line with no crossing falls back to the box MaxX. Example: bottom 2 and 20 and
        /// top 4 and 18 give min(19.5, 17.5) = 17.5. On an exception it returns the box MaxX.
        /// </summary>
        private double GetStaggeredPanelMaxX(double currY)
        {
            double staggerMaxX = m_BdryBB.MaxX;
            try
            {
                IEnumerable<Point2D> bdryBottomPointsIColl = GetIntersectingPointColl(currY);

                double Bdrybottom_MaxX = staggerMaxX;
                if (bdryBottomPointsIColl.Any())
                {
                    Bdrybottom_MaxX = bdryBottomPointsIColl.Max(pt => pt.X)-0.5;
                }

                IEnumerable<Point2D> bdryTopPointsIColl = GetIntersectingPointColl(currY + m_PanelLength);
                double BdryTop_MaxX = staggerMaxX;
                if (bdryTopPointsIColl.Any())
                {
                    BdryTop_MaxX = bdryTopPointsIColl.Max(pt => pt.X) - 0.5;
                }
                staggerMaxX = Math.Min(Bdrybottom_MaxX, BdryTop_MaxX);
            }
            catch(Exception Ex)
            {
                EGLogger.Instance().Log.Info("\n Exception: " + Ex.ToString());
            }
            return staggerMaxX;
        }

        /// <summary>
        /// Takes the larger of the leftmost bottom and top crossings, each pushed in by 0.5,
        /// falling back to the box MinX. Example: bottom 2 and 20 and top 4 and 18 give max(2.5,
        /// 4.5) = 4.5. On an exception it returns the box MinX.
        /// </summary>
        private double GetStaggeredPanelMinX(double currY)
        {
            double staggerMinX = m_BdryBB.MinX;
            try
            {
                IEnumerable<Point2D> bdryBottomPointsIColl = GetIntersectingPointColl(currY);
          
                double Bdrybottom_MinX = staggerMinX;
                if (bdryBottomPointsIColl.Any())
                {
                    Bdrybottom_MinX = bdryBottomPointsIColl.Min(pt=>pt.X)+0.5 ;
                }

                IEnumerable<Point2D> bdryTopPointsIColl = GetIntersectingPointColl(currY+m_PanelLength);
                double BdryTop_MinX = staggerMinX;
                if (bdryTopPointsIColl.Any())
                {
                    BdryTop_MinX = bdryTopPointsIColl.Min(pt => pt.X) + 0.5;
                }
                staggerMinX = Math.Max(Bdrybottom_MinX, BdryTop_MinX);

                
            }
            catch (Exception Ex)
            {
                EGLogger.Instance().Log.Info("\n Exception: " + Ex.ToString());
            }
            return staggerMinX;
        }
        /// <summary>
        /// Intersects the line y = currY, spanning the box width, with each boundary edge.
        /// Appending the first vertex closes the ring, and the first step, which pairs that vertex
        /// with itself, is skipped. An edge with an endpoint within 1e-5 of currY is still
        /// intersected, so a vertex on the line can be reported by both of its edges. Points come
        /// back in boundary order, not sorted.
        /// </summary>
        private IEnumerable<Point2D> GetIntersectingPointColl(double currY)
        {
            List<Point2D> intersingPtColl = new List<Point2D>();
            double minX = m_BdryBB.MinX;
            double maxX = m_BdryBB.MaxX;
            Line2D scanline = new Line2D(new Point2D(minX, currY), new Point2D(maxX, currY));
            Point2D prevpt =  m_Bdry.Vertices.First();
            List < Point2D > bdryPtcoll = m_Bdry.Vertices.ToList();
            bdryPtcoll.Add(prevpt);
            foreach (Point2D pt in bdryPtcoll)
            {
                if (!prevpt.Equals(pt) && !CheckPointLiesOnSameSideOfYDatum(prevpt, pt, currY))
                {
                    Line2D bdryseg = new Line2D(prevpt,pt);

                    var intersectionPt = scanline.IntersectWith(bdryseg);
                    if (intersectionPt.HasValue)
                    {
                        intersingPtColl.Add(intersectionPt.Value);
                    }
                }
                prevpt = pt;
            }
            return intersingPtColl;
        }

        /// <summary>
        /// Returns true for equal points or when both Y values are strictly on one side. Example
        /// with datum 3: Y values 1 and 2 give true, 2 and 5 give false, and 3.000004 and 8 give
        /// false because one endpoint counts as on the line.
        /// </summary>
        private bool CheckPointLiesOnSameSideOfYDatum(Point2D prevpt, Point2D pt,double DatumY)
        {
            bool result = false;
            if (prevpt.Equals(pt))
            {
                return true;
            }
            if(prevpt.Y.CompareDouble(DatumY) ||
                    pt.Y.CompareDouble(DatumY))
            {
                return false;
            }
            bool pointLiesBelowDatum = prevpt.Y<DatumY && pt.Y<DatumY;
            if(!pointLiesBelowDatum)
            {
                bool pointLiesAboveDatum = prevpt.Y > DatumY && pt.Y > DatumY;
                if (pointLiesAboveDatum)
                {
                    result = pointLiesAboveDatum;
                }
            }
            else
            {
                result = pointLiesBelowDatum;
            }
            return result;
        }
        /// <summary>
        /// Example: seed 10, step 3, bound 0 gives 10/3 + 0.5 = 3.83, truncated to 3, so the result
        /// is 1. With step 4 the count 2.5 rounds up to 3, giving -2, past the bound.
        /// </summary>
        private double GetValueRoundedDown(double seed,double step,double valToRound)
        {
            int stepInt = (int)(Math.Abs((seed - valToRound) / step) + 0.5);
            double seedVal = seed-stepInt*step ;
            return seedVal;
        }
        /// <summary>
        /// Example: seed 10, step 3, bound 20 gives a count of 3, so the result is 19.
        /// Nearest-count rounding can stop short of the bound or pass it by up to half a step.
        /// </summary>
        private  double GetValueRoundedUp(double seed, double step, double valToRound)
        {
            int stepInt = (int)(Math.Abs((valToRound - seed) / step) + 0.5);
            double seedVal = seed + stepInt * step;
            return seedVal;
        }

    }
    public static class DoubleExtMethods
    {
        static double LeastCount
        {
             get { return 1e-05;}
        }
        /// <summary>
        /// The tolerance is an absolute 1e-5, whatever the magnitude: 3.000004 matches 3, while
        /// 3.00002 does not.
        /// </summary>
        static public bool CompareDouble(this double d1, double d2)
        {
            return Math.Abs(d1 - d2) <= LeastCount ;
        }
    }
}
