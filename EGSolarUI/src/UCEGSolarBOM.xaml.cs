/*
 * Shows the current document's bill of materials. On construction it clears and regenerates the
 * automatically generated line items, binds this control and the nested specs grid to the BOM,
 * greys out CSV export in trial mode and fills the discount panel. Afterwards the discount panel
 * is refreshed only through the cost-change handler.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.ComponentModel;       // Because of INotifyPropertyChanged, PropertyChangedEventArgs

using System.Windows.Forms;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

using GarteBex;
using EGSolarBOM;
using RenleTra;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCEGSolarBOM.xaml
    /// </summary>
    public partial class UCEGSolarBOM : System.Windows.Controls.UserControl
    {
        #region Constructor / Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public UCEGSolarBOM()
        {
            InitializeComponent();

            {   
                EGSBOMDetails theBOM = GarteBexApp.Instance().TheDocument.BOM;
                // Any automatically generated parts left over are dropped before they are
                // recalculated below.
                if (theBOM.AutomaticallyGeneratedParts != null) theBOM.AutomaticallyGeneratedParts.Clear();
                
                // Setting data context of whole BOM User Control
                this.DataContext = theBOM;

                theBOM.CalculateAutomaticallyGeneratedBOMLineItems();
                // The nested grid gets a direct ItemsSource, not a binding, so it shows the list
                // as returned at this point.
                ucEGSBOMSpecs.dg_BomLineItems.ItemsSource = theBOM.GetBOMLineItems();

                // In trial mode the export button is disabled and dimmed to half opacity, so the
                // export command below cannot be started from here.
                if (GarteBexApp.Instance().TrialMode == true)
                {
                    btnBOMExportToCSV.IsEnabled = false;                    
                    btnBOMExportToCSV.Opacity   = 0.5;
                }
                
                // Discounts are computed once here; later changes reach the panel only through
                // UcEGSBOMSpecs_CostChanged.
                ucEGSBOMDiscountDetails.RefreshDiscountDetails();
                
            }
            
        }

        #endregion

        private void btnExportTocsv_Click(object sender, RoutedEventArgs e)
        {
            EGCmdBOMExportToCSV cmd = new EGCmdBOMExportToCSV();
            cmd.Run();
        }

        /// <summary>
        /// Recomputes the discount display whenever the line items report a cost change, so
        /// discounts follow edits to quantities and prices.
        /// </summary>
        public void UcEGSBOMSpecs_CostChanged(object sender, EventArgs e)
        {
            ucEGSBOMDiscountDetails.RefreshDiscountDetails();
        }
    }
}
