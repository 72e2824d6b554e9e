/*
 * Axis-aligned rectangle stored as four extents, used to test whether points, segments and other
 * boxes lie inside it and whether a segment crosses its edges. The constructors set the extents,
 * and no shown member changes them afterwards. The containment tests all come down to
 * IsPointInside, which uses inclusive bounds. SegIntersects and SegIntersects1 settle the easy
 * cases from endpoint containment and otherwise call CheckSegIntersection, which tests the segment
 * against the four edges built from the extents using the MathNet.Spatial TryIntersect call.
 */
namespace GarteBex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MathNet.Spatial.Euclidean;
    using MathNet.Spatial.Units;

    public class EGBoundingBox2D
    {
        /// <summary>
        /// Inverted extents make an empty box: IsPointInside is false for every point, since no X
        /// can be both at least double.MaxValue and at most double.MinValue.
        /// </summary>
        public EGBoundingBox2D()
        {
            this.MinX = double.MaxValue;
            this.MaxX = double.MinValue;
            this.MinY = double.MaxValue;
            this.MaxY = double.MinValue;
        }
        /// <summary>
        /// Either corner order works, because Min and Max sort the coordinates: (3,1) and (0,4)
        /// give X 0..3 and Y 1..4. Equal coordinates give a zero-width or zero-height box, as for a
        /// vertical or horizontal segment.
        /// </summary>
        public EGBoundingBox2D(Point2D pt1, Point2D pt2)
        {
            this.MinX = Math.Min(pt1.X, pt2.X);
            this.MaxX = Math.Max(pt1.X, pt2.X);
            this.MinY = Math.Min(pt1.Y, pt2.Y);
            this.MaxY = Math.Max(pt1.Y, pt2.Y);
        }

        /// <summary>
        /// Each extent scans the sequence separately, so it is enumerated four times, and an empty
        /// sequence makes Min throw InvalidOperationException.
        /// </summary>
        public EGBoundingBox2D(IEnumerable<Point2D> pts)
        {
            this.MinX = pts.Min(pt => pt.X);
            this.MaxX = pts.Max(pt => pt.X);
            this.MinY = pts.Min(pt => pt.Y);
            this.MaxY = pts.Max(pt => pt.Y);
        }
        public double MinX { get; private set; } 
        public double MaxX { get; private set; } 
        public double MinY { get; private set; }
        public double MaxY { get; private set; }

        public void AddPoint(Point2D pt)
        {
        }
        
        /// <summary>
        /// Bounds are inclusive, so a point on an edge or corner counts as inside: with X 0..2 and
        /// Y 0..2, (2,1) is inside and (2.0001,1) is not.
        /// </summary>
        public bool IsPointInside(Point2D pt)
        {
            return pt.X >= this.MinX && pt.X <= this.MaxX && pt.Y >= this.MinY && pt.Y <= this.MaxY;
        }

        /// <summary>
        /// Returns false at the first point that is outside. An empty sequence gives true.
        /// </summary>
        public bool AreAllPointsInside(IEnumerable<Point2D> Vertices)
        {
            bool bInside = true;
            foreach (Point2D pt in Vertices)
            {
                bInside = this.IsPointInside(pt);
                if(!bInside)
                {
                    bInside = false;
                    break;
                }
                else
                {
                    bInside = true;
                }
            }
            return bInside;
        }

        /// <summary>
        /// A rectangle is convex, so when both endpoints are inside, every point of the segment is
        /// inside.
        /// </summary>
        public bool IsSegInside(Point2D pt1, Point2D pt2)
        {
            bool bInside = this.IsPointInside(pt1) && this.IsPointInside(pt2);
            return bInside;
        }

        /// <summary>
        /// The comparison is inclusive: a box equal to this one, or one sharing an edge with it,
        /// counts as inside.
        /// </summary>
        public bool IsBBInside(EGBoundingBox2D box)
        {
            return box.MinX >= this.MinX && box.MaxX <= this.MaxX && box.MinY >= this.MinY && box.MaxY <= this.MaxY; 
        }

        public bool SegIntersects(Point2D pt1, Point2D pt2)
        {
            bool bDoesIntersect = false;
            bool bPt1In = this.IsPointInside(pt1);
            bool bpt2In = this.IsPointInside(pt2);

            // When exactly one endpoint is inside, the segment passes from inside to outside and
            // must cross the boundary, so no geometric test is needed.
            bool bXor = bPt1In ^ bpt2In;
            if(bPt1In && bpt2In) //Both pts within BB. hence no edge intersection
            {
                bDoesIntersect = false;
            }
            else if(bXor) // One-One result. Lies between boundary planes
            {
                bDoesIntersect = true;
            }
            else
            {
                // utilising the case of Both pts outside of BB
                Point2D bottomLeft = new Point2D(this.MinX, this.MinY);
                Point2D bottomRight = new Point2D(this.MaxX, this.MinY);
                Point2D topRight = new Point2D(this.MaxX, this.MaxY);
                Point2D topLeft = new Point2D(this.MinX, this.MaxY);

                EGBoundingBox2D segBox = new EGBoundingBox2D(pt1, pt2);
                //Check inclusion of BB inside Seg & vice versa.
                if ((!segBox.IsPointInside(bottomLeft)) && (!segBox.IsPointInside(bottomRight))
                    && (!segBox.IsPointInside(topLeft)) && (!segBox.IsPointInside(topRight)))
                {
                    if ((this.MinX < segBox.MinX && this.MaxX > segBox.MaxX) ||
                        (this.MinX > segBox.MinX && this.MaxX < segBox.MaxX) ||
                        (this.MinY < segBox.MinY && this.MaxY > segBox.MaxY) ||
                        (this.MinY > segBox.MinY && this.MaxY < segBox.MaxY))
                    {
                        bDoesIntersect = CheckSegIntersection(pt1, pt2);
                    }
                    else
                    {
                        bDoesIntersect = false;
                    }
                }
                else
                {
                    bDoesIntersect = CheckSegIntersection(pt1, pt2);
                }
                bDoesIntersect = CheckSegIntersection(pt1, pt2);
            }
            return bDoesIntersect;
        }

        /// <summary>
        /// Uses the same decision steps as SegIntersects: both endpoints inside gives false, one
        /// inside gives true, and both outside goes through a cheap overlap filter before the exact
        /// edge test.
        /// </summary>
        public bool SegIntersects1(Point2D pt1, Point2D pt2)
        {
            bool bDoesIntersect = false;
            bool bPt1In = this.IsPointInside(pt1);
            bool bpt2In = this.IsPointInside(pt2);

            bool bXor = bPt1In ^ bpt2In;
            if (bPt1In && bpt2In) //Both pts within BB. hence no edge intersection
            {
                bDoesIntersect = false;
            }
            else if (bXor) // One-One result. Lies between boundary planes
            {
                bDoesIntersect = true;
            }
            else
            {
                // utilising the case of Both pts outside of BB
                Point2D bottomLeft = new Point2D(this.MinX, this.MinY);
                Point2D bottomRight = new Point2D(this.MaxX, this.MinY);
                Point2D topRight = new Point2D(this.MaxX, this.MaxY);
                Point2D topLeft = new Point2D(this.MinX, this.MaxY);

                // The segment's own bounding box, used to screen out segments that cannot reach
                // this box before the exact test runs.
                EGBoundingBox2D segBox = new EGBoundingBox2D(pt1, pt2);
                //Check inclusion of BB inside Seg & vice versa.
                if ((!segBox.IsPointInside(bottomLeft)) && (!segBox.IsPointInside(bottomRight))
                    && (!segBox.IsPointInside(topLeft))&& (!segBox.IsPointInside(topRight)))
                {
                    // This is reached only when no corner of this box lies in the segment's box.
                    // The exact test then runs only if one box's X or Y range strictly contains
                    // the other's, and otherwise the result is false. Example: box 0..4 by 0..4
                    // and segment (-1,2)-(5,2) give a segment box of -1..5 by 2..2, which holds no
                    // corner, but its X range strictly contains 0..4, so CheckSegIntersection runs
                    // and finds the crossing with the left edge.
                    if((this.MinX < segBox.MinX && this.MaxX > segBox.MaxX) || 
                        (this.MinX > segBox.MinX && this.MaxX < segBox.MaxX) ||
                        (this.MinY < segBox.MinY && this.MaxY > segBox.MaxY) ||
                        (this.MinY > segBox.MinY && this.MaxY < segBox.MaxY))
                    {
                        bDoesIntersect = CheckSegIntersection(pt1, pt2);
                    }
                    else
                    {
                        bDoesIntersect = false;
                    }
                }
                else
                {
                    // A corner of this box lies within the segment's box, so only the exact test
                    // can decide.
                    bDoesIntersect = CheckSegIntersection(pt1, pt2);
                }
            }
            return bDoesIntersect;
        }

        /// <summary>
        /// Builds the four edges from the current extents and asks MathNet.Spatial whether the
        /// segment meets any of them; the OR chain stops at the first hit.
        /// </summary>
        public bool CheckSegIntersection(Point2D pt1, Point2D pt2)
        {
            bool bDoesIntersect = false;

            Point2D bottomLeft = new Point2D(this.MinX, this.MinY);
            Point2D bottomRight = new Point2D(this.MaxX, this.MinY);
            Point2D topRight = new Point2D(this.MaxX, this.MaxY);
            Point2D topLeft = new Point2D(this.MinX, this.MaxY);

            LineSegment2D segA = new LineSegment2D(pt1, pt2);
            LineSegment2D segBLeft = new LineSegment2D(bottomLeft, topLeft);
            LineSegment2D segBRight = new LineSegment2D(bottomRight, topRight);
            LineSegment2D segBTop = new LineSegment2D(topLeft, topRight);
            LineSegment2D segBBottom = new LineSegment2D(bottomLeft, bottomRight);
           
            // TryIntersect reports no intersection when the two segments are within this angle of
            // parallel. A segment lying along an edge, or tilted less than half a degree from it,
            // therefore never counts as meeting that edge, though it can still meet a
            // perpendicular one.
            Angle epsilon = Angle.FromDegrees(0.5);
            bDoesIntersect = segA.TryIntersect(segBLeft, out _, epsilon) ||
                             segA.TryIntersect(segBRight, out _, epsilon) ||
                              segA.TryIntersect(segBTop, out _, epsilon) ||
                              segA.TryIntersect(segBBottom, out _, epsilon);
           
            return bDoesIntersect;
        }

        /// <summary>
        /// Tests each segment in Edges against the sides of the box passed in, not those of this
        /// instance, and returns true at the first pair that meets. An empty Edges gives false, and
        /// the same half-degree parallel tolerance as in CheckSegIntersection applies.
        /// </summary>
        public bool IsSegIntersecting(IEnumerable<LineSegment2D> Edges,
            EGBoundingBox2D box)
        {
            bool bDoesIntersect = false;
            Point2D intersectionPt = new Point2D();
            Angle epsilon = Angle.FromDegrees(0.5);
            List<LineSegment2D> segs = Edges.ToList();

            Point2D bottomLeft = new Point2D(box.MinX, box.MinY);
            Point2D bottomRight = new Point2D(box.MaxX, box.MinY);
            Point2D topRight = new Point2D(box.MaxX, box.MaxY);
            Point2D topLeft = new Point2D(box.MinX, box.MaxY);

            LineSegment2D segBLeft = new LineSegment2D(bottomLeft, topLeft);
            LineSegment2D segBRight = new LineSegment2D(bottomRight, topRight);
            LineSegment2D segBTop = new LineSegment2D(topLeft, topRight);
            LineSegment2D segBBottom = new LineSegment2D(bottomLeft, bottomRight);

            List<LineSegment2D> bBSegs = new List<LineSegment2D>();
            bBSegs.Add(segBLeft);
            bBSegs.Add(segBRight);
            bBSegs.Add(segBTop);
            bBSegs.Add(segBBottom);
            foreach (LineSegment2D seg in segs)
            {
                foreach (LineSegment2D bSeg in bBSegs)
                {
                    bDoesIntersect = seg.TryIntersect(bSeg, out intersectionPt, epsilon);
                    if(bDoesIntersect)
                    {
                        break;
                    }
                    else
                    {
                        bDoesIntersect = false;
                    }
                }
                // The inner break leaves only the loop over the box sides; this check also leaves
                // the outer loop.
                if (bDoesIntersect) break;
                else { bDoesIntersect = false; }
            }
            return bDoesIntersect;
        }

    }
}
