/*
 * Stores orders received from outside sources in the SQLite table tbl_externorder and reads them
 * back as ExternOrder objects. initTable must run first: it sets _connection, creates the table
 * and then calls UpdateTable to add any missing columns. Every other method takes only the
 * connection string from _connection, opens its own connection for one statement and closes it, so
 * until initTable has run they do nothing and return 0 or null. All list reads go through the
 * private ExcuteQuerySelect. GetLastOrderReceiptNo and GetAllExOrderInfoBySaleduration both read
 * the first eight characters of exordercode as a prefix to match on.
 */
using Veldevel.Common;
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace Veldevel.Database.Dao
{
	public class DaoExternOrder : IDao
	{
		/// <summary>
		/// After initTable closes this connection, only its ConnectionString is used; every method
		/// tests it for null to decide whether to run.
		/// </summary>
		private SQLiteConnection _connection;

		/// <summary>
		/// Opens the connection only to run CREATE TABLE IF NOT EXISTS, so an existing table keeps
		/// its rows. UpdateTable then runs after the close and opens its own connection. Any
		/// exception, including one from UpdateTable, is printed to the console and not rethrown.
		/// </summary>
		public void initTable(string connStr)
		{

			String strSql = @"CREATE TABLE IF NOT EXISTS tbl_externorder (
					exorderseq			INTEGER NOT NULL,								-- 외부주문순번
                    exordercode         TEXT,                           -- 외부주문코드
                	saleseq				INTEGER,        				-- 영업순번
					ordertype		    INTEGER	NOT NULL DEFAULT 1,		-- 주문타입
					ordertime		    TEXT,					        	-- 주문시간
					callnum		        TEXT,       				    -- 연락처
					address			    TEXT,       					-- 배달주소
					requestmemo		    TEXT,	        				-- 요청사항
					payamount		    TEXT,	        				-- 고객결제금액
					products		    TEXT,       			        -- 상품리스트
              		deliveryamount	    TEXT,               	    	-- 배달금액
               		comname		    	TEXT,                   		-- 배달대행사
					ordernumber		    TEXT,		                    -- 주문번호
					deliverynumber      TEXT,                   		-- 배달번호
			        status				INTEGER	NOT NULL DEFAULT 1,		-- 주문상태
					add_date			TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(exorderseq AUTOINCREMENT));";

			try
			{
				// _connection is set before Open, so it stays non-null even if opening or creating
				// the table throws.
				_connection = new SQLiteConnection(connStr);
				if (_connection != null)
				{
					_connection.Open();

					using (SQLiteCommand command = new SQLiteCommand(strSql, _connection))
					{
						command.ExecuteNonQuery();
					}
					_connection.Close();
					UpdateTable();
				}

			}
			catch (Exception ex)
			{
				Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
			}
		}

		/// <summary>
		/// The DROP has no IF EXISTS, so SQLite raises an error when the table is missing, and
		/// nothing here catches it.
		/// </summary>
		public void deleteTable()
		{
			if(_connection != null)
			{
				SQLiteConnection conn = null;
				String strSql = "DROP TABLE tbl_externorder;";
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
		/// Returns the receipt number in the newest order code that starts with saledate. The
		/// result is 0 when saledate is empty, when nothing matches, or when any step throws.
		/// </summary>
		public int GetLastOrderReceiptNo(string saledate)
		{
			int orderReceiptNo = 0;

			if (saledate == "") return 0;

			try
			{
				if (_connection != null)
				{
					SQLiteConnection conn = null;
					conn = new SQLiteConnection(_connection.ConnectionString);
					conn.Open();
					// The LIKE pattern matches codes that begin with saledate. Sorting by
					// exorderseq DESC with LIMIT 1 picks the match inserted last, not the one with
					// the largest code.
					using (SQLiteCommand command = new SQLiteCommand("SELECT * FROM tbl_externorder WHERE exordercode like @saledate || '%' ORDER BY exorderseq DESC LIMIT 1", conn))
					{
						command.Parameters.AddWithValue("@saledate", saledate);
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								var retVal = new ExternOrder
								{
									Exorderseq = Convert.ToInt32(reader["exorderseq"]),
									Exordercode = reader["exordercode"].ToString(),
									Saleseq = Convert.ToInt32(reader["saleseq"]),
									Ordertype = Convert.ToInt32(reader["ordertype"]),
									Ordertime = reader["ordertime"].ToString(),
									Callnum = reader["callnum"].ToString(),
									Address = reader["address"].ToString(),
									Requestmemo = reader["requestmemo"].ToString(),
									Payamount = reader["payamount"].ToString(),
									Products = reader["products"].ToString(),
									Deliveryamount = reader["deliveryamount"].ToString(),
									Ordernumber = reader["ordernumber"].ToString(),
									Deliverynumber = reader["deliverynumber"].ToString(),
									Comname = reader["comname"].ToString(),
									Status = Convert.ToInt32(reader["status"]),
									Add_date = reader["add_date"].ToString(),
									Mod_date = reader["mod_date"].ToString()
								};

								// Takes the five characters from index 8. For example, characters
								// 8 to 12 of "00042" give 42. A code shorter than 13 characters,
								// or with non-digits there, throws, and the catch below logs it
								// and returns 0.
								orderReceiptNo = Convert.ToInt32(retVal.Exordercode.Substring(8, 5));
							}
						}
					}
					conn.Close();
				}
			}
			catch(Exception ex) { MakeLog.consoleLog(ex.ToString()); }
			
			return orderReceiptNo;
		}

		/// <summary>
		/// A negative ordertype drops the order type condition and status -2 drops the status
		/// condition. For example, ordertype 1 with status -2 gives WHERE ordertype = '1', and
		/// ordertype -1 with status 3 gives WHERE status = '3'. The quoted numbers still match the
		/// INTEGER columns because SQLite applies the column's affinity when comparing.
		/// </summary>
		public List<ExternOrder> GetAllExOrderInfo(int ordertype, int status)
		{
			// -1 : 전체
			// -2 : 전체
			// 배달주문 : 1
			// 포장주문 : 2
			string query = "SELECT * FROM tbl_externorder ";
			if (ordertype >= 0)
			{
				query += string.Format(" WHERE ordertype = '{0}' ", ordertype);
				if (status != -2) query += string.Format(" AND status = '{0}' ", status);
			}
			else {
				if (status != -2) query += string.Format(" WHERE status = '{0}' ", status);
			}

			query += " ORDER BY exorderseq DESC ";

			return ExcuteQuerySelect(query);
		}

		/// <summary>
		/// SQLite counts position 0 as one place before the first character, so
		/// SUBSTR(exordercode,0,9) yields the first eight characters. BETWEEN is inclusive and
		/// compares text here, so both bounds must have the same fixed width as that prefix. Rows
		/// with status -1 are left out, and with no ORDER BY the row order is up to SQLite.
		/// </summary>
		public List<ExternOrder> GetAllExOrderInfoBySaleduration(string startdate, string enddate)
		{
			string query = "SELECT * FROM tbl_externorder ";
			query += " WHERE SUBSTR(exordercode,0,9) BETWEEN @startdate AND @enddate AND status != '-1' ";

			return ExcuteQuerySelect(query,
				new SQLiteParameter("@startdate", startdate),
				new SQLiteParameter("@enddate", enddate));
		}

		/// <summary>
		/// The saledate condition is always present, so the status filter can always be joined with
		/// AND. The sentinels work as in GetAllExOrderInfo.
		/// </summary>
		public List<ExternOrder> GetAllExOrderInfoBySaledate(string saledate, int ordertype, int status)
		{
			// -1 : 전체
			// -2 : 전체
			// 배달주문 : 1
			// 포장주문 : 2
			string query = "SELECT * FROM tbl_externorder ";
			if (ordertype >= 0)
			{
				query += string.Format(" WHERE exordercode like @saledate || '%' AND ordertype = '{0}' ", ordertype);
			}
			else {
				query += " WHERE exordercode like @saledate || '%' ";
			}

			if (status != -2) query += string.Format(" AND status = '{0}' ", status);

			query += " ORDER BY exorderseq DESC ";

			return ExcuteQuerySelect(query, new SQLiteParameter("@saledate", saledate));
		}

		/// <summary>
		/// The saleseq condition is always present; passing 0 selects the same rows that
		/// UdateAllExternOrderSaleSeq reassigns.
		/// </summary>
		public List<ExternOrder> GetAllExOrderInfoBySaleSeq(int saleseq, int ordertype, int status)
		{
			// -1 : 전체
			// -2 : 전체
			// 배달주문 : 1
			// 포장주문 : 2
			string query = "SELECT * FROM tbl_externorder ";
			if (ordertype >= 0)
			{
				query += string.Format(" WHERE  saleseq = '{0}' AND ordertype = '{1}' ", saleseq, ordertype);
			}
			else {
				query += string.Format(" WHERE saleseq = '{0}' ", saleseq);
			}

			if (status != -2) query += string.Format(" AND status = '{0}' ", status);

			query += " ORDER BY exorderseq DESC ";

			return ExcuteQuerySelect(query);
		}

		/// <summary>
		/// An empty list means no stored order has this ordertime and ordernumber pair; null means
		/// initTable has not run.
		/// </summary>
		public List<ExternOrder> CheckDuplicate(string ordertime, string ordernumber)
		{
			string query = "SELECT * FROM tbl_externorder ";
			query += " WHERE ordertime = @ordertime AND ordernumber = @ordernumber";

			return ExcuteQuerySelect(query,
				new SQLiteParameter("@ordertime", ordertime),
				new SQLiteParameter("@ordernumber", ordernumber));
		}

		/// <summary>
		/// Inserts one order with add_date taken from SQLite's local clock and mod_date left NULL.
		/// Returns the new exorderseq from LastInsertRowId, or 0 when there is no connection. The
		/// three integers go into the SQL text; every string is bound as a parameter.
		/// </summary>
		public int InsertExternOrderData(string exordercode, int saleseq, int ordertype, string ordertime, string callnum, string address, string requestmemo, string payamount, string products, string deliveryamount, string comname, string ordernumber, string deliverynumber, int status)
		{
			int lastSeq = 0;
			if (_connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				String strSql = @"INSERT INTO tbl_externorder (exordercode, saleseq, ordertype, ordertime, callnum, address, requestmemo, payamount, products, deliveryamount, comname, ordernumber, deliverynumber, status, add_date) VALUES  ";
				strSql += string.Format(@"(@exordercode,'{0}','{1}',@ordertime,@callnum,@address,@requestmemo,@payamount,@products,@deliveryamount,@comname,@ordernumber,@deliverynumber,'{2}', DATETIME('now', 'localtime'))", saleseq, ordertype, status);

				using (SQLiteCommand command = new SQLiteCommand(strSql, conn))
				{
					command.Parameters.AddWithValue("@exordercode", exordercode);
					command.Parameters.AddWithValue("@ordertime", ordertime);
					command.Parameters.AddWithValue("@callnum", callnum);
					command.Parameters.AddWithValue("@address", address);
					command.Parameters.AddWithValue("@requestmemo", requestmemo);
					command.Parameters.AddWithValue("@payamount", payamount);
					command.Parameters.AddWithValue("@products", products);
					command.Parameters.AddWithValue("@deliveryamount", deliveryamount);
					command.Parameters.AddWithValue("@comname", comname);
					command.Parameters.AddWithValue("@ordernumber", ordernumber);
					command.Parameters.AddWithValue("@deliverynumber", deliverynumber);
					command.ExecuteNonQuery();
					lastSeq = (int)conn.LastInsertRowId;
				}
				conn.Close();

			}

			return lastSeq;
		}

		/// <summary>
		/// Overwrites the editable fields of the row with this exorderseq and stamps mod_date. It
		/// leaves saleseq, products, comname, ordernumber, deliverynumber and status unchanged.
		/// </summary>
		public int UpdateExternOrderData(int exorderseq, int ordertype, string ordertime, string callnum, string address, string requestmemo, string payamount, string deliveryamount)
		{
			int lastSeq = 0;
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				String strSql = @"UPDATE tbl_externorder ";
				strSql += string.Format(@" SET ordertype = '{0}' , ordertime = @ordertime, callnum = @callnum, address = @address, requestmemo = @requestmemo, payamount = @payamount, deliveryamount = @deliveryamount, mod_date = DATETIME('now', 'localtime')", ordertype);
				strSql += string.Format(@" WHERE exorderseq = '{0}'", exorderseq);

				using (SQLiteCommand command = new SQLiteCommand(strSql, conn))
				{
					command.Parameters.AddWithValue("@ordertime", ordertime);
					command.Parameters.AddWithValue("@callnum", callnum);
					command.Parameters.AddWithValue("@address", address);
					command.Parameters.AddWithValue("@requestmemo", requestmemo);
					command.Parameters.AddWithValue("@payamount", payamount);
					command.Parameters.AddWithValue("@deliveryamount", deliveryamount);
					command.ExecuteNonQuery();
					lastSeq = (int)conn.LastInsertRowId;
				}
				conn.Close();
			}

			return lastSeq;
		}

		/// <summary>
		/// Sets saleseq on every order that still holds 0; rows with a NULL saleseq don't match,
		/// because NULL = 0 is not true in SQL.
		/// </summary>
		public void UdateAllExternOrderSaleSeq(int saleseq)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				String strSql = @"UPDATE tbl_externorder ";
				strSql += string.Format(@" SET saleseq = {0}", saleseq);
				strSql += " WHERE saleseq = 0";

				using (SQLiteCommand command = new SQLiteCommand(strSql, conn))
				{
					command.ExecuteNonQuery();
				}
				conn.Close();
			}
		}

		public void UdateExternOrderStatus(int exorderseq, string companyname, int status)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				String strSql = @"UPDATE tbl_externorder ";
				strSql += string.Format(@" SET comname = @comname , status = '{0}', mod_date = DATETIME('now', 'localtime')", status);
				strSql += string.Format(@" WHERE exorderseq = '{0}'", exorderseq);

				using (SQLiteCommand command = new SQLiteCommand(strSql, conn))
				{
					command.Parameters.AddWithValue("@comname", companyname);
					command.ExecuteNonQuery();
				}
				conn.Close();
			}
		}

		/// <summary>
		/// Changes every row with this exordercode, since the column has no unique constraint.
		/// </summary>
		public void UdateExternOrderStatusByOrderCode(string exordercode, int status)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				String strSql = @"UPDATE tbl_externorder ";
				strSql += string.Format(@" SET status = '{0}', mod_date = DATETIME('now', 'localtime')", status);
				strSql += @" WHERE exordercode = @exordercode";

				using (SQLiteCommand command = new SQLiteCommand(strSql, conn))
				{
					command.Parameters.AddWithValue("@exordercode", exordercode);
					command.ExecuteNonQuery();
				}
				conn.Close();
			}
		}

		/// <summary>
		/// Keyed on deliverynumber, which is also not unique, so every matching row changes.
		/// </summary>
		public void UdateExternOrderStatusByDeliveryNum(string deliverynumber, int status)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				String strSql = @"UPDATE tbl_externorder ";
				strSql += string.Format(@" SET status = '{0}', mod_date = DATETIME('now', 'localtime')", status);
				strSql += @" WHERE deliverynumber = @deliverynumber";

				using (SQLiteCommand command = new SQLiteCommand(strSql, conn))
				{
					command.Parameters.AddWithValue("@deliverynumber", deliverynumber);
					command.ExecuteNonQuery();
				}
				conn.Close();
			}
		}

		public List<ExternOrder> ExcuteQuerySelect(String strQuery)
		{
			return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
		}

		/// <summary>
		/// Returns null when there is no connection and an empty list when nothing matches.
		/// exorderseq, saleseq, ordertype and status must be non-NULL, because Convert.ToInt32
		/// throws on DBNull; NULL text columns become empty strings.
		/// </summary>
		private List<ExternOrder> ExcuteQuerySelect(String strQuery, params SQLiteParameter[] parameters)
		{
			List<ExternOrder> retExternOrderList = null;
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
				{
					command.Parameters.AddRange(parameters);
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						retExternOrderList = new List<ExternOrder>();
						while (reader.Read())
						{
							ExternOrder returnExOrder = new ExternOrder
							{
								Exorderseq = Convert.ToInt32(reader["exorderseq"]),
								Exordercode = reader["exordercode"].ToString(),
								Saleseq = Convert.ToInt32(reader["saleseq"]),
								Ordertype = Convert.ToInt32(reader["ordertype"]),
								Ordertime = reader["ordertime"].ToString(),
								Callnum = reader["callnum"].ToString(),
								Address = reader["address"].ToString(),
								Requestmemo = reader["requestmemo"].ToString(),
								Payamount = reader["payamount"].ToString(),
								Products = reader["products"].ToString(),
								Deliveryamount = reader["deliveryamount"].ToString(),
								Comname = reader["comname"].ToString(),
								Status = Convert.ToInt32(reader["status"]),
								Ordernumber = reader["ordernumber"].ToString(),
								Deliverynumber = reader["deliverynumber"].ToString(),
								Add_date = reader["add_date"].ToString(),
								Mod_date = reader["mod_date"].ToString()
							};

							retExternOrderList.Add(returnExOrder);
						}
					}
				}
				conn.Close();

			}

			return retExternOrderList;
		}

		/// <summary>
		/// Returns SQLite's count of affected rows, or 0 when there is no connection; UpdateTable
		/// sends its ALTER TABLE statements through here.
		/// </summary>
		public int ExcuteNonQuery(string strQuery)
		{
			int retVal = 0;
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();

				using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
				{
					retVal = command.ExecuteNonQuery();
				}
				conn.Close();
			}
			return retVal;
		}

		/// <summary>
		/// Writes the whole list as one INSERT OR REPLACE that includes exorderseq, so an order
		/// whose key already exists replaces that row in full, dates included.
		/// </summary>
		public void SetExternOrderListInfo(List<ExternOrder> externorderList)
		{
			if (_connection != null)
			{
				SQLiteConnection conn = null;

				conn = new SQLiteConnection(_connection.ConnectionString);
				conn.Open();
				StringBuilder sb = new StringBuilder();
				sb.Append(@"INSERT OR REPLACE INTO tbl_externorder (exorderseq, exordercode, saleseq, ordertype, ordertime, callnum, address, requestmemo, payamount, products, deliveryamount, comname, ordernumber, deliverynumber, status, add_date, mod_date)  VALUES  ");
				List<SQLiteParameter> parameters = new List<SQLiteParameter>();
				int rowIndex = 0;
				foreach (ExternOrder exOrder in externorderList)
				{
					object[] values = { exOrder.Exorderseq, exOrder.Exordercode, exOrder.Saleseq, exOrder.Ordertype, exOrder.Ordertime, exOrder.Callnum, exOrder.Address, exOrder.Requestmemo, exOrder.Payamount, exOrder.Products, exOrder.Deliveryamount, exOrder.Comname, exOrder.Ordernumber, exOrder.Deliverynumber, exOrder.Status, exOrder.Add_date, exOrder.Mod_date };
					string[] names = new string[values.Length];
					for (int i = 0; i < values.Length; i++)
					{
						// Names are unique per row and column, so one command can carry 17
						// parameters per order. For example, the second order's fourth value
						// becomes @p1_3.
						names[i] = string.Format("@p{0}_{1}", rowIndex, i);
						parameters.Add(new SQLiteParameter(names[i], values[i]));
					}
					sb.AppendFormat("({0}),", string.Join(",", names));
					rowIndex++;
				}
				string query = sb.ToString();
				// Removes the comma after the last tuple. With an empty list it removes the space
				// after VALUES instead, and SQLite rejects the statement, so the list needs at
				// least one order.
				if (query.Length > 0)
					query = query.Remove(query.Length - 1);
				using (SQLiteCommand command = new SQLiteCommand(query, conn))
				{
					command.Parameters.AddRange(parameters.ToArray());
					command.ExecuteNonQuery();
				}
				conn.Close();

			}

		}

		/// <summary>
		/// Adds ordernumber and deliverynumber as TEXT columns when the table lacks them, which
		/// CREATE TABLE IF NOT EXISTS can't do for a table that already exists. Names are compared
		/// case-insensitively with the name field of the schema rows, and each missing column gets
		/// its own ALTER TABLE.
		/// </summary>
		private void UpdateTable()
		{
			string tableName = "tbl_externorder";

			List<string> targetColumns = new List<string>();

			targetColumns.Add("ordernumber");
			targetColumns.Add("deliverynumber");

			var queryTableSchema = SQLite.Instance().DaoSystem.GetTableSchema(tableName);

			string query = "ALTER TABLE " + tableName;
			string deleteTableQuery = query;
			int needUpdateCount = 0;
			foreach (var columnName in targetColumns)
			{
				if (queryTableSchema.AsEnumerable().Where(row => row.Field<String>("name").Equals(columnName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()
					== null)
				{
					needUpdateCount++;
					deleteTableQuery = query + " ADD COLUMN " + columnName + " TEXT;";
					this.ExcuteNonQuery(deleteTableQuery);
				}
			}
		}
	}
}
