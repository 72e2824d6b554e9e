/*
 * Maps three radio-button groups (placement, alignment and layout) onto the EGSPlacementPref in
 * the DataContext, writing each choice through that object's setter. A placement change also
 * raises UpdateTiltAngleByPlacement so a parent can recompute the array tilt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCPanelArrayPref.xaml
    /// </summary>
    public partial class UCPanelArrayPref : UserControl
    {
        #region public_methods 
        public UCPanelArrayPref()
        {
            InitializeComponent();
        }
        #endregion

        #region event handlers 
        /// <summary>
        /// Raised after every placement change with the radio button's sender and event args passed
        /// through.
        /// </summary>
        public event EventHandler UpdateTiltAngleByPlacement;
        #endregion

        #region private
        /// <summary>
        /// Null when the DataContext is not an EGSPlacementPref; the handlers below use it without
        /// a check.
        /// </summary>
        private EGSPlacementPref CurrPlacementPrefDetails
        {
            get
            {
                return this.DataContext as EGSPlacementPref;
            }
        }
        #endregion


        private void Placement_Changed(object sender, RoutedEventArgs e)
        {
            //Check the value of the radio buttons 
            if (rbflatonroof.IsChecked == true)
            {
                CurrPlacementPrefDetails.SetPanelPlacment(EGPanelPlacement.flatonroof);
            }
            else
                if (rbfacesundir.IsChecked == true)
            {
                CurrPlacementPrefDetails.SetPanelPlacment(EGPanelPlacement.facesundir);
            }
            else
            {
                // Any state other than the first two buttons being checked falls through to
                // TiltfaceAzimuth, including none checked.
                CurrPlacementPrefDetails.SetPanelPlacment(EGPanelPlacement.TiltfaceAzimuth);
            }
            
            // Raised without a null check, so a subscriber must be attached before any placement
            // change fires.
            UpdateTiltAngleByPlacement(sender, e);
        }

        private void Alignment_changed(object sender, RoutedEventArgs e)
        {
            // Only a checked roofline button gives roofline; unchecked or null IsChecked gives
            // geonorth.
            if (rbroofline.IsChecked == true)
            {
                CurrPlacementPrefDetails.SetPanelAlignment(EGPanelAlignment.roofline);
            }
            else
            {
                CurrPlacementPrefDetails.SetPanelAlignment(EGPanelAlignment.geonorth);
            }
        }

        private void PanelLayout_changed(object sender, RoutedEventArgs e)
        {
            // Only a checked rank-and-file button gives rankandfile; every other state gives
            // staggered.
            if (rbrankandfile.IsChecked == true)
            {
                CurrPlacementPrefDetails.SetPanelLayout(EGPanelLayout.rankandfile);
            }
            else
            {
                CurrPlacementPrefDetails.SetPanelLayout(EGPanelLayout.staggered);
            }
        }
    }
}
