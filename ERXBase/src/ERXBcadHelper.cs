/*
 * Static wrappers over the active document's database for block and entity work. Each method
 * starts and commits its own transaction, so callers pass ObjectIds rather than open objects. A
 * typical path runs as follows: CreateEmptyBlock makes a named block, CreateSolidBlock builds a
 * solid, AppendSolidEntity adds the solid to the block, and InsertBlock or InsertBlockInModelSpace
 * places references to it. Blocks and model-space references made here are tagged through
 * ERXXDataHelper, so IsValidEGEntity accepts them when GetInvarientNameFromObjId reads them back.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using RenleTra;
using System;
using Teigha.DatabaseServices;
using Teigha.Geometry;

namespace ERXBase
{
  public static class ERXBcadHelper
  {
    /// <summary>
    /// Queues two Escape characters (code 27) on the active document's command line. The string
    /// runs asynchronously after the current code returns, and two presses let a nested prompt and
    /// its command both be cancelled.
    /// </summary>
    public static void CancelLastBricsCADInteraction()
    {
      Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(Convert.ToChar(27).ToString() + Convert.ToChar(27).ToString(), true, false, true);
    }

    /// <summary>
    /// Returns the block table record id for name, or ObjectId.Null when the table has no entry
    /// with that name.
    /// </summary>
    public static ObjectId GetBlockByName(string name)
    {
      ObjectId objectId = ObjectId.Null;
      Database database = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
      using (Teigha.DatabaseServices.Transaction transaction = database.TransactionManager.StartTransaction())
      {
        BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
        if (blockTable.Has(name))
          objectId = blockTable[name];
        transaction.Commit();
      }
      return objectId;
    }

    /// <summary>
    /// Adds an empty block definition named strBlockName and tags it with the EGSolar xdata. The
    /// tag is written after the first transaction commits, through SetXData's own transaction.
    /// </summary>
    public static ObjectId CreateEmptyBlock(string strBlockName)
    {
      Database database = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
      ObjectId objectId;
      using (Teigha.DatabaseServices.Transaction transaction = database.TransactionManager.StartTransaction())
      {
        BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForWrite) as BlockTable;
        using (BlockTableRecord blockTableRecord = new BlockTableRecord())
        {
          blockTableRecord.Name = strBlockName;
          blockTableRecord.UpgradeOpen();
          blockTable.Add(blockTableRecord);
          objectId = blockTableRecord.Id;
        }
        transaction.Commit();
      }
      if (ObjectId.Null != objectId)
        ERXXDataHelper.SetXData(objectId, ERXXDataHelper.EGAppName, ERXXDataHelper.EGAppName);
      return objectId;
    }

    /// <summary>
    /// CreateBox centres the box on the origin, and shifting it by half of each size moves one
    /// corner to the origin. Example: width 2, depth 4 and height 6 span (-1,-2,-3) to (1,2,3); the
    /// shift of (1,2,3) moves the box to (0,0,0)–(2,4,6). The solid is not added to any database
    /// here.
    /// </summary>
    public static void CreateSolidBlock(double width, double depth, double height, Solid3d hCube)
    {
      hCube.CreateBox(width, depth, height);
      Matrix3d matrix3d = Matrix3d.Displacement(new Vector3d(width / 2.0, depth / 2.0, height / 2.0));
      hCube.TransformBy(matrix3d);
    }

    /// <summary>
    /// Appends the caller's solid to block blockId and registers it with the transaction, so the
    /// commit makes it part of the database.
    /// </summary>
    public static void AppendSolidEntity(Solid3d hcube, ObjectId blockId)
    {
      using (Teigha.DatabaseServices.Transaction transaction = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
      {
        BlockTableRecord blockTableRecord = transaction.GetObject(blockId, OpenMode.ForWrite) as BlockTableRecord;
        blockTableRecord.AppendEntity(hcube);
        transaction.AddNewlyCreatedDBObject(hcube, true);
        transaction.Commit();
      }
    }

    /// <summary>
    /// Places a reference to block childID inside block parentID, on layer LayerID. The reference
    /// is built at the origin and then transformed, so locmat alone decides its position, rotation
    /// and scale.
    /// </summary>
    public static void InsertBlock(ObjectId parentID, ObjectId childID, Matrix3d locmat, ObjectId LayerID)
    {
      using (Teigha.DatabaseServices.Transaction transaction = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
      {
        using (BlockReference entity = new BlockReference(new Point3d(0.0, 0.0, 0.0), childID))
        {
          entity.TransformBy(locmat);
          entity.SetLayerId(LayerID, false);
          BlockTableRecord blockTableRecord = transaction.GetObject(parentID, OpenMode.ForWrite) as BlockTableRecord;
          blockTableRecord.AppendEntity(entity);
          transaction.AddNewlyCreatedDBObject(entity, true);
        }
        transaction.Commit();
      }
    }

    public static void EraseEntity(ObjectId objid)
    {
      using (Teigha.DatabaseServices.Transaction transaction = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
      {
        DBObject dbObject = transaction.GetObject(objid, OpenMode.ForWrite);
        dbObject.Erase();
        dbObject.Dispose();
        transaction.Commit();
      }
    }

    /// <summary>
    /// Inserts a reference to block objId into model space, transformed by mat, and tags it with
    /// the EGSolar xdata. A null objId logs an error and returns ObjectId.Null without inserting
    /// anything.
    /// </summary>
    public static ObjectId InsertBlockInModelSpace(ObjectId objId, Matrix3d mat)
    {
      Document mdiActiveDocument = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
      Database database = mdiActiveDocument.Database;
      ObjectId id = ObjectId.Null;
      if (objId != ObjectId.Null)
      {
        using (Teigha.DatabaseServices.Transaction transaction = database.TransactionManager.StartTransaction())
        {
          BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
          using (BlockReference entity = new BlockReference(new Point3d(0.0, 0.0, 0.0), objId))
          {
            BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
            entity.TransformBy(mat);
            blockTableRecord.AppendEntity(entity);
            transaction.AddNewlyCreatedDBObject(entity, true);
            id = entity.ObjectId;
          }
          transaction.Commit();
        }
      }
      else
        EGLogger.Instance().Log.Error("Block not found");
      // Tagging runs only when a reference was actually created, after the insert transaction has
      // committed.
      if (ObjectId.Null != id)
      {
        ERXXDataHelper.SetXData(id, ERXXDataHelper.EGAppName, ERXXDataHelper.EGAppName);
        ERXXDataHelper.GetXData(id, ERXXDataHelper.EGAppName);
      }
      return id;
    }

    /// <summary>
    /// Returns an empty string when the object is not an Entity, lacks the EGSolar tag, or has no
    /// EGInvariantName xdata. The first two cases are logged at Info level.
    /// </summary>
    public static string GetInvarientNameFromObjId(ObjectId objId)
    {
      Database database = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
      string str = "";
      using (Teigha.DatabaseServices.Transaction transaction = database.TransactionManager.StartTransaction())
      {
        Entity entity = transaction.GetObject(objId, OpenMode.ForRead) as Entity;
        if (null != entity)
        {
          if (ERXXDataHelper.IsValidEGEntity(objId))
            str = ERXXDataHelper.GetXData(objId, ERXXDataHelper.EGInvariantName);
          else
            EGLogger.Instance().Log.Info("Selected entity is not valid Solar entity");
        }
        else
          EGLogger.Instance().Log.Info("Selected entity is not block reference");
        transaction.Commit();
      }
      return str;
    }
  }
}
