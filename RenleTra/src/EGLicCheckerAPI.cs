/*
 * Static entry points for license operations: each builds a license checker for a user name and a
 * date and forwards the call to it. Activation stores the supplied user name in the INI settings,
 * and checking and deactivation read it back, so checks run against the name saved by the last
 * activation.
 */
using System;
using System.Security.Cryptography;

namespace RenleTra
{
    public static class EGLicCheckerAPI
    {
        public static EGLicError ActivateLicense(String userName, DateTime dateToCheck, String selectedFilePath, String destinationFilePath)
        {
            var licChk = new EGLicenseChecker(userName, dateToCheck);
            var result = licChk.ActivateLicense(selectedFilePath, destinationFilePath);
            // The name is saved whatever result activation returned.
            SaveToINIFile(userName);
            return result;
        }

        private static void SaveToINIFile(string userName)
        {
            var iniHelper = new EGINIHelper();
            iniHelper.Open();
            iniHelper.SaveINIKey(iniHelper.User, userName);
            iniHelper.Write();
        }

        public static EGLicError DeActivateLicense(String licFilePath)
        {
            var iniHelper = new EGINIHelper();
            iniHelper.Open();
            // The name only builds the checker; deactivation itself just deletes the file.
            var userName = iniHelper.GetINIKey(iniHelper.User);

            var licChk = new EGLicenseChecker(userName, DateTime.UtcNow);
            return licChk.DeActivateLicense(licFilePath);
        }

        public static EGLicError CheckLicense(String licFilePath, DateTime dateToCheck)
        {
            var iniHelper = new EGINIHelper();
            iniHelper.Open();
            // With no saved user this is an empty string, which the checker encrypts like any
            // other name.
            var userName = iniHelper.GetINIKey(iniHelper.User);

            var licChk = new EGLicenseChecker(userName, dateToCheck);
            return licChk.CheckLicense(licFilePath);
        }
    }
}
