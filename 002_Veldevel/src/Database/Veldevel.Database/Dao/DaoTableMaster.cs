/*
 * Creates and drops the SQLite table tbl_table_master, whose rows carry an auto-assigned id, a
 * name and a numeric type defaulting to 0.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    public class DaoTableMaster: IDao
    {
        /// <summary>
        /// Set by initTable; deleteTable copies its connection string.
        /// </summary>
        SQLiteConnection _connection;

        /// <summary>
        /// Creates the table if it is absent; unlike DaoPosSale, the connection stays open after
        /// the create, and any exception is only printed to the console.
        /// </summary>
        public void initTable(string connStr)
        {
            string strQuery =
                @"CREATE TABLE IF NOT EXISTS tbl_table_master (
					id			INTEGER NOT NULL,
					name		TEXT NOT NULL,
					type		INTEGER DEFAULT 0,	-- 종류 : 1층,2층, 배달/포장
					PRIMARY KEY(id AUTOINCREMENT)); ";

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
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        /// <summary>
        /// Drops tbl_table_master over a separate connection; does nothing until initTable has set
        /// _connection.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);

                connection.Open();

                using (var cmd = new SQLiteCommand("DROP TABLE tbl_table_master;", connection))
                {
                    cmd.ExecuteNonQuery();
                }

                connection.Close();
            }
        }
    }
}
