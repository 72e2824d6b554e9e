/*
 * Models a solar design document: its panel arrays, location, bill of materials, energy analysis
 * and the panel library that specs are drawn from, plus binary save and load. A new document gets
 * defaults from SetDefaultSetting. A loaded document goes through PostProcessSet, which fills in
 * missing parts and can ask the user to run energy calculations. Arrays get sequential integer ids
 * when added and keep their id and position when replaced; per-spec updates, panel counts and
 * totals all walk the same array list. The monthly radiation, DC and AC reports list each finished
 * array's rows followed by a summed "Total" row, and saving depends on the app singleton for trial
 * mode.
 */
using RenleTra;
using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using IOPath = System.IO.Path;

namespace GarteBex
{
    /// <summary>
    /// solar design document
    /// </summary>
    [Serializable]
    public class GarteBexDocument : EGObject
    {
        /// <summary>
        /// list of panel specification data
        /// </summary>
        private List<EGSPanelSpec> m_PanelSpecs = new List<EGSPanelSpec>();

        /// <summary>
        /// list of panels array
        /// </summary>
        private List<EGSPanelsArray> m_PanelsArrays = new List<EGSPanelsArray>();

        /// <summary>
        /// The base constructor receives the fixed type name "GarteBexDocument". The object has no
        /// location, BOM, energy analysis or library until SetDefaultSetting or deserialization
        /// supplies them.
        /// </summary>
        public GarteBexDocument() : base(ObjectTypeName)
        {
        }
        
        /// <summary>
        /// set default setting
        /// </summary>
        public void SetDefaultSetting()
        {
            //set default location
            LocationDetails = new EGSLocationDetails();
            // The location starts from its own default values. The library step further down reads
            // LibManager from the app singleton, so InitializeLibraryManager must have run before
            // this method.
            LocationDetails.SetDefaultValue();

            //set default bom
            BOM = new EGSBOMDetails();

            //set default energy analysis
            EnergyAnalysis = new EGSEnergyAnalysis();

            //set current library
            CurrentPanelLibrary = GarteBexApp.Instance().LibManager.GetDefaultLibrary();
        }

        /// <summary>
        /// objecttypename
        /// </summary>
        public static string ObjectTypeName => "GarteBexDocument";
        
        /// <summary>
        /// Set only by SetDefaultSetting or by deserialization. PostProcessSet calls into it
        /// without a null check, so a loaded document must carry location details.
        /// </summary>
        public EGSLocationDetails LocationDetails { get; private set; }

        /// <summary>
        /// bom data
        /// </summary>
        public EGSBOMDetails BOM { get; private set; }

        /// <summary>
        /// energy analysis
        /// </summary>
        public EGSEnergyAnalysis EnergyAnalysis { get; private set; }

        /// <summary>
        /// return all arrays
        /// </summary>
        public IEnumerable<EGSPanelsArray> AllArrays { get => m_PanelsArrays; }

        /// <summary>
        /// ismodified flag
        /// </summary>
        public bool IsModified { get; private set; } = false;

        /// <summary>
        /// manufacturer
        /// </summary>
        public string SelectedManufacturer => CurrentPanelLibrary.Manufacturer;


        /// <summary>
        /// name of library selected
        /// </summary>
        public string SelectedLibrary => CurrentPanelLibrary.Name;

        /// <summary>
        /// current panel library
        /// </summary>
        public EGPanelLibrary CurrentPanelLibrary { get; private set; }

        /// <summary>
        /// Gets the dwg unit name.
        /// </summary>
        public string DwgUnit { get; private set; }

        /// <summary>
        /// Gets the length UOM.
        /// </summary>
        /// <value>
        /// The length UOM.
        /// </value>
        private UOMLength LengthUOM => UnitExtensionMethods.GetUOMFromName(DwgUnit);

        /// <summary>
        /// Dwg and Library both have same units
        /// </summary>
        public bool AreUnitsSame
        {
            get
            {
                // With no library there is nothing to compare against, so the units count as
                // matching. Otherwise the drawing unit name is converted through
                // UnitExtensionMethods.GetUOMFromName and compared with the library's length unit.
                if(CurrentPanelLibrary == null)
                {
                    return true;
                }

                return LengthUOM == CurrentPanelLibrary.LengthUOM;
            }
        }

        /// <summary>
        /// gets all panelarray ids
        /// </summary>
        public IEnumerable<KeyValuePair<EGID, string>> AllPanelArrayIDs => m_PanelsArrays.Select(x => new KeyValuePair<EGID, string>(x.Id, x.Name));

        /// <summary>
        /// some post processing data
        /// </summary>
        internal void PostProcessSet()
        {
            //set locations
            LocationDetails.PostProcessSet();

            // A document lacking an energy analysis gets an empty one before the energy check
            // below runs.
            if(EnergyAnalysis == null)
            {
                EnergyAnalysis = new EGSEnergyAnalysis();
            }

            // This may show a yes/no prompt and run the calculation for every array, before the
            // library, BOM and arrays are post-processed.
            CalculateEnergyInteractive();

            // When no library came with the document, a local one named "LocalLib" is built from
            // the document's own panel specs and SelectedCurrency. That gives
            // SelectedManufacturer, SelectedLibrary and Currency a library to read.
            if(CurrentPanelLibrary == null)
            {
                var libInfo = new EGLibraryInfo("Local", SelectedCurrency, m_PanelSpecs);
                CurrentPanelLibrary = new EGPanelLibrary("LocalLib", true, libInfo);
                CurrentPanelLibrary.PostProcessSet();
            }

            //post process of bom
            if(BOM == null)
            {
                // A missing BOM is replaced by a fresh one; an existing BOM is post-processed
                // instead.
                BOM = new EGSBOMDetails();
            }
            else
            {
                BOM.PostProcessSet();
            }

            //post process for panelarrays
            foreach(EGSPanelsArray panel in m_PanelsArrays)
            {
                // Arrays are post-processed last, after the library and BOM are in place.
                panel.PostProcessSet();
            }
        }

        /// <summary>
        /// calculate energy interactive
        /// </summary>
        public void CalculateEnergyInteractive()
        {
            // The query is deferred, so it is evaluated once by Any and again when the names are
            // joined below.
            IEnumerable<EGSPanelsArray> lst = from x in m_PanelsArrays
                                              where x.ArrayEngSimStatus == RenleTra.EnergySimulationStatus.Notdone
                                              select x;

            // In trial mode this method never prompts and never calculates. Otherwise UserResponse
            // must be set, or the confirmation call throws NullReferenceException.
            if (lst.Any() && GarteBexApp.Instance().TrialMode == false)
            {
                // Names are joined with commas, so two unsimulated arrays named A1 and A2 produce
                // "Array(s) A1,A2 do not contain ...".
                string allArrName = String.Join(",", lst.Select(x => x.Name));
                string confStr = $"Array(s) {allArrName} do not contain energy calculations, do you want to calculate energy analysis for them?";

                var response = GarteBexApp.Instance().UserResponse.GetYesNoConfirmation(confStr, "GarteBex");
                if (response == UserResponseResult.eYes)
                {
                    // Only a Yes answer runs the calculation; any other response leaves every
                    // array as it was.
                    CalculateEnergyAnalysisForAllArrays();
                }
            }
        }

        /// <summary>
        /// this method will calculate energys for all arrays
        /// </summary>
        public void CalculateEnergyAnalysisForAllArrays()
        {
            foreach (EGSPanelsArray arr in m_PanelsArrays)
            {
                // Arrays are calculated in list order. If one is still Notdone afterwards, the
                // loop stops, and the arrays after it are left uncalculated.
                arr.CalculateEnergyInfo();
                if(arr.ArrayEngSimStatus == EnergySimulationStatus.Notdone)
                {
                    break;
                }
            }
        }
        
        /// <summary>
        /// panels count
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> PanelsCount => GetPanelTotalCountInfo();

        /// <summary>
        /// update array capacity after panel spec change
        /// </summary>
        /// <param name="PanelSpecID">panelspec id</param>
        internal void UpdateArrayCapacity(EGID PanelSpecID)
        {
            // Every array that uses the changed spec recalculates its total capacity; arrays built
            // on other specs are untouched.
            foreach (var x in AllArrays)
            {
                if (x.PanelSpecId == PanelSpecID)
                {
                    x.UpdateTotalCapacity();
                }
            }
        }

        /// <summary>
        /// update array weight
        /// </summary>
        internal void UpdateArrayWeight(EGID PanelSpecID)
        {
            // Same matching as the capacity update, but recalculates total weight.
            foreach (var x in AllArrays)
            {
                if (x.PanelSpecId == PanelSpecID)
                {
                    x.UpdateTotalWeight();
                }
            }
        }

        /// <summary>
        /// update array cost
        /// </summary>
        internal void UpdateArrayCost(EGID PanelSpecID)
        {
            // Same matching again, recalculating total cost.
            foreach (var x in AllArrays)
            {
                if (x.PanelSpecId == PanelSpecID)
                {
                    x.UpdateTotalCost();
                }
            }
        }

        /// <summary>
        /// get total panel counts data
        /// </summary>
        /// <returns>list of key value pairs with panel name and count</returns>
        private IEnumerable<KeyValuePair<string, int>> GetPanelTotalCountInfo()
        {
            // Counts are summed per panel name. For example, arrays with ("P1", 10), ("P1", 5) and
            // ("P2", 3) give P1 = 15 and P2 = 3. A null panel name makes ContainsKey throw
            // ArgumentNullException.
            Dictionary<string, int> dicPanelCnt = new Dictionary<string, int>();

            foreach (var x in AllArrays)
            {
                string strPanelName = x.PanelName;
                int nPanelCount = x.PanelCount;

                if (dicPanelCnt.ContainsKey(strPanelName))
                {
                    dicPanelCnt[strPanelName] += nPanelCount;
                }
                else
                {
                    dicPanelCnt.Add(strPanelName, nPanelCount);
                }
            }

            return dicPanelCnt;
        }

        public IEnumerable<KeyValuePair<EGID, int>> GetPanelIDTotalCountDic()
        {
            // Same summing, but keyed by panel spec id instead of name, so two specs that share a
            // name stay separate.
            Dictionary<EGID, int> dicPTCounts = new Dictionary<EGID, int>();

            foreach (var x in AllArrays)
            {
                EGID pID = x.PanelSpecId;
                int nPanelCount = x.PanelCount;

                if (dicPTCounts.ContainsKey(pID))
                {
                    dicPTCounts[pID] += nPanelCount;
                }
                else
                {
                    dicPTCounts.Add(pID, nPanelCount);
                }
            }

            return dicPTCounts;
        }

        /// <summary>
        /// calculates the total capacity for all panelarrays
        /// </summary>
        public double TotalEnergy { get => m_PanelsArrays.Sum(x=> x.TotalCapacity); }

        /// <summary>
        /// calculates the total price for all array
        /// </summary>
        public double TotalPrice { get => m_PanelsArrays.Sum(x => x.TotalCost); }


        /// <summary>
        /// is Licensed Version
        /// </summary>
        public bool IsLicensedVersion => !GarteBexApp.Instance().TrialMode;

        /// <summary>
        /// gets the list of arrays with montly radiation
        /// </summary>
        public IEnumerable<EGProjectEnergyMonthlyData> ArraySolarRadiation => GetArraySolarRadiationData();

        /// <summary>
        /// get radiation data
        /// </summary>
        private IEnumerable<EGProjectEnergyMonthlyData> GetArraySolarRadiationData()
        {
            // With no arrays the result is an empty list. With arrays present, a "Total" row is
            // always appended; it is all zeros when no array qualifies.
            List<EGProjectEnergyMonthlyData> lst = new List<EGProjectEnergyMonthlyData>();

            if (AllArrays.Any())
            {
                decimal sumJ = 0;
                decimal sumF = 0;
                decimal sumM = 0;
                decimal sumA = 0;
                decimal sumMy = 0;
                decimal sumJun = 0;
                decimal sumJul = 0;
                decimal sumAug = 0;
                decimal sumS = 0;
                decimal sumO = 0;
                decimal sumNv = 0;
                decimal sumD = 0;
                decimal sumT = 0;

                foreach (EGSPanelsArray arr in AllArrays)
                {
                    // Only arrays whose simulation is Done and whose radiation data is non-empty
                    // contribute. Because && short-circuits, ArrayEnergyInfo is read only after
                    // the Done check passes.
                    if(arr.ArrayEngSimStatus == EnergySimulationStatus.Done && arr.ArrayEnergyInfo.SolarRadiationMonthlyData.Any())
                    { 

                        var arrData = arr.ArraySolarRadiation;

                        // Per-array rows are added in array order, ahead of the total.
                        lst.AddRange(arrData);

                        foreach(EGProjectEnergyMonthlyData dt in arrData)
                        {
                            // Each month and the yearly total are summed across all contributing
                            // rows; for example, January values 120 and 80 give a Total January of
                            // 200.
                            sumJ = sumJ + dt.JanData;
                            sumF = sumF + dt.FebData;
                            sumM = sumM + dt.MarData;
                            sumA = sumA + dt.AprData;
                            sumMy = sumMy + dt.MayData;
                            sumJun = sumJun + dt.JunData;
                            sumJul = sumJul + dt.JulData;
                            sumAug = sumAug + dt.AugData;
                            sumS = sumS + dt.SepData;
                            sumO = sumO + dt.OctData;
                            sumNv = sumNv + dt.NovData;
                            sumD = sumD + dt.DecData;
                            sumT = sumT + dt.Total;
                        }
                    }
                }

                // The Total row is built from the sums and appended last, after every per-array
                // row.
                EGProjectEnergyMonthlyData totalData = new EGProjectEnergyMonthlyData();
                totalData.ArrayName = "Total";
                totalData.JanData = sumJ;
                totalData.FebData = sumF;
                totalData.MarData = sumM;
                totalData.AprData = sumA;
                totalData.MayData = sumMy;
                totalData.JunData = sumJun;
                totalData.JulData = sumJul;
                totalData.AugData = sumAug;
                totalData.SepData = sumS;
                totalData.OctData = sumO;
                totalData.NovData = sumNv;
                totalData.DecData = sumD;
                totalData.Total = sumT;
                lst.Add(totalData);
            }

            return lst;
        }

        /// <summary>
        /// gets the list of arrays dc montly energy
        /// </summary>
        public IEnumerable<EGProjectEnergyMonthlyData> ArrayDCEnergy => GetArrayDCEnergyData();

        /// <summary>
        /// gets dc energy data
        /// </summary>
        private IEnumerable<EGProjectEnergyMonthlyData> GetArrayDCEnergyData()
        {
            // Same structure as the radiation report but over DC energy: empty with no arrays,
            // otherwise the contributing rows followed by a summed "Total" row.
            List<EGProjectEnergyMonthlyData> lst = new List<EGProjectEnergyMonthlyData>();

            if (AllArrays.Any())
            {
                decimal sumJ = 0;
                decimal sumF = 0;
                decimal sumM = 0;
                decimal sumA = 0;
                decimal sumMy = 0;
                decimal sumJun = 0;
                decimal sumJul = 0;
                decimal sumAug = 0;
                decimal sumS = 0;
                decimal sumO = 0;
                decimal sumNv = 0;
                decimal sumD = 0;
                decimal sumT = 0;

                foreach (EGSPanelsArray arr in AllArrays)
                {
                    // An array qualifies when it is Done and its DC monthly data is non-empty; its
                    // ArrayDCEnergy rows are then copied and summed.
                    if (arr.ArrayEngSimStatus == EnergySimulationStatus.Done && arr.ArrayEnergyInfo.SolarDCMonthlyData.Any())
                    {
                        var arrData = arr.ArrayDCEnergy;

                        lst.AddRange(arrData);

                        foreach (EGProjectEnergyMonthlyData dt in arrData)
                        {
                            sumJ = sumJ + dt.JanData;
                            sumF = sumF + dt.FebData;
                            sumM = sumM + dt.MarData;
                            sumA = sumA + dt.AprData;
                            sumMy = sumMy + dt.MayData;
                            sumJun = sumJun + dt.JunData;
                            sumJul = sumJul + dt.JulData;
                            sumAug = sumAug + dt.AugData;
                            sumS = sumS + dt.SepData;
                            sumO = sumO + dt.OctData;
                            sumNv = sumNv + dt.NovData;
                            sumD = sumD + dt.DecData;
                            sumT = sumT + dt.Total;
                        }
                    }
                }

                // The DC Total row is appended after all array rows, zero-filled if nothing
                // qualified.
                EGProjectEnergyMonthlyData totalData = new EGProjectEnergyMonthlyData();
                totalData.ArrayName = "Total";
                totalData.JanData = sumJ;
                totalData.FebData = sumF;
                totalData.MarData = sumM;
                totalData.AprData = sumA;
                totalData.MayData = sumMy;
                totalData.JunData = sumJun;
                totalData.JulData = sumJul;
                totalData.AugData = sumAug;
                totalData.SepData = sumS;
                totalData.OctData = sumO;
                totalData.NovData = sumNv;
                totalData.DecData = sumD;
                totalData.Total = sumT;
                lst.Add(totalData);
            }

            return lst;
        }

        /// <summary>
        /// gets the list of arrays ac montly energy
        /// </summary>
        public IEnumerable<EGProjectEnergyMonthlyData> ArrayACEnergy => GetArrayACEnergyData();

        /// <summary>
        /// gets ac energy data
        /// </summary>
        private IEnumerable<EGProjectEnergyMonthlyData> GetArrayACEnergyData()
        {
            // Same structure again for AC energy, with the same empty and all-zero total cases.
            List<EGProjectEnergyMonthlyData> lst = new List<EGProjectEnergyMonthlyData>();

            if (AllArrays.Any())
            {
                decimal sumJ = 0;
                decimal sumF = 0;
                decimal sumM = 0;
                decimal sumA = 0;
                decimal sumMy = 0;
                decimal sumJun = 0;
                decimal sumJul = 0;
                decimal sumAug = 0;
                decimal sumS = 0;
                decimal sumO = 0;
                decimal sumNv = 0;
                decimal sumD = 0;
                decimal sumT = 0;

                foreach (EGSPanelsArray arr in AllArrays)
                {
                    // An array qualifies when it is Done and its AC monthly data is non-empty.
                    if (arr.ArrayEngSimStatus == EnergySimulationStatus.Done && arr.ArrayEnergyInfo.SolarACMonthlyData.Any())
                    {
                        var arrData = arr.ArrayACEnergy;

                        lst.AddRange(arrData);

                        foreach (EGProjectEnergyMonthlyData dt in arrData)
                        {
                            sumJ = sumJ + dt.JanData;
                            sumF = sumF + dt.FebData;
                            sumM = sumM + dt.MarData;
                            sumA = sumA + dt.AprData;
                            sumMy = sumMy + dt.MayData;
                            sumJun = sumJun + dt.JunData;
                            sumJul = sumJul + dt.JulData;
                            sumAug = sumAug + dt.AugData;
                            sumS = sumS + dt.SepData;
                            sumO = sumO + dt.OctData;
                            sumNv = sumNv + dt.NovData;
                            sumD = sumD + dt.DecData;
                            sumT = sumT + dt.Total;
                        }
                    }
                }

                // The AC Total row is appended after all array rows.
                EGProjectEnergyMonthlyData totalData = new EGProjectEnergyMonthlyData();
                totalData.ArrayName = "Total";
                totalData.JanData = sumJ;
                totalData.FebData = sumF;
                totalData.MarData = sumM;
                totalData.AprData = sumA;
                totalData.MayData = sumMy;
                totalData.JunData = sumJun;
                totalData.JulData = sumJul;
                totalData.AugData = sumAug;
                totalData.SepData = sumS;
                totalData.OctData = sumO;
                totalData.NovData = sumNv;
                totalData.DecData = sumD;
                totalData.Total = sumT;
                lst.Add(totalData);
            }

            return lst;
        }

        /// <summary>
        /// add a new panel array
        /// </summary>
        public void AddPanelArray(EGSPanelsArray panelarr)
        {
            // Any id the array already had is overwritten. Ids run from max plus one: existing ids
            // 1, 2 and 5 give 6, an empty document gives 1, and removing the highest array lets
            // its id be handed out again.
            int nID = GetNexArrayId();
            panelarr.SetId(new EGID(nID));
            m_PanelsArrays.Add(panelarr);
        }

        /// <summary>
        /// sets the dwg unit
        /// </summary>
        public void SetDwgUnit(string Value)
        {
            // Only the unit name is stored; AreUnitsSame converts it on every read.
            if(DwgUnit != Value)
            {
                DwgUnit = Value;
            }
        }

        /// <summary>
        /// replace panel array
        /// </summary>
        public void ReplacePanelArray(EGSPanelsArray existingArr, EGSPanelsArray newArr)
        {
            // If the array is not found, IndexOf gives -1 and nothing changes. Otherwise the new
            // array takes the old one's id and exact list position, so order and id lookups stay
            // the same.
            int nIndex = m_PanelsArrays.IndexOf(existingArr);
            if(nIndex > -1)
            {
                // Remove drops the element that IndexOf found, so inserting at nIndex puts the new
                // array into the freed slot.
                m_PanelsArrays.Remove(existingArr);
                newArr.SetId(existingArr.Id);
                m_PanelsArrays.Insert(nIndex, newArr);
            }
        }

        /// <summary>
        /// remove panel array
        /// </summary>
        public void RemovePanelArray( EGSPanelsArray Arr)
        {
            // Null is ignored, and an array not in the list is left alone without error.
            if(Arr != null)
            {
                m_PanelsArrays.Remove(Arr);
            }
        }

        /// <summary>
        /// get next array id
        /// </summary>
        private int GetNexArrayId()
        {
            // Takes the highest IntId present, or 0 when the list is empty.
            int nMax = 0;
            if (m_PanelsArrays.Any())
            {
                nMax = m_PanelsArrays.Max(x => x.Id.IntId);
            }

            return nMax+1;
        }

        /// <summary>
        /// get the array 
        /// </summary>
        public EGSPanelsArray GetArray(EGID arrId)
        {
            // Returns the first matching array, or null if none matches.
            return m_PanelsArrays.FirstOrDefault(x=> x.Id == arrId);
        }

        /// <summary>
        /// gets the array using inv name
        /// </summary>
        public EGSPanelsArray GetArrayByInvariantName(string Name)
        {
            // Returns null when no array has that invariant name.
            return m_PanelsArrays.FirstOrDefault(x => x.InvariantName == Name);
        }

        /// <summary>
        /// gets the object using invariantname
        /// </summary>
        public EGObject GetObjectFromInvariantName(string invName)
        {
            EGObject result = null;
            char[] delimiterChars = { '.' };
            // A null invName throws NullReferenceException here. Names must split into exactly two
            // dot-separated parts, the type name and a number; any other count returns null.
            string[] invNameParts = invName.Split(delimiterChars);
            if(invNameParts.Length == 2)
            {
                // A non-numeric second part makes Convert.ToInt32 throw FormatException, which is
                // not caught here.
                var nId = Convert.ToInt32(invNameParts[1]);

                // Both trial and licensed type names resolve, for arrays and specs alike; for
                // example, an array type name followed by ".3" finds the array with id 3.
                if( invNameParts[0] == EGSPanelsArray.ObjectTypeNameTrial || invNameParts[0] == EGSPanelsArray.ObjectTypeNameLic)
                {
                    result = GetArray(new EGID(nId));
                }
                else if (invNameParts[0] == EGSPanelSpec.ObjectTypeNameTrial || invNameParts[0] == EGSPanelSpec.ObjectTypeNameLic)
                {
                    // Specs are looked up in the current library, not in m_PanelSpecs. Unknown
                    // type names leave the result null.
                    result = CurrentPanelLibrary.GetPanelSpec(new EGID(nId));
                }
            }

            return result;
        }

        /// <summary>
        /// sets the document to modified
        /// </summary>
        protected void SetDocumentModified()
        {
            if (!IsModified)
            {
                IsModified = true;
            }
        }

        /// <summary>
        /// reset the modified document
        /// </summary>
        protected void ResetModified()
        {
            if (IsModified)
            {
                IsModified = false;
            }
        }

        /// <summary>
        /// get collection of currencies key value pair with key as the currency code
        /// and value as currency code with symbol
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> CurrenciesColl => GarteBexApp.Instance().GetKVPCurrenciesColl();
        
        /// <summary>
        /// selected currency
        /// </summary>
        private string SelectedCurrency { get; set; }

        /// <summary>
        /// gets the currency of the current panel library
        /// </summary>
        public string Currency
        {
            get
            {
                // Returns an empty string when no library is set, instead of throwing.
                if(CurrentPanelLibrary == null)
                {
                    return "";
                }

                return CurrentPanelLibrary.Currency;
            }
        }

        /// <summary>
        /// sets the current panel library
        /// </summary>
        /// <param name="manufacturer">manufacturer</param>
        /// <param name="lib">library name</param>
        public void SetPanelLibrary(string manufacturer, string lib)
        {
            // The library is matched on both manufacturer and name; if nothing matches, the
            // current library stays unchanged.
            var pl = GarteBexApp.Instance().LibManager.PanelLibraries.FirstOrDefault(x=> x.Manufacturer == manufacturer && x.Name == lib);
            if (pl != null)
            {
                // The current library is replaced only when none is set or Compare reports a
                // difference, and what gets stored is pl.Clone() rather than the manager's own
                // instance.
                if(CurrentPanelLibrary == null || CurrentPanelLibrary.Compare(pl) == false)
                {
                    CurrentPanelLibrary = pl.Clone();
                }
            }
        }

        /// <summary>
        /// create memento
        /// </summary>
        public EGSLibraryDetailsMemento SaveMemento()
        {
            // The memento keeps a reference to the current library object. SetPanelLibrary assigns
            // a new clone rather than reusing this object, so restoring brings the earlier one
            // back; changes made inside that object after saving remain visible through the
            // memento.
            return new EGSLibraryDetailsMemento(CurrentPanelLibrary);
        }

        /// <summary>
        /// restore
        /// </summary>
        public void RestoreMemento(EGSLibraryDetailsMemento memento)
        {
            // The saved reference is assigned back directly; a null memento throws
            // NullReferenceException.
            CurrentPanelLibrary = memento.PanelLibrary;
        }

        /// <summary>
        /// Deserialize the document
        /// </summary>
        /// <param name="path">path</param>
        /// <returns>document</returns>
        public static GarteBexDocument DeserializeDoc(string path)
        {
            GarteBexDocument doc = null;

            // File.OpenRead throws for a missing or unreadable file; those exceptions are not
            // caught and reach the caller.
            using (FileStream fs = File.OpenRead(path))
            {
                // object implementing binary serializer
                BinaryFormatter bf = new BinaryFormatter();

                bf.Binder = new AllowInexactMatchSerializationBinder();

                // A SerializationException is swallowed and leaves doc null. A file holding some
                // other type also yields null through the as cast, so callers must check for null.
                try
                {
                    // start to Deserialize from that file
                    doc = bf.Deserialize(fs) as GarteBexDocument;
                }
                catch (SerializationException)
                {
                }
                finally
                {
                    fs.Close();
                }
            }

            return doc;
        }
        
        /// <summary>
        /// Reads from the stream's current position, so callers must position it first. Failures
        /// give null as in the file overload, and the stream is left open.
        /// </summary>
        public static GarteBexDocument DeserializeDoc(MemoryStream s)
        {
            GarteBexDocument doc = null;
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new AllowInexactMatchSerializationBinder();

            try
            {
                // start to Deserialize from the stream
                doc = bf.Deserialize(s) as GarteBexDocument;
            }
            catch (SerializationException)
            {
            }

            return doc;
        }

        /// <summary>
        /// Serialization of the document
        /// </summary>
        /// <param name="doc">Document</param>
        public static void SerializeDoc(GarteBexDocument doc)
        {
            // In trial mode nothing is written. Otherwise the document goes to GarteBex.data in
            // the user's temp folder, and FileMode.Create replaces any earlier file there.
            if (!GarteBexApp.Instance().TrialMode)
            {
                using (FileStream fs = new FileStream(IOPath.Combine(IOPath.GetTempPath(), "GarteBex.data"), FileMode.Create))
                {
                    BinaryFormatter bformatter = new BinaryFormatter();
                    // With the Simple assembly style, assemblies are recorded by simple name only.
                    bformatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                    bformatter.Serialize(fs, doc);
                    fs.Close();
                }
            }
        }

        public static void SerializeDoc(MemoryStream mStream)
        {
            // Serializes GarteBexApp.Instance().TheDocument, not a document passed in. Writing
            // starts at the stream's current position and leaves the stream open; trial mode
            // writes nothing.
            if (!GarteBexApp.Instance().TrialMode)
            {
                BinaryFormatter bformatter = new BinaryFormatter();
                bformatter.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
                var arx = GarteBexApp.Instance().TheDocument;
                bformatter.Serialize(mStream, arx);
            }
        }
    }
    
}
