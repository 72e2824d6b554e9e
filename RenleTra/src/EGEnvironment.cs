/*
 * Resolves the folders the program uses: the running assembly's directory, a data folder that
 * moves to the common application-data tree when the assembly runs from under Program Files, and
 * the resources folder, license file path and libraries folder built beneath these.
 * GetEGSolarAppDataFolder also creates and returns a per-user folder under roaming application
 * data.
 */
using System;
using System.Linq;

namespace RenleTra
{
    public class EGEnvironment
	{
        const String CompanyShortName = "Garreren";
        const String ProductShortName = "EGSolar";

        public static String AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; taking its path and unescaping it turns escapes such as
                // "%20" back into spaces before the directory is taken.
                UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        public static String ProgramDataPath
        {
            get
            {
                var dir = AssemblyDirectory;
                var pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                var cad = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // A plain substring test: an assembly path containing the Program Files path sends
                // data to the company and product folders under common application data, while any
                // other location keeps data beside the assembly.
                if (dir.Contains(pf))
                {
                    dir = System.IO.Path.Combine(cad, CompanyShortName, ProductShortName);
                }
                return dir;
            }
        }

        public static String ResourcesPath
        {
            get
            {
                // Resources, and so the license file, follow ProgramDataPath, while libraries
                // always stay beside the assembly.
                return System.IO.Path.Combine(ProgramDataPath, "Resources");
            }
        }

        public static String LibrariesPath
        {
            get
            {
                return System.IO.Path.Combine(AssemblyDirectory, "Libraries");
            }
        }

        public static String LicenseFilePath
        {
            get
            {
                return System.IO.Path.Combine(ResourcesPath, "EGSolar.lic");
            }
        }

        public static String GetEGSolarAppDataFolder() {
            var userAppFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Creates the company folder and then the product folder inside it, each only when
            // missing, so repeated calls just return the path.
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(userAppFolder, CompanyShortName))) {
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(userAppFolder, CompanyShortName));
            }

            if (!System.IO.Directory.Exists(System.IO.Path.Combine(userAppFolder, CompanyShortName, ProductShortName))) {
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(userAppFolder, CompanyShortName, ProductShortName));
            }

            return System.IO.Path.Combine(userAppFolder, CompanyShortName, ProductShortName);
        }
    }
}
