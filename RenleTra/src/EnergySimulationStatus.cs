/*
 * Whether an array's energy simulation has completed; skipped or failed runs stay Notdone.
 */
namespace RenleTra
{
    public enum EnergySimulationStatus { Notdone, Done }
}
