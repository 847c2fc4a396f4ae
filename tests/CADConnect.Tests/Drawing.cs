using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using Xunit;

// The add-in reads the host's one active document, so tests that open drawings run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CADConnect.Tests
{
    /// <summary>
    /// Opens a new drawing in the AutoCAD stand-in, as the active document, and adds entities to
    /// it the way an add-in does.
    /// </summary>
    internal class Drawing
    {
        public Drawing()
        {
            Document = Application.DocumentManager.Add("Test.dwg");
        }

        public Document Document { get; }
        private Database Db => Document.Database;

        public void AddLayer(string name)
        {
            Edit(tr =>
            {
                var layers = (LayerTable)tr.GetObject(Db.LayerTableId, OpenMode.ForWrite);
                layers.Add(new LayerTableRecord { Name = name });
            });
        }

        public ObjectId AddText(string text, double x, double y, string layer = "0", double height = 1)
        {
            return AddToModelSpace(new DBText { TextString = text, Position = new Point3d(x, y, 0), Height = height, Layer = layer });
        }

        public ObjectId AddMText(string text, double x, double y, string layer = "0")
        {
            return AddToModelSpace(new MText { Contents = text, Location = new Point3d(x, y, 0), TextHeight = 1, Layer = layer });
        }

        /// <summary>
        /// Defines a block holding one text at (textX, textY), inserts it at (x, y) and gives the
        /// insert one attribute.
        /// </summary>
        public ObjectId AddBlock(string name, string text, double textX, double textY, double x, double y, string attribute, string layer = "0")
        {
            ObjectId result = ObjectId.Null;
            Edit(tr =>
            {
                var blocks = (BlockTable)tr.GetObject(Db.BlockTableId, OpenMode.ForWrite);
                var block = new BlockTableRecord { Name = name };
                blocks.Add(block);
                block.AppendEntity(new DBText { TextString = text, Position = new Point3d(textX, textY, 0), Height = 1 });

                var modelSpace = (BlockTableRecord)tr.GetObject(blocks[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                var reference = new BlockReference(new Point3d(x, y, 0), block.ObjectId) { Layer = layer };
                result = modelSpace.AppendEntity(reference);
                reference.AttributeCollection.AppendAttribute(new AttributeReference { Tag = "TAG", TextString = attribute, Position = new Point3d(x, y - 1, 0), Height = 1 });
            });
            return result;
        }

        private ObjectId AddToModelSpace(Entity entity)
        {
            ObjectId result = ObjectId.Null;
            Edit(tr =>
            {
                var blocks = (BlockTable)tr.GetObject(Db.BlockTableId, OpenMode.ForRead);
                var modelSpace = (BlockTableRecord)tr.GetObject(blocks[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                result = modelSpace.AppendEntity(entity);
                tr.AddNewlyCreatedDBObject(entity, true);
            });
            return result;
        }

        private void Edit(Action<Transaction> edit)
        {
            using (Transaction tr = Db.TransactionManager.StartTransaction())
            {
                edit(tr);
                tr.Commit();
            }
        }
    }
}
