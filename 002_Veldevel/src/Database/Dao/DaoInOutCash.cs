/*
 * Keeps a log of cash-in and cash-out entries per sale in SQLite, each with a type, an amount, a
 * description and the staff number and name of whoever added or last changed it. initTable must
 * run first. It creates the table and stores the connection whose connection string every other
 * method reuses; while that field is null, every method does nothing and returns null or 0.
 * Deletion is soft: a flag is set and the row stays. The per-sale and per-date readers filter on
 * deleteflag = 0, while the all-rows and by-number readers also return deleted rows. Every reader
 * goes through one private mapper that binds optional parameters and builds InoutCash objects.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    public class DaoInOutCash : IDao
    {
        /// <summary>
        /// Assigned only in initTable; later methods only test it for null and copy its
        /// ConnectionString to open their own connections.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // deleteflag defaults to 0, so a row inserted without it counts as live. inoutcashseq
            // is the rowid alias with AUTOINCREMENT. The adder's number and name are required,
            // while the modifier fields stay NULL until a change is recorded.
            string sql = @"CREATE TABLE IF NOT EXISTS tbl_inoutcash (
					inoutcashseq	INTEGER NOT NULL,			-- 순번
					saleseq			INTEGER NOT NULL,			-- 영업순번
					salecode		TEXT NOT NULL,				-- 영업코드
					inouttype		INTEGER NOT NULL,			-- 입출금타입
					inoutprice		INTEGER NOT NULL,			-- 금액
					inoutinfo		TEXT NOT NULL,				-- 입출금내용
					add_userno			TEXT NOT NULL,		    -- 등록점원번호
					add_username		TEXT NOT NULL,			-- 등록점원명
					mod_userno			TEXT,			        -- 수정점원번호
					mod_username		TEXT,		        	-- 수정점원명
					deleteflag		INTEGER	NOT NULL DEFAULT 0,	-- 삭제여부
					add_date				TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date				TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(saleseq) REFERENCES tbl_possale(saleseq),
					PRIMARY KEY(inoutcashseq AUTOINCREMENT));";

            // Errors are only printed, never rethrown. If the constructor throws, _connection
            // keeps its previous value; if Open or the CREATE fails, the new object stays stored.
            try
            { 
                // get connection & create table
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

        /// <summary>
        /// The DROP has no IF EXISTS, so it throws when the table is missing.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();
                using (SQLiteCommand command = new SQLiteCommand("DROP TABLE tbl_inoutcash;", tempConn))
                {
                    command.ExecuteNonQuery();
                }
                tempConn.Close();
            }
        }

        /// <summary>
        /// Adds one entry and returns its new inoutcashseq, or 0 when initTable never set the
        /// connection. The object's Inoutcashseq and modifier fields are ignored, and add_date is
        /// stamped in local time. Deleteflag is taken from the object, so passing 1 creates an
        /// entry that is already deleted. Null strings are stored as empty strings, which also
        /// satisfies the NOT NULL text columns.
        /// </summary>
        public int InsertInOutCashData(InoutCash inoutCash)
        {
            int lastRowId = 0;
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                string query = "INSERT INTO tbl_inoutcash (saleseq, salecode, inouttype, inoutprice, inoutinfo, add_userno, add_username, deleteflag, add_date) VALUES  "
                               + "(@saleseq, @salecode, @inouttype, @inoutprice, @inoutinfo, @add_userno, @add_username, @deleteflag, DATETIME('now', 'localtime'))";

                using (SQLiteCommand command = new SQLiteCommand(query, tempConn))
                {
                    command.Parameters.AddWithValue("@saleseq", inoutCash.Saleseq);
                    command.Parameters.AddWithValue("@salecode", inoutCash.Salecode ?? string.Empty);
                    command.Parameters.AddWithValue("@inouttype", inoutCash.Inouttype);
                    command.Parameters.AddWithValue("@inoutprice", inoutCash.Inoutprice);
                    command.Parameters.AddWithValue("@inoutinfo", inoutCash.Inoutinfo ?? string.Empty);
                    command.Parameters.AddWithValue("@add_userno", inoutCash.Add_Userno ?? string.Empty);
                    command.Parameters.AddWithValue("@add_username", inoutCash.Add_Username ?? string.Empty);
                    command.Parameters.AddWithValue("@deleteflag", inoutCash.Deleteflag);
                    command.ExecuteNonQuery();
                    // LastInsertRowId belongs to each connection, so it is read on tempConn before
                    // that connection closes.
                    lastRowId = (int)tempConn.LastInsertRowId;
                }
                tempConn.Close();
            }
            return lastRowId;
        }

        /// <summary>
        /// Marks one entry deleted and records who did it and when; the row stays in the table. The
        /// text '1' is stored as integer 1 through the column's INTEGER affinity, so the deleteflag
        /// = 0 filters exclude the entry. An unknown number updates nothing and raises no error.
        /// </summary>
        public void DeleteInOutCashData(int inoutcashseq, string userno, string username)
        {
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                string query = "UPDATE tbl_inoutcash "
                                + "SET deleteflag = '1', mod_userno = @userno, mod_username = @username, mod_date =  DATETIME('now', 'localtime')"
                                + "WHERE inoutcashseq = @inoutcashseq";

                using (SQLiteCommand command = new SQLiteCommand(query, tempConn))
                {
                    command.Parameters.AddWithValue("@userno", userno ?? string.Empty);
                    command.Parameters.AddWithValue("@username", username ?? string.Empty);
                    command.Parameters.AddWithValue("@inoutcashseq", inoutcashseq);
                    command.ExecuteNonQuery();
                }
                tempConn.Close();
            }
        }

        /// <summary>
        /// Returns the live entries of one sale; deleted ones are left out, and a null salecode is
        /// searched as an empty string.
        /// </summary>
        public List<InoutCash> GetInOutCashRows(int saleseq, string salecode)
        {
            string query = "SELECT * FROM tbl_inoutcash "; 
            query += "WHERE  saleseq = @saleseq AND salecode = @salecode AND deleteflag = 0";

            return ExcuteQuerySelect(query, new SQLiteParameter[]
            {
                new SQLiteParameter("@saleseq", saleseq),
                new SQLiteParameter("@salecode", salecode ?? string.Empty)
            });
        }

        /// <summary>
        /// Returns every entry, deleted ones included.
        /// </summary>
        public List<InoutCash> GetInOutCashAll()
        {
            string query = "SELECT * FROM tbl_inoutcash ";

            return ExcuteQuerySelect(query);
        }

        /// <summary>
        /// Matches on the start of add_date. The insert writes add_date as yyyy-MM-dd HH:MM:SS, so
        /// passing a yyyy-MM-dd day returns every live entry added that day. An empty or null
        /// saledate matches every live entry with a non-null add_date, and any % or _ in saledate
        /// acts as a LIKE wildcard.
        /// </summary>
        public List<InoutCash> GetInOutCashRowsUsingSaleDate(string saledate)
        {
            string query = "SELECT * FROM tbl_inoutcash ";
            query += "WHERE  add_date like @saledate || '%' AND deleteflag = 0";

            return ExcuteQuerySelect(query, new SQLiteParameter[]
            {
                new SQLiteParameter("@saledate", saledate ?? string.Empty)
            });
        }

        
        /// <summary>
        /// Looks up by primary key, so the list holds at most one element, and a deleted entry is
        /// returned as well.
        /// </summary>
        public List<InoutCash> GetInOutCashRowInoutSeq(int inoutcashseq)
        {
            string query = "SELECT * FROM tbl_inoutcash ";
            query += "WHERE  inoutcashseq = @inoutcashseq";

            return ExcuteQuerySelect(query, new SQLiteParameter[]
            {
                new SQLiteParameter("@inoutcashseq", inoutcashseq)
            });
        }

        /// <summary>
        /// Overwrites the entry keyed by Inoutcashseq. It replaces the existing row with that
        /// number, or inserts a row with that number, taking the dates and flag from the object
        /// without stamping any time. Null modifier fields and dates are stored as empty strings
        /// rather than NULL.
        /// </summary>
        public void SetInOutCashInfo(InoutCash inoutCash)
        {
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                string query = "INSERT OR REPLACE INTO tbl_inoutcash (inoutcashseq, saleseq, salecode, inouttype, inoutprice, inoutinfo, add_userno, add_username, mod_userno, mod_username, deleteflag, add_date, mod_date) VALUES  "
                                 + "(@inoutcashseq, @saleseq, @salecode, @inouttype, @inoutprice, @inoutinfo, @add_userno, @add_username, @mod_userno, @mod_username, @deleteflag, @add_date, @mod_date)";

                using (SQLiteCommand command = new SQLiteCommand(query, tempConn))
                {
                    command.Parameters.AddWithValue("@inoutcashseq", inoutCash.Inoutcashseq);
                    command.Parameters.AddWithValue("@saleseq", inoutCash.Saleseq);
                    command.Parameters.AddWithValue("@salecode", inoutCash.Salecode ?? string.Empty);
                    command.Parameters.AddWithValue("@inouttype", inoutCash.Inouttype);
                    command.Parameters.AddWithValue("@inoutprice", inoutCash.Inoutprice);
                    command.Parameters.AddWithValue("@inoutinfo", inoutCash.Inoutinfo ?? string.Empty);
                    command.Parameters.AddWithValue("@add_userno", inoutCash.Add_Userno ?? string.Empty);
                    command.Parameters.AddWithValue("@add_username", inoutCash.Add_Username ?? string.Empty);
                    command.Parameters.AddWithValue("@mod_userno", inoutCash.Mod_Userno ?? string.Empty);
                    command.Parameters.AddWithValue("@mod_username", inoutCash.Mod_Username ?? string.Empty);
                    command.Parameters.AddWithValue("@deleteflag", inoutCash.Deleteflag);
                    command.Parameters.AddWithValue("@add_date", inoutCash.Add_date ?? string.Empty);
                    command.Parameters.AddWithValue("@mod_date", inoutCash.Mod_date ?? string.Empty);
                    command.ExecuteNonQuery();
                }
                tempConn.Close();
            }
        }

        /// <summary>
        /// Public entry point that runs raw SQL without parameters; the SQL must return every
        /// mapped column by name.
        /// </summary>
        public List<InoutCash> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, null);
        }

        /// <summary>
        /// Parameters are bound only when given. The list is created only after ExecuteReader
        /// succeeds, so the result is null when the connection was never set and empty when no rows
        /// match.
        /// </summary>
        private List<InoutCash> ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
        {
            List<InoutCash> inOutCashList = null;
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, tempConn))
                {
                    if (parameters != null)
                    {
                        command.Parameters.AddRange(parameters);
                    }
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        inOutCashList = new List<InoutCash>();
                        while (reader.Read())
                        {
                            // NULL mod_userno, mod_username and mod_date come back as empty
                            // strings through DBNull.ToString, while NULL in an integer column
                            // would make Convert.ToInt32 throw.
                            InoutCash inoutCashItem = new InoutCash
                            {
                                Inoutcashseq = Convert.ToInt32(reader["inoutcashseq"]),
                                Saleseq = Convert.ToInt32(reader["saleseq"]),
                                Salecode = reader["salecode"].ToString(),
                                Inouttype = Convert.ToInt32(reader["inouttype"]),
                                Inoutprice = Convert.ToInt32(reader["inoutprice"]),
                                Inoutinfo = reader["inoutinfo"].ToString(),
                                Add_Userno = reader["add_userno"].ToString(),
                                Add_Username = reader["add_username"].ToString(),
                                Mod_Userno = reader["mod_userno"].ToString(),
                                Mod_Username = reader["mod_username"].ToString(),
                                Deleteflag = Convert.ToInt32(reader["deleteflag"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };
                            inOutCashList.Add(inoutCashItem);
                        }
                    }
                }
                tempConn.Close();
            }
            return inOutCashList;
        }
    }
}
