/*
 * Collects three text inputs for licensing: a user name, a path to a .lic file and a PVWatts API
 * key. Each input is exposed as a read-only string property read straight from its text box. The
 * path can be typed or picked through a Windows Forms open-file dialog, and a button opens the API
 * key signup page.
 */
using System.Windows;
using System.Windows.Controls;
using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCLicenseDetails.xaml
    /// </summary>
    public partial class UCLicenseDetails : UserControl
    {
        #region public_methods 
        public UCLicenseDetails()
        {
            InitializeComponent();
        }

        public string UserName
        {
            get
            {
                // Nothing is trimmed or validated here, so callers get the text exactly as typed,
                // including an empty string.
                return txtUserName.Text;
            }
        }

        public string LicFilePath
        {
            get
            {
                return txtLicFilePath.Text;
            }
        }

        public string PVWattsAPIKey
        {
            get
            {
                return txtPVWattsAPIKey.Text;
            }
        }
        private void BtnFileSelect_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog theDlg = new System.Windows.Forms.OpenFileDialog();
            theDlg.Filter = "LIC Files (*.lic)|*.lic";
            theDlg.DefaultExt = ".lic";
            // The dialog's file-name box is pre-filled with the current path, so reopening it
            // shows the previous choice.
            theDlg.FileName = txtLicFilePath.Text;

            // Only an OK result replaces the path; cancelling keeps the box text as it was.
            if (theDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = theDlg.FileName;
                txtLicFilePath.Text = filename;

            }
        }

        private void btnGetPVWattsAPIKey_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://developer.nrel.gov/signup/"));
            // Marking the routed event handled stops the click from bubbling further up the
            // element tree.
            e.Handled = true;
        }
        #endregion
    }
}
