// Stand-in for the CAD host's .NET API (BricsCAD, Bricscad.ApplicationServices): the document
// manager with its one active document, the document's database, editor and lock. Not the real thing.
using System;
using Bricscad.EditorInput;
using Teigha.DatabaseServices;

namespace Bricscad.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }

    /// <summary>
    /// The host opens a drawing with Add and makes it current by setting MdiActiveDocument.
    /// </summary>
    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }

        /// <summary>
        /// A new, empty in-memory drawing.
        /// </summary>
        public Document Add(string templateFileName) => new Document();
    }

    public class Document
    {
        internal Document()
        {
            Database = new Database();
            Editor = new Editor(this);
        }

        public Database Database { get; }
        public Editor Editor { get; }
        public TransactionManager TransactionManager => Database.TransactionManager;

        public DocumentLock LockDocument() => new DocumentLock();

        /// <summary>
        /// Nothing is queued: the host reads its commands from standard input only.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) { }
    }

    public class DocumentLock : IDisposable
    {
        internal DocumentLock() { }
        public void Dispose() { }
    }
}
