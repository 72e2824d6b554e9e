/*
 * About panel that shows the executing assembly's version on load. When its button is clicked, it
 * opens the EULA file from the resources folder with the system's default handler for that file
 * type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

using RenleTra;
using GarteBex;

using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace EGSolarUI
{
    /// <summary>
    /// Interaction logic for UCEGSolarAbout.xaml
    /// </summary>
    public partial class UCEGSolarAbout : UserControl
    {
        public UCEGSolarAbout()
        {
            InitializeComponent();
        }

        #region Event handlers

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            Version asmVersion = assembly.GetName().Version;

            // An assembly version carries four parts, so this shows major.minor.build.revision,
            // for example 1.2.0.0.
            lblVersionInfo.Content = asmVersion.ToString();
        }

        private void BtnEULA_Click(object sender, RoutedEventArgs e)
        {
            string strEULAFilePath = System.IO.Path.Combine(EGEnvironment.ResourcesPath, "GarrerenEULA.rtf");
            Process.Start(strEULAFilePath);
        }

        #endregion
    }
}
