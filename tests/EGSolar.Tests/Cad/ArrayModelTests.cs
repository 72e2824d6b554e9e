/*
 * Checks how EGSolarBcadHelper turns an array into drawing objects, finds it again from a pick,
 * erases it, and clears trial-named blocks. ArrayOnRoof, References and Answer come from the
 * CadTest base. ArrayOnRoof yields an array already placed on the roof region, and Answer feeds
 * the next editor prompt.
 */
using System.Linq;
using EGSolarCad;
using ERXBase;
using GarteBex;
using Xunit;

namespace EGSolar.Tests.Cad
{
    public class ArrayModelTests : CadTest
    {
        [Fact]
        public void CreateUpdateArrayModel_InsertsOneTaggedBlockOfSpecReferences_AndReplacesItOnRerun()
        {
            EGSPanelsArray arr = ArrayOnRoof();
            EGSolarBcadHelper.CreateUpdateArrayModel(arr);

            // ArrayOnRoof already built the model once, so Single here shows that the rerun
            // replaced the reference instead of adding a second one.
            var inserted = References(ModelSpaceId).Single();
            Assert.True(ERXXDataHelper.IsValidEGEntity(inserted.ObjectId));
            Assert.Equal(arr.InvariantName, ERXXDataHelper.GetXData(inserted.ObjectId, ERXXDataHelper.EGInvariantName));
            Assert.Equal(arr.InvariantName, EGBCadBridge.AllObjIDNameCollection[inserted.ObjectId]);
            Assert.Equal(ERXBcadHelper.GetBlockByName(arr.InvariantName), inserted.BlockTableRecord);
            var panels = References(inserted.BlockTableRecord).ToList();
            // Thirty panel references inside the array block, all sharing one spec block.
            Assert.Equal(30, panels.Count);
            Assert.Equal(ERXBcadHelper.GetBlockByName(Spec.InvariantName + "_990_1650_32"), panels.Select(p => p.BlockTableRecord).Distinct().Single());
        }

        [Fact]
        public void SelectSingleArray_NestedPickOnTheArray_ReturnsIt()
        {
            EGSPanelsArray arr = ArrayOnRoof();
            // The pick answer is the handle of the array's reference in model space.
            Answer(References(ModelSpaceId).Single().Handle.ToString());

            Assert.Same(arr, EGSolarBcadHelper.SelectSingleArray());
        }

        [Fact]
        public void DeleteArray_ErasesTheArrayModel()
        {
            EGSPanelsArray arr = ArrayOnRoof();
            EGSolarBcadHelper.DeleteArray(arr);

            Assert.True(ERXBcadHelper.GetBlockByName(arr.InvariantName).IsNull);
            Assert.Empty(References(ModelSpaceId));
        }

        [Fact]
        public void EraseAllUnwantedTrialNameBlock_ErasesOnlyTrialNamedBlocks()
        {
            ERXBcadHelper.CreateEmptyBlock(GarteBexApp.Instance().m_strTrialMarker + "PanelsArray.001");
            ERXBcadHelper.CreateEmptyBlock("PanelsArray.002");
            EGSolarBcadHelper.EraseAllUnwantedTrialNameBlock();

            // This assertion spells the marked name out, so it relies on the trial marker being
            // "Trial_".
            Assert.True(ERXBcadHelper.GetBlockByName("Trial_PanelsArray.001").IsNull);
            Assert.False(ERXBcadHelper.GetBlockByName("PanelsArray.002").IsNull);
        }
    }
}
