/*
 * Reads an image with a Tesseract engine and turns the recognised words into a trimmed
 * two-dimensional grid of strings. ExtractText loads and recognises the image, ExtractRows groups
 * word boxes into lines by their top edge, and ConvertRowsToGrid merges close words into phrases,
 * places them in columns found from the left edges of lines with two or more words, then packs and
 * trims the grid. One engine, made in the constructor, serves every call until Dispose releases
 * it. The single 15-pixel constant is used as the row tolerance, the word-merge gap and the column
 * gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tesseract;
using System.Drawing.Imaging;
using System.Windows;
using System.IO;

namespace BrilaRix.Runtime.ImageDataImport
{
    public class OcrService : IDisposable
    {
        /// <summary>
        /// Created once per instance and reused for every ExtractText call, so recognition data is
        /// loaded only at construction.
        /// </summary>
        private readonly TesseractEngine _engine;

        /// <summary>
        /// Pixel distance used for three separate tests: top edges in the same row, the gap that
        /// merges adjacent words, and the spacing between column starts.
        /// </summary>
        private const int yAxisTolerance = 15;

        public OcrService(string language = "eng")
        {
            // Trained language data is read from Resources/TessData under the application base
            // directory; the language code must have a matching data file there for the engine to
            // start.
            var tessDataPath = Path.Combine(AppManager.Instance.BaseDir, "Resources", "TessData");
            _engine = new TesseractEngine(tessDataPath,
                              language,
                              EngineMode.Default);
        }

        public string[,] ExtractText(string imagePath)
        {
            using var bitmap = Pix.LoadFromFile(imagePath);
            // Page and bitmap are both disposed when the method returns, so all word data is
            // copied into WordInfo objects before then.
            using var page = _engine.Process(bitmap, PageSegMode.SingleColumn);
            var rows = ExtractRows(page);
            return ConvertRowsToGrid(rows);
        }

        private List<List<WordInfo>> ExtractRows(Page page)
        {
            var rows = new List<List<WordInfo>>();
            using var iter = page.GetIterator();
            iter.Begin();

            // Start with a first row
            var currentRow = new List<WordInfo>();
            rows.Add(currentRow);
            // The -1 is only a placeholder, because it is overwritten with the row's first top
            // edge before any comparison is made.
            int? currentY = -1;

            do
            {
                // Only positions that start a word and have a bounding box are used, so iterator
                // steps without a box are skipped.
                if (iter.IsAtBeginningOf(PageIteratorLevel.Word) && iter.TryGetBoundingBox(PageIteratorLevel.Word, out var box))
                {
                    var text = iter.GetText(PageIteratorLevel.Word)?.Trim();
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        //start new line if current word is more than yAxisTolerance px away from the current row
                        if (rows.Count > 0 && currentRow.Count > 0)
                        {
                            // Words are compared with the first word of the row, not the last;
                            // with a first top of 100, a word at 112 joins the row but one at 118
                            // starts a new row (18 > 15).
                            currentY = currentRow[0].Top;
                            if (currentY != -1 && Math.Abs(box.Y1 - (int)currentY) > yAxisTolerance)
                            {
                                currentRow = new List<WordInfo>();
                                rows.Add(currentRow);
                            }
                        }

                        currentRow?.Add(new WordInfo
                        {
                            Text = text,
                            Left = box.X1,
                            Top = box.Y1,
                            Right = box.X2,
                            Bottom = box.Y2
                        });
                    }
                }
            } while (iter.Next(PageIteratorLevel.Word));

            // Drops the empty row added before the loop, which stays empty when the image has no
            // words, so an image without text yields an empty list.
            return rows.Where(l => l.Count > 0).ToList();
        }


        private string[,] ConvertRowsToGrid(List<List<WordInfo>> rows)
        {
            if (rows == null || rows.Count == 0)
                return new string[0, 0];

            // 1. Detect columns (by X positions)
            var tableRows = rows.Where(r => IsTableRow(r)).ToList();
            // Only lines with at least two words set the columns, so single-word lines such as
            // headings do not add column starts.
            var columnBoundaries = DetectColumnBoundaries(tableRows);

            var tableData = new List<string[]>();

            // 2. Process each row
            var processedRows = new List<List<(string text, int left, int right)>>();

            foreach (var rowWords in rows)
            {
                // Sort words by their X position (Left) to maintain left-to-right order
                var sortedWords = rowWords.OrderBy(w => w.Left).Select(w => (text: w.Text, left: w.Left, right: w.Right)).ToList();

                List<(string text, int left, int right)> wordsInRowMerged = new List<(string text, int left, int right)>();

                // Words are sorted by left edge and joined into one phrase while the gap from the
                // current phrase's right edge to the next word's left is under 15; for example
                // "Total" ending at 80 and "Amount" starting at 88 become "Total Amount".
                if (sortedWords.Count > 0)
                {
                    if (sortedWords.Count == 1)
                    {
                        wordsInRowMerged.Add(sortedWords[0]);
                    }
                    else
                    {
                        bool merged = false;
                        var current = default((string text, int left, int right));
                        for (int i = 1; i < sortedWords.Count; i++)
                        {
                            if (!merged)
                            {
                                current = sortedWords[i-1];
                            }

                            var next = sortedWords[i];

                            // If words are close together, merge them
                            if ((next.left - current.right) < yAxisTolerance)
                            {
                                current = (current.text + " " + next.text, current.left, next.right);
                                merged = true;
                            }
                            else
                            {
                                // Add merged or standalone word
                                wordsInRowMerged.Add(current);
                                merged = false;
                            }
                        }

                        // Add remaining word at the end
                        if (merged)
                        {
                            wordsInRowMerged.Add(current);
                        }
                        else
                        {
                            // When the last pair was not merged, the final word has not been added
                            // yet, so it is appended here on its own.
                            wordsInRowMerged.Add(sortedWords[sortedWords.Count - 1]);
                        }
                    }
                }

                processedRows.Add(wordsInRowMerged);
            }

            // Now, we need to dynamically track the columns for the merged words
            foreach (var rowWords in processedRows)
            {
                // Create an empty row, with columns equal to the number of columnBoundaries
                string[] cells = new string[columnBoundaries.Count > 0 ? columnBoundaries.Count : 1];

                // Assign the merged words to the correct column based on their X position
                foreach (var wordInfo in rowWords)
                {
                    // With no column boundaries, GetColumnIndex returns 0, so every phrase in the
                    // row is joined into the single cell.
                    int columnIndex = GetColumnIndex(wordInfo.left, columnBoundaries);

                    if (columnIndex >= 0)
                    {
                        // Several phrases falling in one column are joined with a space instead of
                        // replacing each other.
                        cells[columnIndex] = !string.IsNullOrEmpty(cells[columnIndex]) ? cells[columnIndex] + " " + wordInfo.text : wordInfo.text;
                    }
                }

                tableData.Add(cells);
            }

            // normalize
            var totalRows = tableData.Count;
            // Every row has the same length here, the boundary count or 1, so this is that count.
            int colCount = tableData.Max(r => r.Length);

            tableData = tableData
                .Select(row => row.Length > 0 && string.IsNullOrWhiteSpace(row[0])
                    ? (Array.FindIndex(row, cell => !string.IsNullOrWhiteSpace(cell)) is int firstNonEmpty && firstNonEmpty != -1
                        ? row.Skip(firstNonEmpty).ToArray().Concat(Enumerable.Repeat("", colCount - (row.Length - firstNonEmpty))).ToArray()
                        : row)
                    : row)
                .ToList();

            // put empty cells at the right of the text
            tableData = tableData
                .Select(row => {
                    // Blank and null cells are removed and the text cells packed to the left, so a
                    // cell's final column is its order in the row and not the column it was placed
                    // in.
                    var nonEmpty = row.Where(cell => !string.IsNullOrWhiteSpace(cell)).ToArray();
                    var emptyPad = Enumerable.Repeat("", colCount - nonEmpty.Length).ToArray();
                    return nonEmpty.Concat(emptyPad).ToArray();
                })
                .ToList();

            var normalized = tableData
                .Select(r => r.Concat(Enumerable.Repeat("", colCount - r.Length)).ToArray())
                .ToArray();

            // Detect useful columns and rows
            var nonEmptyCols = Enumerable.Range(0, colCount)
                .Where(col => normalized.Any(row => !string.IsNullOrWhiteSpace(row[col])))
                .ToList();

            // Rows left entirely blank are dropped, and because cells are packed left, the columns
            // that are dropped are the trailing ones blank in every row.
            var nonEmptyRows = Enumerable.Range(0, totalRows)
                .Where(row => normalized[row].Any(cell => !string.IsNullOrWhiteSpace(cell)))
                .ToList();

            // Slice away empty columns and rows
            var slicedArray = new string[nonEmptyRows.Count, nonEmptyCols.Count];
            for (int i = 0; i < nonEmptyRows.Count; i++)
            {
                for (int j = 0; j < nonEmptyCols.Count; j++)
                {
                    // Missing cells become empty strings at this point, so the result has no null
                    // entries.
                    slicedArray[i, j] = normalized[nonEmptyRows[i]][nonEmptyCols[j]];
                }
            }

            return slicedArray;
        }

        /// <summary>
        /// Walks all left edges in order and starts a new column whenever an edge is more than 15
        /// past the last column start, not past the previous word; lefts 10, 20, 30, 100 give
        /// columns at 10, 30 and 100.
        /// </summary>
        private List<int> DetectColumnBoundaries(List<List<WordInfo>> tableRows)
        {
            if (tableRows.Count == 0)
                return new List<int>();

            var allWords = tableRows.SelectMany(r => r).OrderBy(w => w.Left).Select(x => x.Left).ToList();

            var boundaries = new List<int>();
            var gapThreshold = yAxisTolerance;

            foreach (var x in allWords)
            {
                if (boundaries.Count == 0 || (x - boundaries.Last()) > gapThreshold)
                    boundaries.Add(x);
            }

            return boundaries;
        }

        /// <summary>
        /// Scans from the rightmost column and picks the first whose start, less 10, is at or left
        /// of the word; with starts 10, 100 and 200, a word at 95 goes to index 1.
        /// </summary>
        private int GetColumnIndex(int wordLeft, List<int> columnBoundaries)
        {
            // Loop through the column boundaries and find the correct column for the word
            for (int i = columnBoundaries.Count - 1; i >= 0; i--)
            {
                if (wordLeft >= columnBoundaries[i] - 10) // Small tolerance to align with column boundary
                    return i;
            }
            return 0;  // Default to first column if no match
        }

        // Check if a row is a table row based on the number of words
        private bool IsTableRow(List<WordInfo> row)
        {
            // A row counts as a table row only by word count, at least two words, with no check of
            // spacing.
            if (row.Count < 2) return false; // Less than 2 words, likely not a table row
            return true;
        }

        // WordInfo class that holds OCR result details
        private class WordInfo
        {
            public string Text { get; set; }
            public int Left { get; set; }
            public int Top { get; set; }
            public int Right { get; set; }
            public int Bottom { get; set; }
        }

        // Dispose method to clean up resources
        public void Dispose()
        {
            // Releases the native engine; ExtractText must not be called after this.
            _engine?.Dispose();
        }
    }
}
