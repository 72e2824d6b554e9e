using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace EGSolarUI
{
    /// <summary>
    /// WinForms dialog that hosts a WPF user control and OK and Cancel buttons through an
    /// ElementHost. The buttons are WPF buttons, so a text box in the control loses focus (and
    /// commits its value) before OKClicked or CancelClicked is raised. Both buttons close the
    /// dialog after their event.
    /// </summary>
    public class EGFormsDlgHost : Form
    {
        public event RoutedEventHandler OKClicked;
        public event RoutedEventHandler CancelClicked;

        public EGFormsDlgHost(string title, System.Windows.Controls.UserControl userControl)
        {
            this.Text = title;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            System.Windows.Controls.Button btnOK = new System.Windows.Controls.Button();
            btnOK.Content = "OK";
            btnOK.Width = 75;
            btnOK.Margin = new Thickness(5);
            btnOK.Click += BtnOK_Click;

            System.Windows.Controls.Button btnCancel = new System.Windows.Controls.Button();
            btnCancel.Content = "Cancel";
            btnCancel.Width = 75;
            btnCancel.Margin = new Thickness(5);
            btnCancel.Click += BtnCancel_Click;

            StackPanel pnlButtons = new StackPanel();
            pnlButtons.Orientation = System.Windows.Controls.Orientation.Horizontal;
            pnlButtons.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            pnlButtons.Children.Add(btnOK);
            pnlButtons.Children.Add(btnCancel);
            DockPanel.SetDock(pnlButtons, System.Windows.Controls.Dock.Bottom);

            DockPanel pnlMain = new DockPanel();
            pnlMain.Children.Add(pnlButtons);
            pnlMain.Children.Add(userControl);

            ElementHost host = new ElementHost();
            host.AutoSize = true;
            host.Child = pnlMain;
            this.Controls.Add(host);
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            OKClicked?.Invoke(sender, e);
            this.DialogResult = DialogResult.OK;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(sender, e);
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
