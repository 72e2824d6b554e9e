/*
 * Stores and reads one string of extended data per registered application name on database
 * objects. A write first makes sure the name is in the RegApp table. It then sets a two-entry
 * buffer: group 1001 holds the name and group 1000 holds the value. A read takes entry 1 back as a
 * string. IsValidEGEntity checks that the value stored under the EGSolar name equals the name
 * itself.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using System;
using Teigha.DatabaseServices;

namespace ERXBase
{
  public class ERXXDataHelper
  {
    public static string EGAppName
    {
      get
      {
        return "EGSolar";
      }
    }

    public static string EGInvariantName
    {
      get
      {
        return "EGInvariantName";
      }
    }

    /// <summary>
    /// Opens objid in its own transaction on the active document and reads the value as the
    /// DBObject overload does.
    /// </summary>
    public static string GetXData(ObjectId objid, string XDataName)
    {
      string str = "";
      Document mdiActiveDocument = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
      using (Teigha.DatabaseServices.Transaction transaction = mdiActiveDocument.TransactionManager.StartTransaction())
      {
        DBObject dbObject = transaction.GetObject(objid, OpenMode.ForRead);
        str = ERXXDataHelper.GetXData(dbObject, XDataName);
        ResultBuffer xdataForApplication = dbObject.GetXDataForApplication(XDataName);
        if (xdataForApplication != null)
        {
          str = Convert.ToString(xdataForApplication.AsArray()[1].Value);
          xdataForApplication.Dispose();
        }
        transaction.Commit();
      }
      return str;
    }

    public static void SetXData(ObjectId objid, string XDataName, string strValue)
    {
      Document mdiActiveDocument = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
      using (Teigha.DatabaseServices.Transaction transaction = mdiActiveDocument.TransactionManager.StartTransaction())
      {
        ERXXDataHelper.SetXData(transaction.GetObject(objid, OpenMode.ForWrite), XDataName, strValue);
        transaction.Commit();
      }
    }

    /// <summary>
    /// Returns an empty string when the object has no xdata for XDataName. Entry 1 is the value
    /// that follows the 1001 name entry, which matches the layout SetXData writes.
    /// </summary>
    public static string GetXData(DBObject obj, string XDataName)
    {
      string str = "";
      ResultBuffer xdataForApplication = obj.GetXDataForApplication(XDataName);
      if (xdataForApplication != null)
      {
        str = Convert.ToString(xdataForApplication.AsArray()[1].Value);
        xdataForApplication.Dispose();
      }
      return str;
    }

    /// <summary>
    /// obj must already be open for write. The registration runs in its own transaction on the
    /// active document, nested inside the caller's transaction when one is open.
    /// </summary>
    public static void SetXData(DBObject obj, string XDataName, string strValue)
    {
      ERXXDataHelper.AddRegAppTableRecord(XDataName);
      ResultBuffer resultBuffer = new ResultBuffer(new TypedValue(1001, XDataName), new TypedValue(1000, strValue));
      obj.XData = resultBuffer;
    }

    /// <summary>
    /// Adds regAppName to the RegApp table when it is missing. The table is upgraded to write only
    /// in that case, so an existing name leaves it untouched.
    /// </summary>
    private static void AddRegAppTableRecord(string regAppName)
    {
      Document mdiActiveDocument = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
      Database database = mdiActiveDocument.Database;
      using (Teigha.DatabaseServices.Transaction transaction = mdiActiveDocument.TransactionManager.StartTransaction())
      {
        RegAppTable regAppTable = (RegAppTable) transaction.GetObject(database.RegAppTableId, OpenMode.ForRead, false);
        if (!regAppTable.Has(regAppName))
        {
          regAppTable.UpgradeOpen();
          RegAppTableRecord regAppTableRecord = new RegAppTableRecord();
          regAppTableRecord.Name = regAppName;
          regAppTable.Add(regAppTableRecord);
          transaction.AddNewlyCreatedDBObject(regAppTableRecord, true);
        }
        transaction.Commit();
      }
    }

    public static bool IsValidEGEntity(ObjectId objid)
    {
      return ERXXDataHelper.GetXData(objid, ERXXDataHelper.EGAppName) == ERXXDataHelper.EGAppName;
    }
  }
}
