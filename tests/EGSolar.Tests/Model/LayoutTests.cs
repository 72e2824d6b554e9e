/*
 * Tests panel placement on roof outlines. Layout lays out 990 by 1650 panels from a seed at (5, 5)
 * and returns each panel's lower-left corner. The tests cover a rectangle, a hole, box
 * containment, and inline versus staggered rows.
 */
using System.Collections.Generic;
using System.Linq;
using GarteBex;
using MathNet.Spatial.Euclidean;
using Xunit;

namespace EGSolar.Tests.Model
{
    public class LayoutTests
    {
        static readonly Polygon2D Roof = new Polygon2D(new[] { new Point2D(0, 0), new Point2D(10000, 0), new Point2D(10000, 5000), new Point2D(0, 5000) });

        static List<Point2D> Layout(Polygon2D roof, bool staggered, params Point2D[] hole) =>
            new EGSPanelCalculator(roof, 990, 1650, 0, 0, staggered, hole).CalculatePanelLocationsLLTest(new Point2D(5, 5)).ToList();

        [Fact]
        public void RectangularRoofGetsEachPanelOnce()
        {
            var panels = Layout(Roof, false);

            // Columns start at 5 + k*990, and ten of them fit, the last ending at 9905. Rows start
            // at 5 + k*1650, and three fit, ending at 4955. That gives 10 × 3 = 30 panels.
            Assert.Equal(30, panels.Count);
            Assert.Equal(30, panels.Distinct().Count());
            Assert.All(panels, p => Assert.True(p.X >= 0 && p.Y >= 0 && p.X + 990 <= 10000 && p.Y + 1650 <= 5000));
        }

        [Fact]
        public void HoleDropsThePanelsItTouches()
        {
            var panels = Layout(Roof, false, new Point2D(2000, 2000), new Point2D(3000, 2000), new Point2D(3000, 3000), new Point2D(2000, 3000));

            // The hole spans 2000 to 3000 in both directions. Only the columns at x 1985 and 2975
            // overlap it, and only in the row at y 1655, so 2 panels go and 28 remain.
            Assert.Equal(28, panels.Count);
            Assert.DoesNotContain(panels, p => p.X < 3000 && p.X + 990 > 2000 && p.Y < 3000 && p.Y + 1650 > 2000);
        }

        [Fact]
        public void BoxHoldsAnOutlineOnlyWhenEveryVertexIsInside()
        {
            var box = new EGBoundingBox2D(new Point2D(0, 0), new Point2D(1000, 1000));

            Assert.True(box.AreAllPointsInside(new[] { new Point2D(0, 0), new Point2D(500, 1000) }));
            Assert.False(box.AreAllPointsInside(new[] { new Point2D(500, 500), new Point2D(2000, 500) }));
        }

        [Fact]
        public void StaggeredRowsStartAtTheRoofEdge()
        {
            var trapezoid = new Polygon2D(new[] { new Point2D(0, 0), new Point2D(10000, 0), new Point2D(8000, 5000), new Point2D(2000, 5000) });

            var inline = Layout(trapezoid, false);
            var staggered = Layout(trapezoid, true);

            // Rank and file keeps every column on the seed's grid; staggered rows each start at the
            // roof's left edge where it crosses the row's top, within one panel width.
            Assert.All(inline, p => Assert.Equal(0, (p.X - 5) % 990, 6));
            var rowStarts = staggered.GroupBy(p => p.Y).Select(g => new { Top = g.Key + 1650, X = g.Min(p => p.X) }).ToList();
            Assert.Equal(3, rowStarts.Count);
            // The left edge runs from (0, 0) to (2000, 5000), so x = 0.4y along it. The row tops
            // at 1655, 3305 and 4955 put that edge at 662, 1322 and 1982.
            Assert.All(rowStarts, r => Assert.InRange(r.X - 0.4 * r.Top, -1e-6, 990 + 1e-6));
            Assert.Equal(3, rowStarts.Select(r => System.Math.Round((r.X - 5) % 990, 3)).Distinct().Count());
        }
    }
}
