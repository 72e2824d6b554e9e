using GarteBex;
using RenleTra;
using System;
using System.IO;
using System.Text;

namespace EGSolarBOM
{
    /// <summary>
    /// Writes the document BOM's line items, total, discount and selling price to a CSV file the
    /// user picks. Licence-checked, so it does not run in trial mode.
    /// </summary>
    public class EGCmdBOMExportToCSV : EGCmdLicCheck
    {
        protected override void Excute()
        {
            string path = "";
            if (GarteBexApp.Instance().UserResponse.GetSaveConfirmation(ref path) != UserResponseResult.eOk)
            {
                return;
            }

            EGSBOMDetails bom = GarteBexApp.Instance().TheDocument.BOM;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("PartName,PartDescription,Quantity,UnitPrice,NetPrice");
            foreach (EGSBomLineItem item in bom.GetBOMLineItems())
            {
                sb.AppendLine(FormattableString.Invariant($"{item.PartName},{item.PartDescription},{item.Quantity},{item.UnitPrice},{item.NetPrice}"));
            }
            sb.AppendLine(FormattableString.Invariant($"Total,{bom.TotalPrice}"));
            sb.AppendLine(FormattableString.Invariant($"Discount,{bom.Discount}"));
            sb.AppendLine(FormattableString.Invariant($"SellingPrice,{bom.SellingPrice}"));
            File.WriteAllText(path, sb.ToString());
        }
    }
}
