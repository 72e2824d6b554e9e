namespace GarteBex
{
    /// <summary>
    /// Holds a single snapshot, so each save replaces the previous one.
    /// </summary>
    public class EGSBOMDetailsCareTaker
    {
        // Storing the state in memento
        private EGSBOMDetailsMemento _memento;

        // Restores and returns the Memento object
        public EGSBOMDetailsMemento Memento
        {
            get { return _memento; }
            set { _memento = value; }
        }
    }
}
