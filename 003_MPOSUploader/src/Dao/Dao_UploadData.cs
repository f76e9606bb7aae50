/*
 * Maintains tbl_uploaddata, a queue of uploads. Each row holds a company number, a receipt code or
 * external order sequence, a data type and a status (per the schema comments: 0 waiting, 1
 * uploading, 2 done). init creates the table and keeps a connection object only as the source of
 * the connection string. Every later call opens, uses and closes its own connection. Rows are
 * inserted with status 0, selected while their status is 0, and updated by uploadseq.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Veldevel.Database.Model;

namespace MPOSUploader.Dao
{
	public class DaoUploadData : IDao
	{
		/// <summary>
		/// Set by init; while it is null every method does nothing: the select returns null, the
		/// insert returns 0 and the update is skipped.
		/// </summary>
		private SQLiteConnection _connection;

		private string constconnStr = string.Empty;

		public void init(string connStr)
		{
			// With AUTOINCREMENT, SQLite never reuses a uploadseq value, even after rows are
			// deleted.
			string text = "CREATE TABLE IF NOT EXISTS tbl_uploaddata (\r\n\t\t\t\t\tuploadseq   \tINTEGER NOT NULL,\t\t\t-- 순번\r\n\t\t\t\t\tcompanynum\t\tTEXT NOT NULL,\t\t\t\t-- 가맹점번호\r\n\t\t\t\t\tordercode\t\tTEXT,                       -- 영수증번호\r\n                    exorderseq      TEXT,                       -- 외부주문현황\r\n                    datatype        INTERGER NOT NULL DEFAULT 0,-- 매출타입 0 : 영수증      1 : 외부주문\r\n\t\t\t\t\tstatus\t\t\tINTEGER NOT NULL DEFAULT 0, -- 상태    0 : 업로드 필요  1 : 업로드중  2 : 완료\r\n\t\t\t\t\tadd_date\t\tTEXT,\t\t\t\t\t\t-- 등록일자 yyyy-MM-dd HH:mm:ss\r\n\t\t\t\t\tmod_date\t\tTEXT,\t\t\t\t\t\t-- 수정일자 yyyy-MM-dd HH:mm:ss\r\n\t\t\t\t\tPRIMARY KEY(uploadseq AUTOINCREMENT)); ";
			try
			{
				// Assigned before Open, so if opening or table creation fails the field is still
				// non-null and later calls open their own connections; errors here are only
				// written to the console.
				_connection = new SQLiteConnection(connStr);
				if (_connection != null)
				{
					_connection.Open();
					using (SQLiteCommand sQLiteCommand = new SQLiteCommand(text, _connection))
					{
						sQLiteCommand.ExecuteNonQuery();
					}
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
			// status is an INTEGER column, so SQLite applies numeric affinity and the text '0'
			// matches a stored 0.
			string strQuery = "SELECT * FROM tbl_uploaddata WHERE status = '0' ";
			return ExcuteQuerySelect(strQuery);
		}

		public List<UploadData> ExcuteQuerySelect(string strQuery)
		{
			// Null only when init never set _connection; a query that matches no rows returns an
			// empty list.
			List<UploadData> list = null;
			if (_connection != null)
			{
				SQLiteConnection connection = null;
				connection = new SQLiteConnection(_connection.ConnectionString);
				connection.Open();
				using (SQLiteCommand sQLiteCommand = new SQLiteCommand(strQuery, connection))
				{
					using (SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader())
					{
						list = new List<UploadData>();
						while (sQLiteDataReader.Read())
						{
							// NULL text columns are read as DBNull, whose ToString() is empty, so
							// Ordercode and Exorderseq are never null in the result.
							UploadData item = new UploadData
							{
								Uploadseq = Convert.ToInt32(sQLiteDataReader["uploadseq"]),
								Companynum = sQLiteDataReader["companynum"].ToString(),
								Ordercode = sQLiteDataReader["ordercode"].ToString(),
								Exorderseq = sQLiteDataReader["exorderseq"].ToString(),
								Datatype = Convert.ToInt32(sQLiteDataReader["datatype"]),
								Status = Convert.ToInt32(sQLiteDataReader["status"]),
								Add_date = sQLiteDataReader["add_date"].ToString(),
								Mod_date = sQLiteDataReader["mod_date"].ToString()
							};
							list.Add(item);
						}
					}
				}
				connection.Close();
			}
			return list;
		}

		public int InsertUploadData(string companynum, string ordercode, string exorderseq, int datatype)
		{
			// Returns the new uploadseq (this connection's LastInsertRowId), or 0 when init never
			// set a connection.
			int result = 0;
			if (_connection != null)
			{
				SQLiteConnection connection = null;
				connection = new SQLiteConnection(_connection.ConnectionString);
				connection.Open();
				// add_date is written as SQLite local time in yyyy-MM-dd HH:mm:ss form.
				string cmdText = ("INSERT INTO tbl_uploaddata (companynum, ordercode, exorderseq, datatype, status, add_date) VALUES  " + "(@companynum, @ordercode, @exorderseq, @datatype, @status, DATETIME('now', 'localtime'))");
				using (SQLiteCommand sQLiteCommand = new SQLiteCommand(cmdText, connection))
				{
					// Null arguments are stored as empty strings, so readers can test them with
					// string.IsNullOrEmpty either way.
					sQLiteCommand.Parameters.AddWithValue("@companynum", companynum ?? string.Empty);
					sQLiteCommand.Parameters.AddWithValue("@ordercode", ordercode ?? string.Empty);
					sQLiteCommand.Parameters.AddWithValue("@exorderseq", exorderseq ?? string.Empty);
					sQLiteCommand.Parameters.AddWithValue("@datatype", datatype);
					sQLiteCommand.Parameters.AddWithValue("@status", 0);
					sQLiteCommand.ExecuteNonQuery();
					result = (int)connection.LastInsertRowId;
				}
				connection.Close();
			}
			return result;
		}

		public void UpdateUploadData(int uploadseq, int status)
		{
			// Targets one row by uploadseq; an unknown seq updates nothing and raises no error.
			// mod_date is refreshed on every call, even when the status is unchanged.
			if (_connection != null)
			{
				SQLiteConnection connection = null;
				connection = new SQLiteConnection(_connection.ConnectionString);
				connection.Open();
				string cmdText = ("UPDATE tbl_uploaddata SET  status = @status, mod_date = DATETIME('now', 'localtime')" + " WHERE uploadseq  = @uploadseq");
				using (SQLiteCommand sQLiteCommand = new SQLiteCommand(cmdText, connection))
				{
					sQLiteCommand.Parameters.AddWithValue("@status", status);
					sQLiteCommand.Parameters.AddWithValue("@uploadseq", uploadseq);
					sQLiteCommand.ExecuteNonQuery();
				}
				connection.Close();
			}
		}
	}
}
