using System.Windows.Forms;

using RenleTra;

namespace EGSolarUI
{
    /// <summary>
    /// Asks the user through WinForms message boxes and the save file dialog. The constructor
    /// shows nothing, so the plug-in's start can create it.
    /// </summary>
    public class EGUserResponse : IEGUserResponse
    {
        public EGUserResponse()
        {
        }

        public UserResponseResult GetYesNoCancelConfirmation(string message, string title)
        {
            return ToUserResponseResult(MessageBox.Show(message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question));
        }

        /// <summary>
        /// On OK the path is set to the chosen file and eOk is returned; otherwise the path is
        /// left as it is and eCancel is returned.
        /// </summary>
        public UserResponseResult GetSaveConfirmation(ref string filepath)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "CSV Files (*.csv)|*.csv";
                dlg.DefaultExt = "csv";
                dlg.FileName = filepath;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    filepath = dlg.FileName;
                    return UserResponseResult.eOk;
                }
            }

            return UserResponseResult.eCancel;
        }

        public UserResponseResult GetYesNoConfirmation(string message, string title)
        {
            return ToUserResponseResult(MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question));
        }

        public UserResponseResult ShowErrorMessage(string message, string title)
        {
            return ToUserResponseResult(MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error));
        }

        private static UserResponseResult ToUserResponseResult(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.OK:
                    return UserResponseResult.eOk;
                case DialogResult.Yes:
                    return UserResponseResult.eYes;
                case DialogResult.No:
                    return UserResponseResult.eNo;
                case DialogResult.Cancel:
                    return UserResponseResult.eCancel;
                default:
                    return UserResponseResult.eNone;
            }
        }
    }
}
