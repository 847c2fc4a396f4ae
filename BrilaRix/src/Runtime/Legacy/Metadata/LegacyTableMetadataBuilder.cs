using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DbBootstrap.Migration.Model;
using BrilaRix.Runtime.Legacy.Metadata.Model;

namespace BrilaRix.Runtime.Legacy.Metadata
{
    /// <summary>
    /// Builds a cell tree from a legacy zone description. It is a single shared instance created
    /// with a double-checked lock, and it keeps no state between calls.
    /// </summary>
    public class LegacyTableMetadataBuilder
    {
        private static readonly object SyncRoot = new object();
        private static volatile LegacyTableMetadataBuilder _instance;

        private LegacyTableMetadataBuilder()
        {
        }

        public static LegacyTableMetadataBuilder Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new LegacyTableMetadataBuilder();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Builds table from zones in format and its zone dividers.
        /// </summary>
        /// <param name="dalneto">Xml model containing table metadata.</param>
        /// <returns>Built table metadata.</returns>
        public TableMetadata BuildTableMetadata(Dalneto dalneto)
        {
            // ElementAt throws when there are no formats, so the null check only covers a null
            // first entry.
            Format format = dalneto.Formats.ElementAt(0);
            TableMetadata tableMetadata = null;

            // Every format should have at least root zone.
            if (format != null && format.Zones != null && format.Zones.Count > 0)
            {
                // Only the first zone is used as the root. Its divider, line, lock, header and
                // image lists describe the whole table.
                Zone rootZone = format.Zones.ElementAt(0);
                tableMetadata = BuildTableMetadata(format, rootZone);
            }

            return tableMetadata;
        }

        /// <summary>
        /// Builds table from of given format and the zone dividers belonging to the given zone.
        /// </summary>
        /// <param name="format">Format containing table metadata.</param>
        /// <param name="zone">Format's root zone</param>
        /// <returns>Built table metadata.</returns>
        public TableMetadata BuildTableMetadata(Format format, Zone zone)
        {
            // The steps run in this order on purpose. Dividers create the ids, line and hidden
            // merges move them, and the flags are applied last to the final leaves.
            TableMetadata tableMetadata = BuildEmptyTable(format);
            List<Converters.Model.ZoneDivider> zoneDividers = FetchZoneDividers(zone);

            // Maps cells divide.
            SplitTableCells(tableMetadata, zoneDividers);

            // Process zone lines.
            List<int> zonesToLine = FetchZoneLines(zone);
            ProcessTableLines(tableMetadata, zonesToLine);

            // Process hidden zones.
            ProcessTableHiddenZones(tableMetadata);

            // Map locked zones.
            List<int> lockedZone = FetchZoneLocks(zone);
            foreach (int zone_id in lockedZone)
            {
                // Locks and headers must name an existing leaf id after lines and hidden zones are
                // merged, or the import fails.
                CellMetadata lockedCell = tableMetadata.RootCell.FindNodeById(zone_id);
                if (lockedCell == null)
                    throw new LegacyFileProcessorException("Cannot find locked zone by id " + (zone_id));
                lockedCell.Locked = true;
            }

            // Map header.
            List<int> headerZone = FetchZoneHeaders(zone);
            foreach (int zone_id in headerZone)
            {
                CellMetadata headerCell = tableMetadata.RootCell.FindNodeById(zone_id);
                if (headerCell == null)
                    throw new LegacyFileProcessorException("Cannot find header zone by id " + (zone_id));
                headerCell.Header = true;
            }

            // Map images
            List<int> imageZone = FetchZoneImages(zone);
            foreach (int zone_id in imageZone)
            {
                // An image id that no longer exists is ignored, unlike locks and headers.
                CellMetadata imageCell = tableMetadata.RootCell.FindNodeById(zone_id);
                if(imageCell!=null)
                    imageCell.Image = true;
                
            }

            return tableMetadata;
        }

        /// <summary>
        /// Builds empty table (containing only root cell) based on given format data.
        /// </summary>
        /// <param name="format">Legacy format providing table data.</param>
        /// <returns>Newly created table.</returns>
        protected TableMetadata BuildEmptyTable(DbBootstrap.Migration.Model.Format format)
        {
            // A new table has only the root cell, sized to the label, and its id is the one the
            // first divider must name.
            return new TableMetadata(new decimal(format.Label.Width), new decimal(format.Label.Height));
        }

        /// <summary>
        /// Fetches zone dividers from given legacy zone.
        /// </summary>
        /// <param name="zone">Legacy zone to fetch zone dividers from.</param>
        /// <returns>List of dividers defining zone split.</returns>
        protected List<Converters.Model.ZoneDivider> FetchZoneDividers(Zone zone)
        {
            List<Converters.Model.ZoneDivider> dividers = new List<Converters.Model.ZoneDivider>();
            foreach (string zoneDividerToken in zone.Divider.Split(';'))
            {
                if (zoneDividerToken.Length == 0)
                    continue;

                // A token is the zone id, then H or V, then a percentage, such as "3V40" for zone
                // 3 split vertically at 40 percent. The first H or V found marks the split.
                int directionIndex = zoneDividerToken.IndexOfAny(new[] { 'H', 'V' });
                if (directionIndex < 0)
                    throw new LegacyFileProcessorException("Invalid zone divider token found:" + zoneDividerToken);

                string idToken = zoneDividerToken.Substring(0, directionIndex);
                string percToken = zoneDividerToken.Substring(directionIndex + 1);
                // Parse zone portion decimal number using invariant culture.
                decimal percentage = decimal.Parse(percToken, NumberStyles.Any, CultureInfo.InvariantCulture);
                int zoneId = int.Parse(idToken);

                // The stored value is a percentage, so it is divided by 100. Example: 40 becomes
                // 0.4.
                dividers.Add(new Converters.Model.ZoneDivider(){Portion = percentage/100, Vertical =  zoneDividerToken.ElementAt(directionIndex).Equals('V'), ZoneId = zoneId});
            }
            return dividers;
        }

        /// <summary>
        /// Fetches zone ids containing lines.
        /// </summary>
        /// <param name="zone">Legacy zone to fetch zone lines from.</param>
        /// <returns>List of zone ids containing lines.</returns>
        protected List<int> FetchZoneLines(Zone zone)
        {
            return ParseZoneIds(zone.Line);
        }

        /// <summary>
        /// Fetches zone ids containing locks.
        /// </summary>
        /// <param name="zone">Legacy zone to fetch locks from.</param>
        /// <returns>List of zone ids containing locks.</returns>
        protected List<int> FetchZoneLocks(Zone zone)
        {
            return ParseZoneIds(zone.Locked);
        }

        /// <summary>
        /// Fetches zone ids containing headers.
        /// </summary>
        /// <param name="zone">Legacy zone to fetch zone headers from.</param>
        /// <returns>List of zone ids containing headers.</returns>
        protected List<int> FetchZoneHeaders(Zone zone)
        {
            return ParseZoneIds(zone.Header);
        }
        
        /// <summary>
        /// Fetches zone ids containing images.
        /// </summary>
        /// <param name="zone">Legacy zone to fetch zone headers from.</param>
        /// <returns>List of zone ids containing images.</returns>
        protected List<int> FetchZoneImages(Zone zone)
        {
            return ParseZoneIds(zone.Image);
        }

        /// <summary>
        /// Parses semicolon separated zone ids.
        /// </summary>
        /// <param name="lineToParse">Semicolon separated zone ids.</param>
        /// <returns>List of parsed zone ids.</returns>
        protected List<int> ParseZoneIds(string lineToParse)
        {
            List<int> ids = new List<int>();
            if (!string.IsNullOrEmpty(lineToParse))
            {
                string[] idsToParse = lineToParse.Split(';');
                // Any empty or non-numeric entry, including one left by a trailing semicolon,
                // throws FormatException. FetchZoneDividers skips empty tokens instead.
                ids.AddRange(idsToParse.Select(int.Parse));
            }

            return ids;
        }

        /// <summary>
        /// Splits table cells with given zone dividers for given table.
        ///
        /// Splits each leaf cell with given id with given zone divider
        /// until none of the zone dividers left. Zone ids of left cells
        /// are stored. Their zone divider is zone of the leaf.
        /// </summary>
        /// <param name="table">Table to perform split on.</param>
        /// <param name="dividers">List of zone dividers.</param>
        protected void SplitTableCells(TableMetadata table, List<Converters.Model.ZoneDivider> dividers)
        {
            // With no dividers the table stays a single root cell.
            if (dividers.Count == 0)
            {
                return;
            }

            foreach (Converters.Model.ZoneDivider divider in dividers)
            {
                // Get cell to split.
                CellMetadata cellToSplit = table.RootCell.FindNodeById(divider.ZoneId);
                if (cellToSplit == null)
                {
                    throw  new LegacyFileProcessorException("Cell with zone id "+divider.ZoneId+" was not found.");
                }

                SplitCell(table, cellToSplit, divider);
            }
        }

        /// <summary>
        /// Splits given cell with given divider.
        /// </summary>
        /// <param name="table">Table to contain the cell to split.</param>
        /// <param name="cellToSplit">Cell to split.</param>
        /// <param name="divider">Divider instructions.</param>
        protected void SplitCell(TableMetadata table, CellMetadata cellToSplit, Converters.Model.ZoneDivider divider)
        {
            int cellId = cellToSplit.Id.Value;
            // Only leaves carry ids. A split cell gives up its id so FindNodeById finds the child
            // that takes it over.
            cellToSplit.Id = null;

            // When split it, the orientation of the split should be known
            cellToSplit.VerticalSplit = divider.Vertical;

            // Start recount from next id so that the cell id which is currently being
            // split won't be re-counted and remains as parent cell's id.
            table.RecountIdsStartingFrom(cellId + 1);
            
            if (divider.Vertical)
            {
                // Split vertical
                decimal cellWidth = cellToSplit.Width * divider.Portion;
                cellToSplit.AddTopLeftCellNode(cellId, cellWidth, cellToSplit.Height, cellToSplit.X, cellToSplit.Y);
                cellToSplit.AddBottomRightCellNode(cellId + 1, cellToSplit.Width - cellWidth, cellToSplit.Height, cellToSplit.X + cellWidth, cellToSplit.Y);
            }
            else
            {
                // Split horizontal
                decimal cellHeight = cellToSplit.Height * divider.Portion;
                cellToSplit.AddTopLeftCellNode(cellId, cellToSplit.Width, cellHeight, cellToSplit.X, cellToSplit.Y);
                cellToSplit.AddBottomRightCellNode(cellId + 1, cellToSplit.Width, cellToSplit.Height - cellHeight, cellToSplit.X, cellToSplit.Y + cellHeight);
            }
        }

        /// <summary>
        /// Processes table lines for cells with ids in given lines.
        ///
        /// It expands parent cell with current cell dimension and border.
        /// It deletes current cell.
        /// </summary>
        /// <param name="table">Table containing the lines.</param>
        /// <param name="lines">Ids of zones containing lines.</param>
        protected void ProcessTableLines(TableMetadata table, List<int> lines)
        {
            if (lines.Count == 0)
            {
                return;
            }

            foreach (int line in lines)
            {
                CellMetadata lineCell = table.RootCell.FindNodeById(line);
                // A line must be a leaf created by a divider. FindNodeById returning null for an
                // unknown id fails on this line with a null dereference and not with
                // LegacyFileProcessorException.
                if (lineCell.HasChildNodes())
                {
                    throw new LegacyFileProcessorException("Cannot create line on non leaf zone with id " + line);
                }

                // Fetch model nodes
                CellMetadata parentCell = lineCell.ParentCellNode;
                // Every split creates exactly two children, so the sibling of the removed zone is
                // the cell that absorbs its area.
                CellMetadata contentCell = parentCell.TopLeftChild == lineCell ? parentCell.BottomRightChild : parentCell.TopLeftChild;

                // Perform expand and relocation operations
                bool isCellToLeft = parentCell.VerticalSplit.Value && lineCell.X < contentCell.X;
                bool isCellToRight = parentCell.VerticalSplit.Value && lineCell.X > contentCell.X;
                bool isCellOnTop = !parentCell.VerticalSplit.Value && lineCell.Y < contentCell.Y;

                if (contentCell.HasChildNodes())
                {
                    #region Perform insertion

                    // Widen / adjust position of removed line - directly affected cell by removed line
                    foreach (CellMetadata adjacentLeaf in table.FetchAllLeafCells(contentCell))
                    {
                        // Skip all cells that are not near lineCell - we have borders here.
                        if (IsNeighborCell(lineCell, adjacentLeaf) == false)
                        {
                            continue;
                        }

                        // Adjust parent's left padding and left border
                        if (isCellToLeft)
                        {
                            // For a line, the whole line thickness becomes border on each touching
                            // leaf, and the leaf grows by the same amount, so the line stays drawn
                            // inside the table area.
                            adjacentLeaf.LeftBorder += lineCell.Width;

                            CellMetadata leftExpandingCell = adjacentLeaf;

                            while (leftExpandingCell != parentCell)
                            {
                                leftExpandingCell.Width += lineCell.Width;
                                leftExpandingCell.X = lineCell.X;
                                leftExpandingCell = leftExpandingCell.ParentCellNode;
                            }
                        }
                        else if (isCellToRight)
                        {
                            adjacentLeaf.RightBorder += lineCell.Width;

                            CellMetadata rightExpandingCell = adjacentLeaf;

                            while (rightExpandingCell != parentCell)
                            {
                                rightExpandingCell.Width += lineCell.Width;
                                rightExpandingCell = rightExpandingCell.ParentCellNode;
                            }
                        }
                        else if (isCellOnTop)
                        {
                            adjacentLeaf.TopBorder += lineCell.Height;

                            CellMetadata topExpandingCell = adjacentLeaf;

                            while (topExpandingCell != parentCell)
                            {
                                topExpandingCell.Height += lineCell.Height;
                                topExpandingCell.Y = lineCell.Y;
                                topExpandingCell = topExpandingCell.ParentCellNode;
                            }
                        }
                        else // Adjust parent's bottom padding and bottom border
                        {
                            adjacentLeaf.BottomBorder += lineCell.Height;

                            CellMetadata bottomExpandingCell = adjacentLeaf;

                            while (bottomExpandingCell != parentCell)
                            {
                                bottomExpandingCell.Height += lineCell.Height;
                                bottomExpandingCell = bottomExpandingCell.ParentCellNode;
                            }
                        }
                    }
                    #endregion

                    // Move content from cell to cell's parent.
                    parentCell.Id = null;
                    // Children are re-parented so later ParentCellNode walks stop at parentCell.
                    // Without this, later merges would climb into the detached content cell.
                    parentCell.TopLeftChild = contentCell.TopLeftChild;
                    parentCell.TopLeftChild.ParentCellNode = parentCell;
                    parentCell.BottomRightChild = contentCell.BottomRightChild;
                    parentCell.BottomRightChild.ParentCellNode = parentCell;
                    parentCell.LeftBorder = contentCell.LeftBorder;
                    parentCell.RightBorder = contentCell.RightBorder;
                    parentCell.TopBorder = contentCell.TopBorder;
                    parentCell.BottomBorder = contentCell.BottomBorder;
                    parentCell.TopPadding = contentCell.TopPadding;
                    parentCell.BottomPadding = contentCell.BottomPadding;
                    parentCell.LeftPadding = contentCell.LeftPadding;
                    parentCell.RightPadding = contentCell.RightPadding;
                    parentCell.Header = contentCell.Header;
                    parentCell.Image = contentCell.Image;
                    parentCell.Locked = contentCell.Locked;
                    parentCell.VerticalSplit = contentCell.VerticalSplit;

                }
                else
                {
                    // Move content from cell to cell's parent.
                    parentCell.Id = contentCell.Id;
                    parentCell.TopLeftChild = null;
                    parentCell.BottomRightChild = null;
                    parentCell.LeftBorder = contentCell.LeftBorder;
                    parentCell.RightBorder = contentCell.RightBorder;
                    parentCell.TopBorder = contentCell.TopBorder;
                    parentCell.BottomBorder = contentCell.BottomBorder;
                    parentCell.TopPadding = contentCell.TopPadding;
                    parentCell.BottomPadding = contentCell.BottomPadding;
                    parentCell.LeftPadding = contentCell.LeftPadding;
                    parentCell.RightPadding = contentCell.RightPadding;
                    parentCell.Header = contentCell.Header;
                    parentCell.Image = contentCell.Image;
                    parentCell.Locked = contentCell.Locked;
                    parentCell.VerticalSplit = null;

                    // Adjust parent's padding and border dimension.

                    #region Widen / adjust position of removed line - directly affected cell by removed line

                    if (isCellToLeft)
                    {
                        parentCell.LeftBorder += lineCell.Width;
                    }
                    else if (isCellToRight)
                    {
                        parentCell.RightBorder += lineCell.Width;
                    }
                    else if (isCellOnTop)
                    {
                        parentCell.TopBorder += lineCell.Height;
                    }
                    else // Adjust parent's bottom padding and bottom border
                    {
                        parentCell.BottomBorder += lineCell.Height;
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Determines whether a cell is a neighbor cell.
        /// </summary>
        /// <param name="lineCell">The line cell.</param>
        /// <param name="contentCell">The content cell.</param>
        /// <returns>True if the cells share an edge.</returns>
        protected bool IsNeighborCell(CellMetadata lineCell, CellMetadata contentCell)
        {
            // Edges match only on exact decimal equality, so a leaf off by any rounding from the
            // removed cell is not treated as a neighbour and gets no border or size change. Corner
            // contact counts too, since only one coordinate pair is compared.
            bool isToRight = (lineCell.X + lineCell.Width).Equals(contentCell.X);
            bool isToLeft = lineCell.X.Equals(contentCell.X + contentCell.Width);
            bool isAtBottom = (lineCell.Y + lineCell.Height).Equals(contentCell.Y);
            bool isAtTop = lineCell.Y.Equals(contentCell.Y + contentCell.Height);
            return isToRight | isToLeft | isAtTop | isAtBottom;
        }

        /// <summary>
        /// Processes table hidden zones.
        ///
        /// All zones with width or height of at most 0.05 are marked as hidden zones.
        /// This method acts like it would be table line. Only differences are that instead
        /// of zone border padding is adjusted.
        /// </summary>
        /// <param name="table">Table containing the hidden zones.</param>
        protected void ProcessTableHiddenZones(TableMetadata table)
        {
            // Get hidden cell ids.
            IEnumerable<int> hiddenCellIds = table.FetchAllLeafCells().Where(x => (x.Width <= 0.05m || x.Height <= 0.05m)).Select(x => x.Id.Value);

            // Join non-hidden cells with hidden cells.
            foreach (int hiddenCellId in hiddenCellIds)
            {
                CellMetadata hiddenCell = table.RootCell.FindNodeById(hiddenCellId);
                
                // The root cell has no parent, so an unsplit label whose whole area is 0.05 or
                // less in width or height fails here.
                CellMetadata parentCell = hiddenCell.ParentCellNode;
                CellMetadata contentCell = parentCell.TopLeftChild == hiddenCell ? parentCell.BottomRightChild : parentCell.TopLeftChild;

                // Check split orientation.
                bool isCellToLeft = parentCell.VerticalSplit.Value && hiddenCell.X < contentCell.X;
                bool isCellToRight = parentCell.VerticalSplit.Value && hiddenCell.X > contentCell.X;
                bool isCellOnTop = !parentCell.VerticalSplit.Value && hiddenCell.Y < contentCell.Y;

                if (contentCell.HasChildNodes())
                {
                    #region Perform hidden zone insertion

                    // Widen / adjust position of removed line - directly affected cell by removed line
                    foreach (CellMetadata adjacentLeaf in table.FetchAllLeafCells(contentCell))
                    {
                        // Skip all cells that are not near lineCell - we have borders here.
                        if (IsNeighborCell(hiddenCell, adjacentLeaf) == false)
                        {
                            continue;
                        }

                        // Adjust parent's left padding and left border
                        if (isCellToLeft)
                        {
                            // A hidden zone becomes padding on the neighbour, unlike a line zone,
                            // which becomes border. Its own borders add to the neighbour's border
                            // on the same side, so no border width is lost.
                            adjacentLeaf.LeftPadding += hiddenCell.Width;
                            adjacentLeaf.LeftBorder += hiddenCell.LeftBorder + hiddenCell.RightBorder;

                            CellMetadata leftExpandingCell = adjacentLeaf;

                            // Each ancestor from the leaf up to, but not including, parentCell
                            // grows by the hidden width. That keeps the subtree covering the freed
                            // area before it is lifted into parentCell. Example: hidden width 0.04
                            // next to a subtree 30 wide gives 30.04, starting at the hidden cell's
                            // X.
                            while (leftExpandingCell != parentCell)
                            {
                                leftExpandingCell.Width += hiddenCell.Width;
                                // Only growth to the left or top shifts the origin, because the
                                // area taken over lies before the cell. Growth to the right or
                                // bottom keeps X or Y.
                                leftExpandingCell.X = hiddenCell.X;
                                leftExpandingCell = leftExpandingCell.ParentCellNode;
                            }
                        }
                        else if (isCellToRight)
                        {
                            adjacentLeaf.RightPadding += hiddenCell.Width;
                            adjacentLeaf.RightBorder += hiddenCell.LeftBorder + hiddenCell.RightBorder;

                            CellMetadata rightExpandingCell = adjacentLeaf;

                            while (rightExpandingCell != parentCell)
                            {
                                rightExpandingCell.Width += hiddenCell.Width;
                                rightExpandingCell = rightExpandingCell.ParentCellNode;
                            }
                        }
                        else if (isCellOnTop)
                        {
                            adjacentLeaf.TopPadding += hiddenCell.Height;
                            adjacentLeaf.TopBorder += hiddenCell.TopBorder + hiddenCell.BottomBorder;

                            CellMetadata topExpandingCell = adjacentLeaf;

                            while (topExpandingCell != parentCell)
                            {
                                topExpandingCell.Height += hiddenCell.Height;
                                topExpandingCell.Y = hiddenCell.Y;
                                topExpandingCell = topExpandingCell.ParentCellNode;
                            }
                        }
                        else // Adjust parent's bottom padding and bottom border
                        {
                            adjacentLeaf.BottomPadding += hiddenCell.Height;
                            adjacentLeaf.BottomBorder += hiddenCell.TopBorder + hiddenCell.BottomBorder;

                            CellMetadata bottomExpandingCell = adjacentLeaf;

                            while (bottomExpandingCell != parentCell)
                            {
                                bottomExpandingCell.Height += hiddenCell.Height;
                                bottomExpandingCell = bottomExpandingCell.ParentCellNode;
                            }
                        }
                    }
                    #endregion

                    // Move content from cell to cell's parent.
                    parentCell.Id = null;
                    // parentCell keeps its own X, Y, Width and Height and takes the content cell's
                    // children, borders, padding and flags. The hidden cell and the content cell
                    // are then no longer part of the tree.
                    parentCell.TopLeftChild = contentCell.TopLeftChild;
                    parentCell.TopLeftChild.ParentCellNode = parentCell;
                    parentCell.BottomRightChild = contentCell.BottomRightChild;
                    parentCell.BottomRightChild.ParentCellNode = parentCell;
                    parentCell.LeftBorder = contentCell.LeftBorder;
                    parentCell.RightBorder = contentCell.RightBorder;
                    parentCell.TopBorder = contentCell.TopBorder;
                    parentCell.BottomBorder = contentCell.BottomBorder;
                    parentCell.TopPadding = contentCell.TopPadding;
                    parentCell.BottomPadding = contentCell.BottomPadding;
                    parentCell.LeftPadding = contentCell.LeftPadding;
                    parentCell.RightPadding = contentCell.RightPadding;
                    parentCell.Header = contentCell.Header;
                    parentCell.Image = contentCell.Image;
                    parentCell.Locked = contentCell.Locked;
                    parentCell.VerticalSplit = contentCell.VerticalSplit;

                }
                else
                {
                    // Move content from cell to cell's parent.
                    parentCell.Id = contentCell.Id;
                    parentCell.TopLeftChild = null;
                    parentCell.BottomRightChild = null;
                    parentCell.LeftBorder = contentCell.LeftBorder;
                    parentCell.RightBorder = contentCell.RightBorder;
                    parentCell.TopBorder = contentCell.TopBorder;
                    parentCell.BottomBorder = contentCell.BottomBorder;
                    parentCell.TopPadding = contentCell.TopPadding;
                    parentCell.BottomPadding = contentCell.BottomPadding;
                    parentCell.LeftPadding = contentCell.LeftPadding;
                    parentCell.RightPadding = contentCell.RightPadding;
                    parentCell.Header = contentCell.Header;
                    parentCell.Image = contentCell.Image;
                    parentCell.Locked = contentCell.Locked;
                    parentCell.VerticalSplit = null;

                    // Adjust parent's padding and border dimension.

                    #region Widen / adjust position of removed hidden zone - directly affected cell by removed line

                    if (isCellToLeft)
                    {
                        parentCell.LeftPadding += hiddenCell.Width;
                        parentCell.LeftBorder += hiddenCell.LeftBorder + hiddenCell.RightBorder;
                    }
                    else if (isCellToRight)
                    {
                        parentCell.RightPadding += hiddenCell.Width;
                        parentCell.RightBorder += hiddenCell.LeftBorder + hiddenCell.RightBorder;
                    }
                    else if (isCellOnTop)
                    {
                        parentCell.TopPadding += hiddenCell.Height;
                        parentCell.TopBorder += hiddenCell.TopBorder + hiddenCell.BottomBorder;
                    }
                    else // Adjust parent's bottom padding and bottom border
                    {
                        parentCell.BottomPadding += hiddenCell.Height;
                        parentCell.BottomBorder += hiddenCell.TopBorder + hiddenCell.BottomBorder;
                    }

                    #endregion
                }
            }
        }
    }
}
