/*
 * Drives the panel-array jig on the 10000 x 5000 roof region through RunJig from the CadTest base.
 * RunJig returns the jig data after one pick, with optional hole outlines. The tests check panel
 * count, containment, holes, tilt geometry, and a cancel when no spec is set.
 */
using System;
using System.Linq;
using Bricscad.EditorInput;
using GarteBex;
using Teigha.Geometry;
using Xunit;

namespace EGSolar.Tests.Cad
{
    public class JigTests : CadTest
    {
        [Fact]
        public void FlatRankAndFile_OnePick_Gives30PanelsInsideTheRoof_EachOnce()
        {
            PromptStatus status;
            var panels = RunJig(NewArray(EGPanelPlacement.flatonroof), out status).PanelInstCadData;

            Assert.Equal(PromptStatus.OK, status);
            Assert.Equal(30, panels.Count);
            Assert.All(panels.SelectMany(p => p.GetPanelBoundary()), c => Assert.True(c.X >= 0 && c.X <= 10000 && c.Y >= 0 && c.Y <= 5000 && Math.Abs(c.Z) < 1e-6));
            // Distinct positions show that no panel was placed twice.
            Assert.Equal(30, panels.Select(p => p.Location3D).Distinct().Count());
        }

        [Fact]
        public void TwoHoles_EachDropsThePanelsItTouches()
        {
            // Square holes of 1000 x 1000 spanning y 2000 to 3000, at x 2000 and x 6000.
            Point3d[] Hole(double x) => new[] { new Point3d(x, 2000, 0), new Point3d(x + 1000, 2000, 0), new Point3d(x + 1000, 3000, 0), new Point3d(x, 3000, 0) };
            var panels = RunJig(NewArray(EGPanelPlacement.flatonroof), out _, Hole(2000), Hole(6000)).PanelInstCadData;

            // 26 = 30 minus two panels per hole; the next assertion checks that no kept panel
            // overlaps either hole.
            Assert.Equal(26, panels.Count);
            Assert.DoesNotContain(panels, p => p.Location3D.Y < 3000 && p.Location3D.Y + 1650 > 2000
                && (p.Location3D.X < 3000 && p.Location3D.X + 990 > 2000 || p.Location3D.X < 7000 && p.Location3D.X + 990 > 6000));
        }

        [Fact]
        public void Tilted30FacingSouth_KeepsLowerEdgesOnTheRoof_AndTiltsTheNormal30Degrees()
        {
            EGSPanelsArray arr = NewArray(EGPanelPlacement.TiltfaceAzimuth);
            arr.SetTiltDeg(30);
            arr.SetAzimuthDeg(180);
            var panels = RunJig(arr, out _).PanelInstCadData;

            // The tilted layout keeps 20 panels, fewer than the 30 of the flat one.
            Assert.Equal(20, panels.Count);
            Assert.All(panels, p =>
            {
                var c = p.GetPanelBoundary();
                var normal = p.UnitWidthDir.CrossProduct(p.UnitHeightDir);
                // The first two corners are the lower edge, which stays on the roof plane at Z 0.
                Assert.Equal(0, c[0].Z, 6);
                Assert.Equal(0, c[1].Z, 6);
                // A 30 degree tilt leaves the normal with Z = cos 30 degrees, about 0.866, and
                // azimuth 180 tips it toward negative Y.
                Assert.Equal(Math.Cos(Math.PI / 6), normal.Z, 6);
                Assert.True(normal.Y < 0);
                Assert.True(c.All(q => q.X >= 0 && q.X <= 10000 && q.Y >= 0 && q.Y <= 5000));
            });
        }

        [Fact]
        public void NoSpecSelected_Cancels()
        {
            EGSPanelsArray arr = NewArray(EGPanelPlacement.flatonroof);
            arr.SetPanelSpecID(EGID.NullID);
            PromptStatus status;
            var panels = RunJig(arr, out status).PanelInstCadData;

            // With a null spec id the jig cancels, places nothing, and tells the user.
            Assert.Equal(PromptStatus.Cancel, status);
            Assert.Empty(panels);
            Assert.Contains("Panel specification not selected", Output);
        }
    }
}
