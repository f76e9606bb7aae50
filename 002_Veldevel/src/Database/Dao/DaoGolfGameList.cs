/*
 * Stores and updates per-table game list rows in the SQLite table tbl_golfgamelist. initTable must
 * run first: it creates the table if missing and keeps the connection object in _connection.
 * deleteTable reuses that object's connection string, and the select, insert and update methods
 * hand the object to the shared SQLite helper. Until initTable runs, _connection is null and
 * deleteTable does nothing. Text values are embedded after doubling single quotes, and timestamps
 * are formatted as local 24-hour yyyy-MM-dd HH:mm:ss.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    public class DaoGolfGameList : IDao
    {
        /// <summary>
        /// Set by initTable and left closed there; later methods only pass it on or read its
        /// connection string.
        /// </summary>
        private SQLiteConnection _connection = null;

        public void initTable(string connStr)
        {
			try
			{
				string sql = @"CREATE TABLE IF NOT EXISTS tbl_golfgamelist (
					listseq			INTEGER NOT NULL,				-- 순번
					gameseq			INTEGER NOT NULL DEFAULT 0,		-- 게임순번
					tableseq		INTEGER NOT NULL,				-- 테이블순번
					roomstatus		INTEGER NOT NULL DEFAULT 0,		-- 룸상태
					statusmessage	TEXT,							-- 룸메시지
					coursename		TEXT,							-- 코스명
					holenumber		INTEGER NOT NULL DEFAULT 0,		-- 홀번호
					usercount		INTEGER NOT NULL DEFAULT 0,		-- 이용인원
					ispaid			INTEGER NOT NULL DEFAULT 0,		-- 결제여부 0 : 미결제 1 : 결제
					add_date		TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date		TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(tableseq) REFERENCES tbl_golftable(tableseq),
					PRIMARY KEY(listseq AUTOINCREMENT)); ";

				// Stored in the field before opening, so if Open throws, the field still holds
				// this unopened connection.
				this._connection = new SQLiteConnection(connStr);

				if (this._connection != null)
				{
					this._connection.Open();

					using (SQLiteCommand command = new SQLiteCommand(sql, this._connection))
					{
						command.ExecuteNonQuery();
					}

					this._connection.Close();
				}
			}
			catch (Exception ex)
			{
				// Failures are only printed, so callers get no exception and cannot tell the table
				// may be missing.
				Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
			}
		}

        public void deleteTable()
        {
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                // A separate connection is opened from the saved string, so the field's own
                // connection is never reopened here.
                conn = new SQLiteConnection(this._connection.ConnectionString);
                conn.Open();

                // There is no IF EXISTS, so dropping a table that is already gone raises an SQLite
                // error to the caller.
                string query = "DROP TABLE tbl_golfgamelist;";
                using (SQLiteCommand command = new SQLiteCommand(query, conn))
                {
                    command.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        public List<GolfGameListModel> GetGameListByTableSeq(int tableSeq)
		{
			string query = $@"SELECT * FROM tbl_golfgamelist WHERE tableseq = {tableSeq};";

			return SQLite.Instance().ExecuteQuerySelect<GolfGameListModel>(query, this._connection);
		}


		public int InsertGameList(GolfGameListModel golfGameList)
        {
			// ispaid, mod_date and listseq are left out, so they get 0, NULL and the next
			// AUTOINCREMENT value. HH gives 24-hour time, so 2:05 PM is stored as 14:05:00.
			string query = $@"INSERT INTO tbl_golfgamelist 
				(gameseq, tableseq, roomstatus, statusmessage, coursename, holenumber, usercount, add_date) 
				VALUES 
				({golfGameList.GameSeq}, {golfGameList.TableSeq}, {golfGameList.RoomStatus}, '{EscapeSql(golfGameList.StatusMessage)}', '{EscapeSql(golfGameList.CourseName)}', {golfGameList.HoleNumber}, {golfGameList.UserCount}, '{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}');";

			return SQLite.Instance().ExecuteNonQuery(query, this._connection);
		}


		public int UpdateGameList(GolfGameListModel golfGameList)
		{
			// Overwrites every editable column except ispaid and add_date, and stamps mod_date.
			// The row is picked by ListSeq, so a ListSeq with no matching row changes nothing.
			string query = $@"UPDATE tbl_golfgamelist 
				SET gameseq = {golfGameList.GameSeq},
					tableseq = {golfGameList.TableSeq},
					roomstatus = {golfGameList.RoomStatus}, 
					statusmessage = '{EscapeSql(golfGameList.StatusMessage)}', 
					coursename = '{EscapeSql(golfGameList.CourseName)}', 
					holenumber = {golfGameList.HoleNumber}, 
					usercount = {golfGameList.UserCount}, 
					mod_date = '{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}' 
				WHERE listseq = {golfGameList.ListSeq};";

			return SQLite.Instance().ExecuteNonQuery(query, this._connection);
		}


		public int SetGameListPaidStatusByTableSeq(int tableSeq)
		{
			// Marks every row of the given table as paid at once, whatever its game. Nothing in
			// this class sets ispaid back to 0.
			string query = $"UPDATE tbl_golfgamelist SET ispaid = 1 WHERE tableseq = {tableSeq};";

			return SQLite.Instance().ExecuteNonQuery(query, this._connection);
		}

		/// <summary>
		/// Doubles each single quote so the text stays inside its SQL literal, e.g. it's becomes
		/// it''s. A null value stays null, and interpolating null yields an empty string, so the
		/// column receives '' rather than NULL.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value?.Replace("'", "''");
		}
	}
}
