/*
 * Registers the plug-in with the CAD host through the assembly attribute and defines the commands
 * the user types. Initialize builds the shared model through the GarteBexApp singleton. It then
 * loads any project stored in the active drawing and hooks the drawing's save event so the project
 * is written back. Every command then reads or edits that one shared document. Most dialog
 * commands take a memento first and restore it when the dialog is cancelled, which undoes edits
 * made live through data binding. PlaceArray is public and static so it can run without the
 * command; it ties selection, a jig, the project and the drawing model together.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using EGSolarUI;
using ERXBase;
using GarteBex;
using MathNet.Spatial.Euclidean;
using RenleTra;
using Teigha.BoundaryRepresentation;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

[assembly: ExtensionApplication(typeof(EGSolarCad.EGSolarPlugin))]

namespace EGSolarCad
{
    /// <summary>
    /// The plug-in's start: the CAD host calls Initialize when it loads the plug-in, which joins
    /// the model, the user interface and the drawing. Each command runs one job.
    /// </summary>
    public class EGSolarPlugin : IExtensionApplication
    {
        private static GarteBexApp App => GarteBexApp.Instance();
        /// <summary>
        /// Evaluated on every access, so commands always see the document currently held by the
        /// app, including one created or read after start.
        /// </summary>
        private static GarteBexDocument Doc => GarteBexApp.Instance().TheDocument;
        /// <summary>
        /// Always the drawing that is active at the moment of the call, not the one active when the
        /// plug-in loaded.
        /// </summary>
        private static Document CadDoc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// Without a valid licence the plug-in runs in trial mode. A project saved in the drawing
        /// replaces the new one, and saving the drawing stores the project in it.
        /// </summary>
        public void Initialize()
        {
            // Captured once so the save handler below stays bound to this drawing even after
            // another drawing becomes active.
            Document cadDoc = CadDoc;
            // Set first, so every later step that may question the user has a way to ask.
            App.UserResponse = new EGUserResponse();
            // Any licence check result other than NoError turns trial mode on.
            App.SetTrialMode(EGCmdLicCheck.IsLicValid() != EGLicError.NoError);
            App.SetPVWattsAPIKeyFromINIFile();
            App.InitializeLibraryManager();
            App.CreateNewDocument();
            // The enum name is passed as text: UnitsValue.Meters gives "Meters", which the plug-in
            // tests check.
            Doc.SetDwgUnit(cadDoc.Database.Insunits.ToString());
            EGLogger.Instance().AddUserAppender(new ERXBcadLogger("EGSolarUserLog"));
            // May replace the new document with the project stored in the drawing; stored data
            // that is not a project keeps the new document and tells the user.
            new EGSolarBCadDocReader(cadDoc).Read();
            if (!App.TrialMode)
            {
                // Only blocks whose names carry the trial marker are erased; other blocks stay.
                EGSolarBcadHelper.EraseAllUnwantedTrialNameBlock();
            }
            // Runs before each save of this database and stays attached for the life of the
            // database; the drawing store tests show that a write in trial mode leaves the stored
            // project as it was.
            cadDoc.Database.BeginSave += (sender, e) => new EGSolarBCadDocWriter(cadDoc).Write();
        }

        public void Terminate()
        {
        }

        [CommandMethod("EGSCREATEARRAY")]
        public void CreateArray()
        {
            var arr = new EGSPanelsArray();
            // The dialog edits arr directly; the array is placed only on OK with a spec chosen,
            // otherwise it is dropped and never enters the project.
            if (EGUIHelper.ShowDialogPopup(new EGDlgHost("Panel array", new UCPanelArrayDetails { DataContext = arr }, DlgButtonStyle.OkCancel))
                && arr.PanelSpecId != null)
            {
                PlaceArray(arr);
            }
        }

        /// <summary>
        /// Picks a roof region or a face of a solid, drags the array over it until a position is
        /// picked, then adds the array with its panels to the project and its model to the drawing.
        /// </summary>
        public static void PlaceArray(EGSPanelsArray arr)
        {
            Editor ed = CadDoc.Editor;
            var pso = new PromptSelectionOptions();
            pso.MessageForAdding = "\nSelect a roof region or a face of a solid: ";
            pso.SingleOnly = true;
            // SingleOnly with SinglePickInSpace ends the prompt after one pick, and
            // AllowSubSelections lets a Ctrl pick return a single face of a solid.
            pso.SinglePickInSpace = true;
            pso.AllowSubSelections = true;
            PromptSelectionResult psr = ed.GetSelection(pso);
            // A cancelled or failed selection ends the command with no change.
            if (psr.Status != PromptStatus.OK)
            {
                return;
            }
            ExternalBoundedSurface roof;
            using (Transaction tr = CadDoc.Database.TransactionManager.StartTransaction())
            {
                Entity face = tr.GetObject(psr.Value[0].ObjectId, OpenMode.ForRead) as Entity;
                // A solid picked whole has no subentities, so the user is told to retry with Ctrl
                // and no array is added; only the first selected face is used.
                if (face is Solid3d)
                {
                    SelectedSubObject[] faces = psr.Value[0].GetSubentities();
                    if (faces == null || faces.Length == 0)
                    {
                        ed.WriteMessage("\nNo face selected, please try again with Control held...");
                        // Returning here disposes the transaction without Commit; only reads were
                        // made inside it.
                        return;
                    }
                    face = face.GetSubentity(faces[0].FullSubentityPath);
                }
                // Only the first Brep face is read, and its surface is kept after the Brep is
                // disposed; as gives null when that surface is not an ExternalBoundedSurface.
                using (Brep brep = new Brep(face))
                {
                    roof = brep.Faces.First().Surface as ExternalBoundedSurface;
                }
                tr.Commit();
            }

            // The roof is reduced to a sampled boundary that the jig uses to keep panels inside
            // it.
            var jd = new EGJDCreatePanelArray(arr, EGSolarGeometryHelper.GetSampledBoundaryTest(roof));
            var jig = new ERXDrawJig();
            jig.AddStep(new EGJigStepCreateArrayTest(jd));
            jig.Initialize();
            // The project and the drawing change only when the jig ends with OK and placed at
            // least one panel; a cancel or an empty layout leaves both untouched.
            if (jig.Run(ed) == PromptStatus.OK && jd.PanelInstCadData.Any())
            {
                // Every instance takes the array's spec id, with its position and in-plane axes
                // taken from the jig.
                arr.SetPanelInstances(jd.PanelInstCadData.Select(p => new EGSPanelInstance(arr.PanelSpecId, p.Location3D, p.UnitWidthDir, p.UnitHeightDir)));
                Doc.AddPanelArray(arr);
                // The model is built after the array joins the project, as one block reference
                // tagged with the array's invariant name.
                EGSolarBcadHelper.CreateUpdateArrayModel(arr);
                ed.WriteMessage($"\n{arr.Name}: {arr.PanelCount} panels");
            }
        }

        [CommandMethod("EGSARRAYINFO")]
        public void ArrayInfo()
        {
            EGSPanelsArray arr = EGSolarBcadHelper.SelectSingleArray();
            // SelectSingleArray gives null when no array was picked, and then no dialog is shown;
            // the dialog result is not used.
            if (arr != null)
            {
                EGUIHelper.ShowDialogPopup(new EGDlgHost("Array information", new UCArrayInfo { DataContext = arr }, DlgButtonStyle.OkCancel));
            }
        }

        [CommandMethod("EGSDELETEARRAY")]
        public void DeleteArray()
        {
            EGSPanelsArray arr = EGSolarBcadHelper.SelectSingleArray();
            if (arr != null)
            {
                // The drawing model is erased first and the array then leaves the project, so
                // neither store keeps it.
                EGSolarBcadHelper.DeleteArray(arr);
                Doc.RemovePanelArray(arr);
            }
        }

        [CommandMethod("EGSARRAYS")]
        public void AllArrays()
        {
            EGUIHelper.ShowDialogPopup(new EGDlgHost("All arrays", new UCAllArrays { DataContext = Doc }, DlgButtonStyle.OkCancel));
        }

        [CommandMethod("EGSPANELS")]
        public void AllPanels()
        {
            EGUIHelper.ShowDialogPopup(new EGDlgHost("All panels", new UCAllPanels { DataContext = Doc.CurrentPanelLibrary }, DlgButtonStyle.OkCancel));
        }

        [CommandMethod("EGSLIBRARY")]
        public void Libraries()
        {
            var view = new UCLibraryManager { DataContext = App.LibManager };
            if (EGUIHelper.ShowDialogPopup(new EGDlgHost("Panel libraries", view, DlgButtonStyle.OkCancel)))
            {
                // The flag given to MergeDeletedLibraries follows the dialog result; only on OK
                // are the libraries added in the dialog published.
                App.LibManager.MergeDeletedLibraries(true);
                App.LibManager.PublishPanelLibraries(view.AddedLiberiesInMemory);
            }
            else
            {
                App.LibManager.MergeDeletedLibraries(false);
            }
        }

        [CommandMethod("EGSPROJECT")]
        public void Project()
        {
            // The memento must be taken before the dialog opens, because the picker's event
            // switches the document's library at once; Cancel restores it.
            var caretaker = new EGSLibraryDetailsCareTaker { Memento = Doc.SaveMemento() };
            var picker = new UCManufacturerAndLibrary();
            picker.SetupSelectedLibInUI(Doc.CurrentPanelLibrary);
            picker.UpdatePanelSpecs += (sender, e) => Doc.SetPanelLibrary(picker.SelectedManufacturer, picker.SelectedLibrary);
            var views = new StackPanel();
            views.Children.Add(new UCProjectData { DataContext = Doc });
            views.Children.Add(picker);
            // The project data and the library picker share one dialog, stacked.
            if (!EGUIHelper.ShowDialogPopup(new EGDlgHost("Project", new UserControl { Content = views }, DlgButtonStyle.OkCancel)))
            {
                Doc.RestoreMemento(caretaker.Memento);
            }
        }

        [CommandMethod("EGSLOCATION")]
        public void Location()
        {
            var caretaker = new EGSLocationDetailsCareTaker { Memento = Doc.LocationDetails.SaveMemento() };
            var view = new UCLocationDetails { DataContext = Doc.LocationDetails };
            view.SelectSolarNorth += (sender, e) =>
            {
                // StartUserInteraction lets the user pick points in the drawing while the modal
                // dialog is open, and disposing it hands control back to the dialog.
                using (CadDoc.Editor.StartUserInteraction(System.Windows.Window.GetWindow(view))) { SelectSolarNorth(); }
            };
            if (!EGUIHelper.ShowDialogPopup(new EGDlgHost("Location", view, DlgButtonStyle.OkCancel)))
            {
                Doc.LocationDetails.RestoreMemento(caretaker.Memento);
            }
        }

        /// <summary>
        /// The geographic north points from the first picked point to the second.
        /// </summary>
        private static void SelectSolarNorth()
        {
            Editor ed = CadDoc.Editor;
            PromptPointResult from = ed.GetPoint("\nPick the south end of the north direction: ");
            // The second point is asked only after a good first one; otherwise the failed result
            // is reused so the check below fails as well.
            PromptPointResult to = from.Status == PromptStatus.OK ? ed.GetPoint("\nPick the north end: ") : from;
            if (to.Status == PromptStatus.OK)
            {
                // Z is dropped, so only the plan direction counts: picks at (0,0) and (0,10) give
                // north (0,10,0).
                Doc.LocationDetails.SetGeograhicNorth(new Vector3D(to.Value.X - from.Value.X, to.Value.Y - from.Value.Y, 0));
            }
        }

        [CommandMethod("EGSENERGYSETTINGS")]
        public void EnergySettings()
        {
            var caretaker = new EGSEnergyAnalysisCaretaker { Memento = Doc.EnergyAnalysis.SaveMemento() };
            // The dialog gets no DataContext here; Cancel restores the energy analysis settings
            // from the memento.
            if (!EGUIHelper.ShowDialogPopup(new EGDlgHost("Energy settings", new UCEnergyInputParameters(), DlgButtonStyle.OkCancel)))
            {
                Doc.EnergyAnalysis.RestoreMemento(caretaker.Memento);
            }
        }

        [CommandMethod("EGSENERGY")]
        public void Energy()
        {
            // No memento is taken, so whatever the dialog changes is kept.
            EGUIHelper.ShowDialogPopup(new EGDlgHost("Energy analysis", new UCEnergyAnalysis { DataContext = Doc }, DlgButtonStyle.OkCancel));
        }

        [CommandMethod("EGSBOM")]
        public void BillOfMaterials()
        {
            var caretaker = new EGSBOMDetailsCareTaker { Memento = Doc.BOM.SaveMemento() };
            // Cancel restores the bill of materials as it was before the dialog.
            if (!EGUIHelper.ShowDialogPopup(new EGDlgHost("Bill of materials", new UCEGSolarBOM(), DlgButtonStyle.OkCancel)))
            {
                Doc.BOM.RestoreMemento(caretaker.Memento);
            }
        }

        [CommandMethod("EGSLICENSE")]
        public void License()
        {
            var view = new UCLicenseDetails();
            if (EGUIHelper.ShowDialogPopup(new EGDlgHost("Licence", view, DlgButtonStyle.OkCancel)))
            {
                // Activation runs only when a licence file was given, and its result resets trial
                // mode, so a failed activation turns trial mode on even in a licensed session.
                if (!string.IsNullOrEmpty(view.LicFilePath))
                {
                    // The activation time passed is the current UTC time.
                    EGLicError result = EGLicCheckerAPI.ActivateLicense(view.UserName, DateTime.UtcNow, view.LicFilePath, EGEnvironment.LicenseFilePath);
                    App.SetTrialMode(result != EGLicError.NoError);
                    CadDoc.Editor.WriteMessage("\n" + result.ToMessage());
                }
                // The key is stored in the INI file and in the app, independently of the licence
                // step above.
                if (!string.IsNullOrEmpty(view.PVWattsAPIKey))
                {
                    var ini = new EGINIHelper();
                    ini.Open();
                    ini.SaveINIKey(ini.PVWattsAPIKey, view.PVWattsAPIKey);
                    ini.Write();
                    App.SetPVWattsAPIKey(view.PVWattsAPIKey);
                }
            }
        }

        [CommandMethod("EGSABOUT")]
        public void About()
        {
            var views = new StackPanel();
            views.Children.Add(new UCEGSolarAbout());
            views.Children.Add(new UCCompanyInfo());
            EGUIHelper.ShowDialogPopup(new EGDlgHost("About", new UserControl { Content = views }, DlgButtonStyle.OkCancel));
        }

        [CommandMethod("EGSSELECTFACE")]
        public void SelectFace()
        {
            // Reports on the editor what kind of entity or face was picked, as the selection tests
            // show.
            new EGSelectionHelper().SelectSubEntity();
        }
    }
}
