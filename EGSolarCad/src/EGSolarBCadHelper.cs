/*
 * Turns panel arrays into drawing geometry and finds arrays again from picks. Each array becomes a
 * block named by its invariant name, holding one insert per panel instance. Each insert references
 * a block for its panel spec, which holds a solid box of the spec's size. The array block is
 * inserted into model space at the array's location, tagged with xdata, and registered in the
 * bridge's id-to-name collection. Blocks are looked up by name and built only when missing, so
 * arrays that share a spec share its block. There are also helpers for deleting arrays, erasing
 * trial-marked blocks, and logging geometry.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Bricscad.Windows;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using MathNet.Spatial.Euclidean;
using Teigha.GraphicsSystem;
using System.Collections;
using RenleTra;
using ERXBase;
using GarteBex;


namespace EGSolarCad
{
    public static class EGSolarBcadHelper
    {
        /// <summary>
        /// Returns null when the pick fails, when there are no containers, or when the name does
        /// not resolve to an EGSPanelsArray.
        /// </summary>
        public static EGSPanelsArray SelectSingleArray()
        {
            EGSPanelsArray array = null;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Bricscad.EditorInput.Editor ed = doc.Editor;
            var result = ed.GetNestedEntity("Select Array");
            if(result.Status == PromptStatus.OK)
            {
                var ids = result.GetContainers();
                if(ids.Length > 0)
                {
                    // The invariant name of the last container in the list is the one mapped back
                    // to an array.
                    var arrayName = ERXBcadHelper.GetInvarientNameFromObjId(ids[ids.Length - 1]);
                    if(!string.IsNullOrEmpty(arrayName))
                    {
                        array = GarteBexApp.Instance().TheDocument.GetObjectFromInvariantName(arrayName) as EGSPanelsArray;
                    }
                }
            } 
            
            return array;
        }

        /// <summary>
        /// The old block is erased first, so that GetArrayBlock finds no block by that name and
        /// rebuilds it from the array's current instances.
        /// </summary>
        public static void CreateUpdateArrayModel(EGSPanelsArray arr)
        {
            ObjectId arrayBlockId;
            ObjectId existingArrayBlockId = ERXBcadHelper.GetBlockByName(arr.InvariantName);
            if (!existingArrayBlockId.IsNull)
            {
                ERXBcadHelper.EraseEntity(existingArrayBlockId);
            }
            arrayBlockId = GetArrayBlock(arr);
            // Block contents are placed relative to the block origin. An array located at (10, 5,
            // 0) therefore has its insert moved by that vector.
            Matrix3d transMatrix = Matrix3d.Displacement(arr.Location3D.ToBcadPoint3d().GetAsVector());
            ObjectId insertedArrayId = ERXBcadHelper.InsertBlockInModelSpace(arrayBlockId,transMatrix);
            // The xdata name and the bridge entry are what later let the insert be mapped back to
            // the array.
            ERXXDataHelper.SetXData(insertedArrayId, ERXXDataHelper.EGInvariantName, arr.InvariantName);
            EGBCadBridge.AllObjIDNameCollection.Add(insertedArrayId, arr.InvariantName);
        }

        /// <summary>
        /// Reuses a block with the array's invariant name if one exists; otherwise builds one.
        /// </summary>
        private static ObjectId GetArrayBlock(EGSPanelsArray arr)
        {
            ObjectId arrayBlockId = ObjectId.Null;
            arrayBlockId = ERXBcadHelper.GetBlockByName(arr.InvariantName);
            if (arrayBlockId.IsNull)
            {
                arrayBlockId = CreateArrayBlockActual(arr);
            }

            return arrayBlockId;
        }

        private static ObjectId CreateArrayBlockActual(EGSPanelsArray arr)
        {
            ObjectId arrayBlockId = ERXBcadHelper.CreateEmptyBlock(arr.InvariantName);
            foreach(var panelInst in arr.AllInstances)
            {
                var pSpecBlockId = GetPanelSpecBlock(GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(panelInst.PanelSpecId));
                // Maps the world origin and axes onto the panel's location and its width, height
                // and normal directions. The spec block's X then runs along the width, Y along the
                // height, and Z along the normal.
                Matrix3d matrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, 
                    panelInst.Location3D.ToBcadPoint3d(), panelInst.UnitWidthDir.ToBcadVector3d(), panelInst.UnitHeightDir.ToBcadVector3d(), 
                    panelInst.UnitNormalDir.ToBcadVector3d());
                ERXBcadHelper.InsertBlock(arrayBlockId, pSpecBlockId, matrix, ObjectId.Null);
            }

            ERXXDataHelper.SetXData(arrayBlockId, ERXXDataHelper.EGInvariantName, arr.InvariantName);

            return arrayBlockId;
        }

        private static ObjectId GetPanelSpecBlock(EGSPanelSpec pSpec)
        {
            ObjectId pSpecBlockId = ObjectId.Null;
            pSpecBlockId = ERXBcadHelper.GetBlockByName(GetPanelSpecCADBlockName(pSpec));
            if (pSpecBlockId.IsNull)
            {
                pSpecBlockId = CreateSpecBlockActual(pSpec);
            }

            return pSpecBlockId;
        }

        /// <summary>
        /// Joins the name with the three sizes. A spec "A" of 1.7 by 1 by 0.04 gives
        /// "A_1.7_1_0.04", so a spec whose sizes change gets a new block instead of an old one.
        /// </summary>
        private static string GetPanelSpecCADBlockName(EGSPanelSpec pSpec)
        {
            return pSpec.InvariantName + "_" + pSpec.Width.ToString() + "_" + pSpec.Height.ToString() +
                 "_" + pSpec.Thickness.ToString();
        }

        private static ObjectId CreateSpecBlockActual(EGSPanelSpec pSpec)
        {
            ObjectId pSpecBlockId = ERXBcadHelper.CreateEmptyBlock(GetPanelSpecCADBlockName(pSpec));
            var solid = new Solid3d();
            // The solid is sized from the spec's width, height and thickness and then appended to
            // the new block.
            ERXBcadHelper.CreateSolidBlock(pSpec.Width, pSpec.Height, pSpec.Thickness, solid);
            ERXBcadHelper.AppendSolidEntity(solid, pSpecBlockId);
            ERXXDataHelper.SetXData(pSpecBlockId, ERXXDataHelper.EGInvariantName, pSpec.InvariantName);
            return pSpecBlockId;
        }

        /// <summary>
        /// Erases the array's block by name; if no block has that name, nothing happens.
        /// </summary>
        public static void DeleteArray(EGSPanelsArray arr)
        {
            ObjectId prevId = ERXBcadHelper.GetBlockByName(arr.InvariantName);
            if (!prevId.IsNull)
            {
                ERXBcadHelper.EraseEntity(prevId);
            }
        }

        /// <summary>
        /// Erases every block record that carries EG xdata and whose name contains the app's trial
        /// marker.
        /// </summary>
        public static void EraseAllUnwantedTrialNameBlock()
        {
            Bricscad.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            Teigha.DatabaseServices.Database db = doc.Database;
            string trialNameHint = GarteBexApp.Instance().m_strTrialMarker;
            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    BlockTable blkTable;
                    blkTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                    foreach (var item in blkTable)
                    {
                        // Null ids are skipped, and only records that carry EG xdata are checked
                        // against the marker.
                        if (ObjectId.Null != item)
                        {
                            BlockTableRecord entBlock = tr.GetObject(item, OpenMode.ForWrite) as BlockTableRecord;
                            if (ERXXDataHelper.IsValidEGEntity(item))
                            {
                                entBlock.UpgradeOpen();
                                if (entBlock.Name.Contains(trialNameHint))
                                {
                                    ERXBcadHelper.EraseEntity(item);
                                }
                            }
                        }
                    }
                    // The commit keeps the erasures made through the helper.
                    tr.Commit();
                }
            }
        }

        #region TestHelpers
        /// <summary>
        /// Logs each point between "Start" and "End" lines that carry the given message.
        /// </summary>
        public static void LogPoints(IEnumerable<Point3d> points, string msg)
        {
            RenleTra.EGLogger.Instance().Log.Info("Start " + msg);
            foreach (var p in points)
            {
                RenleTra.EGLogger.Instance().Log.Info(string.Format("Point3d: {0},{1},{2}", p.X, p.Y, p.Z));
            }
            RenleTra.EGLogger.Instance().Log.Info("End " + msg);
        }

        public static void LogPoints(IEnumerable<Point2d> points, string msg)
        {
            RenleTra.EGLogger.Instance().Log.Info("Start " + msg);
            foreach (var p in points)
            {
                RenleTra.EGLogger.Instance().Log.Info(string.Format("Point2d: {0},{1}", p.X, p.Y));
            }
            RenleTra.EGLogger.Instance().Log.Info("End " + msg);
        }

        public static void LogVector(Vector3d vec, string msg )
        {
            RenleTra.EGLogger.Instance().Log.Info(string.Format("{0}: Vector3d: {1},{2},{3}", msg, vec.X, vec.Y, vec.Z));
        }

        public static void LogPlane(Teigha.Geometry.Plane pl, string msg)
        {
            RenleTra.EGLogger.Instance().Log.Info(string.Format("{0}: Plane: {1}", msg, pl.Normal.ToString()));
        }
        #endregion
    }
}
