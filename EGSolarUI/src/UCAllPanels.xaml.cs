/*
 * Edits a panel library bound as DataContext. It lists panel-spec IDs, shows the selected spec in
 * a child editor, and lets the user add a spec, delete the selected one after a yes/no
 * confirmation, choose a currency and rename the library. After an add or delete, the list's
 * ItemsSource is reset from the library's ID collection so the list shows the change. The chosen
 * ID is kept in a property so it can be put back into the list on load, and the child editor
 * receives the library whenever DataContext changes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using RenleTra;
using GarteBex;


namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCAllPanels.xaml
    /// </summary>
    public partial class UCAllPanels : UserControl
    {
        public UCAllPanels()
        {
            InitializeComponent();
        }

        #region Private members

        private EGPanelLibrary CurrentLibrary
        {
            get { return this.DataContext as EGPanelLibrary; }
        }

        #endregion

        #region Event handlers

        private void lsbPanelSpecs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lsbxPanelSpecs = sender as ListBox;
            SelectedPanelSpecID = lsbxPanelSpecs.SelectedValue as EGID;
            EGSPanelSpec panelSpec = CurrentLibrary.GetPanelSpec(SelectedPanelSpecID);

            ucPanelSpec.DataContext = panelSpec;
        }

        private void BtnDeletePanelSpec_Click(object sender, RoutedEventArgs e)
        {
            // With no spec selected nothing is removed, but the list below is still refreshed.
            if(null != SelectedPanelSpecID)
            {
                var userResponse = GarteBexApp.Instance().UserResponse;
                string strCaption = "EG Panel Library";
                if (UserResponseResult.eYes == userResponse.GetYesNoConfirmation(
                    "Are you sure you want to delete the panel specification?", strCaption))
                {
                    EGSPanelSpec panelSpec = CurrentLibrary.GetPanelSpec(SelectedPanelSpecID);
                    CurrentLibrary.RemovePanelSpec(panelSpec);
                }
            }

            // Reassigning ItemsSource reloads the IDs from the library, and UpdateLayout makes the
            // list re-measure at once.
            lsbPanelSpecs.ItemsSource = CurrentLibrary.AllPanelSpecIDs;
            lsbPanelSpecs.UpdateLayout();
        }

        private void btnAddPanelSpec_Click(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec newPanelSpec = new EGSPanelSpec();
            // A spec built with the default constructor is added, and its ID appears once the list
            // is refreshed below.
            CurrentLibrary.AddPanelSpec(newPanelSpec);

            lsbPanelSpecs.ItemsSource = CurrentLibrary.AllPanelSpecIDs;
            lsbPanelSpecs.UpdateLayout();
        }

        public EGID SelectedPanelSpecID { get; set; }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the stored ID as the list's selection; if this changes the selection,
            // SelectionChanged fires and fills the spec editor.
            lsbPanelSpecs.SelectedValue = SelectedPanelSpecID;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ucPanelSpec.ParentPanelLibrary = CurrentLibrary;
        }

        private void CmbCurrency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo box items are string pairs; only the Key is passed to the library as the
            // currency.
            KeyValuePair<string, string> selectedCurrencyInfo = 
                ((KeyValuePair<string, string>)(sender as ComboBox).SelectedItem);

            CurrentLibrary.SetCurrency(selectedCurrencyInfo.Key);
        }

        private void TxtPanelLibrary_LostFocus(object sender, RoutedEventArgs e)
        {
            string strLibraryName = (sender as TextBox).Text;
            // Blank or whitespace-only names are ignored, so the library keeps its previous name.
            if (!string.IsNullOrWhiteSpace(strLibraryName))
            {
                CurrentLibrary.SetLibraryName(strLibraryName);
            }
        }
        #endregion
    }
}
