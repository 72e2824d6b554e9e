/*
 * Shows solar energy results for the panel array bound as DataContext. On load it hides the
 * restore button of the input-parameters child, shows the application document's location details
 * with solar parameters and name disabled, and runs the array's energy calculation if it has not
 * been done yet. After that calculation it rebinds so the new results appear, and two label Loaded
 * handlers round the displayed values to three decimals.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using RenleTra;
using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCEGEnergyAnalysis.xaml
    /// </summary>
    public partial class UCEGEnergyAnalysis : UserControl
    {
        public UCEGEnergyAnalysis()
        {
            InitializeComponent();
            SetGraphDataContext();
        }

        private void SetGraphDataContext()
        {
        }

        private EGSPanelsArray currentArray
        {
            get { return this.DataContext as EGSPanelsArray; }
        }

        private void SolarRadiation_Loaded(object sender, RoutedEventArgs e)
        {
            Label lblSolarRadiation = sender as Label;
            double solarRadiation = Convert.ToDouble(lblSolarRadiation.Content);
            lblSolarRadiation.Content = Math.Round(solarRadiation, 3).ToString();
        }

        private void SolarDC_Loaded(object sender, RoutedEventArgs e)
        {
            Label labelSolarDC = sender as Label;
            double solarDC = Convert.ToDouble(labelSolarDC.Content);
            labelSolarDC.Content = Math.Round(solarDC, 3).ToString();
        }


        private void CalculateEnergyDataForCurrentArray()
        {
            // The calculation runs only while the status is Notdone, so reopening the dialog
            // reuses the existing results.
            if (currentArray.ArrayEngSimStatus == EnergySimulationStatus.Notdone)
            {
                currentArray.CalculateEnergyInfo();
                EGLogger.Instance().Log.Info("Energy analysis calculated for current array");

                //Update UI
                object currentObj = DataContext;
                // Setting DataContext to null and back makes every binding re-read the freshly
                // calculated values of the same array.
                DataContext = null;
                DataContext = currentObj;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //set restore button invisible
            ucEnergyIpParameters.btnRestore.Visibility = Visibility.Collapsed;
            // Location comes from the application-wide document rather than from the array.
            ucLocDetail.DataContext = GarteBexApp.Instance().TheDocument.LocationDetails;
            ucLocDetail.SetSolarParametersAndNameEnabled(false);
            CalculateEnergyDataForCurrentArray();
        }
    }
}
