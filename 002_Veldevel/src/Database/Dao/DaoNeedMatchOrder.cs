/*
 * Keeps orders that still need a table match in tbl_needmatchorder. initTable sets _connection and
 * creates the table. Every other method opens a fresh connection from that connection string, and
 * returns 0 or null without doing anything if initTable hasn't run. InsertNeedMatchOrderInfo adds
 * rows, GetNeedMatchOrders lists those with status 0, and the update methods record a table.
 * GetTablesByPayOrderSeq joins rows with status 1 to the table and section tables.
 */
using Veldevel.Common;
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
	public class DaoNeedMatchOrder : IDao
	{
		/// <summary>
		/// Used only for its ConnectionString after initTable; its null check decides whether the
		/// other methods run.
		/// </summary>
		private SQLiteConnection _connection;

		/// <summary>
		/// CREATE TABLE IF NOT EXISTS leaves an existing table as it is, and no column check
		/// follows. Exceptions are printed and not rethrown.
		/// </summary>
		public void initTable(string connStr)
		{

			String strSql = @"CREATE TABLE IF NOT EXISTS tbl_needmatchorder (
					needmatchseq		INTEGER NOT NULL,								-- 순번 
					tableseq			INTEGER,		    	        -- 테이블순번
                    tablecode           TEXT,                           -- 매칭된 테이블코드
                    tablename           TEXT,                           -- 매칭된 테이블명
                    payorderseq         INTEGER,                        -- 오더주문순번
					status				INTEGER NOT NULL,		    	-- 상태
					saleslist			TEXT,					        -- 상품목록
                    totalprice			INTEGER NOT NULL DEFAULT 0,	    -- 상품총금액
                    ordertime           TEXT,                           -- 주문시간
                    add_date			TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(needmatchseq AUTOINCREMENT)); ";

            try
			{
				_connection = new SQLiteConnection(connStr);
				if (_connection != null)
				{
					_connection.Open();

					using (SQLiteCommand command = new SQLiteCommand(strSql, _connection))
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
			if(_connection != null)
			{
				SQLiteConnection conn = null;
				String strSql = "DROP TABLE tbl_needmatchorder;";
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				using (SQLiteCommand command = new SQLiteCommand(strSql, conn))
				{
					command.ExecuteNonQuery();
				}
				conn.Close();
			}
		}

		/// <summary>
		/// tableseq, status and totalprice go into the SQL text and the rest are bound. payorderseq
		/// arrives as a string but is stored under INTEGER affinity, so numeric text becomes an
		/// integer. Both date columns get the same local time, and the result is the new
		/// needmatchseq.
		/// </summary>
		public int InsertNeedMatchOrderInfo(int tableseq, string payorderesq, string tablename, string strSalesList, int totalprice, string ordertime, int status)
		{
			string query = string.Format(
							@"INSERT INTO tbl_needmatchorder (tableseq, tablename, payorderseq, status, saleslist, totalprice, ordertime, add_date, mod_date) 
                                            VALUES ('{0}', @tablename, @payorderseq,'{1}', @saleslist, '{2}', @ordertime, datetime('now', 'localtime'), datetime('now', 'localtime'));",
                          tableseq, status, totalprice);

			return ExcuteNonQuery(query,
				new SQLiteParameter("@tablename", tablename),
				new SQLiteParameter("@payorderseq", payorderesq),
				new SQLiteParameter("@saleslist", strSalesList),
				new SQLiteParameter("@ordertime", ordertime));
		}

		/// <summary>
		/// Records the chosen table and new status on the row keyed by needmatchseq; the result is
		/// a row id, not a change count.
		/// </summary>
		public int UpdateNeedMatchOrderInfo(int needmatchseq, int tableseq, string tablecode, string tablename, int status)
		{

			string query = string.Format(
							@"UPDATE tbl_needmatchorder SET status = '{0}', tableseq = '{1}', tablecode = @tablecode, tablename = @tablename, mod_date = datetime('now', 'localtime') WHERE needmatchseq = '{2}';",
							status, tableseq, needmatchseq);

			return ExcuteNonQuery(query, new SQLiteParameter("@tablecode", tablecode), new SQLiteParameter("@tablename", tablename));
		}

		/// <summary>
		/// Points every row with this payorderseq at tableseq and leaves status unchanged.
		/// </summary>
		public int UpdateNeedMatchOrderTableInfo(string payorderseq, int tableseq)
		{
			string query = string.Format(
							@"UPDATE tbl_needmatchorder SET tableseq = '{0}',  mod_date = datetime('now', 'localtime') WHERE  payorderseq = @payorderseq;",
							tableseq);

			return ExcuteNonQuery(query, new SQLiteParameter("@payorderseq", payorderseq));
		}

		/// <summary>
		/// Returns tables only where the match row has status 1, the table's useflag is 1, its
		/// section's deleteflag is 0 and tableseq is not 0. The result is null with no connection
		/// and an empty list when nothing matches.
		/// </summary>
		public List<Table> GetTablesByPayOrderSeq(string payorderseq)
		{
			List<Table> retTableList = null;
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				String strSql = @"SELECT * FROM tbl_table A, tbl_needmatchorder B, tbl_section C";
				strSql += " WHERE A.tableseq = B.tableseq AND B.status = '1' ";
				strSql += " AND A.sectionseq = C.sectionseq AND C.deleteflag = '0' AND A.useflag = '1' ";
				strSql += " AND A.tableseq != '0' AND B.payorderseq = @payorderseq";

				using (SQLiteCommand command = new SQLiteCommand(strSql, conn))
				{
					command.Parameters.AddWithValue("@payorderseq", payorderseq);
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						retTableList = new List<Table>();
						while (reader.Read())
						{
							Table returnTable = new Table
							{
								TableSeq = Convert.ToInt32(reader["tableseq"]),
								SectionSeq = Convert.ToInt32(reader["sectionseq"]),
								SectionCode = reader["sectioncode"].ToString(),
								SectionName = reader["sectionname"].ToString(),
								TableName = reader["tablename"].ToString(),
								TableCode = reader["tablecode"].ToString(),
								TableSort = Convert.ToInt32(reader["tablesort"]),
								LocationX = reader["locationx"].ToString(),
								LocationY = reader["locationy"].ToString(),
								Width = reader["width"].ToString(),
								Height = reader["height"].ToString(),
								Add_date = reader["add_date"].ToString(),
								Mod_date = reader["mod_date"].ToString(),
								Useflag = Convert.ToInt32(reader["useflag"])
							};

							retTableList.Add(returnTable);
						}
					}
				}
				conn.Close();

			}
			return retTableList;
		}

		/// <summary>
		/// Only status 0 rows are listed, so the status given at insert decides whether a new row
		/// appears here.
		/// </summary>
		public List<NeedMatchOrder> GetNeedMatchOrders()
		{
			string query = "SELECT * FROM tbl_needmatchorder WHERE status = '0' ";
			return ExcuteQuerySelect(query);
		}

		/// <summary>
		/// needmatchseq, tableseq, status and totalprice must be non-NULL, because Convert.ToInt32
		/// throws on DBNull.
		/// </summary>
		public List<NeedMatchOrder> ExcuteQuerySelect(String strQuery)
		{
			List<NeedMatchOrder> retNeedMatchList = null;
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
				{
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						retNeedMatchList = new List<NeedMatchOrder>();
						while (reader.Read())
						{
							NeedMatchOrder returnNeedMatch = new NeedMatchOrder
							{
								NeedMatchseq = Convert.ToInt32(reader["needmatchseq"]),
								TableSeq = Convert.ToInt32(reader["tableseq"]),
								PayOrderSeq = reader["payorderseq"].ToString(),
								Status = Convert.ToInt32(reader["status"]),
								SalesList = reader["saleslist"].ToString(),
								TotalPrice = Convert.ToInt32(reader["totalprice"]),
								OrderTime = reader["ordertime"].ToString(),
                                Tablecode = reader["tablecode"].ToString(),
                                TableName = reader["tablename"].ToString(),
								Add_date = reader["add_date"].ToString(),
								Mod_date = reader["mod_date"].ToString()
							};

							retNeedMatchList.Add(returnNeedMatch);
						}
					}
				}
				conn.Close();

			}
			return retNeedMatchList;
		}

		public int ExcuteNonQuery(String strQuery)
		{
			return ExcuteNonQuery(strQuery, new SQLiteParameter[0]);
		}

		/// <summary>
		/// Returns the connection's last inserted row id, not the number of changed rows. After an
		/// INSERT this is the new needmatchseq; after an UPDATE on this freshly opened connection
		/// it is 0.
		/// </summary>
		private int ExcuteNonQuery(String strQuery, params SQLiteParameter[] parameters)
		{
			int lastSeq = 0;
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
				{
					command.Parameters.AddRange(parameters);
					command.ExecuteNonQuery();
					lastSeq = (int)conn.LastInsertRowId;
				}
				conn.Close();

			}
			return lastSeq;
		}

	}
}
