/*
 * Checks the selection report of EGSelectionHelper on a region, on two faces of a box, on a whole
 * solid and on a block reference. Also checks that ERXBcadLogger echoes only Info and higher user
 * log entries to the editor. Each answer given to Answer is taken by one prompt, in order.
 */
using System;
using System.Text.RegularExpressions;
using EGSolarCad;
using ERXBase;
using RenleTra;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Xunit;

namespace EGSolar.Tests.Cad
{
    public class SelectionAndLogTests : CadTest
    {
        [Fact]
        public void SelectSubEntity_ReportsARegion_TopAndSideFaceOfABox_AndAnythingElse()
        {
            Solid3d box = new Solid3d();
            ERXBcadHelper.CreateSolidBlock(1000, 1000, 1000, box);
            ERXBcadHelper.AppendSolidEntity(box, ModelSpaceId);
            Region roof = RoofRegion();
            using (Transaction tr = Doc.Database.TransactionManager.StartTransaction())
            {
                ((BlockTableRecord)tr.GetObject(ModelSpaceId, OpenMode.ForWrite)).AppendEntity(roof);
                tr.Commit();
            }
            ObjectId other = ERXBcadHelper.InsertBlockInModelSpace(ERXBcadHelper.CreateEmptyBlock("Other"), Matrix3d.Displacement(new Vector3d(0, 0, 0)));
            // Five answers for the five calls below; "handle:index" answers pick one face of the
            // box.
            Answer(roof.Handle.ToString(), box.Handle + ":6", box.Handle + ":1", box.Handle.ToString(), other.Handle.ToString());
            for (int i = 0; i < 5; i++)
                new EGSelectionHelper().SelectSubEntity();

            // Singleline lets .* cross line breaks, so the regex checks the five reports in the
            // order they were asked.
            Assert.Matches(new Regex("you selected a region.*selected face is valid.*selected face is invalid.*No face selected.*You should select a face of a solid", RegexOptions.Singleline), Output);
        }

        [Fact]
        public void BcadLogger_WritesInfoAndAbove_NotDebug_ToTheEditor()
        {
            ERXBcadLogger appender = new ERXBcadLogger("CadTestEditor");
            EGLogger.Instance().AddUserAppender(appender);
            EGLogger.Instance().UserLog.Debug("cad-debug");
            EGLogger.Instance().UserLog.Info("cad-info");
            EGLogger.Instance().UserLog.Error("cad-error");
            // Removed again so that later tests do not echo to this appender.
            EGLogger.Instance().RemoveUserAppender(appender);

            // Each echoed entry starts on a new line; the Debug entry never appears.
            Assert.Contains(Environment.NewLine + "cad-info", Output);
            Assert.Contains(Environment.NewLine + "cad-error", Output);
            Assert.DoesNotContain(Environment.NewLine + "cad-debug", Output);
        }
    }
}
