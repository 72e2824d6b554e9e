/*
 * Tests the document model through the shared app singleton. TestApp.Start sets the app up, and
 * the document is read back from GarteBexApp.Instance(). Saving and loading go through
 * GarteBexDocument's static SerializeDoc and DeserializeDoc over in-memory streams.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GarteBex;
using RenleTra;
using Xunit;

namespace EGSolar.Tests.Model
{
    public class DocumentTests
    {
        /// <summary>
        /// A serializable type that is not a document, handed to DeserializeDoc as foreign content.
        /// </summary>
        [Serializable]
        class NotAProject
        {
            /// <summary>
            /// Only Done sets this, so it stays false unless an instance is actually deserialized.
            /// </summary>
            public static bool Made;
            [OnDeserialized] void Done(StreamingContext context) => Made = true;
        }

        [Fact]
        public void NewDocumentTakesFirstManufacturersLibrary()
        {
            // This adds a second manufacturer's file before Start so the manager loads it and the
            // new document has a real choice to make. The file is deleted right after, so later
            // tests do not load it.
            File.WriteAllText(Path.Combine(EGEnvironment.LibrariesPath, "ZLast.csv"), TestApp.LibraryCsv("Zulu Solar"));
            TestApp.Start(true);
            var app = GarteBexApp.Instance();
            app.CreateNewDocument();
            File.Delete(Path.Combine(EGEnvironment.LibrariesPath, "ZLast.csv"));

            Assert.Equal(app.LibManager.ManufacturerList.First(), app.TheDocument.SelectedManufacturer);
            Assert.NotEqual("Zulu Solar", app.TheDocument.SelectedManufacturer);
            Assert.Equal(23.5, app.TheDocument.LocationDetails.LattitudeDeg);
        }

        [Fact]
        public void ArraysGiveCountsWeightCostAndCapacity()
        {
            TestApp.Start(true);
            var doc = GarteBexApp.Instance().TheDocument;
            var a = TestApp.AddArray("P300", 10);
            TestApp.AddArray("P400", 5);

            Assert.Equal(new[] { "P300:10", "P400:5" }, doc.PanelsCount.Select(x => x.Key + ":" + x.Value));
            // These totals imply that each P300 panel has a weight of 18.5, a cost of 120 and a
            // capacity of 0.3. The P400 array then adds 1950 - 1200 = 750 to the price, or 150 per
            // panel.
            Assert.Equal(185, a.TotalWeight, 6);
            Assert.Equal(1200, a.TotalCost, 6);
            Assert.Equal(3.0, a.ArrayDCCapacity, 6);
            Assert.Equal(1950, doc.TotalPrice, 6);
            Assert.Same(a, doc.GetObjectFromInvariantName(a.InvariantName));
            Assert.Same(TestApp.Spec("P400"), doc.GetObjectFromInvariantName(TestApp.Spec("P400").InvariantName));
            // A name that matches no array and no spec gives null.
            Assert.Null(doc.GetObjectFromInvariantName("Roof.001"));
            a.SetDefaultAzimuth();
            Assert.Equal(180, a.AzimuthDeg);
        }

        [Fact]
        public void LicensedDocumentRoundTripsThroughSerialization()
        {
            var response = TestApp.Start(false);
            var arr = TestApp.AddArray("P400", 4);
            var stream = new MemoryStream();
            GarteBexDocument.SerializeDoc(stream);
            stream.Position = 0;

            var app = GarteBexApp.Instance();
            app.InitializeDocument(GarteBexDocument.DeserializeDoc(stream));

            var back = app.TheDocument.AllArrays.Single();
            // A capacity of 1.6 for 4 panels means each P400 panel contributes 0.4.
            Assert.Equal(new object[] { arr.Name, 4, "P400", 1.6 }, new object[] { back.Name, back.PanelCount, back.PanelName, back.ArrayDCCapacity });
            Assert.Contains(arr.Name, response.Messages.Single());
            Assert.Equal(EnergySimulationStatus.Notdone, back.ArrayEngSimStatus);

            app.SetTrialMode(true);
            var trialStream = new MemoryStream();
            GarteBexDocument.SerializeDoc(trialStream);
            // In trial mode SerializeDoc writes nothing to the stream.
            Assert.Equal(0, trialStream.Length);
        }

        [Fact]
        public void ReadingMakesNoTypeOutsideTheDocument()
        {
            var foreign = new MemoryStream();
            new BinaryFormatter().Serialize(foreign, new NotAProject());
            foreign.Position = 0;
            // DeserializeDoc returns null here, and the flag is still unset. That shows the
            // foreign type's deserialization callback never ran.
            Assert.Null(GarteBexDocument.DeserializeDoc(foreign));
            Assert.False(NotAProject.Made);
        }
    }
}
