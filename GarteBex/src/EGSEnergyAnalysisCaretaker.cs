namespace GarteBex
{
    /// <summary>
    /// Holds one snapshot; setting a new one replaces the old.
    /// </summary>
    public class EGSEnergyAnalysisCaretaker
    {
        // Storing the state in memento
        private EGSEnergyAnalysisMemento _memento;

        // Restores and returns the Memento object
        public EGSEnergyAnalysisMemento Memento
        {
            get { return _memento; }
            set { _memento = value; }
        }
    }
}
