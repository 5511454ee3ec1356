/*
 * Reads a text asset in a single pass, with one flag for whether the current character is inside
 * double quotes. Outside quotes, a comma ends a cell, a newline ends a row, and a carriage return
 * is dropped. EndRow closes each row and skips blank ones. When csvHasHeader is true, the first
 * row that was kept is removed.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace PSUtils
{
    /// <summary>
    /// Reads a CSV text asset into rows of cells. A cell in double quotes may hold commas, line breaks
    /// and doubled quotes; empty lines are skipped.
    /// </summary>
    public static class CSV
    {
        public static List<string[]> PopulateFromCSV(TextAsset _asset, bool csvHasHeader)
        {
            List<string[]> rows = new List<string[]>();
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            string text = _asset.text;
            bool inQuotes = false;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];

                if (inQuotes)
                {
                    if (c != '"')
                    {
                        cell.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        inQuotes = false;
                    }
                }
                else if (c == '"')
                {
                    // A quote opens quoting at any point in a cell, and the quote itself is not
                    // stored.
                    inQuotes = true;
                }
                else if (c == ',')
                {
                    cells.Add(cell.ToString());
                    // Setting Length to 0 empties the builder so it can be used for the next cell.
                    cell.Length = 0;
                }
                else if (c == '\n')
                {
                    EndRow(rows, cells, cell);
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }
            // Closes the last row when the text does not end in a newline; when it does, the empty
            // line this makes is dropped by EndRow.
            EndRow(rows, cells, cell);

            if (csvHasHeader && rows.Count > 0)
                rows.RemoveAt(0);

            return rows;
        }

        private static void EndRow(List<string[]> _rows, List<string> _cells, StringBuilder _cell)
        {
            _cells.Add(_cell.ToString());
            _cell.Length = 0;

            // A line with nothing on it is not a row.
            if (_cells.Count > 1 || _cells[0].Length > 0)
                _rows.Add(_cells.ToArray());

            _cells.Clear();
        }
    }
}
