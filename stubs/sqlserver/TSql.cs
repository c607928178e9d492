// Part of the SQL Server stand-in (see Program.cs): runs the T-SQL that the site sends on SQLite.
// It translates what DA.cs and src/App_Data/schema.sql use: select top N (also in subqueries),
// if exists (...) begin ... end else begin ... end, @@identity, N'...' literals, + joining strings,
// getdate(), identity columns, and create procedure / exec for stored procedures.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    enum ColumnType { Int, BigInt, Float, DateTime, NVarChar }

    class Column
    {
        public string Name;
        public ColumnType Type;
    }

    class Result
    {
        public Column[] Columns;            // null for a statement that returns no rows
        public List<object[]> Rows = new List<object[]>();
        public long Count;
        public string Error;

        public static Result Failed(string message)
        {
            return new Result { Error = message };
        }
    }

    class TSql
    {
        const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        readonly SqliteConnection db;

        public TSql(SqliteConnection db)
        {
            this.db = db;
        }

        public void RunSchema(string schema)
        {
            Execute("create table __procedures (name nvarchar primary key, body nvarchar)", new Dictionary<string, object>());
            schema = Regex.Replace(schema, @"--[^\n]*", "");
            foreach (string part in Regex.Split(schema, @"^\s*go\s*$", Options | RegexOptions.Multiline))
            {
                // The procedure's parameter list (group 2) is dropped and only its body is stored,
                // so defaults declared there are lost; SQL Server applies them at exec.
                Match proc = Regex.Match(part, @"^\s*create\s+procedure\s+(\w+)(.*?)\bas\b(.*)$", Options);
                if (proc.Success)
                {
                    var p = new Dictionary<string, object> { { "@name", proc.Groups[1].Value.ToLowerInvariant() }, { "@body", proc.Groups[3].Value.Trim() } };
                    Execute("insert into __procedures (name, body) values (@name, @body)", p);
                }
                else if (part.Trim().Length > 0)
                {
                    string ddl = Regex.Replace(part, @"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)\s+(not\s+null\s+)?primary\s+key", "integer primary key autoincrement", Options);
                    ddl = Regex.Replace(ddl, @"\(\s*max\s*\)", "", Options);
                    foreach (string statement in Split(ddl))
                        Execute(Translate(statement), new Dictionary<string, object>());
                }
            }
        }

        /// <summary>Runs one batch, a result for each statement; the first failing statement ends it.</summary>
        public List<Result> Run(string batch, Dictionary<string, object> parameters)
        {
            var results = new List<Result>();
            lock (db)
            {
                try
                {
                    batch = batch.Trim();
                    // Only an if exists at the very start of a batch, with begin ... end, else and
                    // a second begin ... end, is understood; SQL Server accepts IF anywhere and
                    // without else or begin.
                    Match ifExists = Regex.Match(batch, @"^if\s+exists\s*\(", Options);
                    if (ifExists.Success)
                    {
                        int close = ClosingParen(batch, ifExists.Length);
                        string condition = batch.Substring(ifExists.Length, close - ifExists.Length);
                        Match blocks = Regex.Match(batch.Substring(close + 1), @"^\s*begin\b(.*?)\bend\s+else\s+begin\b(.*)\bend\s*;?\s*$", Options);
                        if (!blocks.Success)
                            throw new FormatException("if exists needs begin ... end else begin ... end");
                        Result test = Execute(Translate("select exists (" + condition + ")"), parameters);
                        batch = Convert.ToInt64(test.Rows[0][0]) != 0 ? blocks.Groups[1].Value : blocks.Groups[2].Value;
                    }
                    foreach (string statement in Split(batch))
                        results.Add(RunStatement(statement, parameters));
                }
                catch (Exception e)
                {
                    // Here a failing statement skips the rest of the batch, while SQL Server goes
                    // on after many statement-level errors, such as a constraint violation.
                    results.Add(Result.Failed(e.Message));
                }
            }
            return results;
        }

        Result RunStatement(string statement, Dictionary<string, object> parameters)
        {
            Match exec = Regex.Match(statement, @"^\s*exec(ute)?\s+(\w+)(.*)$", Options);
            if (!exec.Success)
                return Execute(Translate(statement), parameters);

            Result proc = Execute("select body from __procedures where name = @name", new Dictionary<string, object> { { "@name", exec.Groups[2].Value.ToLowerInvariant() } });
            if (proc.Rows.Count == 0)
                throw new FormatException("Could not find stored procedure '" + exec.Groups[2].Value + "'.");
            var arguments = new Dictionary<string, object>();
            // Only named arguments of the form @p = value are read, and positional ones are
            // dropped; SQL Server binds those by order. Unquoted values that are not @variables
            // must be whole numbers.
            foreach (Match a in Regex.Matches(exec.Groups[3].Value, @"(@\w+)\s*=\s*('(?:[^']|'')*'|[^,\s]+)"))
            {
                string v = a.Groups[2].Value;
                if (v.StartsWith("'"))
                    arguments[a.Groups[1].Value] = v.Substring(1, v.Length - 2).Replace("''", "'");
                else if (v.StartsWith("@"))
                    arguments[a.Groups[1].Value] = parameters[v];
                else
                    arguments[a.Groups[1].Value] = long.Parse(v, CultureInfo.InvariantCulture);
            }
            return Execute(Translate((string)proc.Rows[0][0]), arguments);
        }

        static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\bN'", "'");
            // + becomes || only next to a quote, so + between two string columns or variables
            // stays addition in SQLite; SQL Server joins such strings.
            sql = Regex.Replace(sql, @"'\s*\+", "' ||");
            sql = Regex.Replace(sql, @"\+\s*'", "|| '");
            sql = Regex.Replace(sql, @"@@identity", "last_insert_rowid()", Options);
            sql = Regex.Replace(sql, @"\bgetdate\s*\(\s*\)", "(strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime'))", Options);
            // select top N ... becomes select ... limit N, at the end of its own (sub)query
            for (Match top = Regex.Match(sql, @"\bselect\s+top\s+(\d+)\s+", Options); top.Success; top = Regex.Match(sql, @"\bselect\s+top\s+(\d+)\s+", Options))
            {
                int end = ClosingParen(sql, top.Index + top.Length);
                sql = sql.Substring(0, end) + " limit " + top.Groups[1].Value + sql.Substring(end);
                sql = sql.Substring(0, top.Index) + "select " + sql.Substring(top.Index + top.Length);
            }
            return sql;
        }

        /// <summary>The index of the parenthesis that closes the level at start, or the text's end.</summary>
        static int ClosingParen(string sql, int start)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
            }
            return sql.Length;
        }

        static List<string> Split(string batch)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char c in batch)
            {
                if (c == '\'') quoted = !quoted;
                if (c == ';' && !quoted)
                {
                    statements.Add(current.ToString());
                    current.Clear();
                }
                else
                    current.Append(c);
            }
            statements.Add(current.ToString());
            return statements.FindAll(s => s.Trim().Length > 0);
        }

        Result Execute(string sql, Dictionary<string, object> parameters)
        {
            var command = db.CreateCommand();
            command.CommandText = sql;
            foreach (var p in parameters)
            {
                if (!Regex.IsMatch(sql, Regex.Escape(p.Key) + @"\b", RegexOptions.IgnoreCase))
                    continue;
                object value = p.Value;
                if (value is DateTime)
                    value = ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
                command.Parameters.AddWithValue(p.Key, value ?? DBNull.Value);
            }
            var result = new Result();
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                if (reader.FieldCount == 0)
                {
                    result.Count = Math.Max(reader.RecordsAffected, 0);
                    return result;
                }
                string[] declared = new string[reader.FieldCount];
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        if (result.Rows.Count == 0)
                            declared[i] = reader.GetDataTypeName(i);
                    }
                    result.Rows.Add(row);
                }
                result.Columns = new Column[reader.FieldCount];
                for (int i = 0; i < result.Columns.Length; i++)
                    result.Columns[i] = new Column { Name = reader.GetName(i), Type = TypeOf(declared[i], result.Rows, i) };
                result.Count = result.Rows.Count;
            }
            return result;
        }

        /// <summary>A column's type from the schema's declared type, or for a computed column from its values.</summary>
        static ColumnType TypeOf(string declared, List<object[]> rows, int column)
        {
            string d = (declared ?? "").ToLowerInvariant();
            if (d.StartsWith("int")) return ColumnType.Int;
            if (d.StartsWith("float")) return ColumnType.Float;
            if (d.StartsWith("datetime")) return ColumnType.DateTime;
            if (d.StartsWith("nvarchar")) return ColumnType.NVarChar;
            foreach (object[] row in rows)
            {
                if (row[column] is long)
                    return rows.TrueForAll(r => r[column] == null || (long)r[column] == (int)(long)r[column]) ? ColumnType.Int : ColumnType.BigInt;
                if (row[column] is double)
                    return ColumnType.Float;
                if (row[column] != null)
                    return ColumnType.NVarChar;
            }
            return ColumnType.NVarChar;
        }
    }
}
