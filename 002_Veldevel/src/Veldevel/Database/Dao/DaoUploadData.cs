/*
 * Keeps a queue of items to upload in tbl_uploaddata. InsertUploadData adds a row with status 0,
 * GetUploadList returns every row still at 0, and UpdateUploadData sets a row to 1 and stamps
 * mod_date once it is done. initTable must run first: it creates the table and keeps the
 * connection whose string each later call uses to open its own connection.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
	public class DaoUploadData : IDao
	{
		/// <summary>
		/// Set only by initTable; while it is null, the methods below do nothing and return null or
		/// 0.
		/// </summary>
		private SQLiteConnection _connection;
		private string constconnStr = string.Empty;
		// 데이터 엑세스
		public void initTable(string connStr)
		{
			string qur = @"CREATE TABLE IF NOT EXISTS tbl_uploaddata (
					uploadseq   	INTEGER NOT NULL,			-- 순번
					companynum		TEXT NOT NULL,				-- 가맹점번호
					ordercode		TEXT,                       -- 영수증번호
                    exorderseq      TEXT,                       -- 외부주문현황
                    datatype        INTERGER NOT NULL DEFAULT 0,-- 매출타입 0 : 영수증      1 : 외부주문
					status			INTEGER NOT NULL DEFAULT 0, -- 상태    0 : 업로드 필요  1 : 완료
					add_date		TEXT,						-- 등록일자 yyyy-MM-dd HH:mm:ss
					mod_date		TEXT,						-- 수정일자 yyyy-MM-dd HH:mm:ss
					PRIMARY KEY(uploadseq AUTOINCREMENT)); ";
			try
			{
				_connection = new SQLiteConnection(connStr);
				if (_connection != null)
				{
					// 열기
					_connection.Open();
					using (SQLiteCommand cmd = new SQLiteCommand(qur, _connection))
					{
						cmd.ExecuteNonQuery();
					}
					// 닫기
					_connection.Close();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
			}
		}

		public List<UploadData> GetUploadList()
		{
			string qur = @"SELECT * FROM tbl_uploaddata WHERE status = '0' ";
			return ExcuteQuerySelect(qur);
		}

		/// <summary>
		/// Maps each row to UploadData on a fresh connection; returns null without a connection and
		/// an empty list when nothing matches. It takes no parameters, so any values must already
		/// be in the query text.
		/// </summary>
		public List<UploadData> ExcuteQuerySelect(string strQuery)
		{
			List<UploadData> sectionNode = null;
			if (_connection != null)
			{
				SQLiteConnection sqlite_connection = null;
				sqlite_connection = new SQLiteConnection(_connection.ConnectionString);
				// 열기
				sqlite_connection.Open();
				using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlite_connection))
				{
					using (SQLiteDataReader reader = cmd.ExecuteReader())
					{
						sectionNode = new List<UploadData>();
						while (reader.Read())
						{
							UploadData _dtl = new UploadData()
							{
								Uploadseq = Convert.ToInt32(reader["uploadseq"]),
								Companynum = reader["companynum"].ToString(),
								Ordercode = reader["ordercode"].ToString(),
								Exorderseq = reader["exorderseq"].ToString(),
								Datatype = Convert.ToInt32(reader["datatype"]),
								Status = Convert.ToInt32(reader["status"]),
								Add_date = reader["add_date"].ToString(),
								Mod_date = reader["mod_date"].ToString()
							};
							sectionNode.Add(_dtl);
						}
					}
				}
				sqlite_connection.Close();
			}
			return sectionNode;
		}

		/// <summary>
		/// Queues one row with status 0 and the current local time, storing null strings as empty.
		/// Returns the new uploadseq, read from LastInsertRowId on the same connection right after
		/// the insert; this is the key to pass to UpdateUploadData.
		/// </summary>
		public int InsertUploadData(string companynum, string ordercode, string exorderseq, int datatype)
		{
			int lastInsertedId = 0;

			if (_connection != null)
			{
				SQLiteConnection sqlite_connection = null;
				sqlite_connection = new SQLiteConnection(_connection.ConnectionString);

				sqlite_connection.Open();
				string strQuery = @"INSERT INTO tbl_uploaddata (companynum, ordercode, exorderseq, datatype, status, add_date) VALUES  ";
				strQuery += string.Format("(@companynum,@ordercode,@exorderseq,@datatype,'{0}', DATETIME('now', 'localtime'))", 0);
				using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlite_connection))
				{
					cmd.Parameters.AddWithValue("@companynum", companynum ?? string.Empty);
					cmd.Parameters.AddWithValue("@ordercode", ordercode ?? string.Empty);
					cmd.Parameters.AddWithValue("@exorderseq", exorderseq ?? string.Empty);
					cmd.Parameters.AddWithValue("@datatype", datatype);
					cmd.ExecuteNonQuery();
					lastInsertedId = (int)sqlite_connection.LastInsertRowId;
				}
				sqlite_connection.Close();
			}
			return lastInsertedId;

		}

		public void UpdateUploadData(int uploadseq)
		{
			if (_connection != null)
			{
				SQLiteConnection sqlite_connection = null;
				sqlite_connection = new SQLiteConnection(_connection.ConnectionString);

				sqlite_connection.Open();
				// Marks the row done with status 1 and stamps mod_date; an unknown uploadseq
				// changes nothing.
				string strQuery = string.Format(@"UPDATE tbl_uploaddata SET  status = '{0}', mod_date = DATETIME('now', 'localtime')", 1);
				strQuery += string.Format(@" WHERE uploadseq  = '{0}'", uploadseq);

				using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlite_connection))
				{
					cmd.ExecuteNonQuery();
				}
				sqlite_connection.Close();
			}
		}

		/// <summary>
		/// Drops the table; SQLite raises an error if the table is absent, and nothing here catches
		/// it.
		/// </summary>
		public void deleteTable()
		{
			if (_connection != null)
			{
				SQLiteConnection sqlite_connection = null;
				sqlite_connection = new SQLiteConnection(_connection.ConnectionString);
				// 열기
				sqlite_connection.Open();
				using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE tbl_uploaddata;", sqlite_connection))
				{
					cmd.ExecuteNonQuery();
				}
				sqlite_connection.Close();
			}
		}
	}
}
