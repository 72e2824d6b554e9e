/*
 * Edits the EGSPanelsArray held in the DataContext through three dialogs: a library picker that
 * assigns a panel spec, a spec viewer used in info-only mode, and a spacing editor. The OnlyInfo
 * flag switches between editing and viewing by disabling the preference and angle groups and
 * making the spacing dialog read-only. Before the spacing dialog opens, a snapshot is stored in
 * PanelSpacingCaretaker so that Cancel can restore it. A placement change recomputes tilt and
 * azimuth, then rebinds the DataContext to refresh the view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RenleTra;
using GarteBex;


namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCPanelArrayDetails.xaml
    /// </summary>
    public partial class UCPanelArrayDetails : UserControl
    {

        #region private
        /// <summary>
        /// Recreated on each click, so no earlier selection carries over between openings.
        /// </summary>
        private UCPanelLibrary UCPanelLib;
        private UCPanelSpec UCPanelSpec;
        /// <summary>
        /// Holds the snapshot taken when the spacing dialog opened; the Cancel handler restores
        /// from it.
        /// </summary>
        public EGSPanelSpacing.EGSPanelSpacingCareTaker PanelSpacingCaretaker;
        private bool OnlyInfo = false;
        /// <summary>
        /// Set only while the spacing dialog is open and cleared once ShowDialog returns, so the OK
        /// handler can close it.
        /// </summary>
        EGFormsDlgHost SpacingDlg;
        private EGSPanelsArray CurrentPanelsArray
        {
            get
            {
                return this.DataContext as EGSPanelsArray;
            }
        }
        #endregion

        #region public_methods 
        public UCPanelArrayDetails()
        {
            InitializeComponent();
        }
        
        public void SetOnlyInfo(bool value)
        {
            // Repeating the current value is skipped, so the groups only change on a real switch.
            if (value != OnlyInfo)
                {
                    OnlyInfo = value;
                    SetSolarParametersEnabled(!OnlyInfo);
                    
                }
        }
        #endregion

        private void BtnAllPanelSpecs_Click(object sender, RoutedEventArgs e)
        {
            if (!OnlyInfo)
            { 
                UCPanelLib = new UCPanelLibrary();
                UCPanelLib.DataContext = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary;

                bool isOK = EGUIHelper.ShowDialogPopup(new EGDlgHost("All Panel Specifications", UCPanelLib, DlgButtonStyle.OkCancel));
                // The selection is read even after Cancel, but it is only applied when isOK is
                // true.
                EGID theID = UCPanelLib.SelectedPanelSpecID;
                // Cancel, or a null ID taken as no selection, leaves the array and its label unchanged.
                if (isOK && theID != null && CurrentPanelsArray != null)
                {
                    CurrentPanelsArray.SetPanelSpecID(theID);
                    // The label shows the name looked up in the library by the same ID that was
                    // just stored.
                    EGSPanelSpec currPanelSpec = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(theID);
                    txtPanelSpec.Content = currPanelSpec.Name;
                }
            }
            else if (CurrentPanelsArray != null)
            {
                this.UCPanelSpec = new UCPanelSpec();
                this.UCPanelSpec.ParentPanelLibrary = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary;

                //PanelSpec instance from library and set the panelspec instance to usercontrol
                EGSPanelSpec thepanelspec = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(CurrentPanelsArray.PanelSpecId);
                this.UCPanelSpec.DataContext = thepanelspec;
                
                // The dialog result is not used here.
                EGUIHelper.ShowDialogPopup(new EGDlgHost("Panel Specifications", UCPanelSpec, DlgButtonStyle.OkCancel));

            }
        }
     
        private void Dlg_OKClickedSpacing(object sender, RoutedEventArgs e)
        {
            // The snapshot returned here is discarded, so the caretaker keeps the one taken when
            // the dialog opened.
            CurrentPanelsArray.PanelSpacing.SaveMemento();
            if (SpacingDlg != null)
            {
                SpacingDlg.Close();
            }
        }

        private void Dlg_CancelClickedSpacing(object sender, RoutedEventArgs e)
        {
            if (PanelSpacingCaretaker != null)
            {
                // Rolls the spacing back to its state when the dialog opened; this handler does
                // not close the dialog.
                CurrentPanelsArray.PanelSpacing.RestoreMemento(PanelSpacingCaretaker.Memento);
            }
            
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void SetSolarParametersEnabled(bool bEnable)
        {
            gbArrayPref.IsEnabled = bEnable;
            gbArrayPlacementAngles.IsEnabled = bEnable;
        }

        private void UpdateArrayDetails()
        {
            // Captured first because CurrentPanelsArray reads the DataContext, which is null after
            // the next step.
            EGSPanelsArray theArrayDetails = CurrentPanelsArray;

            //Force UI update, otherwise sometimes it won't be updated correctly. 
            this.DataContext = null;
            this.DataContext = theArrayDetails;
        }
        private void PanelSpacing_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentPanelsArray != null && CurrentPanelsArray.PanelSpacing != null)
            {
                UCPanelsAndRowsSpacing ucPanelsAndRowsSpacing = new UCPanelsAndRowsSpacing();
                ucPanelsAndRowsSpacing.DataContext = CurrentPanelsArray.PanelSpacing;
                ucPanelsAndRowsSpacing.IsSpacingEditable = !OnlyInfo;
                SpacingDlg = new EGFormsDlgHost("Panels and rows spacing", ucPanelsAndRowsSpacing);
                // Both handlers are attached before the modal ShowDialog call, so they are in
                // place while the dialog runs.
                SpacingDlg.OKClicked += Dlg_OKClickedSpacing;
                SpacingDlg.CancelClicked += Dlg_CancelClickedSpacing;
                PanelSpacingCaretaker = new EGSPanelSpacing.EGSPanelSpacingCareTaker();
                // The snapshot is taken before the dialog opens, so Cancel can undo every edit
                // made in it.
                PanelSpacingCaretaker.Memento = CurrentPanelsArray.PanelSpacing.SaveMemento();
                SpacingDlg.ShowDialog();
                // ShowDialog blocks until the dialog closes, so clearing the field here ends the
                // dialog's lifetime for the OK handler.
                SpacingDlg = null;
            }
        }

        private void UcEGSArrayTiltAngleByPlacementChanged(object sender,
           EventArgs e)
        {
            if (CurrentPanelsArray != null)
            {
                // Tilt is recomputed from the new placement before the default azimuth is applied;
                // the rebind then shows both values.
                CurrentPanelsArray.UpdatTiltByPlacement();
                CurrentPanelsArray.SetDefaultAzimuth();
                UpdateArrayDetails();
            }
        }
       }
}
