/*
 * Moves the app's project in and out of the drawing through an xrecord named "EGProductData". The
 * reader deserializes the stored bytes and installs them as the app's document. The writer
 * serializes the project and stores the bytes. Neither method lets an exception escape: each logs
 * the details and shows a user error message instead.
 */
using System;
using System.IO;
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;
using Bricscad.EditorInput;
using RenleTra;
using ERXBase;


using GarteBex;


namespace EGSolarCad
{
    [Serializable()]
    public class EGSolarBCadDocReader
    {
        private Bricscad.ApplicationServices.Document m_doc;

        public EGSolarBCadDocReader(Bricscad.ApplicationServices.Document BCadDoc)
        {
            m_doc = BCadDoc;
        }

        public void Read()
        {
            try
            {
                ERXXrecordIO xrIO = new ERXXrecordIO(m_doc, "EGProductData");
                var memStream = xrIO.ReadXrecord();
                // An empty stream means nothing is stored, and the app's document is left as it
                // is.
                if(memStream.Length > 0)
                {
                    var EGDoc = GarteBexDocument.DeserializeDoc(memStream);
                    // Data that is not a readable project leaves the app's document as it is.
                    if (EGDoc == null)
                    {
                        // Thrown only so the catch below logs it and shows the user message.
                        throw new System.Runtime.Serialization.SerializationException("The stored data is not a readable project.");
                    }
                    // initialize GarteBexApp
                    GarteBexApp.Instance().InitializeDocument(EGDoc);
                }
                
            }
            catch(System.Exception e)
            {
                EGLogger.Instance().Log.Info("EGSolarBCadDocReader Read Exception:" + e.ToString());
                EGLogger.Instance().UserLog.Error("The project saved in the drawing could not be read: " + e.Message);
            }
        }
    }

    [Serializable()]
    public class EGSolarBCadDocWriter
    {
        private Bricscad.ApplicationServices.Document m_doc;

        public EGSolarBCadDocWriter(Bricscad.ApplicationServices.Document BCadDoc)
        {
            m_doc = BCadDoc;
        }

        public void Write()
        {
            // The document is locked because writing the xrecord changes the drawing.
            using (m_doc.LockDocument())
            {
                try
                {
                    ERXXrecordIO xrIO = new ERXXrecordIO(m_doc, "EGProductData");
                    MemoryStream memoryStream = new MemoryStream();
                    GarteBexDocument.SerializeDoc(memoryStream);

                    // In trial mode, the freshly serialized bytes are replaced by the record
                    // already stored, so the drawing gets back what it held before.
                    if (GarteBexApp.Instance().TrialMode)
                    {
                        memoryStream = xrIO.ReadXrecord();
                    }
                    // Rewinds so the stream is read from its first byte when written.
                    memoryStream.Position = 0;
                    xrIO.WriteXrecord(memoryStream);
                }
                catch (System.Exception e)
                {
                    EGLogger.Instance().Log.Info("EGSolarBCadDocWriter Write Exception:" + e.ToString());
                    EGLogger.Instance().UserLog.Error("The project could not be saved in the drawing: " + e.Message);
                }
            }
        }
    }
}
