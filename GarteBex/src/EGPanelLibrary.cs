/*
 * Holds a manufacturer's set of panel specs together with currency and unit settings, gives each
 * added spec the next free id, and can copy, compare and publish itself as a CSV file. The
 * constructor passes every spec from the EGLibraryInfo through AddPanelSpec, so specs are numbered
 * again from 1 in the order given. Clone builds a new EGLibraryInfo from deep copies of the specs
 * and runs that same constructor. Publishing writes the CSV into the libraries folder and only
 * then sets IsPublished.
 */
using RenleTra;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GarteBex
{
    [Serializable]
    public class EGPanelLibrary : EGObject
    {
        #region ctor
        /// <summary>
        /// The base call gives ObjectName "PanelLib"; the library keeps the null id and gets its
        /// real name from SetLibraryName below.
        /// </summary>
        public EGPanelLibrary(string panelLibName, bool isPublished, EGLibraryInfo libInfo) : base(ObjectTypeName)
        {
            foreach (EGSPanelSpec sp in libInfo.PanelSpecs)
            {
                // AddPanelSpec assigns a new id, and id assignment through EGObject.SetId renames
                // the object, so the name is read first and written back afterwards.
                string name = sp.Name;
                AddPanelSpec(sp);
                sp.SetPanelSpecName(name);
            }
            SetLibraryName(panelLibName);
            Manufacturer = libInfo.ManufacturerName;
            Currency = libInfo.Currency;
            LengthUOM = libInfo.LengthUOM;
            WeightUOM = libInfo.WeightUOM;
            CapacityUOM = libInfo.CapacityUOM;
            IsPublished = isPublished;
        }
        #endregion ctor

        #region Public Methods

        public EGPanelLibrary Clone()
        {
            // The copies go through the constructor, so their ids are reassigned: source ids 1 and
            // 3 become 1 and 2 in the clone. IsMarkedAsDeleted is not carried over and starts
            // false.
            IEnumerable<EGSPanelSpec> sp_list = DeepCopyPanelSpecs();
            EGLibraryInfo libinfo = new EGLibraryInfo(Manufacturer,Currency,LengthUOM,WeightUOM,CapacityUOM,sp_list);
            return new EGPanelLibrary(this.Name, this.IsPublished, libinfo);
        }

        List<EGSPanelSpec> DeepCopyPanelSpecs()
        {
            List<EGSPanelSpec> panelspecs = new List<EGSPanelSpec>();
            foreach(var ps in this.PanelSpecs)
            {
                panelspecs.Add(ps.Clone());
            }
            return panelspecs;
        }

        public bool Compare(EGPanelLibrary other)
        {
            bool ret = true;
            // Specs are compared in order using their own Equals, so the same specs in another
            // order make the libraries differ; the deletion mark is not compared.
            ret = ret
                && (Name == other.Name)
                && (PanelSpecs.SequenceEqual(other.PanelSpecs))
                && (IsPublished == other.IsPublished)
                && (Manufacturer == other.Manufacturer)
                && (Currency == other.Currency)
                && (LengthUOM == other.LengthUOM)
                && (WeightUOM == other.WeightUOM)
                && (CapacityUOM == other.CapacityUOM);

            return ret;
        }
        #endregion Public Methods

        #region Properties

        public IEnumerable<EGSPanelSpec> PanelSpecs { get { return m_PanelSpecs; } }
        public string Manufacturer { get; private set; }
        public IEnumerable<KeyValuePair<EGID,string>> AllPanelSpecIDs 
        { 
            get 
            {
                // Pairs each spec's id with its current name, in list order.
                return m_PanelSpecs.Select(x => new KeyValuePair<EGID, string>(x.Id, x.Name)); 
            } 
        }
        /// <summary>
        /// These lists come from the application instance on each read and are not stored in the
        /// library.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> CurrenciesColl { get { return GarteBexApp.Instance().GetKVPCurrenciesColl(); } }
        public IEnumerable<KeyValuePair<UOMLength, string>> UOMLengthCollection { get { return GarteBexApp.Instance().GetUOMLengthCollection(); } }
        public IEnumerable<KeyValuePair<UOMWeight, string>> UOMWeightCollection { get { return GarteBexApp.Instance().GetUOMWeightCollection(); } }
        public IEnumerable<KeyValuePair<UOMCapacity, string>> UOMCapacityCollection { get { return GarteBexApp.Instance().GetUOMCapacityCollection(); } }
        public string Currency { get; private set; }
        public UOMWeight WeightUOM { get; private set; }
        public UOMLength LengthUOM { get; private set; }
        public UOMCapacity CapacityUOM { get; private set; }
        public bool IsPublished { get; private set; }
        public static string ObjectTypeName { get { return "PanelLib"; } }
        public bool IsMarkedAsDeleted { get; private set; }
        #endregion Properties

        #region Units, deleted mark and publishing
        /// <summary>
        /// Hands the call on to every spec so each one runs its own PostProcessSet.
        /// </summary>
        internal void PostProcessSet()
        {
            foreach (EGSPanelSpec ps in m_PanelSpecs)
            {
                ps.PostProcessSet();
            }
        }

        /// <summary>
        /// The inequality checks in this and the following setters only skip assigning a value that
        /// is already there.
        /// </summary>
        internal void SetIsMarkedAsDeleted(bool isDeleted)
        {
            if(IsMarkedAsDeleted != isDeleted)
            {
                IsMarkedAsDeleted = isDeleted;
            }
        }

        public void SetLengthUOM(UOMLength uomL)
        {
            if(LengthUOM != uomL)
            {
                LengthUOM = uomL;
            }
        }

        public void SetWeightUOM(UOMWeight uomW)
        {
            if(WeightUOM != uomW)
            {
                WeightUOM = uomW;
            }
        }

        public void SetCapacityUOM(UOMCapacity uomC)
        {
            if(CapacityUOM != uomC)
            {
                CapacityUOM = uomC;
            }
        }

        internal void PublishPanelLibrary()
        {
            // The directory is created when missing, and an existing file with the same name is
            // overwritten. IsPublished is set only after the write returns, so a failed write
            // leaves it unchanged.
            string content = GetLibCSVContent();
            string outputFile = EGEnvironment.LibrariesPath;
            if (!Directory.Exists(outputFile))
            {
                Directory.CreateDirectory(outputFile);
            }
            // The library name becomes the file name, so a library named Roof is written to
            // Roof.csv in the libraries folder.
            File.WriteAllText(Path.Combine(outputFile, $"{Name}.csv"), content);
            IsPublished = true;
        }

        /// <summary>
        /// Five key/value header rows, then a column header row, then one row per spec. Values are
        /// not quoted, so a comma inside a name or part number shifts the columns. Numbers are
        /// written with a decimal point whatever the machine's culture, as the validator reads them.
        /// </summary>
        private string GetLibCSVContent()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine($"{"ManufacturerName"},{Manufacturer}");

            sb.AppendLine($"{"Currency"},{Currency}");

            sb.AppendLine($"{"UOMLength"},{LengthUOM}");

            sb.AppendLine($"{"UOMWeight"},{WeightUOM}");

            sb.AppendLine($"{"UOMCapacity"},{CapacityUOM}");

            sb.AppendLine($"{"PanelName"},{"Width"},{"Height"},{"Thickness"},{"IncidentAngleRange"},{"Capacity"},{"Weight"},{"PartNumber"},{"Cost"}");

            foreach (var ps in PanelSpecs)
            {
                sb.AppendLine(FormattableString.Invariant($"{ps.Name},{ps.Width},{ps.Height},{ps.Thickness},{ps.AngleRangeDeg},{ps.Capacity},{ps.Weight},{ps.PartNumber},{ps.Cost}"));
            }
            return sb.ToString();
        }
        #endregion Units, deleted mark and publishing

        #region Currency, name and panel specs

        public void SetCurrency(string curr)
        {
            if (Currency != curr)
            {
                Currency = curr;
            }
        }

        public void SetLibraryName(string name)
        {
            SetName(name);
        }

        public EGSPanelSpec GetPanelSpec(EGID psId)
        {
            // Returns null when no spec has that id.
            return m_PanelSpecs.FirstOrDefault(x => x.Id == psId);
        }

        public void RemovePanelSpec(EGSPanelSpec pSpec)
        {
            // Removes the first spec equal to the argument and ignores one that is not there. The
            // other specs keep their ids.
            m_PanelSpecs.Remove(pSpec);
        }

        // Need to have this method here to support in-memory creation of panel specs.
        public void AddPanelSpec(EGSPanelSpec panelspec)
        {
            // The spec gets its id before it joins the list. It gets a default part number only
            // when its part number is null or empty.
            int nextId = GetNextPanelSpecId();
            panelspec.SetId(new EGID(nextId));
            // add to list
            m_PanelSpecs.Add(panelspec);
            if (string.IsNullOrEmpty(panelspec.PartNumber))
            {
                panelspec.SetDefaultPartNum();
            }
        }

        private int GetNextPanelSpecId()
        {
            int startid = 0;
            if (m_PanelSpecs.Any())
            {
                // The next id is the highest present plus one: ids 1, 2 and 5 give 6, and an empty
                // list gives 1. Gaps are not refilled, but removing the spec with the highest id
                // lets that id be issued again.
                startid = m_PanelSpecs.Max(x => x.Id.IntId);
            }
            return startid + 1;
        }

        #endregion Currency, name and panel specs

        #region Private Members
        /// <summary>
        /// The list behind PanelSpecs; the getter returns this same list typed as IEnumerable.
        /// </summary>
        private List<EGSPanelSpec> m_PanelSpecs = new List<EGSPanelSpec>();
        #endregion Private Members
    }
}
