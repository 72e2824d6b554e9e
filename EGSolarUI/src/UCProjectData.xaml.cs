/*
 * Code-behind for a control bound to a document in its DataContext, which lets callers turn the
 * sbomDetails section on or off.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using RenleTra;
using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCProjectData.xaml
    /// </summary>
    public partial class UCProjectData : UserControl
    {
        public UCProjectData()
        {
            this.InitializeComponent();            
        }

        /// <summary>
        /// Null when DataContext is not a GarteBexDocument.
        /// </summary>
        public GarteBexDocument CurrentDocument
        {
            get
            {
                return this.DataContext as GarteBexDocument;
            }
        }

        /// <summary>
        /// In WPF, disabling sbomDetails also disables every control inside it, because child
        /// elements take on their parent's disabled state.
        /// </summary>
        internal void SetSolarParametersEnabled(bool value)
        {
            sbomDetails.IsEnabled = value;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// The currency pair is read only when a document is bound and an item is selected; the
        /// cast throws unless the items are KeyValuePair&lt;String, String&gt;.
        /// </summary>
        private void cmbCurrency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.CurrentDocument != null)
            {
                if (this.cmb_Currencies.SelectedItem != null)
                {
                    KeyValuePair<String, String>? selectedCurrency = (KeyValuePair<String, String>)this.cmb_Currencies.SelectedItem;
                    if (selectedCurrency.HasValue)
                    {
                        KeyValuePair<String, String> curr = selectedCurrency.Value;
                    }
                }
            }
        }
    }
}
