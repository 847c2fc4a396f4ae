/*
 * Reads the drawing in the active document inside short read-only transactions. GetLayers lists
 * layer names. GetText walks the ids that GetEntityIds returns and keeps only entities on the
 * filter's layers. It turns single-line and multi-line texts into TextEntityInfo through ReadText,
 * moving texts inside blocks by the reference's insertion point. The collected entries then go to
 * SortResults. GetEntityIds is virtual, so a subclass can change which entities are scanned
 * without touching the filtering.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CADConnect.Extensions;
using CADConnect.Models;
using System.Collections.Generic;
using System.Linq;

namespace CADConnect.Implementations
{
    /// <summary>
    /// Reads layers and texts from the active drawing.
    /// </summary>
    internal partial class CADDataLoader
    {
        public List<string> GetLayers()
        {
            var layers = new List<string>();
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var layerTable = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                // Each layer record is opened only to read its name. The returned list follows the
                // table's enumeration order.
                foreach (ObjectId id in layerTable)
                {
                    var layer = (LayerTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    layers.Add(layer.Name);
                }
                // Nothing was modified, so committing just ends the transaction.
                tr.Commit();
            }
            return layers;
        }

        /// <summary>
        /// Collects the texts of the kinds the filter includes, from entities on the checked
        /// layers, and sorts them. Texts inside a block are read when the block reference itself
        /// is on a checked layer.
        /// </summary>
        public List<string> GetText(ImportFilter importFilter)
        {
            var textEntities = new List<TextEntityInfo>();
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in GetEntityIds(tr, db))
                {
                    var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    // The layer test applies to the top-level entity only. For a block, that is
                    // the reference's layer, so texts inside the definition pass whatever layer
                    // they sit on.
                    if (ent == null || !importFilter.Layers.Contains(ent.Layer))
                        continue;

                    if (ent is BlockReference blockReference)
                    {
                        if (importFilter.IncludeBlockText)
                        {
                            // Block-definition entities are read with both kinds switched on. The
                            // filter's single-line and multi-line switches therefore do not apply
                            // inside blocks.
                            var block = (BlockTableRecord)tr.GetObject(blockReference.BlockTableRecord, OpenMode.ForRead);
                            foreach (ObjectId blockEntityId in block)
                            {
                                var info = ReadText(tr.GetObject(blockEntityId, OpenMode.ForRead) as Entity, true, true);
                                if (info != null)
                                {
                                    // Definition positions are relative to the block origin. For
                                    // example, a text at (2,3,0) in a block inserted at (100,50,0)
                                    // ends up at (102,53,0).
                                    info.Position = info.Position.Value.OffsetBy(blockReference.Position);
                                    textEntities.Add(info);
                                }
                            }
                        }
                        if (importFilter.IncludeBlockAttributes)
                        {
                            // Attribute references are read as single-line text only. Their
                            // positions are used as they are, with no offset added.
                            foreach (ObjectId attributeId in blockReference.AttributeCollection)
                            {
                                var info = ReadText(tr.GetObject(attributeId, OpenMode.ForRead) as Entity, true, false);
                                if (info != null)
                                    textEntities.Add(info);
                            }
                        }
                    }
                    else
                    {
                        // Only top-level entities obey the filter's single-line and multi-line
                        // switches.
                        var info = ReadText(ent, importFilter.IncludeSingleLineText, importFilter.IncludeMultiLineText);
                        if (info != null)
                            textEntities.Add(info);
                    }
                }
                tr.Commit();
            }
            // Sorting runs after the transaction has closed, on the collected entries.
            return SortResults(importFilter, textEntities);
        }

        /// <summary>
        /// The entities GetText looks at: everything in model space.
        /// </summary>
        protected virtual IEnumerable<ObjectId> GetEntityIds(Transaction tr, Database db)
        {
            var blockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            var modelSpace = (BlockTableRecord)tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);
            // ToList copies the ids while the transaction is still open, so GetText iterates a
            // fixed list.
            return modelSpace.Cast<ObjectId>().ToList();
        }

        /// <summary>
        /// Returns the text of a single-line text (attributes included) or a multi-line text
        /// when its kind is wanted, else null.
        /// </summary>
        private TextEntityInfo ReadText(Entity ent, bool singleLine, bool multiLine)
        {
            // DBText is tested before MText. Attribute references derive from DBText, so they
            // match here.
            if (singleLine && ent is DBText text)
            {
                return new TextEntityInfo { Text = text.TextString, Position = text.Position, Height = text.Height, CreatedTime = TryGetCreatedTime(text) };
            }
            if (multiLine && ent is MText mtext)
            {
                return new TextEntityInfo { Text = mtext.Text, Position = mtext.Location, Height = mtext.TextHeight, CreatedTime = TryGetCreatedTime(mtext) };
            }
            return null;
        }
    }
}
