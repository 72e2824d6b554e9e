/*
 * Runs the plug-in's entry points as the CAD host would on a test drawing. Initialize is called on
 * a drawing set to meters, and arrays are placed on the roof region by handle. The results are
 * then checked in the project and in model space. The tests cover a trial start, create and
 * delete, a solid picked whole, and a save that the next start reads back.
 */
using System.Linq;
using EGSolarCad;
using ERXBase;
using GarteBex;
using Teigha.DatabaseServices;
using Xunit;

namespace EGSolar.Tests.Cad
{
    /// <summary>
    /// The jobs through the plug-in's start, as the CAD host loads it on a drawing.
    /// </summary>
    public class PluginTests : CadTest
    {
        private readonly EGSolarPlugin m_plugin = new EGSolarPlugin();
        private GarteBexApp App => GarteBexApp.Instance();

        /// <summary>
        /// Starts the plug-in on the drawing, then places a flat array of the shipped 990 x 1650
        /// spec on the 10000 x 5000 roof region, picked by its handle with the cursor at 5,5.
        /// </summary>
        private EGSPanelsArray StartAndPlaceArray()
        {
            // The drawing unit must be set before Initialize, which copies it into the document.
            Doc.Database.Insunits = UnitsValue.Meters;
            m_plugin.Initialize();
            // Replaces the response that Initialize installed, so the test can answer questions.
            App.UserResponse = new FakeUserResponse();
            var arr = new EGSPanelsArray();
            // Picks the shipped 990 x 1650 spec by size from the current library.
            arr.SetPanelSpecID(App.TheDocument.CurrentPanelLibrary.PanelSpecs.First(x => x.Width == 990 && x.Height == 1650).Id);
            arr.PlacementPref.SetPanelPlacment(EGPanelPlacement.flatonroof);
            PlaceOnRoof(arr);
            return arr;
        }

        [Fact]
        public void UnlicensedStartIsTrialWithShippedLibraryAndDrawingUnits()
        {
            Doc.Database.Insunits = UnitsValue.Meters;
            m_plugin.Initialize();

            Assert.True(App.TrialMode);
            Assert.Equal("GenericPanels", App.TheDocument.SelectedLibrary);
            Assert.Equal("Meters", App.TheDocument.DwgUnit);
        }

        [Fact]
        public void CreateArrayThenDeleteIt()
        {
            EGSPanelsArray arr = StartAndPlaceArray();

            Assert.Equal(30, App.TheDocument.AllArrays.Single().PanelCount);
            BlockReference placed = References(ModelSpaceId).Single();
            Assert.Equal(arr.InvariantName, Open<BlockTableRecord>(placed.BlockTableRecord).Name);

            // Answers the array selection prompt with the placed reference's handle.
            Answer(placed.Handle.ToString());
            m_plugin.DeleteArray();

            Assert.Empty(App.TheDocument.AllArrays);
            Assert.Empty(References(ModelSpaceId));
        }

        [Fact]
        public void CreateArrayOnASolidPickedWholeAsksForAFace()
        {
            Solid3d box = new Solid3d();
            ERXBcadHelper.CreateSolidBlock(1000, 1000, 1000, box);
            ERXBcadHelper.AppendSolidEntity(box, ModelSpaceId);
            // The box is picked whole, with no face, so PlaceArray stops before any jig runs.
            Answer(box.Handle.ToString());
            EGSolarPlugin.PlaceArray(NewArray(EGPanelPlacement.flatonroof));

            Assert.Empty(App.TheDocument.AllArrays);
            Assert.Contains("No face selected", Output);
        }

        [Fact]
        public void LicensedSaveIsReadBackByTheNextStart()
        {
            EGSPanelsArray arr = StartAndPlaceArray();
            App.SetTrialMode(false);
            // Saving fires BeginSave, so the licensed writer stores the project in the drawing.
            Doc.Database.SaveAs("roof.dwg");

            new EGSolarPlugin().Initialize();

            // The next start checks the licence again and is back in trial mode, yet it still
            // reads the saved array.
            Assert.True(App.TrialMode);
            EGSPanelsArray back = App.TheDocument.AllArrays.Single();
            Assert.Equal(new object[] { arr.Name, 30 }, new object[] { back.Name, back.PanelCount });
        }
    }
}
