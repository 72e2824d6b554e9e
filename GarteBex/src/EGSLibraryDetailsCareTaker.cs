/*
 * Holds one saved panel library reference in a memento, and a caretaker that keeps a single
 * memento between a document's SaveMemento and RestoreMemento calls.
 */
namespace GarteBex
{
    public class EGSLibraryDetailsMemento
    {
        public EGPanelLibrary PanelLibrary { get; private set; }

        public EGSLibraryDetailsMemento(EGPanelLibrary panelLibrary)
        {
            PanelLibrary = panelLibrary;
        }
    }
    
    public class EGSLibraryDetailsCareTaker
    {
        private EGSLibraryDetailsMemento _memento;

        public EGSLibraryDetailsMemento Memento
        {
            get { return _memento; }
            set { _memento = value; }
        }
    }
}
