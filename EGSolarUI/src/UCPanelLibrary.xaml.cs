/*
 * Code-behind for a control whose DataContext is a panel library and whose grid, dgLibraries,
 * lists that library's panel specs. Each text box's LostFocus handler writes its value to the spec
 * selected in the grid, using that spec's setter. Numbers are written only when the text parses,
 * and text only when it is not blank. Nothing is written when no spec is selected. The unit and
 * currency combo boxes write their selected key to the library itself. The Insert and Delete keys
 * add or remove specs only while the library is unpublished, and list changes are shown by
 * resetting the DataContext.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    ///  Interaction logic for UCPanelLibrary.xaml
    /// </summary>
    public partial class UCPanelLibrary : UserControl
    {
        /// <summary>
        /// Raised each time the library-name box loses focus, whether or not the name was applied;
        /// the sender and args are those of the focus event.
        /// </summary>
        public event EventHandler UpdatePanelLibraries;    

        public UCPanelLibrary()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The library being edited, or null when the DataContext holds anything else.
        /// </summary>
        private EGPanelLibrary CurrentLib
        {
            get
            {
                return this.DataContext as EGPanelLibrary;
            }
        }

        private EGSPanelSpec SelectedPanelSpec
        {
            get
            {
                return this.dgLibraries.SelectedItem as EGSPanelSpec;
            }
        }

        /// <summary>
        /// Id of the spec selected in the grid, or null when no row is selected or the selected
        /// item is not an EGSPanelSpec.
        /// </summary>
        public EGID SelectedPanelSpecID
        {
            get
            {
                if (this.SelectedPanelSpec == null)
                {
                    return null;
                }
                else
                {
                    return this.SelectedPanelSpec.Id;
                }
            }
        }

        /// <summary>
        /// Blank or whitespace-only names are ignored, so the spec keeps its previous name.
        /// </summary>
        private void TxtName_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            string name = (sender as TextBox).Text;

            if (dgPanel != null && !string.IsNullOrWhiteSpace(name))
            {
                dgPanel.SetPanelSpecName(name);
            }

        }

        /// <summary>
        /// double.TryParse uses the current culture and allows group separators, so under an en-US
        /// culture "12,5" becomes 125 rather than failing; text that fails to parse leaves the
        /// width unchanged.
        /// </summary>
        private void TxtWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            var tb = sender as TextBox;
            double value = 0;
            bool parsed = double.TryParse(tb.Text, out value);
            if (dgPanel != null && parsed)
            {
                dgPanel.SetWidth(value);
            }
        }

        private void TxtHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            var tb = sender as TextBox;
            double value = 0;
            bool parsed = double.TryParse(tb.Text, out value);
            if (dgPanel != null && parsed)
            {
                dgPanel.SetHeight(value);
            }
        }

        private void TxtThickness_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            var tb = sender as TextBox;
            double value = 0;
            bool parsed = double.TryParse(tb.Text, out value);
            if (dgPanel != null && parsed)
            {
                dgPanel.SetThickness(value);
            }
        }

        /// <summary>
        /// No range check is done here; a parsed value such as -30 or 400 goes to SetAngleRangeDeg
        /// as it is.
        /// </summary>
        private void TxtAngleRangeDeg_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            var tb = sender as TextBox;
            double value = 0;
            bool parsed = double.TryParse(tb.Text, out value);
            if (dgPanel != null && parsed)
            {
                dgPanel.SetAngleRangeDeg(value);
            }
        }

        private void TxtCapacity_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            var tb = sender as TextBox;
            double value = 0;
            bool parsed = double.TryParse(tb.Text, out value);
            if (dgPanel != null && parsed)
            {
                dgPanel.SetCapacity(value);
            }
        }

        private void TxtWeight_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            var tb = sender as TextBox;
            double value = 0;
            bool parsed = double.TryParse(tb.Text, out value);
            if (dgPanel != null && parsed)
            {
                dgPanel.SetWeight(value);
            }
        }

        /// <summary>
        /// Same rule as the spec name: whitespace-only text keeps the old part number.
        /// </summary>
        private void TxtPartNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            var tb = sender as TextBox;
            string value = tb.Text;
            if (dgPanel != null)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    dgPanel.SetPartNumber(value);
                }
            }
        }

        private void TxtCost_LostFocus(object sender, RoutedEventArgs e)
        {
            EGSPanelSpec dgPanel = this.dgLibraries.SelectedItem as EGSPanelSpec;
            var tb = sender as TextBox;
            double value = 0;
            bool parsed = double.TryParse(tb.Text, out value);
            if (dgPanel != null && parsed)
            {
                dgPanel.SetCost(value);
            }
        }

        /// <summary>
        /// Once the library is published, both keys are ignored and the spec list cannot change
        /// from this grid; other keys are always ignored.
        /// </summary>
        private void DgLibraries_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!CurrentLib.IsPublished)
            {
                if (e.Key == System.Windows.Input.Key.Insert)
                {
                    // A default-constructed spec is appended, so its initial values come from the
                    // EGSPanelSpec constructor.
                    EGSPanelSpec panelSpec = new EGSPanelSpec();
                    CurrentLib.AddPanelSpec(panelSpec);

                    // Rebinding through RefreshLibraryData lets the grid pick up the added row.
                    this.RefreshLibraryData();
                }
                else if (e.Key == System.Windows.Input.Key.Delete)
                {
                    var selectedPanelSpec = this.dgLibraries.SelectedItem as EGSPanelSpec;
                    if (selectedPanelSpec != null && dgLibraries.Items.Count > 1)    // Don't allow to delete the last one
                    {
                        CurrentLib.RemovePanelSpec(selectedPanelSpec);
                    }

                    // The refresh also runs when nothing was removed, for example when only one
                    // row is left, and then just rebinds the same data.
                    this.RefreshLibraryData();
                }
            }
        }

        /// <summary>
        /// Setting DataContext to null and back to the same object makes every binding re-evaluate;
        /// assigning the same instance alone raises no property change in WPF.
        /// </summary>
        private void RefreshLibraryData()
        {
            EGPanelLibrary tmpDC = this.DataContext as EGPanelLibrary;
            this.DataContext = null;
            this.DataContext = tmpDC;
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the combo's items are
        /// KeyValuePair&lt;UOMWeight, String&gt;; only the key is stored on the library, and the
        /// display string is not used.
        /// </summary>
        private void CmbWeightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedItem != null)
            {
                KeyValuePair<UOMWeight, String> selectedUOM = (KeyValuePair<UOMWeight, String>)cmb.SelectedItem;

                this.CurrentLib.SetWeightUOM(selectedUOM.Key);
            }
        }

        private void CmbLengthUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedItem != null)
            {
                KeyValuePair<UOMLength, String> selectedUOM = (KeyValuePair<UOMLength, String>)cmb.SelectedItem;

                this.CurrentLib.SetLengthUOM(selectedUOM.Key);
            }
        }

        private void CmbCapacityUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedItem != null)
            {
                KeyValuePair<UOMCapacity, String> selectedUOM = (KeyValuePair<UOMCapacity, String>)cmb.SelectedItem;

                this.CurrentLib.SetCapacityUOM(selectedUOM.Key);
            }
        }

        /// <summary>
        /// Currency is stored on the library by its string key; the paired display value is not
        /// used.
        /// </summary>
        private void CmbCurrency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedItem != null)
            {
                KeyValuePair<String, String> selectedCurrency = (KeyValuePair<String, String>)cmb.SelectedItem;

                this.CurrentLib.SetCurrency(selectedCurrency.Key);
            }

        }

        /// <summary>
        /// UpdatePanelLibraries fires even when a blank name was rejected, so handlers cannot take
        /// the event as proof of a rename.
        /// </summary>
        private void TxtLibName_LostFocus(object sender, RoutedEventArgs e)
        {
            string name = (sender as TextBox).Text;
            if (!string.IsNullOrWhiteSpace(name))
            {
                this.CurrentLib.SetLibraryName(name);
            }
            this.UpdatePanelLibraries?.Invoke(sender, e);            
        }
    }
}
