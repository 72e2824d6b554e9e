/*
 * Tests licence-file errors and checks that an unlicensed command does nothing. It also checks
 * that INI keys written by one EGINIHelper are read by another and by the app.
 */
using System;
using System.IO;
using GarteBex;
using RenleTra;
using Xunit;

namespace EGSolar.Tests.Model
{
    public class LicenceAndSettingsTests
    {
        [Fact]
        public void CheckLicenseWithoutOrWithMalformedFileFails()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lic");
            Assert.Equal(EGLicError.LicFileNotFound, EGLicCheckerAPI.CheckLicense(path, DateTime.UtcNow));

            File.WriteAllText(path, "not a licence\n");
            // A file that exists but cannot be parsed gives a different error from a missing file.
            Assert.Equal(EGLicError.LicFileCorrupted, EGLicCheckerAPI.CheckLicense(path, DateTime.UtcNow));
            File.Delete(path);
        }

        [Fact]
        public void UnlicensedCommandDoesNotRun()
        {
            Assert.NotEqual(EGLicError.NoError, EGCmdLicCheck.IsLicValid());
            var response = TestApp.Start(true);
            response.SavePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");

            // Without a valid licence, the export reports nothing and writes no file at SavePath.
            new EGSolarBOM.EGCmdBOMExportToCSV().Run();

            Assert.Empty(response.Messages);
            Assert.False(File.Exists(response.SavePath));
        }

        [Fact]
        public void IniKeepsUserNameAndPVWattsKey()
        {
            var ini = new EGINIHelper();
            ini.Open();
            ini.SaveINIKey("User", "roofer");
            // The PVWatts key is stored under the key name that the helper itself provides.
            ini.SaveINIKey(ini.PVWattsAPIKey, "key-123");
            ini.Write();

            var read = new EGINIHelper();
            read.Open();
            Assert.Equal("roofer", read.GetINIKey("User"));
            // The app takes the key from the INI file written above.
            GarteBexApp.Instance().SetPVWattsAPIKeyFromINIFile();
            Assert.Equal("key-123", GarteBexApp.Instance().PVWattsAPIKey);
        }
    }
}
