/*
 * Code-behind for a control that edits the row and column spacing of a spacing object held in its
 * DataContext. On load it enables or disables the two spacing boxes from IsSpacingEditable and
 * writes the current library's length unit into their labels. It also loads an illustration from
 * the resources folder. The LostFocus handlers store a value only when it parses and is zero or
 * more.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using RenleTra;
using GarteBex;

namespace EGSolarUI
{
    public partial class UCPanelsAndRowsSpacing : UserControl
    {
        public UCPanelsAndRowsSpacing()
        {
            this.InitializeComponent();
        }

        private EGSPanelSpacing CurrentPanelSpacing
        {
            get
            {
                return this.DataContext as EGSPanelSpacing;
            }
        }


        /// <summary>
        /// Negative values such as -5 are dropped without notice, as is text that does not parse; 0
        /// is accepted.
        /// </summary>
        private void LostFocus_RowSpacing(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double spacing = 0;
                bool parsed = double.TryParse(value, out spacing);
                if (parsed && spacing >= 0)
                {
                    this.CurrentPanelSpacing.SetRowSpacing(spacing);
                }
            }
        }

        private void LostFocus_ColumnSpacing(object sender, RoutedEventArgs e)
        {
            string value = (sender as TextBox).Text;
            if (!string.IsNullOrEmpty(value))
            {
                double spacing = 0;
                bool parsed = double.TryParse(value, out spacing);
                if (parsed && spacing >= 0)
                {
                    this.CurrentPanelSpacing.SetColumnSpacing(spacing);
                }
            }
        }
        /// <summary>
        /// IsSpacingEditable must be set before Loaded; a later change has no effect until
        /// UpadateControlForSpacing is called again.
        /// </summary>
        private void UCPandRSpacing_Loaded(object sender, RoutedEventArgs e)
        {

            this.UpadateControlForSpacing();

            this.UpdateUnits();

            string pictureName = this.GetImageSource();
            this.imgSpacingImage.Source = GetImage(pictureName);
        }

        private string GetImageSource()
        {
            return System.IO.Path.Combine(EGEnvironment.ResourcesPath, "EGSolarSpacing.png");
        }

        private void UpdateUnits()
        {
            // The unit comes from the application document's current panel library, not from the
            // DataContext.
            string UOM = string.Format(" ({0})", GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.LengthUOM.ToString());


            // Sets the label's text with " (unit)" added, so a second load does not add it again.
            this.lblRowMargin.Content = "Row spacing" + UOM;
            this.lblColumnMargin.Content = "Column spacing" + UOM;

        }

        public bool IsSpacingEditable
        {
            set;
            get;
        }

        public void UpadateControlForSpacing()
        {
            this.tbRowMargin.IsEnabled = this.IsSpacingEditable;
            this.tbColumnMargin.IsEnabled = this.IsSpacingEditable;
        }

        private static BitmapImage GetImage(string imageName)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // With UriKind.Absolute, a path from ResourcesPath that is not rooted makes the Uri
            // constructor throw UriFormatException.
            bitmap.UriSource = new Uri(imageName, UriKind.Absolute);
            bitmap.EndInit();
            return bitmap;
        }
    }
}
