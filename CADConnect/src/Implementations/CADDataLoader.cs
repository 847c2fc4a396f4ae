/*
 * Turns drawing text entities into an ordered list of strings for import. SortResults applies the
 * filter's sort mode. Positional mode uses GroupTextEntitiesByLogicalGrid when both the row and
 * column factors are positive, and otherwise falls back to a plain coordinate sort.
 * TryGetCreatedTime turns an entity's handle into a sortable number and writes failures through
 * the shared logger.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CADConnect.Enums;
using CADConnect.Extensions;
using CADConnect.Interfaces;
using CADConnect.Models;
using CADConnect.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CADConnect.Implementations
{
    internal partial class CADDataLoader : IDataLoader

    {
        /// <summary>
        /// Shared with subclasses; each loader creates its own, and it writes to log files beside
        /// the assembly.
        /// </summary>
        protected ILogger _logger;
        public CADDataLoader()
        {
            _logger = new Logger();
        }
        /// <summary>
        /// Returns only the text of each entity. OrderSelected, and any mode not handled below,
        /// keep the list in the order it arrived.
        /// </summary>
        protected List<string> SortResults(ImportFilter importFilter, List<TextEntityInfo> textEntities)
        {
            IEnumerable<TextEntityInfo> sortedEntities = textEntities;

            switch (importFilter.SortMode)
            {
                case TextSortMode.Alphabetic:
                    // Uses a case-insensitive ordinal comparison, so "abc" and "ABC" compare equal
                    // and keep their input order, since OrderBy is stable.
                    sortedEntities = textEntities.OrderBy(te => te.Text, StringComparer.OrdinalIgnoreCase);
                    break;

                case TextSortMode.TimeStamp:
                    sortedEntities = textEntities.OrderBy(te => te.CreatedTime);
                    break;

                case TextSortMode.Positional:
                    // A zero or negative factor on either axis skips grid grouping and falls back
                    // to a pure coordinate sort.
                    if (importFilter.RowFactor > 0 && importFilter.ColumnFactor > 0)
                    {
                        sortedEntities = GroupTextEntitiesByLogicalGrid(textEntities, importFilter.RowFactor, importFilter.ColumnFactor, importFilter.SelectedPositionalMode);
                        break;
                    }
                    else //sort by row or column
                    {
                        if (importFilter.SelectedPositionalMode == PositionalMode.ByRow)
                        {
                            // ByRow orders by X first, then Y, then Z. The ByColumn branch below
                            // orders by Y first.
                            sortedEntities = textEntities.OrderBy(te => te.Position.Value.X).ThenBy(te => te.Position.Value.Y).ThenBy(te => te.Position.Value.Z);
                            break;
                        }
                        else if (importFilter.SelectedPositionalMode == PositionalMode.ByColumn)
                        {
                            sortedEntities = textEntities.OrderBy(te => te.Position.Value.Y).ThenBy(te => te.Position.Value.X).ThenBy(te => te.Position.Value.Z);
                            break;
                        }
                    }
                    break;
            }

            List<string> results = sortedEntities.Select(t => t.Text).ToList();
            return results;
        }

        /// <summary>
        /// Clusters entities into rows by Y and, inside each row, into columns by X, then flattens
        /// the result row by row. Null or empty input returns a new empty list.
        /// </summary>
        protected List<TextEntityInfo> GroupTextEntitiesByLogicalGrid(List<TextEntityInfo> textEntities, double rowFactor, double columnFactor, PositionalMode positionalMode)
        {
            if (textEntities == null || textEntities.Count == 0)
                return new List<TextEntityInfo>();

            // The pre-sort decides which entity seeds each row, and rows are emitted in the order
            // they are created, so it shapes the final order.
            if (positionalMode == PositionalMode.ByRow)
            {
                // sort by row
                textEntities = textEntities.OrderBy(te => te.Position.Value.X).ThenBy(te => te.Position.Value.Y).ThenBy(te => te.Position.Value.Z).ToList();

            }
            else if (positionalMode == PositionalMode.ByColumn)
            {
                // sort by column
                textEntities = textEntities.OrderBy(te => te.Position.Value.Y).ThenBy(te => te.Position.Value.X).ThenBy(te => te.Position.Value.Z).ToList();

            }
            var rows = new List<List<TextEntityInfo>>();

            foreach (var text in textEntities)
            {
                // A missing or non-positive height counts as 1, so the tolerance does not collapse
                // to zero.
                double textHeight = text.Height.GetValueOrDefault() > 0 ? text.Height.GetValueOrDefault() : 1;
                // The match tolerance is rowHeight / 2, which equals rowFactor * height. Example:
                // rowFactor 0.5 and height 2 give a tolerance of 1, so text at Y 10.8 joins a row
                // averaging Y 10, while text at Y 11.5 starts a new row.
                double rowHeight = 2 * rowFactor * textHeight;

                // The first row within tolerance wins. A row's average Y shifts as entities join,
                // so later matches depend on earlier ones.
                var row = rows.FirstOrDefault(r =>
                    Math.Abs(r.Average(te => te.Position.Value.Y) - text.Position.Value.Y) <= rowHeight / 2);

                if (row == null)
                {
                    row = new List<TextEntityInfo>();
                    rows.Add(row);
                }
                row.Add(text);

            }

            var orderedTexts = new List<TextEntityInfo>();

            foreach (var row in rows)
            {
                // Column width uses the height of the row's first entity only, with the same
                // fallback of 1.
                double textHeight = row.First().Height.GetValueOrDefault() > 0 ? row.First().Height.GetValueOrDefault() : 1;
                double columnWidth = 2 * columnFactor * textHeight;

                var columns = new List<List<TextEntityInfo>>();

                // Walking the row left to right creates columns in ascending X order, so
                // flattening them yields left-to-right output within each row.
                foreach (var text in row.OrderBy(te => te.Position.Value.X))
                {
                    var column = columns.FirstOrDefault(col =>
                        Math.Abs(col.Average(te => te.Position.Value.X) - text.Position.Value.X) <= columnWidth / 2);

                    if (column == null)
                    {
                        column = new List<TextEntityInfo>();
                        columns.Add(column);
                    }

                    column.Add(text);
                }

                orderedTexts.AddRange(columns.SelectMany(c => c));
            }
            return orderedTexts;
        }


        /// <summary>
        /// Returns the handle value as a long. On failure it logs and returns 0, so under an
        /// ascending sort that entity comes before any with a positive value.
        /// </summary>
        protected long TryGetCreatedTime(Entity ent)
        {
            try
            {
                // Use the DWG handle as an approximation of creation order
                return ent.ObjectId.Handle.Value;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error retrieving created time for entity.");
                return 0;
            }
        }
    }
}
