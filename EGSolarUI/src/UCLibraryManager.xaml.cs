/*
 * Manages panel libraries held by the EGLibraryManager in DataContext. The nested ucMfgAndLib
 * selector supplies the chosen manufacturer and library names, CurrentLib resolves them to a
 * library, and that library becomes the DataContext of the ucPanelLibrary spec view. Importing a
 * CSV, adding a custom library and removing one all end by selecting a library in the selector.
 * Libraries imported or created here are also recorded in a list exposed as AddedLiberiesInMemory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using System.ComponentModel;       // Because of INotifyPropertyChanged, PropertyChangedEventArgs


using System.IO;

//// Using clauses for project
using GarteBex;
using RenleTra;


namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCLibraryManager.xaml
    /// </summary>
    public partial class UCLibraryManager : System.Windows.Controls.UserControl
    {
        #region Constructor / Initialization
        

        /// <summary>
        /// Constructor
        /// </summary>
        public UCLibraryManager()
        {
            InitializeComponent();

        }
        #endregion

        #region Properties

        /// <summary>
        /// This control never sets its own DataContext; members below use this property without a
        /// null check, so an EGLibraryManager must be there before they run.
        /// </summary>
        private EGLibraryManager CurrentLibraryManager
        {
           get { return this.DataContext as EGLibraryManager; }
        }

        private string SelectedLibrary
        {
            get { return ucMfgAndLib.SelectedLibrary; }
        }
        private string SelectedManufacturer
        {
            get { return ucMfgAndLib.SelectedManufacturer; }
        }
        private EGPanelLibrary CurrentLib
        {
            get
            {
                // Both manufacturer and name must match; a library name under a different
                // manufacturer yields null.
                return CurrentLibraryManager.PanelLibraries
                  .FirstOrDefault(x => x.Manufacturer == this.SelectedManufacturer && x.Name == this.SelectedLibrary);
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Libraries imported or created through this control, kept so callers can tell them apart
        /// from the ones already loaded.
        /// </summary>
        List<EGPanelLibrary> m_AddedLibsInMemory = new List<EGPanelLibrary>();
        #endregion

        #region Events

        public IEnumerable<EGPanelLibrary> AddedLiberiesInMemory
        {
            get { return m_AddedLibsInMemory; }
        }
        private void btnImportPanelLibrary_Click(object sender, RoutedEventArgs e)
        {
           // Create OpenFileDialog
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Title = "Open CSV File";

            // Set filter for file extension and default file extension 
            dlg.Filter = "CSV Files (*.csv)|*.csv";

            // Display OpenFileDialog by calling ShowDialog method 
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = dlg.FileName;
                // A null result means nothing was imported, so nothing is recorded or selected.
                var pl = CurrentLibraryManager.ImportPanelLibrary(filename);
                if (pl != null)
                {
                    m_AddedLibsInMemory.Add(pl);
                    ucMfgAndLib.SetupSelectedLibInUI(pl);
                }




            }


        }

        private void btnRemovePanelLibrary_Click(object sender, RoutedEventArgs e)
        {
            
            if (this.SelectedLibrary != null)
            {
                if (GarteBexApp.Instance().UserResponse.GetYesNoConfirmation("Are you sure you want to delete the library?", "EG Library Manager") == UserResponseResult.eYes)
                {
                    // CurrentLib is resolved before removal, because once the manager drops the
                    // library it can no longer be found by name.
                    if (m_AddedLibsInMemory.Contains(this.CurrentLib))
                        m_AddedLibsInMemory.Remove(this.CurrentLib);
                    // Removal is by library name alone, while CurrentLib also matches on
                    // manufacturer.
                    CurrentLibraryManager.RemovePanelLibrary(this.SelectedLibrary);

                    // After removal, another library of the same manufacturer is selected, or the
                    // manager's default if none is left.
                    var pl = CurrentLibraryManager.PanelLibraries
                       .FirstOrDefault(x => x.Manufacturer == this.SelectedManufacturer);
                    if (pl == null)
                        pl = CurrentLibraryManager.GetDefaultLibrary();
                    ucMfgAndLib.SetupSelectedLibInUI(pl);
                    UpdatePanelLibrary();
                    
                }
            }

        }

        public void UcMfgAndLib_UpdatePanelSpecs(object sender, EventArgs e)
        {
            UpdatePanelLibrary();
        }

        private void UpdatePanelLibrary()
        {
                // Null when the selection matches no library, leaving the spec view with no data
                // context.
                ucPanelLibrary.DataContext = this.CurrentLib;

            
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
           EGLibraryInfo info = new EGLibraryInfo( "Custom", "USD", Enumerable.Empty<EGSPanelSpec>());
           // The name comes from the next library id, for example id 3 gives "CustomLib3".
           var newLib = new EGPanelLibrary(string.Format("CustomLib{0}", CurrentLibraryManager.GetNextPanelLibId()), false, info);

            // The new library starts with one empty panel spec, so the spec view has a row to
            // edit.
            var spec = new EGSPanelSpec();
           newLib.AddPanelSpec(spec);
            CurrentLibraryManager.AddPanelLibrary(newLib);
            m_AddedLibsInMemory.Add(newLib);
            ucMfgAndLib.SetupSelectedLibInUI(newLib);
        }

        private void UcPanelLibrary_UpdatePanelLibraries(object sender, EventArgs e)
        {
            UpdatePanelLibraries(sender,e);
        }

        private void UpdatePanelLibraries(object sender, EventArgs e)
        {
            // Re-selects the library currently held by the spec view, so the selector follows
            // changes made there.
            var pl = ucPanelLibrary.DataContext as EGPanelLibrary;
            ucMfgAndLib.SetupSelectedLibInUI(pl);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
           // Selects the manager's default library on load, which needs DataContext to be set by
           // then.
           ucMfgAndLib.SetupSelectedLibInUI(CurrentLibraryManager.GetDefaultLibrary());
        }
        #endregion

        
    }
}
