using System;
using System.Collections.Generic;
using System.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace BrilaRix.Runtime.PdfDataImport
{
    class PdfDataImport
    {
        /// <summary>
        /// Returns tables, each a list of rows, each a list of cell strings; lines from all pages
        /// are pooled first, so a table can continue across a page break.
        /// </summary>
        internal List<List<List<string>>> GetPdfTableData(string path)
        {
            var allLinesText = new List<List<(string text, double left, double right)>>();

            // Open the PDF document using the path
            using (var pdfDocument = PdfDocument.Open(path))
            {
                // Loop through each page in the PDF
                foreach (var page in pdfDocument.GetPages())
                {
                    ProccessPdfPage(allLinesText, page);
                }
            }

            var tableData = ExtractTablesFromPlainText(allLinesText);

            return tableData;
        }

        /// <summary>
        /// Appends one entry per visual line, top to bottom; words closer than 5 units horizontally
        /// are joined into a single cell text.
        /// </summary>
        private static void ProccessPdfPage(List<List<(string text, double left, double right)>> lineText, Page page)
        {
            // Get all words and group them by rounded Y-axis position
            var words = page.GetWords().ToList();

            // Group words by Y-axis position with a rounding to account for subtle variations
            var groupedByLine = words
                .GroupBy(w => Math.Round(w.BoundingBox.Bottom / 3) * 3)  // Round the Y-axis position to a multiple of 3
                .OrderByDescending(g => g.Key);  // Order lines from top to bottom

            // Loop through each group of words on the same line (sorted by Y-position)
            foreach (var line in groupedByLine)
            {
                // Sort words in the line by their X position (left to right)
                var wordsInLine = line.OrderBy(w => w.BoundingBox.Left)
                                      .Select(w => (text: w.Text, left: w.BoundingBox.Left, right: w.BoundingBox.Right))
                                      .ToList();


                var wordsInLineMerged = new List<(string text, double left, double right)>();

                if (wordsInLine.Count > 0)
                {
                    if (wordsInLine.Count == 1)
                    {
                        wordsInLineMerged.Add(wordsInLine[0]);
                    }
                    else
                    {
                        var merged = false;
                        // Only read after being set from wordsInLine on the first pass, since
                        // merged starts false.
                        var current = (text: (string)null, left: 0d, right: 0d);

                        for (int i = 1; i < wordsInLine.Count; i++)
                        {
                            if (!merged)
                            {
                                current = wordsInLine[i - 1];
                            }

                            var next = wordsInLine[i];

                            // If words are close together, merge them
                            if ((next.left - current.right) < 5) // 5 units spacing threshold
                            {
                                // Extends the run: keeps the first word's left edge and takes the
                                // new right edge, so the next gap is measured from the end of the
                                // run.
                                current = (current.text + " " + next.text, current.left, next.right);
                                merged = true;
                            }
                            else
                            {
                                // Add merged or standalone word
                                wordsInLineMerged.Add(current);
                                // Resetting makes the next pass restart current from the word at i
                                // - 1, which is the one just compared and not yet added.
                                merged = false;
                            }
                        }

                        // Add remaining word at the end
                        if (merged)
                        {
                            wordsInLineMerged.Add(current);
                        }
                        else
                        {
                            // When the last comparison split, the final word was never added
                            // inside the loop.
                            wordsInLineMerged.Add(wordsInLine[wordsInLine.Count - 1]);
                        }
                    }
                }

                lineText.Add(wordsInLineMerged);
            }
        }

        /// <summary>
        /// A table is a run of consecutive lines that each have some gap wider than 25 units; any
        /// other line ends the run, and a later qualifying line starts a new table.
        /// </summary>
        private static List<List<List<string>>> ExtractTablesFromPlainText(List<List<(string text, double left, double right)>> lineText)
        {
            var tables = new List<List<List<string>>>();
            var countingStarted = false;
            var tableCount = -1;

            // Process each line of the lineText (which is a List of Lists of words, grouped by line)
            foreach (var line in lineText)
            {
                var isTableRow = false;
                // Single-cell and empty lines can never be table rows and close any open table.
                if (line.Count < 2)
                {
                    countingStarted = false;
                }
                else
                {
                    for (int i = 0; i < line.Count - 1; i++)
                    {
                        if ((line[i + 1].left - line[i].right) > 25)
                        {
                            isTableRow = true;
                            break;
                        }
                    }

                    if (isTableRow)
                    {

                        if (!countingStarted)
                        {
                            //start new table
                            tables.Add(new List<List<string>>());
                            // tableCount always indexes the table most recently added, which is
                            // the one being filled.
                            tableCount++;
                        }

                        // Take the text of each word in line order
                        var sortedWords = line.Select(w => w.text.Trim())  // Trim to remove spaces
                            .Where(t => !string.IsNullOrWhiteSpace(t))  // Exclude words that are only spaces or empty strings
                            .ToList();

                        tables[tableCount].Add(sortedWords);
                        countingStarted = true;
                    }
                    else
                    {
                        //end current table
                        countingStarted = false;
                    }
                }
            }

            return tables;
        }

    }
}
