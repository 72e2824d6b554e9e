/*
 * Checks the bill of materials built from three arrays and one manual part: line items, totals,
 * discount, rounding of the selling price, and the CSV export. PricedBom sets up that priced bill
 * the same way for both tests.
 */
using System;
using System.IO;
using System.Linq;
using GarteBex;
using Xunit;

namespace EGSolar.Tests.Model
{
    public class BomTests
    {
        /// <summary>
        /// Derives from the export command so the test can call its Excute directly.
        /// </summary>
        class ExportBehindLicenceCheck : EGSolarBOM.EGCmdBOMExportToCSV
        {
            public void ExcuteLicensed() => Excute();
        }

        static EGSBOMDetails PricedBom()
        {
            TestApp.Start(true);
            var doc = GarteBexApp.Instance().TheDocument;
            TestApp.AddArray("P300", 10);
            TestApp.AddArray("P400", 5);
            // An array whose spec id comes from a clone of the library counts with the same spec.
            var clonedId = doc.CurrentPanelLibrary.Clone().PanelSpecs.First().Id;
            var third = new EGSPanelsArray();
            third.SetPanelSpecID(clonedId);
            third.SetPanelInstances(new[] { new EGSPanelInstance(clonedId), new EGSPanelInstance(clonedId) });
            doc.AddPanelArray(third);

            var bom = doc.BOM;
            bom.CalculateAutomaticallyGeneratedBOMLineItems();
            bom.AddNewPartManually();
            var rail = bom.ManuallyAddedParts.Single();
            // A manual part: 4 rails at 25 each give 100.
            rail.SetPartName("Rail");
            rail.SetQuantity(4);
            rail.SetUnitPrice(25);
            bom.SetDiscount(10);
            bom.CalculateTotalPrice(bom.GetBOMLineItems());
            bom.CalculateSellingPrice();
            return bom;
        }

        [Fact]
        public void BomSumsLinesAndAppliesDiscountAndRounding()
        {
            var bom = PricedBom();

            // AS-300 counts 12 = 10 from the first array plus 2 from the cloned-spec array; manual
            // parts come after the generated ones.
            Assert.Equal(new[] { "AS-300:12", "AS-400:5", "Rail:4" }, bom.GetBOMLineItems().Select(x => x.PartName + ":" + x.Quantity));
            // 1440 for AS-300 (12 x 120) plus 100 for the rails leaves 750 for five AS-400 panels,
            // 150 each: 1440 + 750 + 100 = 2290.
            Assert.Equal(2290, bom.TotalPrice, 6);
            // A 10 percent discount: 2290 x 0.9 = 2061.
            Assert.Equal(2061, bom.SellingPrice, 6);
            Assert.False(bom.CheckIfBlankBOMLineItemExists());
            bom.CalculateBOMInternal();
            // Recalculating keeps the same total.
            Assert.Equal(2290, bom.TotalPrice, 6);

            bom.SetIsRoundingupRequired(true);
            bom.SetRoundingUpFactor(100);
            bom.CalculateSellingPrice();
            // Rounded up to the next multiple of 100: 2061 becomes 2100.
            Assert.Equal(2100, bom.SellingPrice, 6);
            bom.SetRoundingUpFactor(3);
            bom.CalculateSellingPrice();
            // 2061 is already a multiple of 3 (687 x 3), so it stays.
            Assert.Equal(2061, bom.SellingPrice, 6);
        }

        [Fact]
        public void ExportWritesBomAsCsv()
        {
            var bom = PricedBom();
            var response = (FakeUserResponse)GarteBexApp.Instance().UserResponse;
            // A unique temp file name, so that runs do not collide.
            response.SavePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");

            new ExportBehindLicenceCheck().ExcuteLicensed();

            var lines = File.ReadAllLines(response.SavePath);
            File.Delete(response.SavePath);
            Assert.Equal("PartName,PartDescription,Quantity,UnitPrice,NetPrice", lines[0]);
            Assert.StartsWith("AS-300,Panel Name:P300", lines[1]);
            Assert.EndsWith(",12,120,1440", lines[1]);
            Assert.Equal("Rail,,4,25,100", lines[3]);
            // After the four item lines come the total, the discount percent and the selling
            // price.
            Assert.Equal(new[] { "Total,2290", "Discount,10", "SellingPrice,2061" }, lines.Skip(4));
        }
    }
}
