using System.Text;
using System.Collections.Generic;

/// <summary>
/// Splits CSV text into a grid.
/// </summary>
public class CSVReader
{
    /// <summary>
    /// Gives grid[column, row], one column and one row larger than the text; blank lines are no
    /// rows. A quoted field may hold commas, and "" inside it stands for a quote.
    /// </summary>
    public static string[,] SplitCsvGrid(string csvText)
    {
        List<string[]> rows = new List<string[]>();
        int width = 0;
        foreach (string line in csvText.Split('\n'))
        {
            string text = line.TrimEnd('\r');
            if (text.Trim().Length == 0)
            {
                continue;
            }
            string[] row = SplitCsvLine(text);
            rows.Add(row);
            if (row.Length > width)
            {
                width = row.Length;
            }
        }

        string[,] grid = new string[width + 1, rows.Count + 1];
        for (int y = 0; y < rows.Count; y++)
        {
            for (int x = 0; x < rows[y].Length; x++)
            {
                grid[x, y] = rows[y][x];
            }
        }
        return grid;
    }

    private static string[] SplitCsvLine(string line)
    {
        List<string> fields = new List<string>();
        StringBuilder field = new StringBuilder();
        bool inQuotes = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (inQuotes)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    inQuotes = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                inQuotes = true;
            }
            else if (c == ',')
            {
                fields.Add(field.ToString());
                field.Length = 0;
            }
            else
            {
                field.Append(c);
            }
        }
        fields.Add(field.ToString());
        return fields.ToArray();
    }
}
