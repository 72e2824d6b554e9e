/*
 * Edits the energy-analysis settings of the current document, which becomes this control's
 * DataContext. Each LostFocus handler parses its text box as a double and passes it to the
 * matching setter only if parsing succeeds; empty or unparsable text is ignored. Every handler
 * then resets the DataContext, so all bindings read the stored values again. The restore button
 * resets all values to defaults and refreshes the same way.
 */
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;       // Because of INotifyPropertyChanged, PropertyChangedEventArgs



//// Using clauses for project
using GarteBex;
using RenleTra;



namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCEnergyInputParameters.xaml
    /// </summary>
    public partial class UCEnergyInputParameters : System.Windows.Controls.UserControl
    {
        #region Constructor / Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public UCEnergyInputParameters()
        {
            InitializeComponent();
            // The data context is fixed here; the EnergyAnalysis property only reads it back and
            // is null if it is replaced by another type.
            this.DataContext = GarteBexApp.Instance().TheDocument.EnergyAnalysis;
        }

        #endregion

        #region Properties

        private EGSEnergyAnalysis EnergyAnalysis
        {
            get { return this.DataContext as EGSEnergyAnalysis; }

        }





        #endregion

        private void UpdateUC()
        {
            // Setting DataContext to null and back forces every binding to re-read its source, so
            // values changed or rejected by the setters are shown again.
            object temp = this.DataContext;
            this.DataContext = null;
            this.DataContext = temp;
        }

        private void SystemLosses_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = (sender as TextBox).Text;
           // Empty text skips the setter, but the refresh below still runs so the box shows the
           // stored value again.
           if (!string.IsNullOrEmpty(text))
            {
                double value = 0;
                // For example "14.5" is stored as 14.5, while "abc" fails and leaves the previous
                // value in place.
                if (double.TryParse(text, out value))
                {
                    EnergyAnalysis.SetSystemLosses(value);
                }
            }
            UpdateUC();

        }

        private void EnergyConversionRatio_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(text))
            {
                double value = 0;
                if (double.TryParse(text, out value))
                {
                    EnergyAnalysis.SetEnergyConversionRatio(value);
                }
            }
            UpdateUC();
        }

        private void DCToACSizeRatio_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(text))
            {
                double value = 0;
                if (double.TryParse(text, out value))
                {
                    EnergyAnalysis.SetDCToACSizeRatio(value);
                }
            }
            UpdateUC();
        }

        private void InverterEfficiency_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(text))
            {
                double value = 0;
                if (double.TryParse(text, out value))
                {
                    EnergyAnalysis.SetInverterEfficiency(value);
                }
            }
            UpdateUC();
        }

        private void RestoreDefault_Click(object sender, RoutedEventArgs e)
        {
            // Resets every parameter at once; the refresh then updates all bound fields together.
            EnergyAnalysis.SetDefaultValues();
            UpdateUC();
        }
    }       
}
