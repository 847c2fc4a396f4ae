// Stand-in for Autodesk.AutoCAD.DatabaseServices (AutoCAD .NET API): a drawing database held in
// memory. Objects get a handle, in creation order, when they are added to a database; a
// transaction hands back the object an id points to. Tests and the host example fill it the way
// an add-in does: SymbolTable.Add, BlockTableRecord.AppendEntity, AttributeCollection.AppendAttribute.
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// DBObject.AddTo is the single way an object enters a database: symbol tables, block records
    /// and attribute collections call it with their owner's database, which stamps the next handle.
    /// Adding an object twice, or through an owner that has no database, throws. An ObjectId wraps
    /// the object itself, so a transaction returns that very instance.
    /// </summary>
    public enum OpenMode
    {
        ForRead,
        ForWrite,
        ForNotify
    }

    public struct Handle
    {
        public Handle(long value)
        {
            Value = value;
        }

        public long Value { get; }
    }

    public struct ObjectId
    {
        internal ObjectId(DBObject target)
        {
            Target = target;
        }

        internal DBObject Target { get; }

        public static ObjectId Null => default(ObjectId);
        public bool IsNull => Target == null;
        public Handle Handle => Target == null ? default(Handle) : Target.Handle;
    }

    public abstract class DBObject
    {
        public Database Database { get; private set; }
        public Handle Handle { get; private set; }
        public ObjectId ObjectId => Database == null ? ObjectId.Null : new ObjectId(this);

        internal void AddTo(Database database)
        {
            if (Database != null)
                throw new InvalidOperationException("The object is already in a database.");
            if (database == null)
                throw new InvalidOperationException("The owner is not in a database.");
            Database = database;
            Handle = new Handle(database.NextHandle());
        }
    }

    public class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
    }

    public class DBText : Entity
    {
        public string TextString { get; set; }
        public Point3d Position { get; set; }
        public double Height { get; set; }
    }

    public class AttributeReference : DBText
    {
        public string Tag { get; set; }
    }

    public class MText : Entity
    {
        /// <summary>The stand-in keeps no formatting codes, so Text is Contents as set.</summary>
        public string Contents { get; set; }
        public string Text => Contents;
        public Point3d Location { get; set; }
        public double TextHeight { get; set; }
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
            AttributeCollection = new AttributeCollection(this);
        }

        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; }
        public AttributeCollection AttributeCollection { get; }
    }

    public class AttributeCollection : IEnumerable
    {
        private readonly BlockReference _owner;
        private readonly List<ObjectId> _ids = new List<ObjectId>();

        internal AttributeCollection(BlockReference owner)
        {
            _owner = owner;
        }

        public int Count => _ids.Count;

        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            attribute.AddTo(_owner.Database);
            _ids.Add(attribute.ObjectId);
            return attribute.ObjectId;
        }

        public IEnumerator GetEnumerator() => _ids.GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";

        private readonly List<ObjectId> _entities = new List<ObjectId>();

        public ObjectId AppendEntity(Entity entity)
        {
            entity.AddTo(Database);
            _entities.Add(entity.ObjectId);
            return entity.ObjectId;
        }

        public IEnumerator GetEnumerator() => _entities.GetEnumerator();
    }

    public abstract class SymbolTable : DBObject, IEnumerable
    {
        private readonly List<ObjectId> _records = new List<ObjectId>();

        /// <summary>Record names are matched ignoring case, as AutoCAD does.</summary>
        public ObjectId this[string key]
        {
            get
            {
                foreach (ObjectId id in _records)
                {
                    if (string.Equals(((SymbolTableRecord)id.Target).Name, key, StringComparison.OrdinalIgnoreCase))
                        return id;
                }
                throw new KeyNotFoundException(key);
            }
        }

        public bool Has(string key)
        {
            foreach (ObjectId id in _records)
            {
                if (string.Equals(((SymbolTableRecord)id.Target).Name, key, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name))
                throw new ArgumentException("Duplicate record name: " + record.Name);
            record.AddTo(Database);
            _records.Add(record.ObjectId);
            return record.ObjectId;
        }

        public IEnumerator GetEnumerator() => _records.GetEnumerator();
    }

    public class LayerTable : SymbolTable
    {
    }

    public class BlockTable : SymbolTable
    {
    }

    public class Database
    {
        private long _lastHandle;

        /// <summary>A new drawing has layer "0" and an empty model space.</summary>
        public Database()
        {
            var layers = new LayerTable();
            layers.AddTo(this);
            var blocks = new BlockTable();
            blocks.AddTo(this);
            LayerTableId = layers.ObjectId;
            BlockTableId = blocks.ObjectId;
            layers.Add(new LayerTableRecord { Name = "0" });
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            TransactionManager = new TransactionManager();
        }

        public ObjectId LayerTableId { get; }
        public ObjectId BlockTableId { get; }
        public TransactionManager TransactionManager { get; }

        internal long NextHandle() => ++_lastHandle;
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() => new Transaction();
    }

    /// <summary>Objects are changed in place, so Commit and Dispose have nothing to do.</summary>
    public class Transaction : IDisposable
    {
        /// <summary>
        /// The mode is ignored: an object opened ForRead can be changed here, whereas AutoCAD
        /// throws when a read-opened object is modified.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull)
                throw new ArgumentException("Null object id.");
            return id.Target;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        public void Commit()
        {
        }

        /// <summary>
        /// Changes stay in place even without Commit, unlike AutoCAD, where disposing an
        /// uncommitted transaction aborts its changes.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
