/*
 * Holds four energy analysis parameters, clamps three of them to fixed ranges in their setters,
 * and saves and restores them through EGSEnergyAnalysisMemento. The constructor applies the
 * defaults through the same setters.
 */
using System;
using System.Linq;

namespace GarteBex
{
    [Serializable]
    public class EGSEnergyAnalysis
    {
        public EGSEnergyAnalysis()
        {
            SetDefaultValues();
        }

        #region Properties

        public double SystemLosses { get; private set; }
        public double EnergyConversionRatio { get; private set; }
        public double DCToACSizeRatio { get; private set; }
        public double InverterEfficiency { get; private set; }

        #endregion Properties

        #region Static variables

        /// <summary>
        /// System losses are kept between -5 and 99, inverter efficiency between 90 and 99.5, and
        /// the DC to AC size ratio at 0 or more with no upper bound.
        /// </summary>
        protected static double m_MinSystemLosses { get { return -5.0; } }
        protected static double m_MaxSystemLosses { get { return 99.0; } }

        protected static double m_MinDCToACSizeRatio { get { return 0.0; } }

        protected static double m_MinInverterEfficiency { get { return 90; } }
        protected static double m_MaxInverterEfficiency { get { return 99.5000; } }

        #endregion Static variables

        #region Set methods

        public void SetSystemLosses(double val)
        {
            // The upper bound is applied first, then the lower: 120 becomes 99 and -10 becomes -5.
            val = System.Math.Min(val, m_MaxSystemLosses);
            val = System.Math.Max(val, m_MinSystemLosses);
            if (SystemLosses != val)
            {
                SystemLosses = val;
            }
        }

        public void SetEnergyConversionRatio(double val)
        {
            // Any value is accepted here, including 0 or a negative one.
            if (EnergyConversionRatio != val)
            {
                EnergyConversionRatio = val;
            }
        }

        public void SetDCToACSizeRatio(double val)
        {
            val = System.Math.Max(val, m_MinDCToACSizeRatio);
            if (DCToACSizeRatio != val)
            {
                DCToACSizeRatio = val;
            }
        }

        public void SetInverterEfficiency(double val)
        {
            // An input of 85 becomes 90, and 100 becomes 99.5.
            val = System.Math.Min(val, m_MaxInverterEfficiency);
            val = System.Math.Max(val, m_MinInverterEfficiency);
            if (InverterEfficiency != val)
            {
                InverterEfficiency = val;
            }
        }

        #endregion Set methods

        #region Default values

        public void SetDefaultValues()
        {
            // All defaults lie inside their ranges, so the setters keep them unchanged.
            SetSystemLosses(14.08);
            SetEnergyConversionRatio(1);
            SetDCToACSizeRatio(1.2);
            SetInverterEfficiency(96.0);
        }

        #endregion Default values

        #region Save and Restore Memento

        public EGSEnergyAnalysisMemento SaveMemento()
        {
            return new EGSEnergyAnalysisMemento(this.SystemLosses, this.EnergyConversionRatio, this.DCToACSizeRatio, 
                                                this.InverterEfficiency);
        }

        public void RestoreMemento(EGSEnergyAnalysisMemento memento)
        {
            // Values are written straight to the properties without the setters, so they come back
            // exactly as saved and no clamping is applied.
            this.SystemLosses = memento.SystemLossesMemento;
            this.EnergyConversionRatio = memento.EnergyConversionRatioMemento;
            this.DCToACSizeRatio = memento.DCToACSizeRatioMemento;
            this.InverterEfficiency = memento.InverterEfficiencyMemento;
        }

        #endregion Save and Restore Memento
    }
}
