using System;

using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;       // Because of INotifyPropertyChanged, PropertyChangedEventArgs



//// Using clauses for project
using GarteBex;
using RenleTra;



namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCEnergyAnalysis.xaml
    /// </summary>
    public partial class UCEnergyAnalysis : System.Windows.Controls.UserControl
    {
        #region Constructor / Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public UCEnergyAnalysis()
        {
            InitializeComponent();
        }

        #endregion

        private void RoundupLabel_Loaded(object sender, RoutedEventArgs e)
        {
            Label lbl = sender as Label;
            var content = Convert.ToDouble(lbl.Content);            
            lbl.Content = Math.Round(content, 3).ToString();
        }

       
    }
}
