/*
 * Lists the panel arrays of the document bound as DataContext. When one is picked, it looks up
 * that array by its EGID and hands the same array object to both the details and specs child
 * controls. Once loaded, the details control is switched to info-only mode.
 */
using System.Windows;
using System.Windows.Controls;

using RenleTra;
using GarteBex;
using EGSolarBOM;


namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCAllArrays.xaml
    /// </summary>
    public partial class UCAllArrays : UserControl
    {
        public UCAllArrays()
        {
            InitializeComponent();
        }

        #region Private members

        /// <summary>
        /// Null when DataContext is not a GarteBexDocument, so the control must be bound to a
        /// document before a selection can be made.
        /// </summary>
        private GarteBexDocument CurrentDoc
        {
            get { return this.DataContext as GarteBexDocument; }
        }

        #endregion

        #region Public members

        public EGID SelectedArrayID
        {
            get; set;
        }

        #endregion

        #region Event handlers

        private void LsbAllArrays_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lsbxArrays = sender as ListBox;
            SelectedArrayID = lsbxArrays.SelectedValue as EGID;

            EGSPanelsArray theArray = CurrentDoc.GetArray(SelectedArrayID);

            ucArrayDetails.DataContext = theArray;
            ucArraySpecs.DataContext = theArray;
        }

        private void UCAllArrays_Loaded(object sender, RoutedEventArgs e)
        {
            ucArrayDetails.SetOnlyInfo(true);
        }

        #endregion
    }
}
