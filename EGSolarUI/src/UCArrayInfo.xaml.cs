/*
 * Info view of a panel array bound as DataContext; on load it switches the embedded array-details
 * control to info-only mode.
 */
using System.Windows;
using System.Windows.Controls;

using RenleTra;
using GarteBex;


namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCArrayInfo.xaml
    /// </summary>
    public partial class UCArrayInfo : UserControl
    {
        public UCArrayInfo()
        {
            InitializeComponent();
        }

        #region Private members

        EGSPanelsArray CurrentArray
        {
            get { return this.DataContext as EGSPanelsArray; }
        }
        #endregion

        #region event handlers

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ucPanelArrayDetails.SetOnlyInfo(true);
        }

        #endregion
    }
}
