/*
 * Editable grid of BOM line items, driven by the EGSBOMDetails held in DataContext. The Insert key
 * or the context menu adds one blank manual part, but only while no blank line exists; Delete
 * removes the selected row only if it was added manually. LostFocus handlers write name,
 * description, quantity and unit price back to the selected row, and only manual rows accept
 * edits. UpdateBOM is raised after adds, removals and successful quantity or price edits, so a
 * parent can recompute costs; name and description edits do not raise it.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.ComponentModel;       // Because of INotifyPropertyChanged, PropertyChangedEventArgs



//// Using clauses for project
using GarteBex;
using RenleTra;



namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCEGSolarBOMLineItems.xaml
    /// </summary>
    public partial class UCEGSolarBOMLineItems : System.Windows.Controls.UserControl
    {
        #region Constructor / Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public UCEGSolarBOMLineItems()
        {
            InitializeComponent();            
        }
        #endregion

        #region Evnts

        /// <summary>
        /// Raised after changes that can alter totals: adding or removing a manual part, or a
        /// successfully parsed quantity or unit price.
        /// </summary>
        public event EventHandler UpdateBOM;

        #endregion

        #region Properties

        /// <summary>
        /// Null when DataContext is not an EGSBOMDetails; every handler checks for this before
        /// touching the BOM.
        /// </summary>
        private EGSBOMDetails BOM
        {
            get { return this.DataContext as EGSBOMDetails; }

        }
        #endregion

        #region Events

        /// <summary>
        /// Event to support adding (Insert) and removing (Delete) line items in the data grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgLineItems_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Insert)
            {
               if (BOM != null)
                {
                    //if no item is blank
                    if (this.BOM.CheckIfBlankBOMLineItemExists() == false)
                    {
                        BOM.AddNewPartManually();
                        UpdateBOM(sender,e);
                    }
                    else
                    {
                        // Only one blank line item may exist at a time, so a second insert is
                        // refused and logged instead of adding another empty row.
                        EGLogger.Instance().UserLog.Error("Blank BOM line item already present");
                        
                    }

                    
                }
               // The grid is rebuilt even when nothing was added, so it always reflects the BOM's
               // current list.
               this.RefreshDataGrid();
               return;
            }
            if (e.Key == Key.Delete)
            {
                if (BOM != null)
                {
                     EGSBomLineItem partToRemove = dg_BomLineItems.SelectedItem as EGSBomLineItem; 
                    // Automatically generated parts cannot be deleted; selecting one and pressing
                    // Delete only refreshes the grid.
                    if (partToRemove != null && partToRemove.IsManuallyAdded)
                    {
                        BOM.RemoveManualItem(partToRemove);
                        UpdateBOM(sender, e);
                    }
                   
                }
                this.RefreshDataGrid();
            }
        }

        private void RefreshDataGrid()
        {
            EGSBOMDetails theBom = this.BOM;
            if (theBom != null)
            {
                // Clearing ItemsSource first makes the DataGrid drop its current view and read the
                // items again, even if GetBOMLineItems returns the same collection.
                dg_BomLineItems.ItemsSource =null;
                dg_BomLineItems.ItemsSource = theBom.GetBOMLineItems();
                this.UpdateLayout();
            }
        }

        private void txtPartName_LostFocus(object sender, RoutedEventArgs e)
        {
            // The edited TextBox is taken from e.Source; its text is applied to the grid's
            // selected item, not looked up from the row itself.
            TextBox txtBox = e.Source as TextBox;
            if (BOM != null)
            {
                EGSBomLineItem partToUpdate = dg_BomLineItems.SelectedItem as EGSBomLineItem;
                // Only manually added parts take a new name; edits on generated parts are silently
                // ignored.
                if (partToUpdate != null && partToUpdate.IsManuallyAdded)
                    partToUpdate.SetPartName(txtBox.Text);
            }
        }

        private void txtPartDesc_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = e.Source as TextBox;
            if (BOM != null)
            {
                EGSBomLineItem partToUpdate = dg_BomLineItems.SelectedItem as EGSBomLineItem;
                if (partToUpdate!= null && partToUpdate.IsManuallyAdded)
                    partToUpdate.SetPartDescription(txtBox.Text);
            }
        }

        private void txtQuantity_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = e.Source as TextBox;
            int qty = 0;
            // Parsing happens first; for example "12" sets quantity 12 and raises UpdateBOM, while
            // "12.5", "" or "abc" fail and leave the part and the event untouched.
            bool success = Int32.TryParse(txtBox.Text, out qty);
            if (BOM != null)
            {
                EGSBomLineItem partToUpdate = dg_BomLineItems.SelectedItem as EGSBomLineItem;
                if ((partToUpdate != null) && (partToUpdate.IsManuallyAdded))
                {
                    if (success)
                    {
                        partToUpdate.SetQuantity(qty);
                        UpdateBOM(sender, e);
                    } 
                }
            }
        }

        private void txtUnitPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = e.Source as TextBox;
            double unitPrice = 0.00;
            // Parsed with the current culture; text that does not parse leaves the price unchanged
            // and raises no UpdateBOM.
            bool success = Double.TryParse(txtBox.Text, out unitPrice);
            if (BOM != null)
            {
                EGSBomLineItem partToUpdate = dg_BomLineItems.SelectedItem as EGSBomLineItem;
                if ((partToUpdate != null) && (partToUpdate.IsManuallyAdded))
                {
                    if (success)
                    {
                        partToUpdate.SetUnitPrice(unitPrice);
                        UpdateBOM(sender, e);
                    } 
                }
            }
        }

        /// <summary>
        /// Context-menu twin of the Insert key path: same blank-line check, same logging and the
        /// same final grid refresh.
        /// </summary>
        private void cxtMenuAddNewProduct_Click(object sender, RoutedEventArgs e)
        {
            if (BOM != null)
            {
                if (this.BOM.CheckIfBlankBOMLineItemExists() == false)
                {
                    BOM.AddNewPartManually();
                    UpdateBOM(sender, e);
                }
                else
                {
                    EGLogger.Instance().UserLog.Error("Blank BOM line item already present");

                }
            }
            this.RefreshDataGrid();
        }
        #endregion

       


    }
}
