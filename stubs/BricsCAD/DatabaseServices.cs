// Stand-in for the CAD host's .NET API (BricsCAD, Teigha.DatabaseServices): an in-memory drawing
// database with handles, transactions, symbol tables, xdata per application, the named-objects
// dictionary and xrecords. Not the real thing: nothing is read from or written to a file, and a
// transaction is not undone when it ends without Commit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    public enum UnitsValue { Undefined = 0, Inches = 1, Feet = 2, Millimeters = 4, Centimeters = 5, Meters = 6 }

    public delegate void DatabaseIOEventHandler(object sender, DatabaseIOEventArgs e);

    public class DatabaseIOEventArgs : EventArgs
    {
        public DatabaseIOEventArgs(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }

    /// <summary>
    /// One drawing: block table with model space, registered applications, named-objects dictionary.
    /// Every object added gets the next handle.
    /// </summary>
    public class Database
    {
        private readonly Dictionary<long, DBObject> m_objects = new Dictionary<long, DBObject>();
        private long m_nextHandle = 1;

        public Database()
        {
            TransactionManager = new TransactionManager();
            BlockTable blockTable = new BlockTable();
            BlockTableId = AddObject(blockTable);
            RegAppTableId = AddObject(new RegAppTable());
            NamedObjectsDictionaryId = AddObject(new DBDictionary());
            blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
        }

        public ObjectId BlockTableId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId NamedObjectsDictionaryId { get; }
        public TransactionManager TransactionManager { get; }
        public UnitsValue Insunits { get; set; } = UnitsValue.Millimeters;

        public event DatabaseIOEventHandler BeginSave;

        /// <summary>
        /// Raises BeginSave; the drawing stays in memory, no file is written.
        /// </summary>
        public void SaveAs(string fileName)
        {
            BeginSave?.Invoke(this, new DatabaseIOEventArgs(fileName));
        }

        internal ObjectId AddObject(DBObject obj)
        {
            obj.Database = this;
            obj.Handle = new Handle(m_nextHandle++);
            m_objects.Add(obj.Handle.Value, obj);
            return obj.ObjectId;
        }

        internal IEnumerable<DBObject> Objects => m_objects.Values;

        /// <summary>
        /// ObjectId.Null for an unknown handle.
        /// </summary>
        internal ObjectId GetObjectId(long handle)
        {
            DBObject obj;
            return m_objects.TryGetValue(handle, out obj) ? obj.ObjectId : ObjectId.Null;
        }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
    }

    /// <summary>
    /// Objects are opened in place; Commit and Dispose change nothing.
    /// </summary>
    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull || (id.IsErased && !openErased))
                throw new InvalidOperationException(id.IsNull ? "eNullObjectId" : "eWasErased");
            return id.Object;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        public void Dispose() { }
    }

    public struct Handle
    {
        internal Handle(long value) { Value = value; }
        internal long Value { get; }
        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId
    {
        internal ObjectId(DBObject obj) { Object = obj; }
        internal DBObject Object { get; }
        public static ObjectId Null => new ObjectId();
        public bool IsNull => Object == null;
        internal bool IsErased => Object != null && Object.IsErased;
        public Handle Handle => Object == null ? new Handle() : Object.Handle;
        public RXClass ObjectClass => RXObject.GetClass(Object.GetType());
        public static bool operator ==(ObjectId a, ObjectId b) => a.Object == b.Object;
        public static bool operator !=(ObjectId a, ObjectId b) => a.Object != b.Object;
        public override bool Equals(object obj) => obj is ObjectId && (ObjectId)obj == this;
        public override int GetHashCode() => Object == null ? 0 : Object.GetHashCode();
    }

    public class DBObject : IDisposable
    {
        private readonly Dictionary<string, TypedValue[]> m_xdata = new Dictionary<string, TypedValue[]>();

        internal Database Database { get; set; }
        public Handle Handle { get; internal set; }
        public ObjectId ObjectId => Database == null ? ObjectId.Null : new ObjectId(this);
        public ObjectId Id => ObjectId;
        internal bool IsErased { get; private set; }

        public virtual void Erase()
        {
            IsErased = true;
        }

        public void UpgradeOpen() { }

        /// <summary>
        /// Each 1001 entry starts one application's data and replaces what that application had;
        /// the application must be registered in the drawing.
        /// </summary>
        public ResultBuffer XData
        {
            set
            {
                TypedValue[] all = value.AsArray();
                for (int i = 0; i < all.Length; i++)
                {
                    if (all[i].TypeCode != 1001)
                        continue;
                    string app = (string)all[i].Value;
                    if (!((RegAppTable)Database.RegAppTableId.Object).Has(app))
                        throw new InvalidOperationException("eRegappIdNotFound: " + app);
                    m_xdata[app] = all.Skip(i).TakeWhile((tv, k) => k == 0 || tv.TypeCode != 1001).ToArray();
                }
            }
        }

        /// <summary>
        /// The application's 1001 entry and its values, or null when it has none.
        /// </summary>
        public ResultBuffer GetXDataForApplication(string appName)
        {
            TypedValue[] data;
            return m_xdata.TryGetValue(appName, out data) ? new ResultBuffer(data) : null;
        }

        public void Dispose() { }
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        internal short TypeCode { get; }
        public object Value { get; }
    }

    public class ResultBuffer : IDisposable
    {
        private readonly List<TypedValue> m_values;
        public ResultBuffer(params TypedValue[] values) { m_values = values.ToList(); }
        public void Add(TypedValue value) => m_values.Add(value);
        public TypedValue[] AsArray() => m_values.ToArray();
        public void Dispose() { }
    }

    /// <summary>
    /// Names are unique among the records not erased, ignoring case.
    /// </summary>
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private readonly List<SymbolTableRecord> m_records = new List<SymbolTableRecord>();

        public bool Has(string name) => Find(name) != null;

        public ObjectId this[string name] => Find(name).ObjectId;

        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name))
                throw new ArgumentException("eDuplicateRecordName: " + record.Name);
            m_records.Add(record);
            return Database.AddObject(record);
        }

        private SymbolTableRecord Find(string name) =>
            m_records.FirstOrDefault(r => !r.IsErased && string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<ObjectId> GetEnumerator() => m_records.Where(r => !r.IsErased).Select(r => r.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class BlockTable : SymbolTable { }

    public class RegAppTable : SymbolTable { }

    public class RegAppTableRecord : SymbolTableRecord { }

    /// <summary>
    /// A block definition; enumerates its entities that are not erased. Erasing it erases its
    /// entities and every reference to it.
    /// </summary>
    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        private readonly List<Entity> m_entities = new List<Entity>();

        public const string ModelSpace = "*Model_Space";

        public ObjectId AppendEntity(Entity entity)
        {
            m_entities.Add(entity);
            return Database.AddObject(entity);
        }

        public override void Erase()
        {
            base.Erase();
            foreach (Entity e in m_entities)
                e.Erase();
            foreach (BlockReference r in Database.Objects.OfType<BlockReference>().Where(r => r.BlockTableRecord == ObjectId))
                r.Erase();
        }

        public IEnumerator<ObjectId> GetEnumerator() => m_entities.Where(e => !e.IsErased).Select(e => e.ObjectId).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Keys map to objects; GetAt gives ObjectId.Null for a missing key.
    /// </summary>
    public class DBDictionary : DBObject
    {
        private readonly Dictionary<string, ObjectId> m_entries = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);

        public ObjectId GetAt(string key)
        {
            ObjectId id;
            return m_entries.TryGetValue(key, out id) && !id.IsErased ? id : ObjectId.Null;
        }

        public bool Contains(string key) => !GetAt(key).IsNull;

        public ObjectId SetAt(string key, DBObject value)
        {
            ObjectId old = GetAt(key);
            if (!old.IsNull)
                old.Object.Erase();
            m_entries[key] = Database.AddObject(value);
            return m_entries[key];
        }
    }

    public class Xrecord : DBObject
    {
        public ResultBuffer Data { get; set; }
    }

    /// <summary>
    /// The editor's view: a plan view looks down the Z axis.
    /// </summary>
    public class ViewTableRecord
    {
        public Vector3d ViewDirection { get; } = Vector3d.ZAxis;
    }
}
