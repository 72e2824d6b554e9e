using System.Windows;
using System.Text.RegularExpressions;
using System.Windows.Controls;

using RenleTra;
using GarteBex;
using EGSolarBOM;


namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCBOMDiscountDetails.xaml
    /// </summary>
    public partial class BOMDiscountDetails : UserControl
    {
        public BOMDiscountDetails()
        {
            InitializeComponent();
        }

        #region Private members

        EGSBOMDetails BOM
        {
            get { return this.DataContext as EGSBOMDetails; }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Empty or unparsable discount text keeps the old discount, but the totals are still
        /// recalculated and rebound below.
        /// </summary>
        private void LostFocus_Discount(object sender, RoutedEventArgs e)
        {
            string strInput = (sender as TextBox).Text;

            if (false == string.IsNullOrEmpty(strInput))
            {
                double discountIn = 0;
                if (double.TryParse(strInput, out discountIn))
                {
                    BOM.SetDiscount(discountIn);
                }
            }

            //Set back the data context to BOM.
            //This is needed for refeshing the bindings with this and 
            //ppdate the value of SellingPrice.
            RefreshDiscountDetails();
        }

        public void RefreshDiscountDetails()
        {
            // Totals are recomputed from the current line items on every refresh, so the total
            // price comes first and then the selling price.
            BOM.CalculateTotalPrice(BOM.GetBOMLineItems());
            BOM.CalculateSellingPrice();

            //Set the DataContext for this to null and then to BOM. This is the	
            //way to update the bindings.
            EGSBOMDetails tempBOM = BOM;
            this.DataContext = null;
            this.DataContext = tempBOM;
        }

        private void Roundup_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so only true counts as checked and a null state takes the off
            // branch.
            bool? roundUp = (sender as CheckBox).IsChecked;
            if(true == roundUp)
            {
                //Set the round up factor to 1, which is used as default round up
                //precision.
                BOM.SetRoundingUpFactor(1);
                BOM.SetIsRoundingupRequired(true);

                //Show the Round up factor input
                lblRoundingupFactor.Visibility = Visibility.Visible;
                tbRoundingupFactor.Visibility = Visibility.Visible;
            }
            else
            {
                //Reset the round up factor and switch rounding up off.
                BOM.SetRoundingUpFactor(0);
                BOM.SetIsRoundingupRequired(false);

                //Collapsed both the label and text box which appear on check of roundup
                lblRoundingupFactor.Visibility = Visibility.Collapsed;
                tbRoundingupFactor.Visibility = Visibility.Collapsed;
            }

            RefreshDiscountDetails();
        }

        private void DiscountDetails_Loaded(object sender, RoutedEventArgs e)
        {
            //Need to specially handle the case when the roundingup is required. By
            //default when the checkbox will be checked. But this will not raise the 
            //click event.
            bool? isChecked = cbRoundupSP.IsChecked;
            // Loaded only restores the visibility. The BOM's stored factor is left as it is.
            if(true == isChecked)
            {
                //Show the Round up factor input
                lblRoundingupFactor.Visibility = Visibility.Visible;
                tbRoundingupFactor.Visibility = Visibility.Visible;
            }
        }

        private void LostFocus_RoundupFactor(object sender, RoutedEventArgs e)
        {
            string strInput = (sender as TextBox).Text;

            if (false == string.IsNullOrEmpty(strInput))
            {
                int roundupFactor = 0;

                //Check if the input is valid roundup factor
                var regex = new Regex("^0*10*$");
                // The pattern allows exactly one '1' with optional zeros around it. For example
                // "1", "10", "1000" and "0100" (which parses to 100) match, while "20", "110" and
                // "11" do not.
                if (true == regex.IsMatch(strInput))
                {
                    // A matching string too long for int, such as "10000000000", fails the parse
                    // and leaves the factor unchanged without a log entry.
                    if (int.TryParse(strInput, out roundupFactor))
                    {
                        BOM.SetRoundingUpFactor(roundupFactor);
                    }
                }
                else
                {
                    // Rejected input is only logged, and the previous factor stays.
                    EGLogger.Instance().UserLog.Error("Input value should be a power of 10");
                }
            }

            // The refresh also runs after rejected input, so the display always matches the BOM.
            RefreshDiscountDetails();
        }
        #endregion
    }
}
