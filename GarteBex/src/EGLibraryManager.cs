namespace GarteBex
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using RenleTra;

    /// <summary>
    /// Library manager keeps track of all panel libraries
    /// An EGSolarapp contains one instance of a library manager
    /// \ingroup EACProject
    /// </summary>
    public class EGLibraryManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds libraries marked as deleted too; PanelLibraries hides those until
        /// MergeDeletedLibraries removes or restores them.
        /// </summary>
        List<EGPanelLibrary> m_lstPanelLibraries = new List<EGPanelLibrary>();

        /// <summary>
        /// EGLibraryManager constructor creates a default empty library manager
        /// </summary>
        public EGLibraryManager()
        {
            // Loads every CSV in the libraries folder at construction. Files that fail validation
            // are reported to the user and skipped.
            this.InitializeLibraryManager();
        }

        /// <summary>
        /// Panel Libraries that contains NotMarkedAsDeleted
        /// </summary>
        public IEnumerable<EGPanelLibrary> PanelLibraries => this.m_lstPanelLibraries.Where(x => !x.IsMarkedAsDeleted);
      
        /// <summary>
        /// List of all manufacturers that are present in the panel libraries.
        /// </summary>
        public IEnumerable<string> ManufacturerList => this.PanelLibraries.Select(x => x.Manufacturer).Distinct().OrderBy(x => x);

        /// <summary>
        /// Imports a new panel library. Raises exceptions when panel data are incorrect.
        /// </summary>
        /// <param name="filePath">File name with full path name</param>
        public EGPanelLibrary ImportPanelLibrary(string filePath)
        {
            // Returns null when the file is a duplicate, invalid, or unreadable; the user has
            // already been shown an error.
            EGPanelLibrary pLib = this.ReadFileDataFromCSV(filePath);
            this.OnPropertyChangedNoUpdate("ManufacturerList");
            return pLib;
        }

        /// <summary>
        /// Adds a panel library to the list of panel libraries within this library manager.
        /// </summary>
        /// <param name="lib">panel library to be added</param>
        public void AddPanelLibrary(EGPanelLibrary lib)
        {
            this.AddPanelLibraryInternal(lib);
            OnPropertyChangedNoUpdate("ManufacturerList");
        }

        /// <summary>
        /// Publishes (i.e. writes back) the given panel libraries to disk.
        /// </summary>
        public void PublishPanelLibraries(IEnumerable<EGPanelLibrary> libs)
        {
            List<EGPanelLibrary> emptyLibs = new List<EGPanelLibrary>();
            foreach (EGPanelLibrary lib in libs)
            {
                if (lib.PanelSpecs.Any())
                {
                    lib.PublishPanelLibrary();
                }
                else
                {
                    emptyLibs.Add(lib);
                }
            }
            if (emptyLibs.Any())
            {
                string names = string.Join(",", emptyLibs.Select(x => x.Name));
                GarteBexApp.Instance().UserResponse.
                    ShowErrorMessage(
                    $"Following panel libraries do not contain panel specifications, hence will not be saved \n{names}", "EG Panel library");
                // Empty libraries are removed from the manager and their CSV files are deleted.
                GarteBexApp.Instance().LibManager.RemoveLibs(emptyLibs);
            }
        }

        /// <summary>
        /// Removes the given list of libraries
        /// </summary>
        /// <param name="libs"></param>
        public void RemoveLibs(IEnumerable<EGPanelLibrary> libs)
        {
            // Copied first because the source may be a live query over the list being changed,
            // such as markedLibs.
            List<EGPanelLibrary> libsCopy = libs.ToList();
            foreach (EGPanelLibrary lib in libsCopy)
            {
                this.RemovePanelLibraryActual(lib.Name);
            }
        }

        /// <summary>
        /// Merges/Unmerges previously marked for delete panel libraries
        /// </summary>
        /// <param name="isSave">true to delete else false</param>
        public void MergeDeletedLibraries(bool isSave)
        {
            // This is lazy; RemoveLibs copies it to a list before removing items.
            IEnumerable<EGPanelLibrary> markedLibs = this.m_lstPanelLibraries.Where(x => x.IsMarkedAsDeleted);
            if (isSave)
            {
                this.RemoveLibs(markedLibs);
            }
            else
            {
                foreach (EGPanelLibrary lib in markedLibs)
                {
                    lib.SetIsMarkedAsDeleted(false);
                }
            }
            this.OnPropertyChangedNoUpdate("ManufacturerList");
        }

        /// <summary>
        /// INTERNAL USE. Obtains the next panel library id.
        /// </summary>
        /// <returns></returns>
        public int GetNextPanelLibId()
        {
            // Ids are max + 1, not a count, so ids freed by removal are not reused while a higher
            // id remains. An empty list starts at 1.
            int max = 0;
            if (this.m_lstPanelLibraries.Any())
            {
                max = this.m_lstPanelLibraries.Max(x => x.Id.IntId);
            }
            return max + 1;
        }

        /// <summary>
        /// Adds a panel library to the list of libraries.
        /// </summary>
        /// <param name="pLib">A panel library to add.</param>
        void AddPanelLibraryInternal(EGPanelLibrary pLib)
        {
            int newId = this.GetNextPanelLibId();
            string libName = pLib.Name;
            // The name is captured beforehand and set again after the id change.
            pLib.SetId( new EGID( newId));
            this.m_lstPanelLibraries.Add(pLib);
            pLib.SetLibraryName(libName);
        }

        /// <summary>
        /// Removes a panel library
        /// </summary>
        /// <param name="libName"></param>
        public void RemovePanelLibrary(string libName)
        {
            // Only marks the library; the file remains until MergeDeletedLibraries(true). An
            // unknown name throws from the null result.
            this.m_lstPanelLibraries.FirstOrDefault(x => x.Name == libName).SetIsMarkedAsDeleted(true);
            this.OnPropertyChangedNoUpdate("ManufacturerList");
        }

        private void RemovePanelLibraryActual(string libName)
        {
            // The library name and file name are linked: the file is <name>.csv in the libraries
            // folder.
            string fileName = libName + ".csv";
            try
            {
                string filePath = Path.Combine(EGEnvironment.LibrariesPath, fileName);
                EGPanelLibrary pLib =
                    this.m_lstPanelLibraries.FirstOrDefault(x => x.Name == libName);
               this. m_lstPanelLibraries.Remove(pLib);

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception)
            {
                GarteBexApp.Instance().UserResponse.ShowErrorMessage(EGError.PanelDataCSVAlreadyInUse.ToMessage(), "EGLibrary manager");
            }
        }

        /// <summary>
        /// Returns the default library to the first library alphebetically.
        /// </summary>
        /// <returns></returns>
        public EGPanelLibrary GetDefaultLibrary()
        {
            // The first manufacturer in alphabetical order; null when no libraries remain.
            string defaultMfg = this.ManufacturerList.FirstOrDefault();
            return this.PanelLibraries.FirstOrDefault(x => x.Manufacturer == defaultMfg);
        }
    
        private EGPanelLibrary ReadFileDataFromCSV(string filePath)
        {
            EGPanelLibrary pLib = null;
            string fileName = Path.GetFileName(filePath);
            string nameOnly = Path.GetFileNameWithoutExtension(fileName);
            try
            {
                string[] csvdata = File.ReadAllLines(filePath);
                // Names are compared against the file name without extension, among non-deleted
                // libraries only.
                if (!this.PanelLibraries.Any(x => x.Name == nameOnly))
                {
                    EGLibSchemaValidator validator = new EGLibSchemaValidator();
                    var errorTypes = validator.ValidateCSVSchema(csvdata);
                    if (!errorTypes.Any())
                    {
                        pLib = this.CreateLibrary(nameOnly, validator.CurrentLibraryInfo);
                    }
                    else
                    {
                        var message = string.Join("\n", errorTypes.Select(x => x.ToMessage()));
                        GarteBexApp.Instance().UserResponse.ShowErrorMessage(message, "EGLibrary manager");
                    }
                }
                else
                {
                    GarteBexApp.Instance().UserResponse.ShowErrorMessage(EGError.PanelLibraryAlreadyImported.ToMessage(), "EGLibrary manager");
                }
            }
            catch (Exception)
            {
                GarteBexApp.Instance().UserResponse.ShowErrorMessage(EGError.PanelDataCSVAlreadyInUse.ToMessage(), "EGLibrary manager");
            }
            return pLib;
        }
       
        private EGPanelLibrary CreateLibrary(string libName , EGLibraryInfo libInfo)
        {
            EGPanelLibrary pLib = new EGPanelLibrary(libName, true, libInfo);
  
            this.AddPanelLibraryInternal(pLib);
            return pLib;
        }

        private void InitializeLibraryManager()
        {
            string fPath = EGEnvironment.LibrariesPath;
            if (Directory.Exists(fPath))
            {
                string[] files = Directory.GetFiles(fPath, "*.csv");
                foreach (string fileName in files)
                {
                    // The result is ignored; CreateLibrary has already added each valid library.
                    this.ReadFileDataFromCSV(fileName);
                }
            }
        }

        private void OnPropertyChangedNoUpdate(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this,
                    new PropertyChangedEventArgs(name));
            }
        }
        /// <summary>
        /// Standard PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
