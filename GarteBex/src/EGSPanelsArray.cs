/*
 * Models one array of placed panels: its panel instances, where and how they face, their spacing
 * and placement preferences, and the energy results fetched for them. Totals for weight, cost and
 * DC capacity come from grouping instances by panel spec id. Each spec's value, looked up in the
 * document's current panel library, is multiplied by its group count. CalculateEnergyInfo sends
 * location, DC capacity, azimuth, tilt and loss settings to the PVWatts service, stores monthly
 * radiation, DC and AC series and marks the array Done; the monthly report properties read those
 * series only once Done. SetPanelInstances and PostProcessSet keep the order DC capacity, then
 * energy, then total capacity from the AC sum.
 */
using RenleTra;
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Spatial.Euclidean;

namespace GarteBex
{
    [Serializable]
    public class EGSPanelsArray : EGObject
    {
        /// <summary>
        /// Owned list of instances: SetPanelInstances replaces it, CopyDataFrom fills it with
        /// clones, and AllInstances exposes it directly.
        /// </summary>
        private List<EGSPanelInstance> m_lstPalelInsts = new List<EGSPanelInstance>();

        public EGSPanelsArray()
            : base(ObjectTypeName)
        {
            PlacementPref = new EGSPlacementPref();
            PanelSpacing = new EGSPanelSpacing();
            ArrayEnergyInfo = new EGEnergyInfo();
            // PlacementPref must be created before this call, because the default tilt reads
            // IsPPFlat.
            SetDefaultValues();
        }
        private void SetDefaultValues()
        {
            // Azimuth is set directly to 180. Tilt comes from the document's latitude unless the
            // panels lie flat or no document exists, in which case it is 0; SetTiltDeg then clamps
            // it to 0..90.
            this.AzimuthDeg = 180;
            double tiltDeg = GetTiltAngleDeg();
            this.SetTiltDeg(tiltDeg);
            this.SetArrayEngSimStatus(EnergySimulationStatus.Notdone);
        }
        public EGSPanelsArray(EGSPanelsArray other)
            : base(ObjectTypeName)
        {
            // After copying, weight, cost and DC capacity are recomputed from the current library,
            // so the copied ArrayDCCapacity is replaced, while TotalCapacity keeps the copied
            // value.
            CopyDataFrom(other);
            UpdateDependentParams();
        }
        private static bool isTrialMode
        {
            get
            {
                return GarteBexApp.Instance().TrialMode;
            }
        }
        public static string ObjectTypeName
        {
            get
            {
                if (!isTrialMode)
                {
                    return ObjectTypeNameLic;
                }
                else
                {
                    return ObjectTypeNameTrial;
                }
            }
        }
        public static string ObjectTypeNameTrial
        {
            get
            {
                return trialmarker + ObjectTypeNameLic;
            }
        }
        public static string ObjectTypeNameLic
        {
            get
            {
                return "PanelsArray";
            }
        }

        private void CopyDataFrom(EGSPanelsArray other)
        {
            CopyDataFromForCopiedName(other);
            this.m_lstPalelInsts = DeepCopyList(other.m_lstPalelInsts);
            this.Location3D = new Point3D(other.Location3D.X, other.Location3D.Y, other.Location3D.Z);
            this.PanelSpecId = other.PanelSpecId;
            // PlacementPref is cloned without a null check, so the source must have one. Spacing
            // and energy info are cloned only when present and otherwise stay null, which
            // PostProcessSet can repair.
            this.PlacementPref = other.PlacementPref.Clone() as EGSPlacementPref;
            this.TiltDeg = other.TiltDeg;
            this.AzimuthDeg = other.AzimuthDeg;
            this.ArrayEngSimStatus = other.ArrayEngSimStatus;
            this.ArrayDCCapacity = other.ArrayDCCapacity;
            this.TotalCapacity = other.TotalCapacity;
            if (other.PanelSpacing != null)
            {
                this.PanelSpacing = other.PanelSpacing.Clone() as EGSPanelSpacing;
            }
            if (other.ArrayEnergyInfo != null)
            {
                this.ArrayEnergyInfo = other.ArrayEnergyInfo.Clone() as EGEnergyInfo;
            }
        }

        private List<EGSPanelInstance> DeepCopyList(List<EGSPanelInstance> other)
        {
            var retList = new List<EGSPanelInstance>();
            foreach (EGSPanelInstance panel in other)
            {
                // Each instance is replaced by its Clone result, cast back, so the two arrays hold
                // separate list objects.
                retList.Add(panel.Clone() as EGSPanelInstance);
            }
            return retList;
        }

        internal void PostProcessSet()
        {
            // Repairs a loaded array: missing spacing gets defaults, and a missing energy record
            // triggers a full reset and recalculation.
            if (PanelSpacing == null)
            {
                PanelSpacing = new EGSPanelSpacing();
                PanelSpacing.SetDefaultValues();
            }
            if (ArrayEnergyInfo == null)
            {
                // Resets azimuth to 180, tilt and status to Notdone so the calculation below runs;
                // tilt uses the placement held before the next line forces TiltfaceAzimuth. The
                // following order matters: CalculateEnergyInfo sizes the system from
                // ArrayDCCapacity, and UpdateTotalCapacity reads the AC data that the calculation
                // produces.
                this.SetDefaultValues();
                PlacementPref.SetPanelPlacment(EGPanelPlacement.TiltfaceAzimuth);
                ArrayEnergyInfo = new EGEnergyInfo();
                UpdateArrayDCCapacity();
                CalculateEnergyInfo();
                UpdateTotalCapacity();
            }
        }
        public object Clone()
        {
            return new EGSPanelsArray(this);
        }

        #region Constraints
        protected static double m_MinTilt
        {
            get
            {
                return 0;
            }
        }
        protected static double m_MaxTilt
        {
            get
            {
                return 90;
            }
        }
        protected static double m_MinAzimuth
        {
            get
            {
                return 0;
            }
        }
        protected static double m_MaxAzimuth
        {
            get
            {
                // The setters clamp azimuth to 0..359.99 and tilt to 0..90.
                return 359.99;
            }
        }
        #endregion Constraints
        #region Attributes
        public Point3D Location3D
        {
            get; private set;
        }
        public EGSPlacementPref PlacementPref
        {
            get; private set;
        }
        public EGSPanelSpacing PanelSpacing
        {
            get; private set;
        }
        public string PanelName
        {
            get
            {
                var result = "";
                // Looks the spec up on every read and returns an empty string when the id is not
                // in the current library.
                var panelSpec = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(PanelSpecId);
                if (panelSpec != null)
                {
                    result = panelSpec.Name;
                }
                return result;
            }
        }
        public EGID PanelSpecId
        {
            get; private set;
        }
        public int PanelCount
        {
            get
            {
                return this.m_lstPalelInsts.Count;
            }
        }
        public double TotalCapacity
        {
            get;
            private set;
        }
        public double TotalWeight
        {
            get;
            private set;
        }
        public double TotalCost
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers see later replacements only on a fresh
        /// read.
        /// </summary>
        public IEnumerable<EGSPanelInstance> AllInstances
        {
            get
            {
                return m_lstPalelInsts;
            }
        }
        public EGEnergyInfo ArrayEnergyInfo
        {
            get; private set;
        }
        public EnergySimulationStatus ArrayEngSimStatus
        {
            get; private set;
        }
        public double AzimuthDeg
        {
            get; private set;
        }
        public double TiltDeg
        {
            get; private set;
        }
        /// <summary>
        /// Has a public setter, so outside code can change it without the library-based recompute
        /// that UpdateArrayDCCapacity does.
        /// </summary>
        public double ArrayDCCapacity { get; set; }
        public bool IsLicensedVersion
        {
            get
            {
                return !GarteBexApp.Instance().TrialMode;
            }
        }
        public IEnumerable<EGProjectEnergyMonthlyData> ArraySolarRadiation
        {
            get
            {
                return GetArraySolarRadiationData();
            }
        }
        private IEnumerable<EGProjectEnergyMonthlyData> GetArraySolarRadiationData()
        {
            var retList = new List<EGProjectEnergyMonthlyData>();
            // Returns an empty list unless the status is Done and the series has data; the DC and
            // AC methods below share this shape.
            if (ArrayEngSimStatus == EnergySimulationStatus.Done)
            {
                if (this.ArrayEnergyInfo.SolarRadiationMonthlyData.Any())
                {
                    IEnumerable<decimal> data = this.ArrayEnergyInfo.SolarRadiationMonthlyData;
                    EGProjectEnergyMonthlyData EnergyRadiationObj = new EGProjectEnergyMonthlyData();
                    EnergyRadiationObj.ArrayName = Name;
                    // Expects at least twelve values in January-to-December order, since ElementAt
                    // throws ArgumentOutOfRangeException on fewer; Total sums every value in the
                    // sequence.
                    EnergyRadiationObj.JanData = data.ElementAt(0);
                    EnergyRadiationObj.FebData = data.ElementAt(1);
                    EnergyRadiationObj.MarData = data.ElementAt(2);
                    EnergyRadiationObj.AprData = data.ElementAt(3);
                    EnergyRadiationObj.MayData = data.ElementAt(4);
                    EnergyRadiationObj.JunData = data.ElementAt(5);
                    EnergyRadiationObj.JulData = data.ElementAt(6);
                    EnergyRadiationObj.AugData = data.ElementAt(7);
                    EnergyRadiationObj.SepData = data.ElementAt(8);
                    EnergyRadiationObj.OctData = data.ElementAt(9);
                    EnergyRadiationObj.NovData = data.ElementAt(10);
                    EnergyRadiationObj.DecData = data.ElementAt(11);
                    EnergyRadiationObj.Total = data.Sum();
                    retList.Add(EnergyRadiationObj);

                }
            }
            return retList;
        }
        public IEnumerable<EGProjectEnergyMonthlyData> ArrayDCEnergy
        {
            get
            {
                return GetArrayDCEnergyData();
            }
        }
        private IEnumerable<EGProjectEnergyMonthlyData> GetArrayDCEnergyData()
        {
            var retList = new List<EGProjectEnergyMonthlyData>();
            if (ArrayEngSimStatus == EnergySimulationStatus.Done)
            {
                if (this.ArrayEnergyInfo.SolarDCMonthlyData.Any())
                {
                    // Same layout as the radiation report, read from the DC monthly series.
                    IEnumerable<decimal> data = this.ArrayEnergyInfo.SolarDCMonthlyData;
                    EGProjectEnergyMonthlyData EnergyRadiationObj = new EGProjectEnergyMonthlyData();
                    EnergyRadiationObj.ArrayName = Name;
                    EnergyRadiationObj.JanData = data.ElementAt(0);
                    EnergyRadiationObj.FebData = data.ElementAt(1);
                    EnergyRadiationObj.MarData = data.ElementAt(2);
                    EnergyRadiationObj.AprData = data.ElementAt(3);
                    EnergyRadiationObj.MayData = data.ElementAt(4);
                    EnergyRadiationObj.JunData = data.ElementAt(5);
                    EnergyRadiationObj.JulData = data.ElementAt(6);
                    EnergyRadiationObj.AugData = data.ElementAt(7);
                    EnergyRadiationObj.SepData = data.ElementAt(8);
                    EnergyRadiationObj.OctData = data.ElementAt(9);
                    EnergyRadiationObj.NovData = data.ElementAt(10);
                    EnergyRadiationObj.DecData = data.ElementAt(11);
                    EnergyRadiationObj.Total = data.Sum();
                    retList.Add(EnergyRadiationObj);
                }
            }
            return retList;
        }
        public IEnumerable<EGProjectEnergyMonthlyData> ArrayACEnergy
        {
            get
            {
                return GetArrayACEnergyData();
            }
        }
        private IEnumerable<EGProjectEnergyMonthlyData> GetArrayACEnergyData()
        {
            var retList = new List<EGProjectEnergyMonthlyData>();
            if (ArrayEngSimStatus == EnergySimulationStatus.Done)
            {
                if (this.ArrayEnergyInfo.SolarACMonthlyData.Any())
                {
                    // Same layout again, read from the AC monthly series that UpdateTotalCapacity
                    // also sums.
                    IEnumerable<decimal> data = this.ArrayEnergyInfo.SolarACMonthlyData;
                    EGProjectEnergyMonthlyData EnergyRadiationObj = new EGProjectEnergyMonthlyData();
                    EnergyRadiationObj.ArrayName = Name;
                    EnergyRadiationObj.JanData = data.ElementAt(0);
                    EnergyRadiationObj.FebData = data.ElementAt(1);
                    EnergyRadiationObj.MarData = data.ElementAt(2);
                    EnergyRadiationObj.AprData = data.ElementAt(3);
                    EnergyRadiationObj.MayData = data.ElementAt(4);
                    EnergyRadiationObj.JunData = data.ElementAt(5);
                    EnergyRadiationObj.JulData = data.ElementAt(6);
                    EnergyRadiationObj.AugData = data.ElementAt(7);
                    EnergyRadiationObj.SepData = data.ElementAt(8);
                    EnergyRadiationObj.OctData = data.ElementAt(9);
                    EnergyRadiationObj.NovData = data.ElementAt(10);
                    EnergyRadiationObj.DecData = data.ElementAt(11);
                    EnergyRadiationObj.Total = data.Sum();
                    retList.Add(EnergyRadiationObj);
                }
            }
            return retList;
        }

        public bool IsEnergyAnalysisDone
        {
            get
            {
                if (ArrayEngSimStatus != EnergySimulationStatus.Done)
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsTiltDegEnable
        {
            get
            {
                // Tilt is editable for any placement except flat, while azimuth is editable only
                // for the face-sun-direction placement.
                return !PlacementPref.IsPPFlat;
            }
        }
        public bool IsAzimuthDegEnable
        {
            get
            {
                return PlacementPref.IsPPFaceSunDir;
            }
        }
        public string SelectedManufacturer
        {
            get
            {
                return GarteBexApp.Instance().TheDocument.SelectedManufacturer;
            }
        }
        public string SelectedLibrary
        {
            get
            {
                return GarteBexApp.Instance().TheDocument.SelectedLibrary;
            }
        }
        #endregion Attributes
        #region Modifiers
        public void SetLocation(Point3D loc)
        {
            this.Location3D = loc;
        }
        public void SetPanelSpecID(EGID psid)
        {
            // Only a changed id triggers a recompute, and the totals group instances by each
            // instance's own PanelSpecId rather than by this property.
            if (psid != PanelSpecId)
            {
                PanelSpecId = psid;
                UpdateDependentParams();
            }
        }
        private void UpdateDependentParams()
        {
            this.UpdateTotalWeight();
            this.UpdateTotalCost();
            this.UpdateArrayDCCapacity();
        }
        private void UpdateArrayDCCapacity()
        {
            double capacity = 0;
            foreach (KeyValuePair<EGID, int> keyValue in GetPanelsCount())
            {
                // Each instance's spec id must resolve in the current library, because the lookup
                // result is dereferenced directly. For example, 10 instances of a spec with
                // capacity 0.4 and 5 of one with 0.3 give 4.0 + 1.5 = 5.5.
                double pc = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(keyValue.Key).Capacity * keyValue.Value;
                capacity += pc;
            }
            this.ArrayDCCapacity = capacity;
        }
        public void UpdateTotalWeight()
        {
            double weight = 0;
            foreach (KeyValuePair<EGID, int> keyValue in GetPanelsCount())
            {
                // Multiplies each spec's weight by its instance count and sums the results, with
                // the same lookup rule as DC capacity.
                double pw = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(keyValue.Key).Weight * keyValue.Value;
                weight += pw;
            }
            this.TotalWeight = weight;
        }
        /// <summary>
        /// The array's yearly AC sum rounded to 2 decimals, whatever the number of spec groups; with
        /// no instances it is 0.
        /// </summary>
        public void UpdateTotalCapacity()
        {
            double capacity = 0.0;
            foreach (KeyValuePair<EGID, int> keyValue in GetPanelsCount())
            {
                decimal acSum = new decimal();
                // Missing or empty AC data counts as 0; AC months summing to 1234.567 give 1234.57
                // after rounding.
                if (this.ArrayEnergyInfo != null && this.ArrayEnergyInfo.SolarACMonthlyData != null && this.ArrayEnergyInfo.SolarACMonthlyData.Any())
                {
                    acSum = this.ArrayEnergyInfo.SolarACMonthlyData.Sum();
                }
                capacity = (double)acSum;
            }
            this.TotalCapacity = Math.Round(capacity, 2);
        }
        internal void UpdateTotalCost()
        {
            double totalCost = 0;
            foreach (KeyValuePair<EGID, int> keyValue in GetPanelsCount())
            {
                // Multiplies each spec's cost by its instance count and sums the results, with the
                // same lookup rule as DC capacity.
                double c = GarteBexApp.Instance().TheDocument.CurrentPanelLibrary.GetPanelSpec(keyValue.Key).Cost * keyValue.Value;
                totalCost += c;
            }
            this.TotalCost = totalCost;
        }
        private Dictionary<EGID, int> GetPanelsCount()
        {
            // Maps each spec id to its instance count, so ids A, A, B give {A: 2, B: 1}. An empty
            // list gives an empty map, which makes every total 0.
            return m_lstPalelInsts.GroupBy(x => x.PanelSpecId).ToDictionary(x => x.Key, x => x.Count());
        }
        public void Clear()
        {
            // Only empties the list; totals, DC capacity and energy results keep their values
            // until something recomputes them.
            this.m_lstPalelInsts.Clear();
        }

        public void SetArrayEngSimStatus(EnergySimulationStatus Status)
        {
            if (ArrayEngSimStatus != Status)
            {
                ArrayEngSimStatus = Status;
            }
        }
        public void SetAzimuthDeg(double Value)
        {
            // Clamped: a value of 370 stores 359.99 and -10 stores 0.
            Value = Math.Min(Value, m_MaxAzimuth);
            Value = Math.Max(Value, m_MinAzimuth);
            if (AzimuthDeg != Value)
            {
                AzimuthDeg = Value;
            }
        }
        public void SetTiltDeg(double Value)
        {
            // Clamped to 0..90: a value of 95 stores 90 and -5 stores 0.
            Value = Math.Min(Value, m_MaxTilt);
            Value = Math.Max(Value, m_MinTilt);
            if (TiltDeg != Value)
            {
                TiltDeg = Value;
            }
        }
        private double GetTiltAngleDeg()
        {
            double tiltDeg = 0;
            if (GarteBexApp.Instance().TheDocument != null && !this.PlacementPref.IsPPFlat)
            {
                // Uses LattitudeDeg as stored, without the IsNorth sign that CalculateEnergyInfo
                // applies.
                tiltDeg = GarteBexApp.Instance().TheDocument.LocationDetails.LattitudeDeg;
            }
            return tiltDeg;
        }
        private void SetArrayDCCapacity(double Value)
        {
            if (Value != ArrayDCCapacity)
            {
                ArrayDCCapacity = Value;
            }
        }
        public void SetPanelInstances(IEnumerable<EGSPanelInstance> panelInsts)
        {
            // Copies the references into a fresh list, then renumbers ids 1..n in sequence order,
            // overwriting any ids the instances already had.
            this.m_lstPalelInsts = new List<EGSPanelInstance>(panelInsts);
            int instId = 1;
            foreach (EGSPanelInstance pi in m_lstPalelInsts)
            {
                pi.SetId(new EGID(instId));
                instId++;
            }
            this.UpdateDependentParams();
            // Energy is recalculated after DC capacity is updated, because the request sizes the
            // system from ArrayDCCapacity; total capacity comes last because it sums the new AC
            // data.
            ReCalculateEnergyInfo();
            this.UpdateTotalCapacity();
        }

        /// <summary>
        /// Same trial marker as in EGSPanelSpec, read once at type initialization.
        /// </summary>
        static string trialmarker = GarteBexApp.Instance().m_strTrialMarker;
        int GetNextPanelInstId()
        {
            // Returns the highest existing id plus one, or 1 for an empty list; ids 1, 2, 5 give
            // 6.
            int ret = 0;
            if (m_lstPalelInsts.Any())
            {
                ret = m_lstPalelInsts.Max(x => x.Id.IntId);
            }
            return ret + 1;
        }

        public void CalculateEnergyInfo()
        {
            // Runs only when the status is Notdone and the app is not in trial mode; otherwise
            // existing data is left untouched. ReCalculateEnergyInfo resets the status to force a
            // run.
            if (ArrayEngSimStatus == EnergySimulationStatus.Notdone && (GarteBexApp.Instance().TrialMode) == false)
            {
                var apiKey = GarteBexApp.Instance().PVWattsAPIKey;
                GarteBexDocument doc = GarteBexApp.Instance().TheDocument;
                EGSLocationDetails locDetails = doc.LocationDetails;

                // Hemisphere flags turn the stored degrees into signed coordinates: latitude 33.9
                // with IsNorth false is sent as -33.9, and longitude is handled likewise with
                // IsEast.
                double lat = locDetails.IsNorth ? locDetails.LattitudeDeg : -locDetails.LattitudeDeg;
                double lon = locDetails.IsEast ? locDetails.LongitudeDeg : -locDetails.LongitudeDeg;
                double size_kW = this.ArrayDCCapacity;
                double azimuth = this.AzimuthDeg;
                int module_type = 1;
                int arraytype = 0;
                double system_losses = doc.EnergyAnalysis.SystemLosses;
                double dc_ac_ratio = doc.EnergyAnalysis.DCToACSizeRatio;
                double inv_eff = doc.EnergyAnalysis.InverterEfficiency;
                try
                {
                    var energyInfo = new EGEnergySimulation.EnergyDataFromPVWatts(apiKey, lat, lon, size_kW, azimuth, TiltDeg, module_type,
                    arraytype, system_losses, dc_ac_ratio, inv_eff);

                    string error = energyInfo.Errors;
                    if (string.IsNullOrEmpty(error))
                    {

                        // On success every series is stored, the empty error text replaces any
                        // earlier error, and the status becomes Done, so later calls skip the
                        // request.
                        ArrayEnergyInfo.SetPVWattsOutputXML(energyInfo.PVWattOutputXMLData);
                        ArrayEnergyInfo.SetSolarRadiationMonthlyData(energyInfo.SolarRadiationMonthly);
                        ArrayEnergyInfo.SetSolarDCMonthlyData(energyInfo.SolarDCMonthly);
                        ArrayEnergyInfo.SetErrors(error);
                        ArrayEnergyInfo.SetSolarACMonthlyData(energyInfo.SolarACMonthly);
                        this.SetArrayEngSimStatus(EnergySimulationStatus.Done);
                    }
                    else
                    {
                        // When errors are reported, only the error text is stored and logged; the
                        // status stays Notdone, so the next call retries.
                        ArrayEnergyInfo.SetErrors(error);
                        RenleTra.EGLogger.Instance().Log.Error("\n" + InvariantName + ": Energy Analysis Has Error :" + error);
                    }

                }
                catch (Exception)
                {
                    // Any exception from the request or from storing the results lands here and is
                    // logged with the no-connection message; the status stays Notdone.
                    RenleTra.EGLogger.Instance().Log.Error("\n" + InvariantName + ": Energy Analysis will not be done since there is no internet connection");
                }

            }
        }
        public void UpdatTiltByPlacement()
        {
            // Re-derives tilt after a placement change: a flat placement gives 0, any other the
            // document latitude, clamped to 0..90.
            double tiltDeg = GetTiltAngleDeg();
            this.SetTiltDeg(tiltDeg);
        }
        public void SetDefaultAzimuth()
        {
            this.SetAzimuthDeg(180);
        }
        public void ReCalculateEnergyInfo()
        {
            // Resetting the status first lets the Notdone guard in CalculateEnergyInfo pass; in
            // trial mode nothing runs and the status stays Notdone.
            this.SetArrayEngSimStatus(EnergySimulationStatus.Notdone);
            this.CalculateEnergyInfo();
        }

        #endregion Modifiers
    }
}
