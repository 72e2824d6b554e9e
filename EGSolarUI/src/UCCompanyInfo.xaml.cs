/*
 * Opens the company and support hyperlinks outside the application by starting a process on each
 * link's absolute URI. Each handler then marks the navigation handled, so WPF does not also
 * navigate inside the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

using System.Diagnostics;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCCompanyInfo.xaml
    /// </summary>
    public partial class UCCompanyInfo : UserControl
    {
        public UCCompanyInfo()
        {
            InitializeComponent();
        }

        #region Event handlers

        private void RequestNavigate_CompanyURL(object sender, RoutedEventArgs e)
        {
            // The RoutedEventArgs is cast to RequestNavigateEventArgs, so these handlers only work
            // when wired to a Hyperlink RequestNavigate event.
            Process.Start(new ProcessStartInfo(
                        (e as RequestNavigateEventArgs).Uri.AbsoluteUri));
            (e as RequestNavigateEventArgs).Handled = true;
        }

        private void RequestNavigate_SupportContact(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(
                        (e as RequestNavigateEventArgs).Uri.AbsoluteUri));
            (e as RequestNavigateEventArgs).Handled = true;
        }
        #endregion
    }
}
