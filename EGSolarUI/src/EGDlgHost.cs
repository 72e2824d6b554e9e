using System.Windows;
using System.Windows.Controls;

namespace EGSolarUI
{
    public enum DlgButtonStyle
    {
        OkCancel
    }

    /// <summary>
    /// Modal WPF window that shows a user control above OK and Cancel buttons.
    /// </summary>
    public class EGDlgHost : Window
    {
        public EGDlgHost(string title, UserControl userControl, DlgButtonStyle buttonStyle)
        {
            this.Title = title;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            Button btnCancel;
            this.Content = EGUIHelper.CreateDialogContent(userControl, BtnOK_Click, out btnCancel);
            // IsCancel closes the window with DialogResult false, also on Esc.
            btnCancel.IsCancel = true;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }

    public static class EGUIHelper
    {
        /// <summary>
        /// Shows the host modally. Returns true only when OK was pressed.
        /// </summary>
        public static bool ShowDialogPopup(EGDlgHost dlgHost)
        {
            return dlgHost.ShowDialog() == true;
        }

        /// <summary>
        /// The user control above a right-aligned row of OK and Cancel buttons. OK raises okClick;
        /// the caller gives Cancel its behaviour.
        /// </summary>
        internal static DockPanel CreateDialogContent(UserControl userControl, RoutedEventHandler okClick, out Button btnCancel)
        {
            Button btnOK = new Button();
            btnOK.Content = "OK";
            btnOK.Width = 75;
            btnOK.Margin = new Thickness(5);
            btnOK.Click += okClick;

            btnCancel = new Button();
            btnCancel.Content = "Cancel";
            btnCancel.Width = 75;
            btnCancel.Margin = new Thickness(5);

            StackPanel pnlButtons = new StackPanel();
            pnlButtons.Orientation = Orientation.Horizontal;
            pnlButtons.HorizontalAlignment = HorizontalAlignment.Right;
            pnlButtons.Children.Add(btnOK);
            pnlButtons.Children.Add(btnCancel);
            DockPanel.SetDock(pnlButtons, Dock.Bottom);

            DockPanel pnlMain = new DockPanel();
            pnlMain.Children.Add(pnlButtons);
            pnlMain.Children.Add(userControl);
            return pnlMain;
        }
    }
}
