/*
 * Keeps the golf store record in tbl_golfstore and syncs it with store data received from the
 * server. initTable creates the table and sets _connection, and the helper methods open a fresh
 * connection from its connection string for each call. SetGolfStoreInfo reads the stored rows
 * first and treats the first one as the current store. Depending on what differs, it then inserts,
 * swaps or updates that row.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace Veldevel.Database.Dao
{
    public class DaoGolfStore : IDao
    {
        private SQLiteConnection _connection = null;

		public void initTable(string connStr)
		{
			try
			{
				string sql = @"CREATE TABLE IF NOT EXISTS tbl_golfstore (
			        storecode				TEXT NOT NULL,				-- 골프매장코드
					storename				TEXT NOT NULL,				-- 골프매장명
                    storeroomnbr            INTEGER NOT NULL DEFAULT 0, -- 골프게임방 수
					currentdate				TEXT NOT NULL,		        -- 골프매장정보 수신일자
					add_date				TEXT,						-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date				TEXT,						-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(storecode)); ";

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
				Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
			}
		}

		public void deleteTable()
		{
			if (this._connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(this._connection.ConnectionString);
				conn.Open();

				string query = "DROP TABLE tbl_golfstore;";
				using (SQLiteCommand command = new SQLiteCommand(query, conn))
				{
					command.ExecuteNonQuery();
				}

				conn.Close();
			}
		}

		// 골프매장정보 서버 응답 받은 데이터 삽입
		public void SetGolfStoreInfo(GolfStoreInfo storeData)
		{
			// Stays empty when the stored row already matches the incoming data in every compared
			// field.
			string query = "";
            // Requires initTable to have run, because a null list from ExcuteQuerySelect would
            // make FirstOrDefault throw.
            var strString = GetGolfStoreInfo().FirstOrDefault();
			// No stored row yet, so the incoming store is inserted with add_date set to now and
			// mod_date left NULL.
			if (strString == null)
			{
                query = "INSERT INTO tbl_golfstore \r\n" +
                        "                        (storecode, storename, storeroomnbr, currentdate, add_date)\r\n" +
                        "                     VALUES ";
				query += $"('{EscapeSql(storeData.StoreCode)}','{EscapeSql(storeData.StoreName)}','{storeData.StoreRoomNbr}','{EscapeSql(storeData.CurrentDate)}',DATETIME('now', 'localtime'))";
			}
			else if (strString.StoreCode != storeData.StoreCode)
			{
				// A different store code is the primary key, so the old row is deleted first and
				// the new store is inserted in its place.
				query = $"DELETE FROM tbl_golfstore WHERE storecode = '{EscapeSql(strString.StoreCode)}';";
				ExcuteNonQuery(query);

                query = "INSERT INTO tbl_golfstore \r\n" +
                        "                        (storecode, storename, storeroomnbr, currentdate, add_date)\r\n" +
                        "                     VALUES ";
				query += $"('{EscapeSql(storeData.StoreCode)}','{EscapeSql(storeData.StoreName)}','{storeData.StoreRoomNbr}','{EscapeSql(storeData.CurrentDate)}',DATETIME('now', 'localtime'))";
			}
			else if(strString.StoreName != storeData.StoreName || strString.StoreRoomNbr != storeData.StoreRoomNbr || strString.CurrentDate != storeData.CurrentDate)
			{
				query = @"UPDATE tbl_golfstore SET " +
				        $"storename = '{EscapeSql(storeData.StoreName)}', storeroomnbr = '{storeData.StoreRoomNbr}', currentdate = '{EscapeSql(storeData.CurrentDate)}', mod_date = DATETIME('now', 'localtime') " +
						$"WHERE storecode = '{EscapeSql(strString.StoreCode)}';";

			}

			// Runs the single pending statement; in the unchanged case, query is still the empty
			// string here.
			ExcuteNonQuery(query);
		}

		public List<GolfStoreInfo> GetGolfStoreInfo()
		{
			string query = "SELECT * FROM tbl_golfstore;";

			return ExcuteQuerySelect(query);
		}

		// TBL 쿼리문 전달
		public List<GolfStoreInfo> ExcuteQuerySelect(string strQuery)
		{
			// Null when there is no connection, an empty list when the table has no rows.
			List<GolfStoreInfo> list = null;

			if (this._connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(this._connection.ConnectionString);
				conn.Open();

				using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
				using (SQLiteDataReader reader = command.ExecuteReader())
				{
					list = new List<GolfStoreInfo>();
					while (reader.Read())
					{
						// mod_date is NULL until the first update, so Mod_Date reads as an empty
						// string for a freshly inserted store.
						var item = new GolfStoreInfo
						{
							StoreCode = reader["storecode"].ToString(),
							StoreName = reader["storename"].ToString(),
                            StoreRoomNbr = Convert.ToInt32(reader["storeroomnbr"]),
							CurrentDate = reader["currentdate"].ToString(),
							Add_Date = reader["add_date"].ToString(),
							Mod_Date = reader["mod_date"].ToString()
						};
						list.Add(item);
					}
				}
				conn.Close();
			}
			return list;
		}

		public int ExcuteNonQuery(string strQuery)
		{
			// Returns the number of affected rows, or 0 without a connection.
			int result = 0;
			if (this._connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(this._connection.ConnectionString);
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
		/// Doubles single quotes for embedding in SQL literals; a null value stays null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value?.Replace("'", "''");
		}
	}
}
