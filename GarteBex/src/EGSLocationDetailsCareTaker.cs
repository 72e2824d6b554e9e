namespace GarteBex
{
    /// <summary>
    /// Holds one snapshot; each save overwrites the last.
    /// </summary>
    public class EGSLocationDetailsCareTaker
    {
        // Storing the state in memento
        private EGSLocationDetailsMemento _memento;

        // Restores and returns the Memento object
        public EGSLocationDetailsMemento Memento
        {
            get { return _memento; }
            set { _memento = value; }
        }
    }
}
