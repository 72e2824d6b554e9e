namespace GarteBex
{
    using System.Collections.Generic;

    /// <summary>
    /// Holds information related to panel library , plus a list of panel specifications for this library.
    /// \ingroup EACProject
    /// </summary>
    public class EGLibraryInfo
    {
        /// <summary>
        /// Owns a copy of the spec list; later changes to the passed sequence do not affect it.
        /// </summary>
        List<EGSPanelSpec> m_PanelSpecs = new List<EGSPanelSpec>(); 
        internal EGLibraryInfo(string mfgName, string currency , UOMLength uomL,
            UOMWeight uomW, UOMCapacity uomC, IEnumerable<EGSPanelSpec> panelSpecs)
        {
            this.ManufacturerName = mfgName;
            this.Currency = currency;
            this.LengthUOM = uomL;
            this.WeightUOM = uomW;
            this.CapacityUOM = uomC;
            this.m_PanelSpecs.AddRange(panelSpecs);
        }

        /// <summary>
        /// EGLibraryInfo Constructor.
        /// </summary>
        /// <param name="mfgName">Manufacturer name of panels in the library.</param>
        /// <param name="currency">Currency units (i.e. $, Rs etc) to use while displaying cost.</param>
        /// <param name="panelSpecs">List of panel specifications.</param>
        public EGLibraryInfo(string mfgName, string currency,
            IEnumerable<EGSPanelSpec> panelSpecs)
        {
            this.ManufacturerName = mfgName;
            this.Currency = currency;
            this.SetDefaultUnits();
            this.m_PanelSpecs.AddRange(panelSpecs);
        }

        /// <summary>
        /// Defaults used when no units are given: mm, kg and kW.
        /// </summary>
        private void SetDefaultUnits()
        {
            this.LengthUOM = UOMLength.mm;
            this.WeightUOM = UOMWeight.kg;
            this.CapacityUOM = UOMCapacity.kW;
        }

        /// <summary>
        /// Manufactures nameof solar panels in this library.
        /// </summary>
        public string ManufacturerName { get; private set; }

        /// <summary>
        /// Currency unit to use while displaying costs.
        /// </summary>
        public string Currency { get; private set; }

        /// <summary>
        /// Length unus to use while displaying length values.
        /// </summary>
        public UOMLength LengthUOM { get; private set; }

        /// <summary>
        /// Unit of measurement for weights.
        /// </summary>
        public UOMWeight WeightUOM { get; private set; }

        /// <summary>
        /// Unit of measurement for Capacities.
        /// </summary>
        public UOMCapacity CapacityUOM { get; private set; }

        /// <summary>
        /// List of panel specifications.
        /// </summary>
        public IEnumerable<EGSPanelSpec> PanelSpecs => this.m_PanelSpecs;
    }
}
