/*
 * Saves a byte stream as an Xrecord under a fixed name in a document's named objects dictionary,
 * and reads it back. The bytes are split into binary chunks of at most 127 bytes after a leading
 * 1001 entry; reading skips that entry and joins the chunks in order. Both paths log errors, but
 * writing rethrows while reading returns an empty stream. All database work uses the document
 * given to the constructor, not the active one.
 */
using Bricscad.ApplicationServices;
using RenleTra;
using System;
using System.IO;
using Teigha.DatabaseServices;

namespace ERXBase
{
    public class ERXXrecordIO
    {
        private const int kMaxChunkSize = 127;
        private Document m_acadDoc;
        private string m_strXrecordName = "";

        public ERXXrecordIO(Document acadDoc, string xRecName)
        {
            this.m_strXrecordName = xRecName;
            this.m_acadDoc = acadDoc;
        }

        /// <summary>
        /// Only checks that the named objects dictionary has an entry called xRecName; the entry's
        /// type and contents are not examined.
        /// </summary>
        public static bool HasValidXrecord(Document acadDoc, string xRecName)
        {
            bool flag = false;
            Database database = acadDoc.Database;
            using (Teigha.DatabaseServices.Transaction transaction = database.TransactionManager.StartTransaction())
            {
                flag = ((DBDictionary)transaction.GetObject(database.NamedObjectsDictionaryId, OpenMode.ForRead)).Contains(xRecName);
                transaction.Commit();
            }
            return flag;
        }

        public void WriteXrecord(MemoryStream ms)
        {
            try
            {
                this.WriteToAcDb(this.m_acadDoc.Database, ms);
            }
            catch (Exception ex)
            {
                EGLogger.Instance().Log.Error(ex.Message);
                throw;
            }
        }

        public MemoryStream ReadXrecord()
        {
            // Starts with an empty stream, so a failed read still returns an empty, usable result.
            MemoryStream ms = new MemoryStream();
            try
            {
                ms = this.ReadFromAcDb(this.m_acadDoc.Database);
            }
            catch (Exception ex)
            {
                EGLogger.Instance().Log.Error(ex.Message);
            }
            return ms;
        }

        private void WriteToAcDb(Database db, MemoryStream ms)
        {
            using (Teigha.DatabaseServices.Transaction transaction = db.TransactionManager.StartTransaction())
            {
                DBDictionary namedObjects = (DBDictionary)transaction.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
                Xrecord xrecord = new Xrecord();
                xrecord.Data = ERXXrecordIO.StreamToResBuf(ms);
                namedObjects.SetAt(this.m_strXrecordName, xrecord);
                transaction.AddNewlyCreatedDBObject(xrecord, true);
                transaction.Commit();
            }
        }

        private MemoryStream ReadFromAcDb(Database db)
        {
            MemoryStream ms = new MemoryStream();
            using (Teigha.DatabaseServices.Transaction transaction = db.TransactionManager.StartTransaction())
            {
                ObjectId xrecordId = ((DBDictionary)transaction.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead)).GetAt(this.m_strXrecordName);
                if (!xrecordId.IsNull)
                {
                    Xrecord xrecord = (Xrecord)transaction.GetObject(xrecordId, OpenMode.ForRead);
                    if (null != xrecord)
                        ms = ERXXrecordIO.ResBufToStream(xrecord.Data);
                    else
                        EGLogger.Instance().Log.Error(string.Format("{0} {1} {2}", "XRecord:", this.m_strXrecordName, "Not Found"));
                }
                else
                    EGLogger.Instance().Log.Error(string.Format("{0} {1} {2}", "XRecordObjectID:", this.m_strXrecordName, "Not Found"));
                transaction.Commit();
            }
            return ms;
        }

        /// <summary>
        /// Chunks are read from the stream's current position onward. Example: a 300-byte stream
        /// read from position 0 gives chunks of 127, 127 and 46 bytes after the header, four
        /// entries in all; an empty stream gives only the header.
        /// </summary>
        public static ResultBuffer StreamToResBuf(MemoryStream ms)
        {
            ResultBuffer resultBuffer = new ResultBuffer(new TypedValue(1001));
            for (int index = 0; index < ms.Length; index += kMaxChunkSize)
            {
                int length = (int)Math.Min(ms.Length - index, kMaxChunkSize);
                byte[] buffer = new byte[length];
                ms.Read(buffer, 0, length);
                resultBuffer.Add(new TypedValue(1004, buffer));
            }
            return resultBuffer;
        }

        /// <summary>
        /// Treats entry 0 as the header and each later entry as a byte array, as StreamToResBuf
        /// writes them. The result is rewound to position 0 so the caller can read it from the
        /// start.
        /// </summary>
        public static MemoryStream ResBufToStream(ResultBuffer resBuf)
        {
            MemoryStream memoryStream = new MemoryStream();
            TypedValue[] array = resBuf.AsArray();
            for (int index = 1; index < array.Length; ++index)
            {
                byte[] buffer = (byte[])array[index].Value;
                memoryStream.Write(buffer, 0, buffer.Length);
            }
            memoryStream.Position = 0L;
            return memoryStream;
        }
    }
}
