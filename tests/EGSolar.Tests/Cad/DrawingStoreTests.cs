/*
 * Checks how the project is kept in the drawing. ERXXrecordIO stores a byte stream as a named
 * Xrecord in the named objects dictionary and reads it back. EGSolarBCadDocWriter and
 * EGSolarBCadDocReader use it under the name EGProductData. The tests cover a write-read round
 * trip, stored bytes that are no project, and a write in trial mode.
 */
using System.IO;
using System.Linq;
using EGSolarCad;
using ERXBase;
using GarteBex;
using Teigha.DatabaseServices;
using Xunit;

namespace EGSolar.Tests.Cad
{
    public class DrawingStoreTests : CadTest
    {
        [Fact]
        public void XrecordIO_Writes300BytesAs127_127_46ByteChunks_AndReadsThemBack()
        {
            // Bytes 0 to 299, so every chunk content is known.
            byte[] data = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            ERXXrecordIO io = new ERXXrecordIO(Doc, "CadTestData");
            io.WriteXrecord(new MemoryStream(data));

            ObjectId xrecId = Open<DBDictionary>(Doc.Database.NamedObjectsDictionaryId).GetAt("CadTestData");
            // Skip(1) passes over the first typed value; the rest are chunks of at most 127 bytes:
            // 127 + 127 + 46 = 300.
            Assert.Equal(new[] { 127, 127, 46 }, Open<Xrecord>(xrecId).Data.AsArray().Skip(1).Select(tv => ((byte[])tv.Value).Length));
            Assert.Equal(data, io.ReadXrecord().ToArray());
        }

        [Fact]
        public void DocWriterThenReader_BringsTheProjectWithItsArrayBack()
        {
            GarteBexApp app = GarteBexApp.Instance();
            // Licensed, so the writer really stores the project.
            app.SetTrialMode(false);
            app.TheDocument.AddPanelArray(NewArray(EGPanelPlacement.flatonroof));
            new EGSolarBCadDocWriter(Doc).Write();
            // A fresh document first proves the array comes back from the drawing, not from
            // memory.
            app.CreateNewDocument();
            new EGSolarBCadDocReader(Doc).Read();

            Assert.Equal("PanelsArray.001", app.TheDocument.AllArrays.Single().InvariantName);
        }

        [Fact]
        public void DocReader_OnStoredDataThatIsNoProject_KeepsTheDocumentAndTellsTheUser()
        {
            GarteBexDocument before = GarteBexApp.Instance().TheDocument;
            // Three bytes under the project's record name, which cannot be read as a project.
            new ERXXrecordIO(Doc, "EGProductData").WriteXrecord(new MemoryStream(new byte[] { 1, 2, 3 }));
            new EGSolarBCadDocReader(Doc).Read();

            Assert.Same(before, GarteBexApp.Instance().TheDocument);
            Assert.Contains("The project saved in the drawing could not be read", Output);
        }

        [Fact]
        public void DocWriterInTrialMode_LeavesTheStoredProjectAsItWas()
        {
            GarteBexApp app = GarteBexApp.Instance();
            app.SetTrialMode(false);
            // A licensed write first, so there is a stored project to compare against.
            new EGSolarBCadDocWriter(Doc).Write();
            byte[] stored = new ERXXrecordIO(Doc, "EGProductData").ReadXrecord().ToArray();
            app.SetTrialMode(true);
            app.TheDocument.AddPanelArray(NewArray(EGPanelPlacement.flatonroof));
            new EGSolarBCadDocWriter(Doc).Write();

            Assert.NotEmpty(stored);
            // The trial-mode write after adding an array left the stored bytes unchanged.
            Assert.Equal(stored, new ERXXrecordIO(Doc, "EGProductData").ReadXrecord().ToArray());
        }
    }
}
