namespace GarteBex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// Provides energy values computed by NREL SAM.
    /// \ingroup EACProject
    /// </summary>
    [Serializable]
    public class EGEnergyInfo
    {
        /// <summary>
        /// Creator
        /// </summary>
        public EGEnergyInfo()
        {
        }

        /// <summary>
        /// Copy ctor
        /// </summary>
        /// <param name="other"></param>
        public EGEnergyInfo(EGEnergyInfo other)
        {
            // The copy shares the sequences and strings with the source; monthly sequences are not
            // duplicated.
            this.CopyDataFrom(other);
        }

        /// <summary>
        /// Copies from another source.
        /// </summary>
        /// <param name="other"></param>
        private void CopyDataFrom(EGEnergyInfo other)
        {
            this.SolarRadiationMonthlyData = other.SolarRadiationMonthlyData;
            this.SolarDCMonthlyData = other.SolarDCMonthlyData;
            this.Errors = other.Errors;
            this.PVWattsOutputXML = other.PVWattsOutputXML;
            this.SolarACMonthlyData = other.SolarACMonthlyData;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        internal object Clone()
        {
            return new EGEnergyInfo(this);
        }

        /// <summary>
        /// Monthly Solar Radiation data for given array.
        /// </summary>
        public IEnumerable<decimal> SolarRadiationMonthlyData { get; private set; }

        /// <summary>
        /// Monthly Solar DC data for given array.
        /// </summary>
        public IEnumerable<decimal> SolarDCMonthlyData { get; private set; }

        /// <summary>
        /// Monthly Solar AC data for given array.
        /// </summary>
        public IEnumerable<decimal> SolarACMonthlyData { get; private set; }

        /// <summary>
        /// Errors with SAM simulation.
        /// </summary>
        public string Errors { get; private set; }

        /// <summary>
        /// Detailed XML of PVWatts calculation.
        /// </summary>
        public string PVWattsOutputXML { get; private set; }

        /// <summary>
        /// Sets the monthly values of solar radiation as computed by SAM.
        /// </summary>
        /// <param name="SRData"></param>
        public void SetSolarRadiationMonthlyData(IEnumerable<decimal> SRData)
        {
            // An empty sequence leaves the previous value in place. A null argument throws from
            // Any.
            if (SRData.Any())
            {
                this.SolarRadiationMonthlyData = SRData;
            }
        }

        /// <summary>
        /// Sets the monthly values of DC as computed by SAM (Section 173a/173b of Form 1212-Solar).
        /// </summary>
        /// <param name="SDCMData"></param>
        public void SetSolarDCMonthlyData(IEnumerable<decimal> SDCMData)
        {
            // An empty sequence is ignored so earlier DC data is kept.
            if (SDCMData.Any())
            {
                this.SolarDCMonthlyData = SDCMData;
            }
        }

        /// <summary>
        /// Sets the monthly values of AC as computed by SAM (Section 174 of Form 1212-Solar).
        /// </summary>
        /// <param name="SACMData"></param>
        public void SetSolarACMonthlyData(IEnumerable<decimal> SACMData)
        {
            // An empty sequence is ignored so earlier AC data is kept.
            if (SACMData.Any())
            {
                this.SolarACMonthlyData = SACMData;
            }
        }

        /// <summary>
        /// Sets the errors as computed by SAM
        /// </summary>
        /// <param name="errorstr"></param>
        public void SetErrors(string errorstr)
        {
            // Unlike the other setters, this accepts null or empty, which clears earlier errors.
            this.Errors = errorstr;
        }

        /// <summary>
        /// Sets the detailed output XML after PVWatts computation.
        /// </summary>
        /// <param name="XMLstr"></param>
        public void SetPVWattsOutputXML(string XMLstr)
        {
            // Null or empty input keeps the earlier XML.
            if(!string.IsNullOrEmpty(XMLstr))
            {
                this.PVWattsOutputXML = XMLstr;
            }
        }
    }
}
