using System;
using System.Linq;
using System.Windows.Controls;

using GarteBex;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCManufacturerAndLibrary.xaml
    /// </summary>
    public partial class UCManufacturerAndLibrary : UserControl
    {
        public UCManufacturerAndLibrary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised whenever the selected library changes.
        /// </summary>
        public event EventHandler UpdatePanelSpecs;

        private EGLibraryManager LibManager
        {
            get { return GarteBexApp.Instance().LibManager; }
        }

        public string SelectedManufacturer
        {
            get { return cmbManufacturer.SelectedItem as string; }
        }

        public string SelectedLibrary
        {
            get { return cmbLibrary.SelectedItem as string; }
        }

        /// <summary>
        /// Reloads both lists, so added, renamed and removed libraries show, and selects the given
        /// library. A null library (none left) leaves both combos without a selection.
        /// </summary>
        public void SetupSelectedLibInUI(EGPanelLibrary lib)
        {
            cmbManufacturer.ItemsSource = LibManager.ManufacturerList.ToList();
            cmbManufacturer.SelectedItem = lib?.Manufacturer;
            // Reloaded here too, because an unchanged manufacturer raises no SelectionChanged.
            FillLibraries();
            cmbLibrary.SelectedItem = lib?.Name;
        }

        private void FillLibraries()
        {
            cmbLibrary.ItemsSource = LibManager.PanelLibraries
                .Where(x => x.Manufacturer == this.SelectedManufacturer)
                .Select(x => x.Name)
                .ToList();
        }

        private void CmbManufacturer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The library list follows the manufacturer, and its first library is selected.
            FillLibraries();
            cmbLibrary.SelectedIndex = 0;
        }

        private void CmbLibrary_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.UpdatePanelSpecs?.Invoke(this, e);
        }
    }
}
