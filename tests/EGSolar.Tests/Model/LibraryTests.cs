/*
 * Tests the panel library manager. It covers loading the libraries folder at Start and CSV import,
 * with errors collected in the Start response. It also covers adding, publishing, removing and
 * merging libraries, and a culture-independent publish and re-import. An imported library is named
 * after its file, and published files land in EGEnvironment.LibrariesPath.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GarteBex;
using RenleTra;
using Xunit;

namespace EGSolar.Tests.Model
{
    public class LibraryTests
    {
        /// <summary>
        /// Each call makes a fresh GUID-named folder, so the same file name can be written twice
        /// without overwriting the first copy.
        /// </summary>
        static string WriteTemp(string name, string content)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void ManagerLoadsLibrariesFolderKeepingPartNumbers()
        {
            TestApp.Start(true);
            var lib = GarteBexApp.Instance().LibManager.PanelLibraries.Single(x => x.Name == TestApp.LibName);

            Assert.Equal(TestApp.Mfg, lib.Manufacturer);
            Assert.Equal(new[] { "P300", "P400" }, lib.PanelSpecs.Select(x => x.Name));
            Assert.Equal(new[] { "AS-300", "AS-400" }, lib.PanelSpecs.Select(x => x.PartNumber));
            // Part numbers must survive Clone as well as loading.
            Assert.Equal(new[] { "AS-300", "AS-400" }, lib.Clone().PanelSpecs.Select(x => x.PartNumber));
        }

        [Fact]
        public void ImportReportsDuplicateAndMalformedFiles()
        {
            var response = TestApp.Start(true);
            var manager = GarteBexApp.Instance().LibManager;

            var imported = manager.ImportPanelLibrary(WriteTemp("Imported.csv", TestApp.LibraryCsv("Beta Solar")));
            Assert.Equal("Imported", imported.Name);
            Assert.Contains("Beta Solar", manager.ManufacturerList);
            Assert.Empty(response.Messages);

            // The second file has the same name, so it gives the same library name. It is refused
            // even though it sits in another folder.
            Assert.Null(manager.ImportPanelLibrary(WriteTemp("Imported.csv", TestApp.LibraryCsv("Beta Solar"))));
            Assert.Equal(EGError.PanelLibraryAlreadyImported.ToMessage(), response.Messages.Last());

            // This file has two faults: an empty manufacturer and a non-numeric value after P400.
            // Both are reported in one message, joined by a newline, with the manufacturer fault
            // first.
            string bad = TestApp.LibraryCsv("").Replace("P400,1000", "P400,wide");
            Assert.Null(manager.ImportPanelLibrary(WriteTemp("Bad.csv", bad)));
            Assert.Equal(EGError.ManufacturerNameNotFound.ToMessage() + "\n" + EGError.PanelSpecsNotInCorrectFormat.ToMessage(), response.Messages.Last());

            // An unknown length unit is reported as incorrect panel data, not as a format error.
            Assert.Null(manager.ImportPanelLibrary(WriteTemp("BadUnit.csv", TestApp.LibraryCsv("Eta").Replace("UOMLength,mm", "UOMLength,yard"))));
            Assert.Equal(EGError.IncorrectPanelData.ToMessage(), response.Messages.Last());
        }

        [Fact]
        public void RemovedLibraryIsRestoredOrDeletedOnMerge()
        {
            TestApp.Start(true);
            var manager = GarteBexApp.Instance().LibManager;
            var spec = new EGSPanelSpec("Mem", 900, 1500, 30, 5, 0.25, 15, "", 90);
            manager.AddPanelLibrary(new EGPanelLibrary("InMemory", false, new EGLibraryInfo("Gamma", "EUR", new[] { spec })));
            Assert.Equal("InMemory", manager.PanelLibraries.Last().Name);
            // The spec's invariant name is its part number.
            Assert.Equal(spec.InvariantName, spec.PartNumber);

            manager.PublishPanelLibraries(manager.PanelLibraries.Where(x => x.Name == "InMemory"));
            string file = Path.Combine(EGEnvironment.LibrariesPath, "InMemory.csv");
            Assert.True(File.Exists(file));

            manager.RemovePanelLibrary("InMemory");
            Assert.DoesNotContain("Gamma", manager.ManufacturerList);
            // Merging with false brings the removed library back. Merging with true drops it for
            // good and deletes its published file.
            manager.MergeDeletedLibraries(false);
            Assert.Contains("Gamma", manager.ManufacturerList);

            manager.RemovePanelLibrary("InMemory");
            manager.MergeDeletedLibraries(true);
            Assert.DoesNotContain("Gamma", manager.ManufacturerList);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void PublishedLibraryImportsBackEqual_WhateverTheCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // German culture uses a comma as the decimal separator. Values like 0.35 and 130.5
            // therefore show whether publish and import depend on the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var response = TestApp.Start(true);
            var manager = GarteBexApp.Instance().LibManager;
            var empty = new EGPanelLibrary("EmptyLib", false, new EGLibraryInfo("Delta", "EUR", new EGSPanelSpec[0]));
            var lib = new EGPanelLibrary("Published", false, new EGLibraryInfo("Delta", "EUR",
                new[] { new EGSPanelSpec("D1", 991, 1651, 33, 12, 0.35, 19, "D-1", 130.5) }));
            manager.AddPanelLibrary(empty);
            manager.AddPanelLibrary(lib);

            manager.PublishPanelLibraries(new[] { lib, empty });

            Assert.True(lib.IsPublished);
            // The empty library is reported by name in a single message and is taken out of the
            // manager.
            Assert.Contains("EmptyLib", response.Messages.Single());
            Assert.DoesNotContain(empty, manager.PanelLibraries);
            string published = Path.Combine(EGEnvironment.LibrariesPath, "Published.csv");
            // A new manager reads the folder and finds the published file.
            Assert.Contains("Published", new EGLibraryManager().PanelLibraries.Select(x => x.Name));
            // The published content is copied to a temporary file before the original is deleted.
            // That way the content can still be imported back and compared.
            var back = manager.ImportPanelLibrary(WriteTemp("PublishedCopy.csv", File.ReadAllText(published)));
            File.Delete(published);
            Assert.Equal(new object[] { "Delta", "EUR", UOMLength.mm }, new object[] { back.Manufacturer, back.Currency, back.LengthUOM });
            var d = back.PanelSpecs.Single();
            // The constructor takes name, width, height, thickness, angle range, capacity, weight,
            // part number and cost in that order.
            Assert.Equal(new object[] { "D1", 991.0, 1651.0, 33.0, 12.0, 0.35, 19.0, "D-1", 130.5 },
                new object[] { d.Name, d.Width, d.Height, d.Thickness, d.AngleRangeDeg, d.Capacity, d.Weight, d.PartNumber, d.Cost });
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
