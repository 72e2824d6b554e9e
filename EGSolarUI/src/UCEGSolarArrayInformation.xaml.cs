/*
 * Shows information for a panel array bound as DataContext and opens a modal energy analysis
 * dialog for it. The dialog opens only when an array is bound and it has both a panel spec ID and
 * energy info. After the dialog closes, the warning image's binding is refreshed so it reflects
 * any change made during the analysis, and the dialog reference is cleared.
 */
using System.Windows;
using System.Windows.Controls;

using RenleTra;
using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCEGSolarArrayInformation.xaml
    /// </summary>
    public partial class UCEGSolarArrayInformation : UserControl
    {
        public UCEGSolarArrayInformation()
        {
            InitializeComponent();
        }

        #region private members
        /// <summary>
        /// Set only while the dialog is shown; it is null before and after.
        /// </summary>
        private EGFormsDlgHost EnergyAnalysisDlg;
        private EGSPanelsArray CurrentPanelsArray
        {
            get { return this.DataContext as EGSPanelsArray; }
        }
        #endregion

        #region event handlers

        private void EnergyAnalysis_Click(object sender, RoutedEventArgs e)
        {
            if (null != CurrentPanelsArray && CurrentPanelsArray.PanelSpecId != null && null != CurrentPanelsArray.ArrayEnergyInfo)
            {
                UCEGEnergyAnalysis ucEGEnergyAnalysis = new UCEGEnergyAnalysis();

                ucEGEnergyAnalysis.DataContext = CurrentPanelsArray;

                EnergyAnalysisDlg = new EGFormsDlgHost("Solar energy analysis", ucEGEnergyAnalysis);
                EnergyAnalysisDlg.ShowDialog();

                UpdateWarningImageVisibility();

                EnergyAnalysisDlg = null;
            }
        }
        #endregion

        #region private methods
        private void UpdateWarningImageVisibility()
        {
            //Update UI
            object currentObj = imgWarning.DataContext;
            // Resetting the image's DataContext to null and back makes its bindings re-evaluate
            // against the same object.
            imgWarning.DataContext = null;
            imgWarning.DataContext = currentObj;
        }
        #endregion
    }
}
