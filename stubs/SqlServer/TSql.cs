// SQL Server stand-in: a stand-in for SQL Server used to run this program locally
// (TDS on 127.0.0.1, SQLite underneath). This file turns the program's T-SQL into SQL that SQLite takes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class TSql
    {
        private static readonly Regex Top = new Regex(@"\G\s+TOP\s*(\(\s*(\d+)\s*\)|(\d+))", RegexOptions.IgnoreCase);
        private static readonly Regex LikeLiteral = new Regex(@"\G\s*N?'", RegexOptions.IgnoreCase);
        private static readonly Regex Identity = new Regex(@"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s*(NOT\s+NULL\s+)?PRIMARY\s+KEY(\s+CLUSTERED)?", RegexOptions.IgnoreCase);
        private static readonly Regex TextType = new Regex(@"(\]\s+)(n?varchar\s*\([^)]*\)|n?text)(?!\s+COLLATE)", RegexOptions.IgnoreCase);
        private static readonly Regex GoLine = new Regex(@"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
        private static readonly string[] IsoFormats =
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyyMMdd HH:mm:ss", "yyyyMMdd"
        };

        // The schema script: batches split at GO lines, identity keys as SQLite writes them,
        // text compared without regard to case as SQL Server's default collation does.
        public static List<string> SchemaBatches(string script)
        {
            List<string> batches = new List<string>();
            foreach (string part in GoLine.Split(script))
            {
                if (part.Trim().Length > 0)
                {
                    string batch = Identity.Replace(part, "INTEGER PRIMARY KEY AUTOINCREMENT");
                    // SQLite's NOCASE folds only ASCII letters, while a case-insensitive SQL
                    // Server collation folds other letters too.
                    batches.Add(ToSqlite(TextType.Replace(batch, "$1$2 COLLATE NOCASE")));
                }
            }
            return batches;
        }

        // SELECT TOP n -> LIMIT n at the end of that SELECT; LIKE '..[%]..' -> ESCAPE '\'; N'..' -> '..'.
        public static string ToSqlite(string sql)
        {
            StringBuilder sb = new StringBuilder(sql.Length + 32);
            List<int[]> limits = new List<int[]>();
            int depth = 0;
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '[' || c == '"')
                {
                    int end = EndOfQuoted(sql, i);
                    sb.Append(sql, i, end - i);
                    i = end;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    int end = sql.IndexOf('\n', i);
                    end = end < 0 ? sql.Length : end;
                    sb.Append(sql, i, end - i);
                    i = end;
                }
                else if (c == '(')
                {
                    depth++;
                    sb.Append(c);
                    i++;
                }
                else if (c == ')' || c == ';')
                {
                    AddLimit(sb, limits, depth);
                    if (c == ')')
                    {
                        depth--;
                    }
                    sb.Append(c);
                    i++;
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    int end = i;
                    while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_' || sql[end] == '@' || sql[end] == '#' || sql[end] == '$'))
                    {
                        end++;
                    }
                    string word = sql.Substring(i, end - i);
                    i = end;
                    if ((word == "N" || word == "n") && i < sql.Length && sql[i] == '\'')
                    {
                        continue;
                    }
                    sb.Append(word);
                    if (word.Equals("SELECT", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only TOP with a literal number is turned into LIMIT. TOP with a variable
                        // or with PERCENT is not translated, and SQLite rejects it, while SQL
                        // Server accepts both.
                        Match m = Top.Match(sql, i);
                        if (m.Success)
                        {
                            string n = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
                            limits.Add(new int[] { depth, int.Parse(n, CultureInfo.InvariantCulture) });
                            i += m.Length;
                        }
                    }
                    else if (word.Equals("LIKE", StringComparison.OrdinalIgnoreCase))
                    {
                        Match m = LikeLiteral.Match(sql, i);
                        if (m.Success)
                        {
                            int start = i + m.Length - 1;
                            int end2 = EndOfQuoted(sql, start);
                            string pattern = sql.Substring(start + 1, Math.Max(0, end2 - start - 2));
                            sb.Append(' ');
                            // Only [%], [_] and [[] are translated. Bracket ranges such as [a-c]
                            // stay literal text, because SQLite's LIKE has no character classes,
                            // unlike SQL Server's.
                            if (pattern.IndexOf('[') >= 0)
                            {
                                pattern = pattern.Replace("\\", "\\\\").Replace("[%]", "\\%").Replace("[_]", "\\_").Replace("[[]", "[");
                                sb.Append('\'').Append(pattern).Append("' ESCAPE '\\'");
                            }
                            else
                            {
                                sb.Append('\'').Append(pattern).Append('\'');
                            }
                            i = end2;
                        }
                    }
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            AddLimit(sb, limits, depth);
            return sb.ToString();
        }

        private static void AddLimit(StringBuilder sb, List<int[]> limits, int depth)
        {
            for (int k = limits.Count - 1; k >= 0; k--)
            {
                if (limits[k][0] == depth)
                {
                    sb.Append(" LIMIT ").Append(limits[k][1]).Append(' ');
                    limits.RemoveAt(k);
                }
            }
        }

        // Index just past a '..', [..] or ".." token starting at i (a doubled closer stays inside).
        private static int EndOfQuoted(string sql, int i)
        {
            char close = sql[i] == '[' ? ']' : sql[i];
            int j = i + 1;
            while (j < sql.Length)
            {
                if (sql[j] == close)
                {
                    if (j + 1 < sql.Length && sql[j + 1] == close)
                    {
                        j += 2;
                        continue;
                    }
                    return j + 1;
                }
                j++;
            }
            return sql.Length;
        }

        // Text written to a datetime column, in ISO form so that it sorts by time ('' is 1900-01-01 as in SQL Server).
        public static object ToIsoDate(object value)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            string s = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            DateTime d = new DateTime(1900, 1, 1);
            if (s.Length > 0 && !ParseDate(s, out d))
            {
                throw new FormatException("Conversion failed when converting date and/or time from character string.");
            }
            // Any year DateTime holds is stored, including years before 1753 that SQL Server's
            // datetime rejects. Milliseconds are kept to three places, not rounded to datetime's
            // 1/300-second steps.
            return d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        public static bool ParseDate(string s, out DateTime d)
        {
            return DateTime.TryParseExact(s, IsoFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }
    }
}
