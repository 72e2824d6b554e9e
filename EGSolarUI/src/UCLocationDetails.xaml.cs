/*
 * Edits an EGSLocationDetails object taken from the DataContext. Lost-focus handlers on the name,
 * latitude and longitude boxes, and change handlers on the direction radio buttons, push values
 * into it through its setters. After a numeric entry, the DataContext is reset to null and back so
 * the bindings re-read the object. Selecting solar north is not done here; the click is forwarded
 * to subscribers of SelectSolarNorth.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RenleTra;
using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCLocationDetails.xaml
    /// </summary>
    public partial class UCLocationDetails : UserControl
    {
        #region event_handlers 
        public event RoutedEventHandler SelectSolarNorth;
        #endregion
        #region private
        /// <summary>
        /// Returns null when the DataContext is missing or of another type; only the solar-north
        /// click handler checks for that.
        /// </summary>
        EGSLocationDetails CurrLocationDetails
        {
            get
            {
                return this.DataContext as EGSLocationDetails;
            }
        }
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
        #region public_methods 
        public UCLocationDetails()
        {
            InitializeComponent();
        }

        public void SetSolarParametersAndNameEnabled(bool bEnable)
        {
            txtName.IsEnabled = bEnable;
            // The name box is set first because SetSolarParametersEnabled reads txtName.IsEnabled
            // to decide whether the note shows.
            SetSolarParametersEnabled(bEnable);
        }

        public void SetSolarParametersEnabled(bool bEnable)
        {
            gbSolarParams.IsEnabled = bEnable;
            // With bEnable false and the name still editable, the note shows. After
            // SetSolarParametersAndNameEnabled(false), both are disabled and the note is
            // collapsed, as it is whenever the group is enabled.
            if (!bEnable && txtName.IsEnabled)
            {
                lblSolarParamsNote.Visibility = System.Windows.Visibility.Visible;

            }
            else
            {
                lblSolarParamsNote.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only names are ignored, so the stored name keeps its previous
            // value.
            if (!String.IsNullOrEmpty(txtName.Text) && !String.IsNullOrWhiteSpace(txtName.Text))
            {
                CurrLocationDetails.SetName(txtName.Text);
            }
        }

        private void txtLatitudeDeg_LostFocus(object sender, RoutedEventArgs e)
        {
            // Reads the sender rather than a named box, so the handler works for whichever TextBox
            // it is attached to.
            TextBox theCtrl = sender as TextBox;
            if (!String.IsNullOrEmpty(theCtrl.Text))
            {
                double latitude = 0;
                // Text that does not parse is not stored, but the refresh below still runs and
                // re-reads the bound values from the object.
                if (Double.TryParse(theCtrl.Text, out latitude))
                {
                    CurrLocationDetails.SetLattitude(latitude);
                }

                UpdateLocationData();
            }
        }

        private void rbDirection_Changed(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; comparing with true treats null like unchecked, so
            // anything but a checked rbNorth stores false.
            if (rbNorth.IsChecked == true)
            {
                CurrLocationDetails.SetIsNorth(true);
            }
            else
            {
                CurrLocationDetails.SetIsNorth(false);
            }
        }

        private void UpdateLocationData()
        {
            // Captured first because the DataContext is cleared in between and must be restored to
            // the same object.
            EGSLocationDetails theLocDetails = this.DataContext as EGSLocationDetails;

            //Force UI update, otherwise sometimes it won't be updated correctly. 
            this.DataContext = null;
            this.DataContext = theLocDetails;
        }

        private void BtnSelectSolarNorth_Click(object sender, RoutedEventArgs e)
        {
            // With no location bound, the click is silently ignored; with one bound but no
            // subscriber, an error is logged instead of raising the event.
            if (CurrLocationDetails != null)
            {
                if (SelectSolarNorth != null)
                {
                    SelectSolarNorth(sender, e);
                }
                else
                {
                    EGLogger.Instance().UserLog.Error("null SelectSolarNorth event");

                }
            }
        }

        private void rbDirectionLongitude_Changed(object sender, RoutedEventArgs e)
        {
            // Same nullable rule as the north/south pair: only a checked rbEast stores true.
            if (rbEast.IsChecked == true)
            {
                CurrLocationDetails.SetIsEast(true);
            }
            else
            {
                CurrLocationDetails.SetIsEast(false);
            }
        }

        private void txtLongitudeDeg_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(txtLongiDeg.Text))
            {
                double longitude = 0;
                // Same flow as latitude, except that it reads txtLongiDeg directly instead of the
                // sender.
                if (Double.TryParse(txtLongiDeg.Text, out longitude))
                {
                    CurrLocationDetails.SetLongitude(longitude);

                }

                UpdateLocationData();
            }
        }
    }
}
