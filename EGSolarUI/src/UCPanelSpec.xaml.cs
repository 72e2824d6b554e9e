/*
 * Code-behind for a control that edits one panel spec held in its DataContext, with unit labels
 * taken from ParentPanelLibrary. Each text box's LostFocus handler ignores empty text and parses
 * the rest as a double. When parsing succeeds, the value goes through the spec's setter. The
 * handler then calls UpdateLayoutData, which resets the DataContext so the bound controls show the
 * spec's current values. ParentPanelLibrary must be set before the control loads for the labels to
 * carry units; without it the labels are left as they are.
 */
using System.Windows;
using System.Windows.Controls;

using RenleTra;
using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// UCPanelSpec.xaml's logic
    /// </summary>
    public partial class UCPanelSpec : UserControl
    {
        public UCPanelSpec()
        {
            InitializeComponent();
        }

        private EGSPanelSpec CurrentPanelSpec
        {
            get
            {
                return this.DataContext as EGSPanelSpec;
            }
        }

        /// <summary>
        /// Supplies the currency and the unit names shown in the labels; in this control it is read
        /// only by UpdateLabel, on load.
        /// </summary>
        internal EGPanelLibrary ParentPanelLibrary
        {
            set;
            get;
        }

        /// <summary>
        /// Unlike the library grid's handlers, the refresh here runs whether or not parsing
        /// succeeded, so text like "abc" still triggers a rebind to the stored values; only empty
        /// text skips it.
        /// </summary>
        private void TxtWidth_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double width = 0;
                bool parsed = double.TryParse(value, out width);
                if (parsed)
                {
                    this.CurrentPanelSpec.SetWidth(width);
                }

                this.UpdateLayoutData();
            }
        }

        private void TxtHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double height = 0;
                bool parsed = double.TryParse(value, out height);
                if (parsed)
                {
                    this.CurrentPanelSpec.SetHeight(height);
                }
                this.UpdateLayoutData();
            }
        }

        private void TxtCapacity_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double capacity = 0;
                bool parsed = double.TryParse(value, out capacity);
                if (parsed)
                {
                    this.CurrentPanelSpec.SetCapacity(capacity);
                }
                this.UpdateLayoutData();
            }
        }

        /// <summary>
        /// The range is passed in degrees to SetAngleRangeDeg, and no bounds are checked here.
        /// </summary>
        private void TxtAngleRange_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double range = 0;
                bool parsed = double.TryParse(value, out range);
                if (parsed)
                {
                    this.CurrentPanelSpec.SetAngleRangeDeg(range);
                }
                this.UpdateLayoutData();
            }
        }

        private void TxtThickness_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double thickness = 0;
                bool parsed = double.TryParse(value, out thickness);
                if (parsed)
                {
                    this.CurrentPanelSpec.SetThickness(thickness);
                }
                this.UpdateLayoutData();
            }

        }
        private void TxtWeight_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double weight = 0;
                bool parsed = double.TryParse(value, out weight);
                if (parsed)
                {
                    this.CurrentPanelSpec.SetWeight(weight);
                }
                this.UpdateLayoutData();
            }

        }

        /// <summary>
        /// The null-then-restore step is needed because assigning the same object again would not
        /// raise a DataContext change.
        /// </summary>
        private void UpdateLayoutData()
        {
            // Notify changes bound to panel spec controls
            EGSPanelSpec tmpDC = this.DataContext as EGSPanelSpec;
            this.DataContext = null;
            this.DataContext = tmpDC;
        }

        /// <summary>
        /// Whitespace-only text such as "   " passes the empty check but is not stored, and unlike
        /// the numeric handlers this one refreshes even for empty text.
        /// </summary>
        private void TxtPartNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    this.CurrentPanelSpec.SetPartNumber(value);
                }
            }
            this.UpdateLayoutData();

        }

        private void Txtcost_LostFocus(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double cost = 0;
                bool parsed = double.TryParse(value, out cost);
                if (parsed)
                {
                    this.CurrentPanelSpec.SetCost(cost);
                }
                this.UpdateLayoutData();
            }
        }

        /// <summary>
        /// The labels are built only on Loaded, so a change to the library's units after loading
        /// shows up only when the control loads again.
        /// </summary>
        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateLabel();
        }

        private void UpdateLabel()
        {
            if(this.ParentPanelLibrary != null)
            {
                string currency = this.ParentPanelLibrary.Currency;
                string lengthUOM = this.ParentPanelLibrary.LengthUOM.ToString();
                string weightUOM = this.ParentPanelLibrary.WeightUOM.ToString();
                string capacityUOM = this.ParentPanelLibrary.CapacityUOM.ToString();


                // The suffix has no leading space. For example, a length unit shown as "mm" turns
                // "Width" into "Width(mm)". The text is set, not appended, so a second load does
                // not add the unit again.
                this.lblwidth.Content = "Width" + string.Format("({0})", lengthUOM);
                this.lblheight.Content = "Height" + string.Format("({0})", lengthUOM);
                this.lblthickness.Content = "Thickness" + string.Format("({0})", lengthUOM);
                this.lblcost.Content = "Cost" + string.Format("({0})", currency);
                this.lblCapacity.Content = "Capacity" + string.Format("({0})", capacityUOM);
                this.lblWeight.Content = "Weight" + string.Format("({0})", weightUOM);
            }
            // This runs even without a parent library and forces a synchronous measure and arrange
            // pass.
            this.UpdateLayout();
        }
    }
}
