/*
 * Stores and reads per-sale cash amounts in a SQLite table, one integer per denomination column
 * plus deposittemp, keyed by an auto-increment depositseq and tied to a sale by saleseq and
 * salecode. initTable must run first. It creates the table and keeps the connection whose
 * connection string every other method reuses; while that field is null, every method does nothing
 * and returns null or 0. Each data method opens its own short-lived connection, runs one
 * parameterized statement and closes it, so no open connection or transaction is shared between
 * calls. Writes are a plain insert, an update by sale key, an insert-or-replace keyed on the sale,
 * or a full overwrite from a Deposit object, and reads map rows back into Deposit objects.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    /// <summary>
    /// The instance holds state through _connection, so later calls must go through the same
    /// instance that ran initTable.
    /// </summary>
    public class DaoDeposit : IDao
    {
        /// <summary>
        /// Assigned only in initTable and closed there once the table exists; afterwards it is only
        /// tested for null and used as a source of ConnectionString, never as the connection
        /// queries run on.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // The table-level PRIMARY KEY on a single INTEGER column makes depositseq SQLite's
            // rowid alias, so inserting NULL for it yields a new number that AUTOINCREMENT never
            // reuses. Nothing in the schema makes saleseq plus salecode unique, so several rows
            // may share one sale. IF NOT EXISTS makes repeated calls harmless and leaves an
            // existing table's columns as they are.
            string sql = @"CREATE TABLE IF NOT EXISTS tbl_deposit (
					depositseq		INTEGER NOT NULL,		-- 순번
					saleseq			INTEGER NOT NULL,		-- 영업순번
					salecode		TEXT NOT NULL,			-- 영업코드
					deposit10		INTEGER,				-- 10원 시재
					deposit50		INTEGER,				-- 50원 시재
					deposit100		INTEGER,				-- 100원 시재
					deposit500		INTEGER,				-- 500원 시재
					deposit1000		INTEGER,				-- 1000원 시재
					deposit5000		INTEGER,				-- 5000원 시재
					deposit10000	INTEGER,				-- 10000원 시재
					deposit50000	INTEGER,				-- 50000원 시재
					deposit100000	INTEGER,				-- 100000원 시재
					deposittemp		INTEGER,				-- 기타시재금
					add_date				TEXT,			-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date				TEXT,			-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(saleseq) REFERENCES tbl_possale(saleseq),
					PRIMARY KEY(depositseq AUTOINCREMENT));";

            // Any failure here, such as a bad connection string or a locked file, is only written
            // to the console and never reaches the caller. If the constructor throws, _connection
            // keeps its previous value. If Open or the CREATE fails, the new object is already
            // stored, and later methods still try to open its connection string.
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
        /// The DROP has no IF EXISTS, so calling this when the table is missing makes
        /// ExecuteNonQuery throw; afterwards the data methods fail until initTable recreates the
        /// table.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();
                using (SQLiteCommand command = new SQLiteCommand("DROP TABLE tbl_deposit;", tempConn))
                {
                    command.ExecuteNonQuery();
                }
                tempConn.Close();
            }
        }

        /// <summary>
        /// Returns one sale's deposit row, or null when no row matches or initTable never set the
        /// connection. A null salecode is searched as an empty string.
        /// </summary>
        public Deposit GetDepositData(int saleseq, string salecode)
        {
            Deposit deposit = null;
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                string query = "SELECT * FROM tbl_deposit "
                                + "WHERE saleseq = @saleseq AND salecode = @salecode";

                using (SQLiteCommand command = new SQLiteCommand(query, tempConn))
                {
                    command.Parameters.AddWithValue("@saleseq", saleseq);
                    command.Parameters.AddWithValue("@salecode", salecode ?? string.Empty);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // The loop overwrites deposit on each row, so when several rows share the
                        // sale key, the last row the reader yields is returned.
                        while (reader.Read())
                        {
                            // The amount columns are nullable in the schema, but Convert.ToInt32
                            // needs a value, so reading depends on every write in this class
                            // supplying all ten of them. NULL text columns, such as an unset
                            // mod_date, come back as empty strings through DBNull.ToString.
                            deposit = new Deposit
                            {
                                Depositseq = Convert.ToInt32(reader["depositseq"]),
                                Saleseq = Convert.ToInt32(reader["saleseq"]),
                                Salecode = reader["salecode"].ToString(),
                                Deposit10 = Convert.ToInt32(reader["deposit10"]),
                                Deposit50 = Convert.ToInt32(reader["deposit50"]),
                                Deposit100 = Convert.ToInt32(reader["deposit100"]),
                                Deposit500 = Convert.ToInt32(reader["deposit500"]),
                                Deposit1000 = Convert.ToInt32(reader["deposit1000"]),
                                Deposit5000 = Convert.ToInt32(reader["deposit5000"]),
                                Deposit10000 = Convert.ToInt32(reader["deposit10000"]),
                                Deposit50000 = Convert.ToInt32(reader["deposit50000"]),
                                Deposit100000 = Convert.ToInt32(reader["deposit100000"]),
                                Deposittemp = Convert.ToInt32(reader["deposittemp"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()

                            };
                        }
                    }
                }
                tempConn.Close();
            }
            return deposit;
        }

        /// <summary>
        /// Returns every row in table order, but through ExcuteQuerySelect, whose mapping leaves
        /// Add_date and Mod_date unset.
        /// </summary>
        public List<Deposit> GetDepositDataAll()
        {
            string query = "SELECT * FROM tbl_deposit "; 

            return ExcuteQuerySelect(query);
        }

        /// <summary>
        /// Upserts the row of a sale. The subquery finds the existing depositseq for saleseq and
        /// salecode. When one is found, INSERT OR REPLACE hits that primary key, deletes the old
        /// row and inserts a fresh one with the same number. When none is found, the subquery
        /// yields NULL and a new number is generated. Because mod_date is not in the column list, a
        /// replaced row ends with mod_date NULL and add_date reset to now; for example, a sale
        /// stored as depositseq 7 keeps 7 but gets a new add_date. If several rows match, only the
        /// one the subquery returns first is replaced.
        /// </summary>
        public void InsertOrUpdateDepositData(int saleseq, string salecode, int deposit10, int deposit50, int deposit100,
            int deposit500, int deposit1000, int deposit5000, int deposit10000, int deposit50000, int deposit100000, int deposittemp)
        {
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                string query = "INSERT OR REPLACE INTO tbl_deposit (depositseq, saleseq, salecode, deposit10, deposit50, deposit100, deposit500, deposit1000, deposit5000, deposit10000, deposit50000, deposit100000, deposittemp, add_date) VALUES  "
                                + "((SELECT depositseq FROM tbl_deposit WHERE saleseq = @saleseq AND salecode = @salecode), @saleseq, @salecode, @deposit10, @deposit50, @deposit100, @deposit500, @deposit1000, @deposit5000, @deposit10000, @deposit50000, @deposit100000, @deposittemp, DATETIME('now', 'localtime'))";

                using (SQLiteCommand command = new SQLiteCommand(query, tempConn))
                {
                    command.Parameters.AddWithValue("@saleseq", saleseq);
                    command.Parameters.AddWithValue("@salecode", salecode ?? string.Empty);
                    command.Parameters.AddWithValue("@deposit10", deposit10);
                    command.Parameters.AddWithValue("@deposit50", deposit50);
                    command.Parameters.AddWithValue("@deposit100", deposit100);
                    command.Parameters.AddWithValue("@deposit500", deposit500);
                    command.Parameters.AddWithValue("@deposit1000", deposit1000);
                    command.Parameters.AddWithValue("@deposit5000", deposit5000);
                    command.Parameters.AddWithValue("@deposit10000", deposit10000);
                    command.Parameters.AddWithValue("@deposit50000", deposit50000);
                    command.Parameters.AddWithValue("@deposit100000", deposit100000);
                    command.Parameters.AddWithValue("@deposittemp", deposittemp);
                    command.ExecuteNonQuery();
                }
                tempConn.Close();
            }
        }

        /// <summary>
        /// Always adds a new row, even when the sale already has one, and returns the generated
        /// depositseq, or 0 when initTable never set the connection.
        /// </summary>
        public int InsertDepositData(int saleseq, string salecode, int deposit10, int deposit50, int deposit100,
            int deposit500, int deposit1000, int deposit5000, int deposit10000, int deposit50000, int deposit100000, int deposittemp)
        {
            int lastRowId = 0;
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                string query = "INSERT INTO tbl_deposit (saleseq, salecode, deposit10, deposit50, deposit100, deposit500, deposit1000, deposit5000, deposit10000, deposit50000, deposit100000, deposittemp, add_date) VALUES  "
                               + "(@saleseq, @salecode, @deposit10, @deposit50, @deposit100, @deposit500, @deposit1000, @deposit5000, @deposit10000, @deposit50000, @deposit100000, @deposittemp, DATETIME('now', 'localtime'))";

                using (SQLiteCommand command = new SQLiteCommand(query, tempConn))
                {
                    command.Parameters.AddWithValue("@saleseq", saleseq);
                    command.Parameters.AddWithValue("@salecode", salecode ?? string.Empty);
                    command.Parameters.AddWithValue("@deposit10", deposit10);
                    command.Parameters.AddWithValue("@deposit50", deposit50);
                    command.Parameters.AddWithValue("@deposit100", deposit100);
                    command.Parameters.AddWithValue("@deposit500", deposit500);
                    command.Parameters.AddWithValue("@deposit1000", deposit1000);
                    command.Parameters.AddWithValue("@deposit5000", deposit5000);
                    command.Parameters.AddWithValue("@deposit10000", deposit10000);
                    command.Parameters.AddWithValue("@deposit50000", deposit50000);
                    command.Parameters.AddWithValue("@deposit100000", deposit100000);
                    command.Parameters.AddWithValue("@deposittemp", deposittemp);
                    command.ExecuteNonQuery();
                    // LastInsertRowId belongs to each connection, so it must be read on tempConn
                    // right after the insert; another connection would not see this row's number.
                    lastRowId = (int)tempConn.LastInsertRowId;
                }
                tempConn.Close();
            }
            return lastRowId;
        }

        /// <summary>
        /// Overwrites the amounts of every row that matches the sale key and stamps mod_date,
        /// leaving depositseq and add_date untouched. If no row matches, nothing is written and no
        /// error is raised, so a row must already exist for the amounts to be saved.
        /// </summary>
        public void UpdateDepositData(int saleseq, string salecode, int deposit10, int deposit50, int deposit100,
            int deposit500, int deposit1000, int deposit5000, int deposit10000, int deposit50000, int deposit100000, int deposittemp)
        {
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                string query = "UPDATE tbl_deposit SET " 
                                + " deposit10 = @deposit10, deposit50 = @deposit50, deposit100 = @deposit100, deposit500 = @deposit500, deposit1000 = @deposit1000, deposit5000 = @deposit5000, deposit10000 = @deposit10000, deposit50000 = @deposit50000, deposit100000 = @deposit100000, deposittemp = @deposittemp, mod_date = DATETIME('now', 'localtime')"
                                + " WHERE saleseq = @saleseq AND salecode = @salecode";

                using (SQLiteCommand command = new SQLiteCommand(query, tempConn))
                {
                    command.Parameters.AddWithValue("@deposit10", deposit10);
                    command.Parameters.AddWithValue("@deposit50", deposit50);
                    command.Parameters.AddWithValue("@deposit100", deposit100);
                    command.Parameters.AddWithValue("@deposit500", deposit500);
                    command.Parameters.AddWithValue("@deposit1000", deposit1000);
                    command.Parameters.AddWithValue("@deposit5000", deposit5000);
                    command.Parameters.AddWithValue("@deposit10000", deposit10000);
                    command.Parameters.AddWithValue("@deposit50000", deposit50000);
                    command.Parameters.AddWithValue("@deposit100000", deposit100000);
                    command.Parameters.AddWithValue("@deposittemp", deposittemp);
                    command.Parameters.AddWithValue("@saleseq", saleseq);
                    command.Parameters.AddWithValue("@salecode", salecode ?? string.Empty);
                    command.ExecuteNonQuery();
                }
                tempConn.Close();
            }
        }

        /// <summary>
        /// Writes a Deposit exactly as given, including its depositseq and both dates, and replaces
        /// any row with that depositseq. Unlike the other writers it stamps no time, and a null
        /// Salecode, Add_date or Mod_date is stored as an empty string rather than NULL. Objects
        /// from GetDepositData carry their dates, so writing one back keeps them. Objects from
        /// ExcuteQuerySelect have no dates filled from the row.
        /// </summary>
        public void SetDepositInfo(Deposit deposit)
        {
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                string query = "INSERT OR REPLACE INTO tbl_deposit (depositseq, saleseq, salecode,  deposit10, deposit50, deposit100, deposit500, deposit1000, deposit5000, deposit10000, deposit50000, deposit100000, deposittemp,  add_date, mod_date) VALUES  "
                                + "(@depositseq, @saleseq, @salecode, @deposit10, @deposit50, @deposit100, @deposit500, @deposit1000, @deposit5000, @deposit10000, @deposit50000, @deposit100000, @deposittemp, @add_date, @mod_date)";

                using (SQLiteCommand command = new SQLiteCommand(query, tempConn))
                {
                    command.Parameters.AddWithValue("@depositseq", deposit.Depositseq);
                    command.Parameters.AddWithValue("@saleseq", deposit.Saleseq);
                    command.Parameters.AddWithValue("@salecode", deposit.Salecode ?? string.Empty);
                    command.Parameters.AddWithValue("@deposit10", deposit.Deposit10);
                    command.Parameters.AddWithValue("@deposit50", deposit.Deposit50);
                    command.Parameters.AddWithValue("@deposit100", deposit.Deposit100);
                    command.Parameters.AddWithValue("@deposit500", deposit.Deposit500);
                    command.Parameters.AddWithValue("@deposit1000", deposit.Deposit1000);
                    command.Parameters.AddWithValue("@deposit5000", deposit.Deposit5000);
                    command.Parameters.AddWithValue("@deposit10000", deposit.Deposit10000);
                    command.Parameters.AddWithValue("@deposit50000", deposit.Deposit50000);
                    command.Parameters.AddWithValue("@deposit100000", deposit.Deposit100000);
                    command.Parameters.AddWithValue("@deposittemp", deposit.Deposittemp);
                    command.Parameters.AddWithValue("@add_date", deposit.Add_date ?? string.Empty);
                    command.Parameters.AddWithValue("@mod_date", deposit.Mod_date ?? string.Empty);
                    command.ExecuteNonQuery();
                }
                tempConn.Close();
            }
        }

        /// <summary>
        /// Runs the caller's SQL text as is, with no parameters, so any values must already be in
        /// the text. The result must expose, by name, every column the mapping reads, or the reader
        /// indexer throws; extra columns are ignored. Returns null when the connection was never
        /// set, and an empty list when the query yields no rows.
        /// </summary>
        public List<Deposit> ExcuteQuerySelect(string strQuery)
        {
            List<Deposit> depositList = null;
            if (_connection != null)
            {
                SQLiteConnection tempConn = null;
                tempConn = new SQLiteConnection(_connection.ConnectionString);
                tempConn.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, tempConn))
                {
                    depositList = new List<Deposit>();
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Unlike GetDepositData, this mapping does not read add_date or
                            // mod_date.
                            Deposit deposit = new Deposit
                            {
                                Depositseq = Convert.ToInt32(reader["depositseq"]),
                                Saleseq = Convert.ToInt32(reader["saleseq"]),
                                Salecode = reader["salecode"].ToString(),
                                Deposit10 = Convert.ToInt32(reader["deposit10"]),
                                Deposit50 = Convert.ToInt32(reader["deposit50"]),
                                Deposit100 = Convert.ToInt32(reader["deposit100"]),
                                Deposit500 = Convert.ToInt32(reader["deposit500"]),
                                Deposit1000 = Convert.ToInt32(reader["deposit1000"]),
                                Deposit5000 = Convert.ToInt32(reader["deposit5000"]),
                                Deposit10000 = Convert.ToInt32(reader["deposit10000"]),
                                Deposit50000 = Convert.ToInt32(reader["deposit50000"]),
                                Deposit100000 = Convert.ToInt32(reader["deposit100000"]),
                                Deposittemp = Convert.ToInt32(reader["deposittemp"])

                            };
                            depositList.Add(deposit);
                        }
                    }
                }
                tempConn.Close();
            }
            return depositList;
        }
    }
}
