/*
 * Keeps the rows of tbl_table in a SQLite database, each tying a named table to a section with a
 * sort order, text position and size values, and a use flag. initTable must run first: it creates
 * and seeds the table and sets _connection, and every other method copies that connection string
 * to open its own connection for one call. Reads go through ExcuteQuerySelect, which maps the
 * columns onto Table objects, and writes go through ExcuteNonQuery. UdateTableInfo inserts or
 * edits one row from the view model, while SetTableInfo and SetTableListInfo write whole rows,
 * keys included, with INSERT OR REPLACE.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Veldevel.Database.Dao
{
    public class DaoTable : IDao
    {
        /// <summary>
        /// Set only by initTable and left closed afterwards; other methods use it just for its
        /// ConnectionString, and while it is null every query returns null and every write returns
        /// 0 without touching the database.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // Two statements run as one command. CREATE TABLE IF NOT EXISTS leaves an existing
            // table and its data alone. The INSERT ... SELECT ... WHERE NOT EXISTS adds the
            // default row T00001 in section 1 only while no row has that code, so calling
            // initTable again adds no duplicate.
            string strCreate = $@"CREATE TABLE IF NOT EXISTS tbl_table (
					tableseq		INTEGER NOT NULL,				-- 순번
					sectionseq		INTEGER NOT NULL,				-- 구역순번
					sectioncode		TEXT NOT NULL,					-- 구역코드
					tablecode		TEXT NOT NULL,					-- 테이블코드
					tablename		TEXT NOT NULL,					-- 테이블명
					tablesort		INTEGER NOT NULL,				-- 테이블순번
					locationx		TEXT NOT NULL,					-- 테이블x좌표
					locationy		TEXT NOT NULL,					-- 테이블ㅛ좌표
                    width   		TEXT NOT NULL,					-- 테이블가로길이
					height  		TEXT NOT NULL,					-- 테이블세로길이
					useflag			INTEGER	NOT NULL DEFAULT 1,		-- 사용여부
					add_date		TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date		TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(sectionseq) REFERENCES tbl_section(sectionseq),
					PRIMARY KEY(tableseq AUTOINCREMENT)); INSERT INTO tbl_table
			    	(sectionseq, sectioncode, tablecode, tablename, tablesort, locationx, locationy, useflag, width, height, add_date)
				     SELECT  '1','S00001', 'T00001', '1', '1', '10','10','1', '184', '152', datetime('now', 'localtime') 
					WHERE NOT EXISTS (
						SELECT 1 FROM tbl_table
						WHERE tablecode = 'T00001'
					);";

            // Any failure here is only written to the console and not rethrown, so callers cannot
            // tell whether the table exists.
            try
            {
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    _connection.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(strCreate, _connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    // The stored connection is closed here and never reopened; later calls build
                    // fresh connections from its string.
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing before initTable has run. The statement has no IF EXISTS, so SQLite reports
        /// an error when tbl_table is absent, and nothing here catches it.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection cn = null;
                cn = new SQLiteConnection(_connection.ConnectionString);
                cn.Open();
                using (SQLiteCommand sql_cmd = new SQLiteCommand(@"DROP TABLE tbl_table;", cn))
                {
                    sql_cmd.ExecuteNonQuery();
                }
                cn.Close();
            }
        }

        public List<Veldevel.Database.Model.Table> GetAllTableInfo()
        {
            string strQuery = $@"SELECT * FROM tbl_table;";
            return ExcuteQuerySelect(strQuery);
        }
        /// <summary>
        /// Returns rows added or changed at or after starttime. The dates are TEXT, so the
        /// comparison is by string. starttime must have the same layout as
        /// datetime('now','localtime') output for the order to be chronological. Rows with a NULL
        /// mod_date can only match through add_date. UNION drops duplicates, so a row matching both
        /// halves appears once.
        /// </summary>
        public List<Veldevel.Database.Model.Table> GetUploadTableInfoPart(string starttime)
        {
            string strQuery = "SELECT * FROM tbl_table WHERE add_date >= @starttime";
            strQuery += " UNION ";
            strQuery += " SELECT * FROM tbl_table WHERE mod_date >= @starttime";
            return ExcuteQuerySelect(strQuery, new[] { new SQLiteParameter("@starttime", starttime) });
        }

        public List<Veldevel.Database.Model.Table> GetTableInfoByPayOrderSeq(string strPayOrderSeq)
        {

            // The join with tbl_section keeps only tables whose section has deleteflag '0'.
            string strQuery = "SELECT A.* FROM tbl_table A, tbl_section B WHERE A.sectionseq = B.sectionseq " +
                " AND A.sectionseq = @sectionseq AND B.deleteflag = '0';";
            return ExcuteQuerySelect(strQuery, new[] { new SQLiteParameter("@sectionseq", strPayOrderSeq) });
        }
        public List<Veldevel.Database.Model.Table> GetTableInfoBySectionSeq(string strSectionSeq)
        {

            string strQuery = "SELECT A.* FROM tbl_table A, tbl_section B WHERE A.sectionseq = B.sectionseq " +
                " AND A.sectionseq = @sectionseq AND B.deleteflag = '0';";
            return ExcuteQuerySelect(strQuery, new[] { new SQLiteParameter("@sectionseq", strSectionSeq) });
        }

        public List<Veldevel.Database.Model.Table> GetTableInfoBySectionSeqUsed(string strSectionSeq)
        {

            // Same as GetTableInfoBySectionSeq but also requires useflag '1'.
            string strQuery = "SELECT A.* FROM tbl_table A, tbl_section B WHERE A.sectionseq = B.sectionseq " +
                " AND A.sectionseq = @sectionseq AND A.useflag ='1' AND B.deleteflag = '0';";
            return ExcuteQuerySelect(strQuery, new[] { new SQLiteParameter("@sectionseq", strSectionSeq) });
        }

        /// <summary>
        /// Has its own read loop because SELECT * over both tables also returns tbl_section's
        /// sectionname, which ExcuteQuerySelect does not map. Returns null before initTable has
        /// run, and an empty list when nothing matches.
        /// </summary>
        public List<Veldevel.Database.Model.Table> GetTablesByTableName(string tableName, string sectionName)
        {
            List<Table> listTables = null;

            if (_connection != null)
            {
                SQLiteConnection cn = null;
                cn = new SQLiteConnection(_connection.ConnectionString);
                cn.Open();
                string strQuery = "SELECT * FROM tbl_table A, tbl_section B";
                strQuery += " WHERE A.sectionseq = B.sectionseq AND B.deleteflag = '0' ";
                strQuery += " AND A.useflag = '1' AND A.tablename = @tablename";
                // Only an empty string skips the section filter. A null sectionName still adds it,
                // and a NULL bound to @sectionname matches no row.
                if (sectionName != "")
                {
                    strQuery += " AND B.sectionname = @sectionname";
                }

                using (SQLiteCommand sql_cmd = new SQLiteCommand(strQuery, cn))
                {
                    sql_cmd.Parameters.AddWithValue("@tablename", tableName);
                    if (sectionName != "")
                    {
                        sql_cmd.Parameters.AddWithValue("@sectionname", sectionName);
                    }

                    using (SQLiteDataReader reader = sql_cmd.ExecuteReader())
                    {
                        listTables = new List<Table>();
                        while (reader.Read())
                        {
                            Table table = new Table
                            {
                                TableSeq = Convert.ToInt32(reader["tableseq"]),
                                SectionSeq = Convert.ToInt32(reader["sectionseq"]),
                                SectionCode = reader["sectioncode"].ToString(),
                                SectionName = reader["sectionname"].ToString(),
                                TableCode = reader["tablecode"].ToString(),
                                TableName = reader["tablename"].ToString(),
                                TableSort = Convert.ToInt32(reader["tablesort"]),
                                LocationX = reader["locationx"].ToString(),
                                LocationY = reader["locationy"].ToString(),
                                Width = reader["width"].ToString(),
                                Height = reader["height"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                                Useflag = Convert.ToInt32(reader["useflag"]),

                            };
                            listTables.Add(table);
                        }
                    }
                }
                cn.Close();
            }
            return listTables;
        }

        /// <summary>
        /// TableSeq 0 marks a new row to insert; any other value updates the row with that
        /// tableseq. Returns the number of rows affected, which is 0 when the update finds no such
        /// tableseq.
        /// </summary>
        public int UdateTableInfo(Veldevel.ViewModel.TableInfo TableModel)
        {
            string strQuery = string.Empty;
            SQLiteParameter[] parameters;
            if (TableModel.TableSeq == 0)
            {
                // The table code is built from the current highest tableseq plus one. If the
                // highest tableseq is 7, for example, it becomes 'T00008', and an empty table
                // gives 'T00001'. add_date and mod_date both get the local time.
                strQuery = @"INSERT INTO tbl_table
                                        (sectionseq, sectioncode, tablecode, tablename, tablesort, locationx, locationy, useflag, width, height, add_date, mod_date)
                                        VALUES( @sectionseq, @sectioncode, printf('T%05d', (SELECT COALESCE(MAX(CAST(tableseq AS INTEGER)), 0) + 1 FROM tbl_table))
                                        , @tablename, @tablesort, @locationx, @locationy, @useflag, @width, @height, datetime('now', 'localtime'), datetime('now', 'localtime'));";
                parameters = new[]
                {
                    new SQLiteParameter("@sectionseq", TableModel.SectionSeq),
                    new SQLiteParameter("@sectioncode", TableModel.SectionCode),
                    new SQLiteParameter("@tablename", TableModel.TableName),
                    new SQLiteParameter("@tablesort", TableModel.TableSort),
                    new SQLiteParameter("@locationx", TableModel.LocationX),
                    new SQLiteParameter("@locationy", TableModel.LocationY),
                    new SQLiteParameter("@useflag", TableModel.Useflag),
                    new SQLiteParameter("@width", TableModel.Width),
                    new SQLiteParameter("@height", TableModel.Height)
                };
            }
            else
            {
                // Every column, tablecode included, is overwritten from the model. add_date is
                // kept and mod_date is set to the local time.
                strQuery = @"UPDATE tbl_table
                                        SET sectionseq = @sectionseq, sectioncode = @sectioncode, tablecode = @tablecode, tablename = @tablename, tablesort = @tablesort
                                        , locationx = @locationx, locationy = @locationy, useflag = @useflag, width = @width, height = @height, mod_date = datetime('now', 'localtime') WHERE tableseq = @tableseq;";
                parameters = new[]
                {
                    new SQLiteParameter("@sectionseq", TableModel.SectionSeq),
                    new SQLiteParameter("@sectioncode", TableModel.SectionCode),
                    new SQLiteParameter("@tablecode", TableModel.TableCode),
                    new SQLiteParameter("@tablename", TableModel.TableName),
                    new SQLiteParameter("@tablesort", TableModel.TableSort),
                    new SQLiteParameter("@locationx", TableModel.LocationX),
                    new SQLiteParameter("@locationy", TableModel.LocationY),
                    new SQLiteParameter("@useflag", TableModel.Useflag),
                    new SQLiteParameter("@width", TableModel.Width),
                    new SQLiteParameter("@height", TableModel.Height),
                    new SQLiteParameter("@tableseq", TableModel.TableSeq)
                };
            }

            int result = ExcuteNonQuery(strQuery, parameters);
            if (TableModel.TableSeq == 0)
            {
                // 새 테이블은 매겨진 순번·코드를 남겨, 다음 저장(끌어 옮기기·저장)이 다시 넣지 않고 고치게 한다
                Table added = ExcuteQuerySelect("SELECT * FROM tbl_table ORDER BY tableseq DESC LIMIT 1")[0];
                TableModel.TableSeq = added.TableSeq;
                TableModel.TableCode = added.TableCode;
            }
            return result;
        }

        /// <summary>
        /// Writes one full row with the caller's tableseq, add_date and mod_date. With INSERT OR
        /// REPLACE, an existing row with the same tableseq is replaced as a whole.
        /// </summary>
        public void SetTableInfo(Veldevel.Database.Model.Table table)
        {
            string strQuery = "INSERT OR REPLACE INTO tbl_table (tableseq, sectionseq, sectioncode, tablecode, tablename, tablesort, locationx, locationy, width, height, useflag, add_date, mod_date) VALUES  ";

            // Uses suffix 0 so that the parameter names built by AddTableParameters match.
            strQuery += string.Format("(@tableseq{0},@sectionseq{0},@sectioncode{0},@tablecode{0},@tablename{0},@tablesort{0},@locationx{0},@locationy{0},@width{0},@height{0},@useflag{0},@add_date{0},@mod_date{0})", 0);

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            AddTableParameters(parameters, table, 0);

            this.ExcuteNonQuery(strQuery, parameters.ToArray());
        }

        public void SetTableListInfo(List<Veldevel.Database.Model.Table> tableList)
        {
            // Returns early because a VALUES clause with no tuples would be invalid SQL.
            if (tableList.Count == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT OR REPLACE INTO tbl_table (tableseq, sectionseq, sectioncode, tablecode, tablename, tablesort, locationx, locationy, width, height, useflag, add_date, mod_date) VALUES  ");
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            int index = 0;
            foreach (var table in tableList)
            {
                // Each row's parameter names carry its list index so that rows do not collide. Two
                // tables give (@tableseq0,...),(@tableseq1,...), with 26 parameters in all. If two
                // rows share a tableseq, the later tuple replaces the earlier one.
                sb.AppendFormat("(@tableseq{0},@sectionseq{0},@sectioncode{0},@tablecode{0},@tablename{0},@tablesort{0},@locationx{0},@locationy{0},@width{0},@height{0},@useflag{0},@add_date{0},@mod_date{0}),", index);
                AddTableParameters(parameters, table, index);
                index++;
            }
            var query = sb.ToString();
            if (query.Length > 0)
            {
                // Drops the comma left after the last tuple.
                query = query.Remove(query.Length - 1);
            }

            this.ExcuteNonQuery(query, parameters.ToArray());
        }

        /// <summary>
        /// Adds the 13 named parameters for one row. The names carry the same index as the VALUES
        /// tuple built by the caller, so the order in which they are added does not matter.
        /// </summary>
        private void AddTableParameters(List<SQLiteParameter> parameters, Table table, int index)
        {
            parameters.Add(new SQLiteParameter("@tableseq" + index, table.TableSeq));
            parameters.Add(new SQLiteParameter("@sectionseq" + index, table.SectionSeq));
            parameters.Add(new SQLiteParameter("@sectioncode" + index, table.SectionCode));
            parameters.Add(new SQLiteParameter("@tablecode" + index, table.TableCode));
            parameters.Add(new SQLiteParameter("@tablename" + index, table.TableName));
            parameters.Add(new SQLiteParameter("@tablesort" + index, table.TableSort));
            parameters.Add(new SQLiteParameter("@locationx" + index, table.LocationX));
            parameters.Add(new SQLiteParameter("@locationy" + index, table.LocationY));
            parameters.Add(new SQLiteParameter("@width" + index, table.Width));
            parameters.Add(new SQLiteParameter("@height" + index, table.Height));
            parameters.Add(new SQLiteParameter("@useflag" + index, table.Useflag));
            parameters.Add(new SQLiteParameter("@add_date" + index, table.Add_date));
            parameters.Add(new SQLiteParameter("@mod_date" + index, table.Mod_date));
        }

        /// <summary>
        /// Public entry for queries without parameters. Any query passed in must return every
        /// tbl_table column under its own name, or the mapping throws.
        /// </summary>
        public List<Veldevel.Database.Model.Table> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, null);
        }

        /// <summary>
        /// Opens a new connection from the stored string for each call and closes it afterwards.
        /// Returns null while _connection is unset, otherwise a list that may be empty.
        /// </summary>
        private List<Veldevel.Database.Model.Table> ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
        {
            List<Table> listTables = null;

            if (_connection != null)
            {
                SQLiteConnection cn = null;
                cn = new SQLiteConnection(_connection.ConnectionString);
                cn.Open();

                using (SQLiteCommand sql_cmd = new SQLiteCommand(strQuery, cn))
                {
                    if (parameters != null)
                    {
                        sql_cmd.Parameters.AddRange(parameters);
                    }

                    using (SQLiteDataReader reader = sql_cmd.ExecuteReader())
                    {
                        listTables = new List<Table>();
                        while (reader.Read())
                        {
                            // tableseq, sectionseq, tablesort and useflag are NOT NULL in the
                            // schema, so Convert.ToInt32 gets a value. A NULL mod_date or add_date
                            // becomes an empty string through DBNull.ToString().
                            Table table = new Table
                            {
                                TableSeq = Convert.ToInt32(reader["tableseq"]),
                                SectionSeq = Convert.ToInt32(reader["sectionseq"]),
                                SectionCode = reader["sectioncode"].ToString(),
                                TableCode = reader["tablecode"].ToString(),
                                TableName = reader["tablename"].ToString(),
                                TableSort = Convert.ToInt32(reader["tablesort"]),
                                LocationX = reader["locationx"].ToString(),
                                LocationY = reader["locationy"].ToString(),
                                Width = reader["width"].ToString(),
                                Height = reader["height"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                                Useflag = Convert.ToInt32(reader["useflag"]),

                            };
                            listTables.Add(table);
                        }
                    }
                }
                cn.Close();
            }
            return listTables;
        }
        /// <summary>
        /// Public entry for statements without parameters. It returns the rows affected, or 0 while
        /// _connection is unset.
        /// </summary>
        public int ExcuteNonQuery(string strQuery)
        {
            return ExcuteNonQuery(strQuery, null);
        }

        private int ExcuteNonQuery(string strQuery, SQLiteParameter[] parameters)
        {
            int nResult = 0;
            if (_connection != null)
            {
                SQLiteConnection cn = null;
                cn = new SQLiteConnection(_connection.ConnectionString);
                cn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, cn))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    // Every write in the class goes through here, so the returned count is what
                    // UdateTableInfo passes back to its caller.
                    nResult = cmd.ExecuteNonQuery();
                }
                cn.Close();
            }
            return nResult;
        }
    }
}
