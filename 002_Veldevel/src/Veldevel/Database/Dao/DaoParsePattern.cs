/*
 * Keeps parse patterns in tbl_parsepattern. initTable creates the table and keeps the connection
 * whose string each later call uses to open a connection per statement. Patterns are read through
 * ExcuteQuerySelect, which maps every column. They are written in bulk by SetParsePatternInfo with
 * caller-chosen sequence numbers. GetLastDateFromParseInfo reports the newest add or modify
 * timestamp, so callers can see when the stored patterns last changed.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace Veldevel.Database.Dao
{
    public class DaoParsePattern : IDao
    {
        /// <summary>
        /// Holds the connection built by initTable. Without it, reads return null or an empty
        /// string and writes do nothing.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // patternseq is a plain primary key without AUTOINCREMENT, and the callers supply its
            // values. parseflag and useflag default to 1 when omitted.
            string sql = @"CREATE TABLE IF NOT EXISTS tbl_parsepattern ( 
					patternseq			INTEGER NOT NULL,								-- 패턴순번
					patternname	    	TEXT,	        								-- 패턴명
					patternstring		TEXT,	        								-- 패턴정보
                    parseflag	       	INTEGER	NOT NULL DEFAULT 1,		        -- 파싱여부
                    useflag		    	INTEGER	NOT NULL DEFAULT 1,				-- 사용여부
					add_date			TEXT,											-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,											-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(patternseq ));";            

            try
            {
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    _connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
                    {
                        command.ExecuteNonQuery();
                    }
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }
        public void deleteTable()
        {
            string sql = "DROP TABLE tbl_parsepattern;";

            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    command.ExecuteNonQuery();
                }
                conn.Close();

            }
        }

        public List<ParsePattern> GetAllUseParseInfo()
        {
            // Only patterns in use are returned, highest patternseq first.
            var sql = "SELECT * FROM tbl_parsepattern WHERE useflag = 1 ORDER BY patternseq DESC; ";
            return ExcuteQuerySelect(sql);
        }

        public string GetLastDateFromParseInfo()
        {
            string resultDate = "";
            // Takes the row holding the largest add_date and the row holding the largest mod_date.
            // It unions their dates and keeps the later one, so a recent edit counts even without
            // a new insert. The dates are TEXT, so "later" means larger as a string.
            var sql = @" SELECT checkdate FROM (SELECT add_date AS checkdate FROM tbl_parsepattern WHERE add_date = (SELECT Max(add_date) FROM tbl_parsepattern )";
            sql += " UNION SELECT mod_date AS checkdate FROM tbl_parsepattern WHERE mod_date = (SELECT Max(mod_date) from tbl_parsepattern ) ) ORDER BY checkdate DESC LIMIT 1;";
            
            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // LIMIT 1 allows at most one row. When the query returns none, the result
                        // stays an empty string.
                        while (reader.Read())
                        {
                            resultDate = reader["checkdate"].ToString();
                        }
                    }
                }
                conn.Close();
            }
            return resultDate;
        }
        public List<ParsePattern> ExcuteQuerySelect(string strQuery)
        {
            // Returns null when there is no connection and an empty list when no rows match.
            List<ParsePattern> result = null;
            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
                {
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        result = new List<ParsePattern>();
                        while (reader.Read())
                        {
                            // The query must return all table columns. A NULL name, pattern or
                            // date is read as an empty string.
                            ParsePattern parsePattern = new ParsePattern
                            {
                                Patternseq = Convert.ToInt32(reader["patternseq"]),
                                Patternname = reader["patternname"].ToString(),
                                Patternstring = reader["patternstring"].ToString(),
                                Parseflag = Convert.ToInt32(reader["parseflag"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                                Useflag = Convert.ToInt32(reader["useflag"])
                            };
                            result.Add(parsePattern);
                        }
                    }
                }
                conn.Close();
            }
            return result;
        }

        public int ExcuteNonQuery(string strQuery)
        {
            int result = 0;
            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
                {
                    result = command.ExecuteNonQuery();
                }
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// Binds the prepared parameters, whose names must match the placeholders in the SQL, and
        /// returns the affected row count.
        /// </summary>
        private int ExcuteNonQuery(string strQuery, List<SQLiteParameter> parameters)
        {
            int result = 0;
            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
                {
                    command.Parameters.AddRange(parameters.ToArray());
                    result = command.ExecuteNonQuery();
                }
                conn.Close();
            }
            return result;
        }

        public void SetParsePatternInfo(List<ParsePattern> parsePatterns)
        {
            // INSERT OR REPLACE keyed on patternseq: a pattern with an existing seq replaces that
            // row in every column, including add_date.
            string sql = "INSERT OR REPLACE INTO tbl_parsepattern (patternseq, patternname,  patternstring, parseflag, useflag, add_date, mod_date) VALUES  ";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            int index = 0;

            foreach (var parsePattern in parsePatterns)
            {
                // Each pattern adds one tuple whose placeholders end in its index. Two patterns
                // give (@seq0,...,@mod0),(@seq1,...,@mod1), followed by a trailing comma.
                sql += String.Format("(@seq{0},@name{0},@string{0},@parse{0},@use{0},@add{0},@mod{0}),", index);
                parameters.Add(new SQLiteParameter("@seq" + index, parsePattern.Patternseq));
                parameters.Add(new SQLiteParameter("@name" + index, parsePattern.Patternname ?? ""));
                parameters.Add(new SQLiteParameter("@string" + index, parsePattern.Patternstring ?? ""));
                parameters.Add(new SQLiteParameter("@parse" + index, parsePattern.Parseflag));
                parameters.Add(new SQLiteParameter("@use" + index, parsePattern.Useflag));
                parameters.Add(new SQLiteParameter("@add" + index, parsePattern.Add_date ?? ""));
                parameters.Add(new SQLiteParameter("@mod" + index, parsePattern.Mod_date ?? ""));
                index++;
            }
            if (sql.Length > 0)
            {
                // Strips the comma after the last tuple so the VALUES list is valid SQL.
                sql = sql.Remove(sql.Length - 1);
            }
            ExcuteNonQuery(sql, parameters);
        }
    }
}
