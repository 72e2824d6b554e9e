/*
 * Prompts the user to pick one entity, allowing subentity picks, and reacts to the kind of entity
 * picked. For a face picked on a Solid3d, it checks that the subentity is a face and then tests
 * whether the face normal points upward. For a region, it passes the first face's surface to the
 * geometry helper's sampled-boundary test. Polylines and 3D polylines only get a message.
 * SelectSubEntity sets the Doc, Ed and Db properties that IsSelectedFaceFacingUp later reads, so
 * that method only works after SelectSubEntity has set them.
 */
using Bricscad.ApplicationServices;
using Bricscad.Windows;
using ERXBase;
using GarteBex;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.GraphicsInterface;
using Teigha.BoundaryRepresentation;
using System;
using System.Linq;
using Teigha.Runtime;

namespace EGSolarCad
{
    class EGSelectionHelper
    {
        /// <summary>
        /// Doc, Ed and Db are set at the start of SelectSubEntity and reused by
        /// IsSelectedFaceFacingUp.
        /// </summary>
        private Bricscad.ApplicationServices.Document Doc { get; set; }
        private Bricscad.EditorInput.Editor Ed { get; set; }
        private Teigha.DatabaseServices.Database Db { get; set; }

        public void SelectSubEntity()
        {
            Doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Ed = Doc.Editor;
            Db = Doc.Database;

            FullSubentityPath path = FullSubentityPath.Null;

            // The document is locked for the whole pick, since the transactions below open
            // entities for write.
            using (Doc.LockDocument())
            {
                // Get the subentity type we wish to select
                SubentityType type = SubentityType.Face;

                // Ask the user to select an entity
                Bricscad.EditorInput.PromptSelectionOptions pso = new Bricscad.EditorInput.PromptSelectionOptions();
                pso.MessageForAdding = "\nSelect Entity " + type.ToString() + "(Press Control button to select subentity): ";
                // One pick ends the selection, and AllowSubSelections lets a Control-click return
                // the face rather than the whole entity.
                pso.SingleOnly = true;
                pso.SinglePickInSpace = true;
                pso.AllowSubSelections = true;
                var psr = Ed.GetSelection(pso);
                if (psr.Status == Bricscad.EditorInput.PromptStatus.OK)
                {
                    // Only the first selected object is examined.
                    var so = psr.Value[0];
                    var objId = so.ObjectId;
                    // The class is checked on the ObjectId, so the entity is opened only after its
                    // type is known.
                    if (so.ObjectId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Solid3d))))
                    {
                        Ed.WriteMessage("\nyou selected a Solid3d");
                        using (var tr = Db.TransactionManager.StartTransaction())
                        {
                            Teigha.DatabaseServices.Solid3d s3d = tr.GetObject(objId, OpenMode.ForWrite) as Teigha.DatabaseServices.Solid3d;
                            var full = so.GetSubentities();
                            // Without Control the whole solid is picked and no face comes with it.
                            if (full == null || full.Length == 0)
                            {
                                Ed.WriteMessage("\nNo face selected, please try again with Control held...");
                            }
                            // Check the selected entity type
                            else if (type != full[0].FullSubentityPath.SubentId.Type)
                            {
                                Ed.WriteMessage("\nInvalid Subentity Type: " + (full[0].FullSubentityPath.SubentId.Type).ToString() + ", please try again...");
                            }
                            else
                            {
                                SubentityId sid = full[0].FullSubentityPath.SubentId;
                                // The path is rebuilt from the solid's id and the chosen subentity
                                // id, so IsSelectedFaceFacingUp can pull that face back out
                                // of the solid.
                                path = new FullSubentityPath(new ObjectId[]
                                                            {s3d.ObjectId},
                                                            sid);

                                // IsSelectedFaceFacingUp opens its own transaction, nested inside
                                // tr, to read the solid again.
                                if (IsSelectedFaceFacingUp(path))
                                {
                                    Ed.WriteMessage("\nselected face is valid");
                                }
                                else
                                {
                                    Ed.WriteMessage("\nselected face is invalid");
                                }
                            }
                            // The branch commits and returns, so none of the later type checks run
                            // for a solid.
                            tr.Commit();
                            return;
                        }
                    }
                    else if (so.ObjectId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Teigha.DatabaseServices.Region))))
                    {
                        Ed.WriteMessage("\nyou selected a region");
                        using (var tr = Db.TransactionManager.StartTransaction())
                        {
                            Teigha.DatabaseServices.Region region_ent = tr.GetObject(so.ObjectId, OpenMode.ForWrite) as
                                Teigha.DatabaseServices.Region;
                            ExternalBoundedSurface regionSurface = null;
                            // Only the first face of the region's boundary representation is used;
                            // its surface is taken before the Brep is disposed.
                            using (Brep brep_obj = new Brep(region_ent))
                            {
                                regionSurface = brep_obj.Faces.FirstOrDefault().Surface as ExternalBoundedSurface;
                            }
                            EGSolarGeometryHelper.GetSampledBoundaryTest(regionSurface);
                            tr.Commit();
                            return;
                        }
                    }
                    else if (objId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Teigha.DatabaseServices.Polyline))))
                    {
                        Ed.WriteMessage("\nyou selected a Polyline");
                    }
                    else if (objId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(Polyline3d))))
                    {
                        Ed.WriteMessage("\nyou selected a 3DPolyline");
                    }
                    else
                    {
                        Ed.WriteMessage("\nYou should select a face of a solid or a region or a 2D polyline or a 3D polyline. Please try again...");
                    }
                }
                else
                {
                    // Any status other than OK, such as Cancel, is printed and nothing else
                    // happens.
                    Ed.WriteMessage("\n Select subentityprompt status =" + psr.Status.ToString());
                }
            }
        }

        /// <summary>
        /// Returns true only when the extracted subentity is a Region whose normal has a positive
        /// Z. For example, (0, 0.6, 0.8) gives true, while a vertical face with normal (1, 0, 0)
        /// gives false. A subentity that is not a Region also gives false. The transaction is only
        /// read from and is not committed.
        /// </summary>
        private bool IsSelectedFaceFacingUp(FullSubentityPath subEntityPath)
        {
            bool status = false;
            using (var tr = Db.TransactionManager.StartTransaction())
            {
                ObjectId[] ids = subEntityPath.GetObjectIds();
                Entity solidObj = tr.GetObject(ids[0], OpenMode.ForWrite) as Entity;
                // GetSubentity returns a separate entity for the face, which the using block
                // disposes.
                using (var face = solidObj.GetSubentity(subEntityPath))
                {
                    Teigha.DatabaseServices.Region solidFace = face as Teigha.DatabaseServices.Region;
                    if (solidFace != null)
                    {
                        Vector3d faceNormal = solidFace.Normal;

                        if (faceNormal.Z > 0)
                        {
                            status = true;
                        }
                    }
                }
            }
            return status;
        }
    }
}
