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

            System.Windows.Controls.Button btnCancel;
            DockPanel pnlMain = EGUIHelper.CreateDialogContent(userControl, BtnOK_Click, out btnCancel);
            btnCancel.Click += BtnCancel_Click;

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
