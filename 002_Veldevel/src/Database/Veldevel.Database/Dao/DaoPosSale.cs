/*
 * Stores and updates POS sales-session records in the SQLite table tbl_possale, where each row is
 * one session tracked by an integer status. initTable must run first: it creates the table and
 * keeps the connection whose connection string every other method reuses. Until then _connection
 * is null, so every method does nothing and returns null, zero or an empty list. Inserting sets
 * status 1, closing sets 0, cancelling an opening sets 2 and cancelling a close sets 3, and the
 * lookups pick the latest row within a status group. Reads go through ExcuteQuerySelect on the
 * shared connection, while writes open a fresh connection built from the same string.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    public class DaoPosSale : IDao
    {
        /// <summary>
        /// Set by initTable; read queries open and close this object itself, while writes build
        /// separate connections from its ConnectionString.
        /// </summary>
        SQLiteConnection _connection;
        /// <summary>
        /// Creates tbl_possale if it does not exist; saleseq is AUTOINCREMENT, so SQLite assigns it
        /// on insert, and the insert and update statements fill the date columns as 'YYYY-MM-DD
        /// HH:MM:SS' text. Any exception is only written to the console, and _connection stays null
        /// if the constructor itself threw.
        /// </summary>
        public void initTable(string connStr)
        {
            string strQuery =
                @"CREATE TABLE IF NOT EXISTS tbl_possale (
					saleseq					INTEGER NOT NULL,	-- 영업순번
					salecode				TEXT NOT NULL,		-- 영업코드
					saledate				TEXT NOT NULL,		-- 기준영업일
					initialcash				INTEGER NOT NULL,	-- 준비금
					status					INTEGER NOT NULL,	-- 상태여부
                    postype                 INTEGER NOT NULL,   -- 포스타입
					startdate				TEXT,				-- 개점시간 yyyy-MM-dd hh:mm:ss
					startuserid				TEXT,				-- 개점점원번호
					startusername			TEXT,				-- 개점점원명
					enddate					TEXT,				-- 마감시간 yyyy-MM-dd hh:mm:ss
					enduserid				TEXT,				-- 마감점원번호
					endusername				TEXT,				-- 마감점원명
					endcancledate			TEXT,				-- 마감취소시간 yyyy-MM-dd hh:mm:ss					
					endcancleuserid			TEXT,				-- 마감취소점원번호
					endcancleusername		TEXT,				-- 마감취소점원명
					startcancledate			TEXT,				-- 개점취소시간 yyyy-MM-dd hh:mm:ss
					startcancleuserid		TEXT,				-- 개점취소점원번호
					startcancleusername		TEXT,				-- 개점취소점원명
					add_date				TEXT,				-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date				TEXT,				-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(saleseq AUTOINCREMENT)); ";

            try
            {
                _connection = new SQLiteConnection(connStr);
                if (_connection != null)
                {
                    _connection.Open();
                    using (var cmd = new SQLiteCommand(strQuery, _connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    // Closed right after the create; later calls either reopen this object or copy
                    // its ConnectionString.
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        /// <summary>
        /// Drops tbl_possale over a separate connection; initTable has to run again before the
        /// other methods find the table.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);

                connection.Open();

                using (var cmd = new SQLiteCommand("DROP TABLE tbl_possale;", connection))
                {
                    cmd.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Returns every row unfiltered; unlike the other lookups it passes a null result through
        /// when _connection is unset.
        /// </summary>
        public List<PosSale> GetAllPosSaleInfo()
        {
            string strQuery = "SELECT * FROM tbl_possale;";

            return ExcuteQuerySelect(strQuery);
        }

        /// <summary>
        /// Picks the newest open session: status 1 (opened) or 3 (close cancelled, so open again),
        /// highest saleseq first, giving zero or one element. The quoted '1','3' still match
        /// because SQLite applies the column's integer affinity to them.
        /// </summary>
        public List<PosSale> GetStartedPosSaleInfo()
        {
            string strQuery = "SELECT * FROM tbl_possale WHERE status in ('1','3') ORDER BY saleseq DESC LIMIT 1;";

            List<PosSale> possaleList = ExcuteQuerySelect(strQuery);
            if(possaleList == null)
            {
                possaleList = new List<PosSale>();
            }

            return possaleList;
        }

        /// <summary>
        /// Latest closed session (status 0) by add_date; the text sorts chronologically because
        /// datetime() writes fixed-width 'YYYY-MM-DD HH:MM:SS'.
        /// </summary>
        public List<PosSale> LastFinishedPosSaleInfo()
        {
            string strQuery = "SELECT * FROM tbl_possale WHERE status = 0  ORDER BY add_date DESC LIMIT 1;";

            List<PosSale> possaleList = ExcuteQuerySelect(strQuery);
            if (possaleList == null)
            {
                possaleList = new List<PosSale>();
            }

            return possaleList;
        }

        /// <summary>
        /// Like LastFinishedPosSaleInfo but also counts sessions whose opening was cancelled
        /// (status 2), so it yields the latest session that is not currently open.
        /// </summary>
        public List<PosSale> LastPosSaleInfo()
        {
            string strQuery = "SELECT * FROM tbl_possale WHERE status in ('0','2')  ORDER BY add_date DESC LIMIT 1;";

            List<PosSale> possaleList = ExcuteQuerySelect(strQuery);
            if (possaleList == null)
            {
                possaleList = new List<PosSale>();
            }

            return possaleList;
        }

        /// <summary>
        /// Since saleseq is the primary key, the list holds at most one row.
        /// </summary>
        public List<PosSale> GetPosSaleInfo(int saleseq)
        {
            string strQuery = @"SELECT * FROM tbl_possale ";
            strQuery += string.Format("WHERE saleseq = '{0}' ", saleseq);

            List<PosSale> possaleList = ExcuteQuerySelect(strQuery);
            if (possaleList == null)
            {
                possaleList = new List<PosSale>();
            }

            return possaleList;
        }

        /// <summary>
        /// Opens a new session with status 1, with startdate, add_date and mod_date all set to
        /// local now.
        /// </summary>
        public int InsertPOSSaleInfo(Veldevel.ViewModel.Sales.PosSaleModel posSaleModel)
        {

            // salecode is computed inside the statement: if the largest saleseq is 7, the subquery
            // yields 8 and printf gives 'PS00008'; an empty table gives COALESCE 0 + 1, so
            // 'PS00001'.
            string strQuery = @"INSERT INTO tbl_possale (salecode, saledate, initialcash, startdate, startuserid, startusername, status, postype, add_date, mod_date) 
                                            VALUES ( printf('PS%05d', (SELECT COALESCE(MAX(CAST(saleseq AS INTEGER)), 0) + 1 FROM tbl_possale)),
                                                    @saledate, @initialcash, datetime('now', 'localtime'), @startuserid, @startusername, 1, @postype, datetime('now', 'localtime'), datetime('now', 'localtime') );";

            // initialcash and postype are bound as strings; the INTEGER column affinity stores
            // them back as integers.
            var parameters = new Dictionary<string, object>
            {
                { "@saledate", posSaleModel.SaleDate },
                { "@initialcash", Convert.ToString(posSaleModel.InitialCash) },
                { "@startuserid", posSaleModel.StartUserid },
                { "@startusername", posSaleModel.StartUsername },
                { "@postype", Convert.ToString(posSaleModel.Postype) },
            };

            // This is ExcuteNonQuery's affected-row count, 1 after a successful insert, not the
            // new saleseq; a caller needing the key reads it back, for example through
            // GetStartedPosSaleInfo.
            int seqNum = ExcuteNonQuery(strQuery, parameters);

            return seqNum;
        }


        /// <summary>
        /// Closes a session: status 0 plus end time and closing clerk. The row must match both
        /// saleseq and salecode; if either differs, nothing is updated and no error is raised.
        /// </summary>
        public void UpdatePOSSaleInfo(int saleseq, string salecode, string enduserno, string endusername)
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);

                connection.Open();

                string updateQuery = @"UPDATE tbl_possale " +
                                        " SET status  = 0, enddate = DATETIME('now', 'localtime'), enduserid = @enduserid, endusername = @endusername, mod_date = DATETIME('now', 'localtime') " +
                                        " WHERE saleseq = @saleseq AND salecode = @salecode";

                using (var cmd = new SQLiteCommand(updateQuery, connection))
                {
                    cmd.Parameters.AddWithValue("@enduserid", enduserno);
                    cmd.Parameters.AddWithValue("@endusername", endusername);
                    // saleseq is bound as text, and the column's INTEGER affinity converts it, so
                    // the comparison still matches the stored number.
                    cmd.Parameters.AddWithValue("@saleseq", Convert.ToString(saleseq));
                    cmd.Parameters.AddWithValue("@salecode", salecode);
                    cmd.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Cancels an opening: status 2 with the start-cancel columns; here the parameters named
        /// enduser... are written into startcancleuserid and startcancleusername.
        /// </summary>
        public void UpdateCancelOpenPOSSaleInfo(int saleseq, string salecode, string enduserno, string endusername)
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);

                connection.Open();

                string updateQuery = @"UPDATE tbl_possale " +
                                        " SET status  = 2, startcancledate = DATETIME('now', 'localtime'), startcancleuserid = @enduserid, startcancleusername = @endusername, mod_date = DATETIME('now', 'localtime') " +
                                        " WHERE saleseq = @saleseq AND salecode = @salecode";

                using (var cmd = new SQLiteCommand(updateQuery, connection))
                {
                    cmd.Parameters.AddWithValue("@enduserid", enduserno);
                    cmd.Parameters.AddWithValue("@endusername", endusername);
                    cmd.Parameters.AddWithValue("@saleseq", Convert.ToString(saleseq));
                    cmd.Parameters.AddWithValue("@salecode", salecode);
                    cmd.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Cancels a close: status 3, which GetStartedPosSaleInfo treats as open again, plus the
        /// end-cancel columns; enddate and the closing clerk keep their values.
        /// </summary>
        public void UpdateCancelClosePOSSaleInfo(int saleseq, string salecode, string enduserno, string endusername)
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);

                connection.Open();

                string updateQuery = @"UPDATE tbl_possale " +
                                        " SET status  = 3, endcancledate = DATETIME('now', 'localtime'), endcancleuserid = @enduserid, endcancleusername = @endusername, mod_date = DATETIME('now', 'localtime') " +
                                        " WHERE saleseq = @saleseq AND salecode = @salecode";

                using (var cmd = new SQLiteCommand(updateQuery, connection))
                {
                    cmd.Parameters.AddWithValue("@enduserid", enduserno);
                    cmd.Parameters.AddWithValue("@endusername", endusername);
                    cmd.Parameters.AddWithValue("@saleseq", Convert.ToString(saleseq));
                    cmd.Parameters.AddWithValue("@salecode", salecode);
                    cmd.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Writes one full row including its saleseq; INSERT OR REPLACE removes any existing row
        /// with that saleseq and inserts this one, so every column comes from possale.
        /// </summary>
        public void SetPosSaleInfo(PosSale possale)
        {
            string strQuery = @"INSERT OR REPLACE INTO tbl_possale (saleseq, salecode,  saledate, initialcash, status, postype, startdate, startuserid, startusername, enddate, enduserid, endusername, endcancledate, endcancleuserid, endcancleusername, startcancledate, startcancleuserid, startcancleusername, add_date, mod_date) VALUES  ";
            var parameters = new Dictionary<string, object>();
            // Index 0 yields the parameter names @p0_0 through @p0_19.
            strQuery += BuildPosSaleValues(parameters, possale, 0);

            ExcuteNonQuery(strQuery, parameters);
        }

        /// <summary>
        /// Bulk form of SetPosSaleInfo: one INSERT OR REPLACE with a tuple per element and one
        /// shared parameter dictionary, run as a single statement.
        /// </summary>
        public void SetPosSaleListInfo(List<PosSale> possaleList)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"INSERT OR REPLACE INTO tbl_possale (saleseq, salecode,  saledate, initialcash, status, postype, startdate, startuserid, startusername, enddate, enduserid, endusername, endcancledate, endcancleuserid, endcancleusername, startcancledate, startcancleuserid, startcancleusername, add_date, mod_date) VALUES  ");
            var parameters = new Dictionary<string, object>();
            int index = 0;
            foreach (PosSale possale in possaleList)
            {
                // The running index keeps parameter names unique across rows, e.g. the second
                // element's fifth value is @p1_4.
                sb.Append(BuildPosSaleValues(parameters, possale, index++));
                sb.Append(",");
            }

            string strQuery = sb.ToString();
            // Strips the comma appended after the last tuple.
            if (strQuery.Length > 0)
            {
                strQuery = strQuery.Remove(strQuery.Length - 1);
            }
            ExcuteNonQuery(strQuery, parameters);
        }

        private static string BuildPosSaleValues(Dictionary<string, object> parameters, PosSale possale, int index)
        {
            object[] values =
            {
                possale.SaleSeq, possale.SaleCode, possale.SaleDate, possale.InitialCash, possale.Status, possale.Postype
                , possale.StartDate, possale.StartUserid, possale.StartUsername
                , possale.EndDate, possale.EndUserid, possale.EndUsername
                , possale.EndCancleDate, possale.EndCancleUserid, possale.EndCancleUsername
                , possale.StartCancleDate, possale.StartCancleUserid, possale.StartCancleUsername
                , possale.Add_date, possale.Mod_date
            };

            string[] names = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                names[i] = string.Format("@p{0}_{1}", index, i);
                parameters.Add(names[i], Convert.ToString(values[i]));
            }

            return "(" + string.Join(",", names) + ")";
        }

        /// <summary>
        /// Runs a SELECT on the shared _connection and maps each row to a PosSale. It returns null
        /// when _connection is unset and an empty list when no row matches. Text columns use
        /// ToString, so NULLs come back as empty strings, while Convert.ToInt32 needs non-null
        /// integer columns, which the NOT NULL schema provides.
        /// </summary>
        public List<PosSale> ExcuteQuerySelect(string strQuery)
        {
            List<PosSale> posSaleList = null;

            if (_connection != null)
            {
                _connection.Open();

                using (var cmd = new SQLiteCommand(strQuery, _connection))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        posSaleList = new List<PosSale>();

                        while (reader.Read())
                        {
                            PosSale posSale = new PosSale
                            {
                                SaleSeq = Convert.ToInt32(reader["saleseq"]),
                                SaleCode = reader["salecode"].ToString(),
                                SaleDate = reader["saledate"].ToString(),
                                InitialCash = Convert.ToInt32(reader["initialcash"]),
                                StartDate = reader["startdate"].ToString(),
                                StartUserid = reader["startuserid"].ToString(),
                                StartUsername = reader["startusername"].ToString(),
                                EndDate = reader["enddate"].ToString(),
                                EndUserid = reader["enduserid"].ToString(),
                                EndUsername = reader["endusername"].ToString(),
                                StartCancleDate = reader["startcancledate"].ToString(),
                                StartCancleUserid = reader["startcancleuserid"].ToString(),
                                StartCancleUsername = reader["startcancleusername"].ToString(),
                                EndCancleDate = reader["endcancledate"].ToString(),
                                EndCancleUserid = reader["endcancleuserid"].ToString(),
                                EndCancleUsername = reader["endcancleusername"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                                Status = Convert.ToInt32(reader["status"]),
                                Postype = Convert.ToInt32(reader["postype"]),
                            };
                            posSaleList.Add(posSale);
                        }
                    }
                }
                _connection.Close();
            }

            return posSaleList;
        }

        /// <summary>
        /// Runs an unparameterized statement on a fresh connection built from the shared string and
        /// returns the affected-row count, or 0 when _connection is unset.
        /// </summary>
        public int ExcuteNonQuery(string strQuery)
        {
            int affectedRowCount = 0;
            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);

                connection.Open();

                using (var cmd = new SQLiteCommand(strQuery, connection))
                {
                    affectedRowCount = cmd.ExecuteNonQuery();
                }

                connection.Close();
            }

            return affectedRowCount;
        }

        /// <summary>
        /// Parameterized form used by the insert and bulk-write methods; each dictionary entry is
        /// bound by its key to the matching placeholder in strQuery.
        /// </summary>
        private int ExcuteNonQuery(string strQuery, Dictionary<string, object> parameters)
        {
            int affectedRowCount = 0;
            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);

                connection.Open();

                using (var cmd = new SQLiteCommand(strQuery, connection))
                {
                    foreach (KeyValuePair<string, object> parameter in parameters)
                    {
                        cmd.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    }
                    affectedRowCount = cmd.ExecuteNonQuery();
                }

                connection.Close();
            }

            return affectedRowCount;
        }


    }
}
