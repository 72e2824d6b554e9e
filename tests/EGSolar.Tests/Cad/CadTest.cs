using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using EGSolarCad;
using ERXBase;
using GarteBex;
using Teigha.BoundaryRepresentation;
using Teigha.DatabaseServices;
using Teigha.Geometry;

namespace EGSolar.Tests.Cad
{
    /// <summary>
    /// Each test gets a new drawing as the active document and a new project in trial mode (TestApp),
    /// laid out with the library's 990 x 1650 spec. The stand-in editor reads its answers from
    /// Console.In (Answer) and writes to Console.Out (Output).
    /// </summary>
    public abstract class CadTest : IDisposable
    {
        private readonly TextWriter m_stdout = Console.Out;
        private readonly StringWriter m_output = new StringWriter();

        protected CadTest()
        {
            TestApp.Start(true);
            Doc = Application.DocumentManager.Add("test.dwg");
            Application.DocumentManager.MdiActiveDocument = Doc;
            Console.SetOut(m_output);
        }

        protected Document Doc { get; }
        protected string Output => m_output.ToString();
        protected EGSPanelSpec Spec => TestApp.Spec("P300");

        protected static void Answer(params string[] lines)
        {
            Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
        }

        protected T Open<T>(ObjectId id) where T : DBObject
        {
            using (Transaction tr = Doc.Database.TransactionManager.StartTransaction())
                return (T)tr.GetObject(id, OpenMode.ForRead);
        }

        protected ObjectId ModelSpaceId => Open<BlockTable>(Doc.Database.BlockTableId)[BlockTableRecord.ModelSpace];

        protected IEnumerable<BlockReference> References(ObjectId blockId) => Open<BlockTableRecord>(blockId).Select(Open<DBObject>).OfType<BlockReference>();

        /// <summary>
        /// The horizontal 10000 x 5000 roof from (0,0), made as the host's REGION command makes it.
        /// </summary>
        protected static Region RoofRegion()
        {
            Polyline3d outline = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new[] { new Point3d(0, 0, 0),
                new Point3d(10000, 0, 0), new Point3d(10000, 5000, 0), new Point3d(0, 5000, 0) }), true);
            return (Region)Region.CreateFromCurves(new DBObjectCollection { outline })[0];
        }

        protected EGSPanelsArray NewArray(EGPanelPlacement placement)
        {
            EGSPanelsArray arr = new EGSPanelsArray();
            arr.SetPanelSpecID(Spec.Id);
            arr.PlacementPref.SetPanelPlacment(placement);
            return arr;
        }

        /// <summary>
        /// Picks the roof region's face, with the given hole loops after its outline, and runs the
        /// array jig with one cursor answer, 5,5,0.
        /// </summary>
        protected EGJDCreatePanelArray RunJig(EGSPanelsArray arr, out PromptStatus status, params Point3d[][] holes)
        {
            EGJDCreatePanelArray jd;
            using (Brep brep = new Brep(RoofRegion()))
                jd = new EGJDCreatePanelArray(arr, EGSolarGeometryHelper.GetSampledBoundaryTest((ExternalBoundedSurface)brep.Faces.First().Surface).Concat(holes).ToList());
            ERXDrawJig jig = new ERXDrawJig();
            jig.AddStep(new EGJigStepCreateArrayTest(jd));
            jig.Initialize();
            Answer("5,5,0");
            status = jig.Run(Doc.Editor);
            return jd;
        }

        /// <summary>
        /// Adds the roof region to model space and places the array on it through the plug-in,
        /// picked by its handle with the cursor at 5,5.
        /// </summary>
        protected void PlaceOnRoof(EGSPanelsArray arr)
        {
            Region roof = RoofRegion();
            using (Transaction tr = Doc.Database.TransactionManager.StartTransaction())
            {
                ((BlockTableRecord)tr.GetObject(ModelSpaceId, OpenMode.ForWrite)).AppendEntity(roof);
                tr.Commit();
            }
            Answer(roof.Handle.ToString(), "5,5,0");
            EGSolarPlugin.PlaceArray(arr);
        }

        /// <summary>
        /// A flat array placed on the roof, in the project and as its model in the drawing.
        /// </summary>
        protected EGSPanelsArray ArrayOnRoof()
        {
            EGSPanelsArray arr = NewArray(EGPanelPlacement.flatonroof);
            PlaceOnRoof(arr);
            return arr;
        }

        public void Dispose()
        {
            Console.SetOut(m_stdout);
        }
    }
}
