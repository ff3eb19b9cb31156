/*
 * Reads a comma-separated table whose first line names the columns. Each column goes to the
 * writable property of the same name (case ignored); columns without a property are skipped.
 * Quoted cells may hold commas, doubled quotes and line breaks. A blank cell leaves the property
 * at its default unless CsvColumn says CanBeNull = false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace CSV
{
    public class CsvContext
    {
        /// <summary>
        /// Parses the whole stream into rows, maps the header to properties, checks that every
        /// required property has a column, then builds one T per non-blank data row; the first bad
        /// cell throws FormatException and no partial list is returned.
        /// </summary>
        public IEnumerable<T> Read<T>(StreamReader stream) where T : new()
        {
            var result = new List<T>();
            var rows = ReadRows(stream);
            // An empty stream yields an empty list without the required-column check.
            if (rows.Count == 0)
            {
                return result;
            }

            // 列名 → プロパティ
            var props = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            // Only public instance properties with a setter are candidates, and the dictionary
            // ignores case, so a header "ID" fills a property id.
            foreach (var p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanWrite)
                {
                    props[p.Name] = p;
                }
            }
            var header = rows[0];
            var columns = new PropertyInfo[header.Count];
            var found = new HashSet<PropertyInfo>();
            for (int i = 0; i < header.Count; i++)
            {
                // A leading byte-order mark can cling to the first header name, so it is stripped
                // after trimming; an unmatched name leaves columns[i] null and that column is
                // ignored.
                if (props.TryGetValue(header[i].Trim().TrimStart('\uFEFF'), out columns[i]))
                {
                    // If two headers name the same property, both columns are written and the
                    // later one wins.
                    found.Add(columns[i]);
                }
            }
            foreach (var p in props.Values)
            {
                if (!CanBeNull(p) && !found.Contains(p))
                {
                    throw new FormatException(string.Format("{0}: required column {1} is missing", typeof(T).Name, p.Name));
                }
            }

            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                // 空行は飛ばす
                if (row.Count == 1 && row[0].Trim().Length == 0)
                {
                    continue;
                }
                var item = new T();
                for (int i = 0; i < columns.Length; i++)
                {
                    var p = columns[i];
                    if (p == null)
                    {
                        continue;
                    }
                    // Cells missing at the end of a short row count as empty. Example: with header
                    // "id,name", the row "5" leaves name at its default, while a missing required
                    // cell throws below.
                    string value = i < row.Count ? row[i] : string.Empty;
                    if (value.Trim().Length == 0)
                    {
                        if (!CanBeNull(p))
                        {
                            throw new FormatException(string.Format("{0}: line {1}, column {2} must not be empty", typeof(T).Name, r + 1, header[i]));
                        }
                        continue;
                    }
                    try
                    {
                        p.SetValue(item, Convert(value, p.PropertyType), null);
                    }
                    catch (Exception e)
                    {
                        throw new FormatException(string.Format("{0}: line {1}, column {2}: cannot read \"{3}\" as {4}", typeof(T).Name, r + 1, header[i], value, p.PropertyType.Name), e);
                    }
                }
                result.Add(item);
            }
            return result;
        }

        static bool CanBeNull(PropertyInfo p)
        {
            var attr = (CsvColumnAttribute)Attribute.GetCustomAttribute(p, typeof(CsvColumnAttribute));
            // A property without the attribute is optional.
            return attr == null || attr.CanBeNull;
        }

        static object Convert(string value, Type type)
        {
            if (type == typeof(string))
            {
                return value;
            }
            // Non-string values are trimmed and parsed with the invariant culture, so "1.5" reads
            // as 1.5 whatever the device locale; strings keep their spaces.
            return System.Convert.ChangeType(value.Trim(), type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 1行＝1リスト。引用符内のカンマ・改行・""はそのまま値にする。
        /// </summary>
        static List<List<string>> ReadRows(TextReader reader)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            // any records whether the current line has read a character, so a last line without a
            // line break is kept and a trailing line break adds no empty row.
            bool quoted = false, any = false;
            int c;
            while ((c = reader.Read()) != -1)
            {
                any = true;
                char ch = (char)c;
                if (quoted)
                {
                    if (ch != '"')
                    {
                        cell.Append(ch);
                    }
                    else if (reader.Peek() == '"')
                    {
                        // Inside quotes a doubled quote becomes one literal quote: "a""b" gives
                        // a"b.
                        cell.Append('"');
                        reader.Read();
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (ch == '"')
                {
                    // A quote opens quoting anywhere in a cell and the parts join: x"y,z"w gives
                    // the single cell xy,zw.
                    quoted = true;
                }
                else if (ch == ',')
                {
                    row.Add(cell.ToString());
                    cell.Length = 0;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    // "\r\n" counts as one break; a lone '\r' or '\n' also ends a row.
                    if (ch == '\r' && reader.Peek() == '\n')
                    {
                        reader.Read();
                    }
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    rows.Add(row);
                    row = new List<string>();
                    any = false;
                }
                else
                {
                    cell.Append(ch);
                }
            }
            if (any)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
