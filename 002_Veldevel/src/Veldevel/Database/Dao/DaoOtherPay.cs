/*
 * Stores and edits the list of extra payment types in tbl_otherpay. initTable creates the table,
 * seeds one default entry and keeps the connection whose string every other call reuses to open a
 * connection per statement. The read methods differ only in their filter and all map rows through
 * ExcuteQuerySelect. Writes go through either InsertOtherPayInfo, which derives the code and sort
 * order in SQL, or the INSERT OR REPLACE setters, which write caller-supplied rows whole.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace Veldevel.Database.Dao
{
    public class DaoOtherPay : IDao
    {
        /// <summary>
        /// Holds the connection built by initTable. Without it, reads return null, writes return 0
        /// and the setters do nothing.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // Creates the table, then inserts a default row with code E00001 and sort 1 only when
            // no row has otherpayseq 1. Running this again therefore neither duplicates the seed
            // nor restores it under a different seq. Both statements run through one command.
            string sql = @"CREATE TABLE IF NOT EXISTS tbl_otherpay (
					otherpayseq			INTEGER NOT NULL,								-- 순번
					otherpaycode		TEXT NOT NULL,									-- 기타결제코드
					otherpayname		TEXT NOT NULL,									-- 기타결제명
					otherpaysort		INTEGER NOT NULL,							    -- 기타결제순서
					useflag				INTEGER	NOT NULL DEFAULT 1,				    -- 사용여부
					deleteflag			INTEGER	NOT NULL DEFAULT 0,				    -- 삭제여부
					add_date			TEXT,											-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,											-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(otherpayseq AUTOINCREMENT));INSERT INTO tbl_otherpay
				             (otherpaycode, otherpayname, otherpaysort, add_date) 
			     SELECT 'E00001', '기타매출', '1', DATETIME('now','localtime')
					WHERE NOT EXISTS (
						SELECT 1 FROM tbl_otherpay
						WHERE otherpayseq = '1'
					);";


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
            string sql = "DROP TABLE tbl_otherpay;";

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

        public List<OtherPay> GetOtherPayInfo(int otherpayseq)
        {
            // The value is an int, so formatting it into the text is limited to digits. The list
            // holds zero rows or one row, because otherpayseq is the primary key.
            var sql = string.Format("SELECT * FROM tbl_otherpay WHERE otherpayseq = '{0}'", otherpayseq);
            return ExcuteQuerySelect(sql);
        }

        public List<OtherPay> GetAllOtherPayInfo()
        {
            var sql = "SELECT * FROM tbl_otherpay ORDER BY otherpaysort ASC;";
            return ExcuteQuerySelect(sql);
        }
        /// <summary>
        /// Soft-deleted rows (deleteflag 1) are filtered out here. The next query also drops rows
        /// with useflag 0.
        /// </summary>
        public List<OtherPay> GetNotDeleteOtherPayInfo()
        {
            var sql = "SELECT * FROM tbl_otherpay WHERE deleteflag = 0 ORDER BY otherpaysort ASC;";
            return ExcuteQuerySelect(sql);
        }

        public List<OtherPay> GetNotDeleteAndUseOtherPayInfo()
        {
            var sql = "SELECT * FROM tbl_otherpay WHERE deleteflag = 0 AND useflag = 1 ORDER BY otherpaysort ASC;";
            return ExcuteQuerySelect(sql);
        }

        public int InsertOtherPayInfo(OtherPayModel otherpayModel)
        {
            int result = 0;
            // The code is 'E' plus the highest otherpayseq plus one, zero-padded to five digits.
            // For example, a highest seq of 7 gives E00008. The sort goes after the current
            // highest sort, and an empty table yields E00001 and sort 1.
            string sql = @"INSERT INTO tbl_otherpay (otherpaycode, otherpayname, otherpaysort, useflag, deleteflag, add_date, mod_date) 
                                            VALUES ( printf('E%05d', (SELECT COALESCE(MAX(CAST(otherpayseq AS INTEGER)), 0) + 1 FROM tbl_otherpay)),
                                                    @otherpayname,
                                                    (SELECT COALESCE(MAX(CAST(otherpaysort AS INTEGER)), 0) + 1 FROM tbl_otherpay)
                                                    , @useflag, 0, datetime('now', 'localtime'), datetime('now', 'localtime') );";

            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    command.Parameters.AddWithValue("@otherpayname", otherpayModel.OtherPayName ?? "");
                    // Only the name and the use flag come from the model. The code, sort, delete
                    // flag and both dates are filled in by the SQL.
                    command.Parameters.AddWithValue("@useflag", otherpayModel.UseFlag);
                    command.ExecuteNonQuery();
                    // otherpayseq is an INTEGER PRIMARY KEY, so the last rowid is the seq just
                    // assigned to the new row. The method returns 0 when there is no connection.
                    result = (int)conn.LastInsertRowId;
                }
                conn.Close();
            }

            return result;
        }

        public int UdateOtherPayInfo(OtherPayModel otherpayModel)
        {
            string sql = string.Empty;
            // Overwrites every editable column of the row with this otherpayseq and refreshes
            // mod_date, leaving add_date as it was. It returns the number of rows changed: 0 if
            // the seq is absent or there is no connection.
            sql = @"UPDATE tbl_otherpay
                                    SET otherpaycode = @otherpaycode, otherpayname = @otherpayname, otherpaysort = @otherpaysort, useflag = @useflag, deleteflag = @deleteflag 
                                    , mod_date = datetime('now', 'localtime') WHERE otherpayseq = @otherpayseq;";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>
            {
                new SQLiteParameter("@otherpaycode", otherpayModel.OtherPayCode ?? ""),
                new SQLiteParameter("@otherpayname", otherpayModel.OtherPayName ?? ""),
                new SQLiteParameter("@otherpaysort", otherpayModel.OtherPaySort),
                new SQLiteParameter("@useflag", otherpayModel.UseFlag),
                new SQLiteParameter("@deleteflag", otherpayModel.DeleteFlag),
                new SQLiteParameter("@otherpayseq", otherpayModel.OtherPaySeq)
            };
            return ExcuteNonQuery(sql, parameters);
        }

        public List<OtherPay> ExcuteQuerySelect(string strQuery)
        {
            // Returns null when there is no connection and an empty list when the query finds
            // nothing. Callers must tell these two cases apart.
            List<OtherPay> result = null;
            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
                {
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        result = new List<OtherPay>();
                        while (reader.Read())
                        {
                            // The query must return every tbl_otherpay column, as SELECT * does. A
                            // NULL date comes back as an empty string.
                            OtherPay otherPay = new OtherPay
                            {
                                OtherPaySeq = Convert.ToInt32(reader["otherpayseq"]),
                                OtherPayCode = reader["otherpaycode"].ToString(),
                                OtherPayName = reader["otherpayname"].ToString(),
                                OtherPaySort = Convert.ToInt32(reader["otherpaysort"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                                Useflag = Convert.ToInt32(reader["useflag"]),
                                Deleteflag = Convert.ToInt32(reader["deleteflag"])
                            };
                            result.Add(otherPay);
                        }
                    }
                }
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// Runs raw SQL without parameters and returns the affected row count, or 0 when there is
        /// no connection.
        /// </summary>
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
        /// Same as the public overload, but binds the given parameters. Their names must match the
        /// placeholders in the SQL.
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


        public void SetOtherPayInfo(OtherPay otherpay)
        {
            // INSERT OR REPLACE on the primary key means an existing row with the same otherpayseq
            // is deleted and rewritten from this object. That includes add_date, which becomes an
            // empty string when null.
            string sql = "INSERT OR REPLACE INTO tbl_otherpay (otherpayseq,  otherpaycode, otherpayname, otherpaysort, useflag, deleteflag, add_date, mod_date ) VALUES  ";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            sql += String.Format("(@seq{0},@code{0},@name{0},@sort{0},@use{0},@delete{0},@add{0},@mod{0})", 0);
            AddOtherPayParameters(parameters, otherpay, 0);

            ExcuteNonQuery(sql, parameters);
        }

        public void SetOtherPayListInfo(List<OtherPay> otherPays)
        {
            string sql = "INSERT OR REPLACE INTO tbl_otherpay (otherpayseq,  otherpaycode, otherpayname, otherpaysort, useflag, deleteflag, add_date, mod_date )  VALUES  ";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            int index = 0;

            foreach (OtherPay otherpay in otherPays)
            {
                // Each row gets its own placeholder suffix. Two items produce
                // (@seq0,...,@mod0),(@seq1,...,@mod1), with a trailing comma.
                sql += String.Format("(@seq{0},@code{0},@name{0},@sort{0},@use{0},@delete{0},@add{0},@mod{0}),", index);
                AddOtherPayParameters(parameters, otherpay, index);
                index++;
            }
            // An empty list runs no statement. Otherwise the trailing comma after the last tuple
            // is removed first.
            if (index > 0)
            {
                sql = sql.Remove(sql.Length - 1);
                ExcuteNonQuery(sql, parameters);
            }
        }

        /// <summary>
        /// The names built here must match the placeholders written in SetOtherPayInfo and
        /// SetOtherPayListInfo for the same index. Null strings are stored as empty strings.
        /// </summary>
        private void AddOtherPayParameters(List<SQLiteParameter> parameters, OtherPay otherpay, int index)
        {
            parameters.Add(new SQLiteParameter("@seq" + index, otherpay.OtherPaySeq));
            parameters.Add(new SQLiteParameter("@code" + index, otherpay.OtherPayCode ?? ""));
            parameters.Add(new SQLiteParameter("@name" + index, otherpay.OtherPayName ?? ""));
            parameters.Add(new SQLiteParameter("@sort" + index, otherpay.OtherPaySort));
            parameters.Add(new SQLiteParameter("@use" + index, otherpay.Useflag));
            parameters.Add(new SQLiteParameter("@delete" + index, otherpay.Deleteflag));
            parameters.Add(new SQLiteParameter("@add" + index, otherpay.Add_date ?? ""));
            parameters.Add(new SQLiteParameter("@mod" + index, otherpay.Mod_date ?? ""));
        }

    }
}
