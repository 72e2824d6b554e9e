/*
 * Immutable snapshot of the four energy analysis values. They are set once in the constructor and
 * read back by EGSEnergyAnalysis.RestoreMemento, which assigns them without clamping.
 */
namespace GarteBex
{
    public class EGSEnergyAnalysisMemento
    {
        public double SystemLossesMemento { get; private set; }
        public double EnergyConversionRatioMemento { get; private set; }
        public double DCToACSizeRatioMemento { get; private set; }
        public double InverterEfficiencyMemento { get; private set; }

        public EGSEnergyAnalysisMemento(double systemLossesMemento, double energyConversionRatioMemento, 
                                        double dCToACSizeRatioMemento, double inverterEfficiencyMemento)
        {
            // Values are stored as passed, with no range checks.
            this.SystemLossesMemento = systemLossesMemento;
            this.EnergyConversionRatioMemento = energyConversionRatioMemento;
            this.DCToACSizeRatioMemento = dCToACSizeRatioMemento;
            this.InverterEfficiencyMemento = inverterEfficiencyMemento;
        }
    }
}
