/*
 * Keeps section rows in a SQLite table and soft-deletes them through a deleteflag column instead
 * of removing rows. initTable creates the table, seeds a default section coded S00001 if none has
 * that code, and stores the connection whose string every later call copies into a fresh
 * connection. Reads go through ExcuteQuerySelect, which maps rows into SectionArea lists. Writes
 * go through ExcuteNonQuery, which returns the affected row count. Both return null or 0 without
 * touching the database until initTable has run.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    public class DaoSection : IDao
    {
        /// <summary>
        /// Assigned only in initTable. Every other method uses just its ConnectionString and does
        /// nothing while it is null.
        /// </summary>
        private SQLiteConnection _connection = null;

        public void initTable(string connStr)
        {
            // The second statement inserts the default section only when no row has code S00001,
            // so running initTable repeatedly never duplicates it. The seeded row takes seq 1 on a
            // fresh table.
            string query = @"CREATE TABLE IF NOT EXISTS tbl_section (
					sectionseq				INTEGER NOT NULL,			-- 순번
					sectioncode				TEXT NOT NULL,				-- 구역코드
					sectionname				TEXT NOT NULL,				-- 구역명
					maxtablecount			INTEGER NOT NULL DEFAULT 1,	-- 최대테이블개수
					deleteflag				INTEGER	NOT NULL DEFAULT 0,	-- 삭제여부
					add_date				TEXT,						-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date				TEXT,						-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(sectionseq AUTOINCREMENT)); INSERT INTO tbl_section
					(sectioncode, sectionname, maxtablecount, deleteflag, add_date, mod_date)
					SELECT 'S00001', '구역명', 1, 0, DATETIME('now','localtime') , DATETIME('now','localtime')
					WHERE NOT EXISTS (
						SELECT 1 FROM tbl_section
						WHERE sectioncode = 'S00001'
					);";

            try
            {
                // A failure here is logged to the console and swallowed, leaving _connection at
                // its previous value.
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    _connection.Open();
                    using (var cmd = new SQLiteCommand(query, _connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                // 오류 처리
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                // Throws if the table is missing, and the exception reaches the caller.
                using (var cmd = new SQLiteCommand("DROP TABLE tbl_section;", _connections))
                {
                    cmd.ExecuteNonQuery();
                }
                _connections.Close();
            }
        }

        public List<SectionArea> GetAllSectionAreaInfo()
        {
            string strQuery = "SELECT * FROM tbl_section;";
            return ExcuteQuerySelect(strQuery);
        }

        public List<SectionArea> GetEnableSectionAreaInfo()
        {
            // Returns only sections whose deleteflag is 0. The quoted '0' matches the INTEGER
            // column through its affinity.
            string strQuery = "SELECT * FROM tbl_section WHERE deleteflag ='0';";
            return ExcuteQuerySelect(strQuery);
        }

        public List<SectionArea> GetSectionAreaInfoBySectionSeq(SectionAreaModel sectionArea)
        {
            // Matches on seq and returns only rows whose deleteflag is 1, so a section with
            // deleteflag 0 gives an empty list.
            string strQuery = $"SELECT * FROM tbl_section WHERE sectionseq = '{sectionArea.SectionSeq}' AND deleteflag ='1';";
            return ExcuteQuerySelect(strQuery);
        }

        public List<SectionArea> GetSectionAreaInfoBySectionName(string strSectionName)
        {
            // Like the seq lookup, this returns only rows with deleteflag 1 whose name equals the
            // parameter.
            string strQuery = "SELECT * FROM tbl_section WHERE sectionname = @sectionname AND deleteflag ='1';";
            return ExcuteQuerySelect(strQuery, new[] { Param("@sectionname", strSectionName) });
        }

        public List<SectionArea> GetUploadSectionAreaInfoPart(string starttime)
        {
            // The dates are 'yyyy-MM-dd HH:mm:ss' text from datetime(), so string comparison
            // orders them by time, and starttime must use the same format. UNION removes
            // duplicates, so a row both added and modified after starttime appears once.
            string strQuery = "SELECT * FROM tbl_section WHERE add_date >= @starttime ";
            strQuery += $" UNION ";
            strQuery += " SELECT * FROM tbl_section WHERE mod_date >= @starttime ";
            return ExcuteQuerySelect(strQuery, new[] { Param("@starttime", starttime) });
        }

        public int InsertSectionInfo(SectionAreaModel sectionModel)
        {
            // The code is 'S' plus the next seq padded to five digits: with max seq 1 it becomes
            // S00002. The interpolated {1} and {0} insert the constants 1 and 0, so every new
            // section starts with maxtablecount 1 and deleteflag 0.
            string incQuery = $@"INSERT INTO tbl_section (sectioncode, sectionname, maxtablecount, deleteflag, add_date, mod_date) 
                                            VALUES ( printf('S%05d', (SELECT COALESCE(MAX(CAST(sectionseq AS INTEGER)), 0) + 1 FROM tbl_section)),
                                                    @sectionname, {1}, {0}, datetime('now', 'localtime'), datetime('now', 'localtime') );";
            return ExcuteNonQuery(incQuery, new[] { Param("@sectionname", sectionModel.SectionName) });
        }

        /// <summary>
        /// Rewrites code, name, limit and flag of the row with the given seq and refreshes
        /// mod_date. Returns 1 on a match and 0 otherwise.
        /// </summary>
        public int UdateSectionInfo(SectionAreaModel sectionModel)
        {
            string strQuery = $"UPDATE tbl_section SET ";
            strQuery += "sectioncode = @sectioncode, ";
            strQuery += "sectionname = @sectionname, ";
            // The numeric values come from ToString on the model and are written into the SQL
            // text, while code and name are bound as parameters.
            strQuery += "maxtablecount = '" + sectionModel.MaxTableCount.ToString() + "', ";
            strQuery += "deleteflag = " + sectionModel.Deleteflag.ToString() + ", ";
            strQuery += "mod_date = datetime('now', 'localtime') ";
            strQuery += "WHERE sectionseq = " + sectionModel.SectionSeq.ToString() + ";";

            return ExcuteNonQuery(strQuery, new[]
            {
                Param("@sectioncode", sectionModel.SectionCode),
                Param("@sectionname", sectionModel.SectionName)
            });
        }

        /// <summary>
        /// INSERT OR REPLACE keyed on sectionseq replaces any existing row with the same seq, dates
        /// included, with these exact values.
        /// </summary>
        public void SetSectionInfo(SectionArea sectionArea)
        {
            string strQuery = "INSERT OR REPLACE INTO tbl_section (sectionseq,  sectioncode, sectionname, maxtablecount, add_date, mod_date, deleteflag) VALUES  ";
            strQuery += "(@sectionseq,@sectioncode,@sectionname,@maxtablecount,@add_date,@mod_date,@deleteflag)";

            ExcuteNonQuery(strQuery, new[]
            {
                Param("@sectionseq", sectionArea.SectionSeq),
                Param("@sectioncode", sectionArea.SectionCode),
                Param("@sectionname", sectionArea.SectionName),
                Param("@maxtablecount", sectionArea.MaxTableCount),
                Param("@add_date", sectionArea.Add_date),
                Param("@mod_date", sectionArea.Mod_date),
                Param("@deleteflag", sectionArea.Deleteflag)
            });
        }

        public void SetSectionListInfo(List<SectionArea> sectionAreaList)
        {
            string strQuery = "INSERT OR REPLACE INTO tbl_section (sectionseq,  sectioncode, sectionname, maxtablecount, add_date, mod_date, deleteflag) VALUES  ";
            foreach (SectionArea sectionArea in sectionAreaList)
            {
                // Every value, numbers included, is quoted after Escape doubles any single quote.
                // Column affinity stores the numeric ones back as integers.
                strQuery += $"('{Escape(sectionArea.SectionSeq)}','{Escape(sectionArea.SectionCode)}','{Escape(sectionArea.SectionName)}','{Escape(sectionArea.MaxTableCount)}','{Escape(sectionArea.Add_date)}','{Escape(sectionArea.Mod_date)}','{Escape(sectionArea.Deleteflag)}'),";
            }
            if (strQuery.Length > 0)
            {
                // Strips the comma after the final tuple before execution.
                strQuery = strQuery.Remove(strQuery.Length - 1);
            }

            ExcuteNonQuery(strQuery);
        }

        public List<SectionArea> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, null);
        }

        /// <summary>
        /// Returns null only before initTable. Otherwise it returns a list that is empty when
        /// nothing matches.
        /// </summary>
        private List<SectionArea> ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
        {
            List<SectionArea> sectionAreaList = null;
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, _connections))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {
                        sectionAreaList = new List<SectionArea>();
                        while (rdr.Read())
                        {
                            SectionArea sectionArea = new SectionArea()
                            {
                                SectionSeq = Convert.ToInt32(rdr["sectionseq"]),
                                SectionCode = rdr["sectioncode"].ToString(),
                                SectionName = rdr["sectionname"].ToString(),
                                MaxTableCount = Convert.ToInt32(rdr["maxtablecount"]),
                                Add_date = rdr["add_date"].ToString(),
                                Mod_date = rdr["mod_date"].ToString(),
                                Deleteflag = Convert.ToInt32(rdr["deleteflag"])
                            };
                            sectionAreaList.Add(sectionArea);
                        }
                    }
                }
                _connections.Close();
            }
            return sectionAreaList;
        }

        public int ExcuteNonQuery(string strQuery)
        {
            return ExcuteNonQuery(strQuery, null);
        }

        /// <summary>
        /// Opens a dedicated connection per call, binds any parameters and returns the affected row
        /// count, or 0 when initTable has not run.
        /// </summary>
        private int ExcuteNonQuery(string strQuery, SQLiteParameter[] parameters)
        {
            int state = 0;  // 실패
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, _connections))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    state = cmd.ExecuteNonQuery();
                }
                _connections.Close();
            }
            return state;
        }

        private static SQLiteParameter Param(string name, object value)
        {
            // A null value is replaced by an empty string, so NULL is never bound and NOT NULL
            // columns get '' instead of an error.
            return new SQLiteParameter(name, value ?? string.Empty);
        }

        private static string Escape(object value)
        {
            // Convert.ToString maps null to an empty string, and doubled quotes keep each value
            // inside its '…' literal.
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
