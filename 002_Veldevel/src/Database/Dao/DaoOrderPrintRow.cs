/*
 * Stores the printed lines of an order's receipt in a SQLite table, one row per item or option
 * with its code, name, unit cost, count, total price and print position. initTable has to run
 * first: it creates the table and keeps a connection whose connection string every database method
 * reuses to open, use and close its own connection. Until then those methods do nothing and the
 * selects return null. Writes are parameterized inserts, updates, deletes by order and
 * insert-or-replace upserts, either single or batched in one transaction. Every read goes through
 * one private select helper that maps each record into an OrderPrintRow.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
	public class DaoOrderPrintRow :IDao
	{
		/// <summary>
		/// Assigned only in initTable and closed right after the CREATE. It serves just as a source
		/// of the connection string, and null means initTable has not yet assigned it.
		/// </summary>
		private SQLiteConnection _connection;

		public void initTable(string connStr)
		{
			// IF NOT EXISTS keeps an existing table and its rows on repeated calls. printrowseq is
			// filled by AUTOINCREMENT when omitted, and status defaults to 1.
			var query = @"CREATE TABLE IF NOT EXISTS tbl_order_printrow (
					printrowseq			INTEGER NOT NULL,			-- 상품내역순서
					orderseq			INTEGER NOT NULL,			-- 주문순서
					ordercode			TEXT NOT NULL,				-- 주문코드
					receiptrowno		INTEGER NOT NULL DEFAULT 0, -- 영수증 출력순서
					typeflag			INTEGER NOT NULL DEFAULT 0,	-- 상품/옵션구분
					rowseq				INTEGER NOT NULL,   		-- 상품/옵션seq
					rowcode				TEXT    NOT NULL,			-- 상품/옵션코드
					rowname				TEXT,						-- 상품/옵션명
					rowcost				INTEGER NOT NULL DEFAULT 0, -- 상품/옵션단가
					rowcount			INTEGER,					-- 상품/옵션수량
					rowprice			INTEGER NOT NULL DEFAULT 0,	-- 상품/옵션총금액
					status				INTEGER NOT NULL DEFAULT 1,	-- 상태
					add_date			TEXT,						-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,						-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(orderseq) REFERENCES tbl_order(orderseq),
					PRIMARY KEY(printrowseq AUTOINCREMENT));";
			try
			{
				_connection = new SQLiteConnection(connStr);
				if (_connection != null)
				{
					_connection.Open();
					using (SQLiteCommand cmd = new SQLiteCommand(query, _connection))
					{
						cmd.ExecuteNonQuery();
					}
					_connection.Close();
				}
			}
			catch (Exception ex)
			{
				// Failures are only written to the console, so the caller gets no exception or
				// return value to react to.
				Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
			}
		}

		/// <summary>
		/// The DROP has no IF EXISTS, so calling this when the table is missing throws from
		/// ExecuteNonQuery. After a drop, writes fail until initTable recreates the table.
		/// </summary>
		public void deleteTable()
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE tbl_order_printrow;", conn))
				{
					cmd.ExecuteNonQuery();
				}

				conn.Close();
			}
		}

		/// <summary>
		/// Returns the new printrowseq, or 0 when initTable has not assigned the connection. For
		/// example, if the last key handed out was 41, this row gets 42 and 42 is returned. Null
		/// strings are stored as empty strings, add_date comes from SQLite's local clock and
		/// mod_date stays NULL.
		/// </summary>
		public int InsertOrderPrintRowData(int orderseq, string ordercode, int receiptrowno, int typeflag, int rowseq, string rowcode, string rowname, int rowcost, int rowcount, int rowprice, int status)
		{
			int queryResult = 0;
			if (_connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				string query = "INSERT INTO tbl_order_printrow (orderseq, ordercode, receiptrowno, typeflag, rowseq, rowcode, rowname, rowcost, rowcount, rowprice, status, add_date) VALUES  ";
				query += "(@orderseq,@ordercode,@receiptrowno,@typeflag,@rowseq,@rowcode,@rowname,@rowcost,@rowcount,@rowprice,@status, DATETIME('now', 'localtime'))";

				using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
				{
					cmd.Parameters.AddWithValue("@orderseq", orderseq);
					cmd.Parameters.AddWithValue("@ordercode", ordercode ?? string.Empty);
					cmd.Parameters.AddWithValue("@receiptrowno", receiptrowno);
					cmd.Parameters.AddWithValue("@typeflag", typeflag);
					cmd.Parameters.AddWithValue("@rowseq", rowseq);
					cmd.Parameters.AddWithValue("@rowcode", rowcode ?? string.Empty);
					cmd.Parameters.AddWithValue("@rowname", rowname ?? string.Empty);
					cmd.Parameters.AddWithValue("@rowcost", rowcost);
					cmd.Parameters.AddWithValue("@rowcount", rowcount);
					cmd.Parameters.AddWithValue("@rowprice", rowprice);
					cmd.Parameters.AddWithValue("@status", status);
					cmd.ExecuteNonQuery();

					// LastInsertRowId is tracked per connection, so it has to be read on this same
					// connection before it is closed.
					queryResult = (int)conn.LastInsertRowId;
				}
				conn.Close();
			}
			return queryResult;
		}
		
		/// <summary>
		/// Overwrites every column except add_date on the row matching printrowseq and stamps
		/// mod_date. If no row matches, nothing changes and no error is raised.
		/// </summary>
		public void UpdateOrderPrintRowData(int printrowseq, int orderseq, string ordercode, int receiptrowno, int typeflag, int rowseq, string rowcode, string rowname, int rowcost, int rowcount, int rowprice, int status)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				string query = $"UPDATE tbl_order_printrow ";
				query += " SET typeflag = @typeflag, rowseq = @rowseq, rowcode = @rowcode, rowname = @rowname, rowcost = @rowcost, rowcount = @rowcount, rowprice = @rowprice, receiptrowno = @receiptrowno , orderseq = @orderseq, ordercode = @ordercode, status = @status, mod_date = DATETIME('now', 'localtime')";
				query += " WHERE printrowseq = @printrowseq";
				using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
				{
					cmd.Parameters.AddWithValue("@typeflag", typeflag);
					cmd.Parameters.AddWithValue("@rowseq", rowseq);
					cmd.Parameters.AddWithValue("@rowcode", rowcode ?? string.Empty);
					cmd.Parameters.AddWithValue("@rowname", rowname ?? string.Empty);
					cmd.Parameters.AddWithValue("@rowcost", rowcost);
					cmd.Parameters.AddWithValue("@rowcount", rowcount);
					cmd.Parameters.AddWithValue("@rowprice", rowprice);
					cmd.Parameters.AddWithValue("@receiptrowno", receiptrowno);
					cmd.Parameters.AddWithValue("@orderseq", orderseq);
					cmd.Parameters.AddWithValue("@ordercode", ordercode ?? string.Empty);
					cmd.Parameters.AddWithValue("@status", status);
					cmd.Parameters.AddWithValue("@printrowseq", printrowseq);
					cmd.ExecuteNonQuery();
				}
				conn.Close();
			}
		}

		/// <summary>
		/// Rows come back in receiptrowno order, which is the print order of one order's receipt.
		/// </summary>
		public List<OrderPrintRow> GetReceiptPrintRowList(string ordercode)
		{
			string query = "SELECT * FROM tbl_order_printrow ";
			query += "WHERE  ordercode = @ordercode ORDER BY receiptrowno ASC ";
			return ExcuteQuerySelect(query, new[] { new SQLiteParameter("@ordercode", ordercode ?? string.Empty) });
		}

		/// <summary>
		/// This is a prefix match: saledate "ABC" matches ordercode "ABC001". Any % or _ inside
		/// saledate also acts as a wildcard, and a null or empty saledate matches every row.
		/// </summary>
		public List<OrderPrintRow> GetUploadReceiptPrintRowList(string saledate)
		{
			string query = "SELECT * FROM tbl_order_printrow ";
			query += "WHERE  ordercode like @saledate || '%' ";
			return ExcuteQuerySelect(query, new[] { new SQLiteParameter("@saledate", saledate ?? string.Empty) });
		}
		/// <summary>
		/// Returns every row with no ORDER BY, so the row order is whatever SQLite yields.
		/// </summary>
		public List<OrderPrintRow> GetReceiptPrintRowListAll()
		{
			string query = "SELECT * FROM tbl_order_printrow ";
			return ExcuteQuerySelect(query);
		}

		/// <summary>
		/// Removes all print rows of one order at once, matched on orderseq rather than on the row
		/// key.
		/// </summary>
		public void DeleteOrderPrintRowData(int orderseq)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				string query = "DELETE FROM tbl_order_printrow   ";
				query += "WHERE orderseq = @orderseq ";
				using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
				{
					cmd.Parameters.AddWithValue("@orderseq", orderseq);
					cmd.ExecuteNonQuery();
				}
				conn.Close();
			}
		}

		/// <summary>
		/// INSERT OR REPLACE on printrowseq deletes any row with the same key and writes this one
		/// in its place. Both dates come from the object, so a null Add_date is stored as an empty
		/// string, not as a timestamp.
		/// </summary>
		public void SetOrderPrintRowInfo(OrderPrintRow orderPrintRow)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				string query = "INSERT OR REPLACE INTO tbl_order_printrow (printrowseq, orderseq, ordercode, receiptrowno, typeflag, rowseq, rowcode, rowname, rowcost, rowcount, rowprice, status,  add_date, mod_date) VALUES  ";
				query += "(@printrowseq,@orderseq,@ordercode,@receiptrowno,@typeflag,@rowseq,@rowcode,@rowname,@rowcost,@rowcount,@rowprice,@status,@add_date,@mod_date)";
				using (SQLiteCommand cmd = new SQLiteCommand(query, conn))
				{
					AddOrderPrintRowParameters(cmd, orderPrintRow);
					cmd.ExecuteNonQuery();
				}
				conn.Close();
			}
		}

		/// <summary>
		/// All rows are written in one transaction. If any row throws, the transaction is disposed
		/// without Commit and none of the batch is kept. An empty list commits nothing, and a null
		/// list throws at the foreach.
		/// </summary>
		public void SetOrderPrintRowListInfo(List<OrderPrintRow> orderPrintRowList)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				string query = "INSERT OR REPLACE INTO tbl_order_printrow (printrowseq, orderseq, ordercode, receiptrowno, typeflag, rowseq, rowcode, rowname, rowcost, rowcount, rowprice, status,  add_date, mod_date) VALUES  ";
				query += "(@printrowseq,@orderseq,@ordercode,@receiptrowno,@typeflag,@rowseq,@rowcode,@rowname,@rowcost,@rowcount,@rowprice,@status,@add_date,@mod_date)";
				using (SQLiteTransaction transaction = conn.BeginTransaction())
				{
					using (SQLiteCommand cmd = new SQLiteCommand(query, conn, transaction))
					{
						foreach (OrderPrintRow orderPrintRow in orderPrintRowList)
						{
							// The command is reused for every row. Clearing first stops
							// AddWithValue from appending a second set of parameters with the same
							// names.
							cmd.Parameters.Clear();
							AddOrderPrintRowParameters(cmd, orderPrintRow);
							cmd.ExecuteNonQuery();
						}
					}
					transaction.Commit();
				}
				conn.Close();
			}
		}

		/// <summary>
		/// Shared by both upsert methods so they bind columns identically. Null strings become
		/// empty strings, so a row written here reads back with "" rather than null.
		/// </summary>
		private static void AddOrderPrintRowParameters(SQLiteCommand cmd, OrderPrintRow orderPrintRow)
		{
			cmd.Parameters.AddWithValue("@printrowseq", orderPrintRow.Printrowseq);
			cmd.Parameters.AddWithValue("@orderseq", orderPrintRow.Orderseq);
			cmd.Parameters.AddWithValue("@ordercode", (object)orderPrintRow.Ordercode ?? string.Empty);
			cmd.Parameters.AddWithValue("@receiptrowno", orderPrintRow.Receiptrowno);
			cmd.Parameters.AddWithValue("@typeflag", orderPrintRow.Typeflag);
			cmd.Parameters.AddWithValue("@rowseq", orderPrintRow.Rowseq);
			cmd.Parameters.AddWithValue("@rowcode", (object)orderPrintRow.Rowcode ?? string.Empty);
			cmd.Parameters.AddWithValue("@rowname", (object)orderPrintRow.Rowname ?? string.Empty);
			cmd.Parameters.AddWithValue("@rowcost", orderPrintRow.Rowcost);
			cmd.Parameters.AddWithValue("@rowcount", orderPrintRow.Rowcount);
			cmd.Parameters.AddWithValue("@rowprice", orderPrintRow.Rowprice);
			cmd.Parameters.AddWithValue("@status", orderPrintRow.Status);
			cmd.Parameters.AddWithValue("@add_date", (object)orderPrintRow.Add_date ?? string.Empty);
			cmd.Parameters.AddWithValue("@mod_date", (object)orderPrintRow.Mod_date ?? string.Empty);
		}

		/// <summary>
		/// Runs any SQL without parameters. The query must return every table column, because the
		/// mapping reads each one by name.
		/// </summary>
		public List<OrderPrintRow> ExcuteQuerySelect(string strQuery)
		{
			return ExcuteQuerySelect(strQuery, null);
		}

		private List<OrderPrintRow> ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
		{
			// Stays null when there is no connection. A query that matches nothing returns an
			// empty list instead, so callers can tell the two apart.
			List<OrderPrintRow> returnList = null;
			if (_connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				using (SQLiteCommand cmd = new SQLiteCommand(strQuery, conn))
				{
					if (parameters != null)
					{
						cmd.Parameters.AddRange(parameters);
					}
					using (SQLiteDataReader rdr = cmd.ExecuteReader())
					{
						returnList = new List<OrderPrintRow>();
						while (rdr.Read())
						{
							// ToString on a NULL column gives "", so NULL rowname or mod_date read
							// back as empty strings. Convert.ToInt32 throws on NULL, so each
							// integer column must hold a value. The nullable rowcount relies on
							// the insert and upsert paths here always supplying one.
							OrderPrintRow orderPrintRow = new OrderPrintRow
							{
								Printrowseq = Convert.ToInt32(rdr["printrowseq"]),
								Orderseq = Convert.ToInt32(rdr["orderseq"]),
								Ordercode = rdr["ordercode"].ToString(),
								Receiptrowno = Convert.ToInt32(rdr["receiptrowno"]),
								Typeflag = Convert.ToInt32(rdr["typeflag"]),
								Rowseq = Convert.ToInt32(rdr["rowseq"]),
								Rowcode = rdr["rowcode"].ToString(),
								Rowname = rdr["rowname"].ToString(),
								Rowcost = Convert.ToInt32(rdr["rowcost"]),
								Rowcount = Convert.ToInt32(rdr["rowcount"]),
								Rowprice = Convert.ToInt32(rdr["rowprice"]),																																
								Status = Convert.ToInt32(rdr["status"]),
								Add_date = rdr["add_date"].ToString(),
								Mod_date = rdr["mod_date"].ToString()
							};

							returnList.Add(orderPrintRow);
						}
					}
				}
				conn.Close();
			}
			return returnList;
		}
	}
}
