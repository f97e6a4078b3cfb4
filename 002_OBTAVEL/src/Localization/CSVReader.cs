/*
 * Parses CSV text into one dictionary per data row, keyed by the header row's column names, and
 * turns values that parse as int or float into numbers.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace OBTAVEL.Localization
{
    public static class CSVReader
    {
        /// <summary>
        /// Splits on a comma only when an even number of quote characters follows it, so commas
        /// inside quoted fields stay: a,"b,c",d gives a, "b,c" and d.
        /// </summary>
        static readonly string SPLIT_RE = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
        static readonly string LINE_SPLIT_RE = @"\r\n|\n\r|\n|\r";
        static readonly char[] TRIM_CHARS = { '\"' };

        public static List<Dictionary<string, object>> Read(string data)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            string[] lines = Regex.Split(data, LINE_SPLIT_RE);

            // Empty input or a header alone yields an empty list.
            if (lines.Length <= 1) return list;

            string[] header = Regex.Split(lines[0], SPLIT_RE);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] values = Regex.Split(lines[i], SPLIT_RE);
                // Rows whose first field is empty, blank lines included, are skipped.
                if (values.Length == 0 || values[0] == "") continue;

                Dictionary<string, object> entry = new Dictionary<string, object>();
                // Values beyond the header are dropped and short rows simply have fewer keys; a
                // repeated header name keeps the later column's value.
                for (int j = 0; j < header.Length && j < values.Length; j++)
                {
                    string value = values[j];
                    // Trim quote chars at both ends and remove backslashes.
                    value = value.TrimStart(TRIM_CHARS).TrimEnd(TRIM_CHARS).Replace("\\", "");

                    object finalvalue = value;
                    int n;
                    float f;
                    // int is tried before float, so "3" becomes int 3; a value that fails int but
                    // passes float.TryParse becomes a float, and anything else stays a string.
                    if (int.TryParse(value, out n)) finalvalue = n;
                    else if (float.TryParse(value, out f)) finalvalue = f;
                    entry[header[j]] = finalvalue;
                }
                list.Add(entry);
            }
            return list;
        }
    }
}
