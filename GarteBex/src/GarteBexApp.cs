/*
 * Keeps one process-wide application object that owns the open design document, the library
 * manager, the user-response hook, trial mode and the PVWatts API key. Callers reach it through
 * Instance(). InitializeLibraryManager must run before CreateNewDocument, because the new
 * document's default setup asks the manager for its default library. Lookup tables for currencies
 * and for length, weight and capacity units are built on first request and cached in static fields
 * shared by the whole process. A loaded document is handed over through InitializeDocument, which
 * runs its post-processing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GarteBex
{
    public class GarteBexApp
    {
        /// <summary>
        /// Static caches filled on first request by the matching Get method and never rebuilt
        /// afterwards; null means the table has not been built yet.
        /// </summary>
        private static Dictionary<string, string> CurrenciesData;
        private static IEnumerable<KeyValuePair<UOMLength, string>> LengthData;
        private static IEnumerable<KeyValuePair<UOMWeight, string>> WeightData;
        private static IEnumerable<KeyValuePair<UOMCapacity, string>> CapacityData;
        private static GarteBexApp m_theApp;

        public string m_strTrialMarker = "Trial_";

        private GarteBexApp() { }

        public static GarteBexApp Instance()
        {
            // The instance is created on the first call, and the same object is returned on every
            // later call.
            if (m_theApp == null)
            {
                m_theApp = new GarteBexApp();
            }

            return m_theApp;
        }
        
        public GarteBexDocument TheDocument { get; private set; }
        
        public EGLibraryManager LibManager { get; private set; }

        public RenleTra.IEGUserResponse UserResponse { get; set; }

        public void CreateNewDocument()
        {
            TheDocument = new GarteBexDocument();
            // Defaults are applied right after construction. This needs LibManager to be set
            // already, because the document takes its current library from it.
            TheDocument.SetDefaultSetting();
        }

        public void InitializeDocument(GarteBexDocument document)
        {
            TheDocument = document;
            // Post-processing fills missing parts of a loaded document and may prompt through
            // UserResponse about arrays without energy results, so UserResponse should be set
            // before this call.
            TheDocument.PostProcessSet();
        }

        public void InitializeLibraryManager()
        {
            LibManager = new EGLibraryManager();
        }

        public string ProductName => "Solar Designer";

        internal IEnumerable<KeyValuePair<string, string>> GetKVPCurrenciesColl()
        {
            // Built once on demand; later calls return the cached dictionary.
            if(CurrenciesData == null)
            {
                InitializeCurrencies();
            }

            return CurrenciesData;
        }

        internal IEnumerable<KeyValuePair<UOMLength, string>> GetUOMLengthCollection()
        {
            if (LengthData == null)
            {
                InitializeLengthUOMCollection();
            }

            return LengthData;
        }

        internal IEnumerable<KeyValuePair<UOMWeight, string>> GetUOMWeightCollection()
        {
            if (WeightData == null)
            {
                InitializeWeightUOMCollection();
            }

            return WeightData;
        }

        internal IEnumerable<KeyValuePair<UOMCapacity, string>> GetUOMCapacityCollection()
        {
            if (CapacityData == null)
            {
                InitializeCapacityUOMCollection();
            }

            return CapacityData;
        }

        private void InitializeLengthUOMCollection()
        {
            // Pairs every value of the enum with the text of its own name.
            LengthData = Enum.GetValues(typeof(UOMLength)).Cast<UOMLength>().ToDictionary(x => x, y => y.ToString());
        }

        private void InitializeWeightUOMCollection()
        {
            WeightData = Enum.GetValues(typeof(UOMWeight)).Cast<UOMWeight>().ToDictionary(x => x, y => y.ToString());
        }

        private void InitializeCapacityUOMCollection()
        {
            CapacityData = Enum.GetValues(typeof(UOMCapacity)).Cast<UOMCapacity>().ToDictionary(x => x, y => y.ToString());
        }

        private void InitializeCurrencies()
        {
            // Collects the currency of the region behind every non-neutral culture, one entry per
            // ISO currency code, sorted by code. The value is the code followed by the symbol of
            // the group's first region in parentheses, so a group keyed "EUR" whose first region
            // shows "€" yields "EUR(€)".
            CurrenciesData = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures)
                .Where(c => !c.IsNeutralCulture )
                .Select(culture =>
                {
                    try
                    {
                        // RegionInfo throws for a culture name it rejects. That culture becomes
                        // null and is filtered out just below, so one rejected culture does not
                        // abort the whole list.
                        return new System.Globalization.RegionInfo(culture.Name);
                    }
                    catch
                    {
                        return null;
                    }
                })
                .Where(ri => ri != null)
                .GroupBy(ri => ri.ISOCurrencySymbol)
                .OrderBy(x => x.Key)
                .ToDictionary(x => x.Key, y => y.Key + "(" + y.First().CurrencySymbol + ")");
        }

        public void CloseDocument()
        {
            // Only drops the reference; nothing is saved or disposed here.
            TheDocument = null;
        }
        
        public bool TrialMode { get; private set; } = false;

        public void SetTrialMode(bool bTrial)
        {
            TrialMode = bTrial;
        }

        public void SetPVWattsAPIKey(string pVWattsAPIKey)
        {
            // Assigns only when the value differs; a null value is stored as is.
            if (PVWattsAPIKey != pVWattsAPIKey)
            {
                PVWattsAPIKey = pVWattsAPIKey;
            }
        }

        public void SetPVWattsAPIKeyFromINIFile()
        {
            RenleTra.EGINIHelper iniHelper = new RenleTra.EGINIHelper();
            // The key is read from the INI file through EGINIHelper and stored on the singleton,
            // replacing any key set earlier.
            iniHelper.Open();

            var pvWattsAPIKey = iniHelper.GetINIKey(iniHelper.PVWattsAPIKey);
            GarteBexApp.Instance().SetPVWattsAPIKey(pvWattsAPIKey);
        }

        public string PVWattsAPIKey { get; private set; }
    }
}
