/*
 * Writes the tilt and azimuth angles the user types into the panel array bound as DataContext,
 * each when its text box loses focus. Both handlers use the same rule: empty text, or text that
 * double.TryParse rejects, is ignored and the array keeps its previous angle.
 */
using System.Windows;
using System.Windows.Controls;

using RenleTra;
using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCArrayPlacementAngles.xaml
    /// </summary>
    public partial class UCArrayPlacementAngles : UserControl
    {
        public UCArrayPlacementAngles()
        {
            InitializeComponent();
        }

        private EGSPanelsArray CurrentPanelsArray
        {
            get { return this.DataContext as EGSPanelsArray; }
        }

        private void TiltDeg_LostFocus(object sender, RoutedEventArgs e)
        {
            string strInput = (sender as TextBox).Text;

            if (false == string.IsNullOrEmpty(strInput))
            {
                double tiltDeg = 0.0;
                // Parsing follows the current culture's number format, and no range check is made
                // here, so a value such as 400 or -10 is passed on unchanged.
                if (double.TryParse(strInput, out tiltDeg))
                {
                    CurrentPanelsArray.SetTiltDeg(tiltDeg);
                }
            }
        }

        private void AzimuthDeg_LostFocus(object sender, RoutedEventArgs e)
        {
            string strInput = (sender as TextBox).Text;

            if (false == string.IsNullOrEmpty(strInput))
            {
                double azimuthDeg = 0.0;
                if (double.TryParse(strInput, out azimuthDeg))
                {
                    CurrentPanelsArray.SetAzimuthDeg(azimuthDeg);
                }
            }
        }

    }
}
