/*
 * Stores and queries point-of-sale order rows in the SQLite table tbl_order. Each row is mapped to
 * an Order, or to a ReceiptSummaryModel for receipt views. initTable must run first: it creates
 * the table and index and keeps a connection object whose connection string is the only state the
 * other methods share. Each data method checks that object, opens its own short-lived connection
 * from the same string, runs one statement or one transaction and closes it, so calls made before
 * initTable touch no database. Reads funnel through ExcuteQuerySelect and
 * ExcuteQuerySelectSummary, which turn reader rows into objects column by column; writes bind
 * named parameters built by CreateParameter or format integer values into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Veldevel.Database.Model;

using Veldevel.ViewModel.Sales;

namespace Veldevel.Database.Dao
{
    /// <summary>
    /// No method keeps a connection open between calls, so each call sees whatever other
    /// connections to the same database file have committed by then.
    /// </summary>
    public class DaoOrder: IDao
    {
        
        /// <summary>
        /// Set by initTable and afterwards used only to carry ConnectionString; this object is
        /// opened and closed once there and not reused for queries. While it is null every data
        /// method skips its database work, and reads return 0, null or a blank Order.
        /// </summary>
        private SQLiteConnection _connection = null;

        /// <summary>
        /// IF NOT EXISTS on both the table and the index lets repeat calls leave existing rows
        /// alone. Any failure, such as a bad connection string or a locked database file, is only
        /// written to the console and not rethrown.
        /// </summary>
        public void initTable(String connStr)
        {
            // Two statements in one string, which ExecuteNonQuery runs in turn. The first creates
            // the table, with orderseq as an AUTOINCREMENT key so SQLite-generated ids are not
            // reused after deletes. The second creates the index i2Order on orderseq, ordercode
            // and originorderseq.
            string initQuery = @"CREATE TABLE IF NOT EXISTS tbl_order (
					orderseq			INTEGER NOT NULL,				-- 순번 
					saleseq				INTEGER NOT NULL,				-- 영업순번
					salecode			TEXT NOT NULL,					-- 영업코드
					ordersort			INTEGER NOT NULL,				-- 주문순서
					ordercode			TEXT NOT NULL,					-- 주문코드
					orderdate			TEXT NOT NULL,					-- 주문시간 yyyy-MM-dd hh:mm:ss
					sectioncode			TEXT ,							-- 구역코드
					sectionname			TEXT ,							-- 구역명
					tablecode			TEXT ,							-- 테이블코드
					tablename			TEXT ,							-- 테이블명
					ordertotalprice		INTEGER NOT NULL DEFAULT 0,		-- 주문총금액
					userno				TEXT NOT NULL,					-- 주문점원번호
					username			TEXT NOT NULL,					-- 주문점원명
					status				INTEGER NOT NULL DEFAULT 1,		-- 상태
                    ordertype	    	INTEGER NOT NULL DEFAULT 0,		-- 주문방식
                    externaltype        INTEGER,                        -- 외부연동 타입
                    payorderseq         TEXT,                           -- 오더주문번호
                    originorderseq      INTEGER NOT NULL DEFAULT 0,     -- 원주문번호
                    deliveryrequest     TEXT,                           -- 배달요청사항
					add_date			TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(saleseq) REFERENCES tbl_possale(saleseq),
					PRIMARY KEY(orderseq AUTOINCREMENT)); CREATE INDEX IF NOT EXISTS i2Order ON tbl_order (orderseq, ordercode, originorderseq);";

            try
            {
                // Assigned before Open, so if Open or the script fails below, _connection is still
                // set and later calls will keep using the same string.
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    _connection.Open();

                    using (var cmd = new SQLiteCommand(initQuery, _connection))
                    {
                        cmd.ExecuteNonQuery();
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
        /// Wraps a value as a named parameter, turning null into an empty string. Nullable TEXT
        /// columns such as sectioncode or deliveryrequest are therefore stored as '' rather than
        /// NULL. Boxed ints are never null, so numeric arguments pass through unchanged.
        /// </summary>
        private static SQLiteParameter CreateParameter(string name, object value)
        {
            return new SQLiteParameter(name, value ?? "");
        }

        /// <summary>
        /// Drops tbl_order together with its index and rows. Without IF EXISTS, SQLite raises an
        /// error when the table is absent, and that exception is not caught here; initTable must
        /// run again before the table can be used.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = "DROP TABLE tbl_order;";
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.ExecuteNonQuery();
                }

                sqlCon.Close();
            }
        }

        /// <summary>
        /// Looks up an order by ordercode. The result is never null: with no connection or no match
        /// it is the blank Order created below, which callers must tell apart from a stored row.
        /// </summary>
        public Order GetOrderInfo(String ordercode)
        {
            Order order = new Order();

            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = "SELECT * FROM tbl_order "
                   + " WHERE ordercode = @ordercode;";

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.Parameters.Add(CreateParameter("@ordercode", ordercode));

                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        // ordercode carries no UNIQUE constraint, so several rows can match. Each
                        // pass replaces order, which leaves the last row the reader returned.
                        while (reader.Read())
                        {
                            order = new Order
                            {
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Saleseq = Convert.ToInt32(reader["saleseq"]),
                                Salecode = reader["salecode"].ToString(),
                                Ordersort = Convert.ToInt32(reader["ordersort"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Orderdate = reader["orderdate"].ToString(),
                                Sectioncode = reader["sectioncode"].ToString(),
                                Sectionname = reader["sectionname"].ToString(),
                                Tablecode = reader["tablecode"].ToString(),
                                Tablename = reader["tablename"].ToString(),
                                Ordertotalprice = Convert.ToInt32(reader["ordertotalprice"]),
                                Userno = reader["userno"].ToString(),
                                Username = reader["username"].ToString(),
                                Payorderseq = reader["payorderseq"].ToString(),
                                OrderType = Convert.ToInt32(reader["ordertype"]),
                                ExternalType = Convert.ToInt32(reader["externaltype"]),
                                Originorderseq = Convert.ToInt32(reader["originorderseq"]),
                                Deliveryrequest = reader["deliveryrequest"].ToString(),
                                Status = Convert.ToInt32(reader["status"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };
                        }
                    }
                }

                sqlCon.Close();
            }

            return order;
        }


        /// <summary>
        /// Inserts a new order and returns its generated orderseq, or 0 without a connection.
        /// orderseq is not in the column list, so SQLite assigns it. add_date is stamped by SQLite
        /// in local time, and mod_date stays NULL until an update sets it.
        /// </summary>
        public int InsertOrderData(int saleseq, string salecode, int ordersort, string ordercode, string orderdate, string sectioncode, string sectionname, string tablecode, string tablename, int ordertotalprice, string userno, string username, int status , int ordertype, string payorderseq, int externaltype, int originorderseq, string deliveryrequest)
        {
            int resultNo = 0;

            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();
                string strQuery = "INSERT INTO tbl_order (saleseq, salecode, ordersort, ordercode, orderdate, sectioncode, sectionname, tablecode, tablename, ordertotalprice, userno, username, status, ordertype, payorderseq, externaltype, originorderseq, deliveryrequest, add_date) VALUES  "
                            + "(@saleseq, @salecode, @ordersort, @ordercode, @orderdate, @sectioncode, @sectionname, @tablecode, @tablename, @ordertotalprice, @userno, @username, @status, @ordertype, @payorderseq, @externaltype, @originorderseq, @deliveryrequest, DATETIME('now', 'localtime'))";

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.Parameters.Add(CreateParameter("@saleseq", saleseq));
                    cmd.Parameters.Add(CreateParameter("@salecode", salecode));
                    cmd.Parameters.Add(CreateParameter("@ordersort", ordersort));
                    cmd.Parameters.Add(CreateParameter("@ordercode", ordercode));
                    cmd.Parameters.Add(CreateParameter("@orderdate", orderdate));
                    cmd.Parameters.Add(CreateParameter("@sectioncode", sectioncode));
                    cmd.Parameters.Add(CreateParameter("@sectionname", sectionname));
                    cmd.Parameters.Add(CreateParameter("@tablecode", tablecode));
                    cmd.Parameters.Add(CreateParameter("@tablename", tablename));
                    cmd.Parameters.Add(CreateParameter("@ordertotalprice", ordertotalprice));
                    cmd.Parameters.Add(CreateParameter("@userno", userno));
                    cmd.Parameters.Add(CreateParameter("@username", username));
                    cmd.Parameters.Add(CreateParameter("@status", status));
                    cmd.Parameters.Add(CreateParameter("@ordertype", ordertype));
                    cmd.Parameters.Add(CreateParameter("@payorderseq", payorderseq));
                    cmd.Parameters.Add(CreateParameter("@externaltype", externaltype));
                    cmd.Parameters.Add(CreateParameter("@originorderseq", originorderseq));
                    cmd.Parameters.Add(CreateParameter("@deliveryrequest", deliveryrequest));

                    cmd.ExecuteNonQuery();
                    // LastInsertRowId belongs to the connection, so it must be read on sqlCon
                    // right after ExecuteNonQuery and before Close. The long value is narrowed to
                    // int.
                    resultNo = (int)sqlCon.LastInsertRowId;
                }
                sqlCon.Close();
            }

            return resultNo;
        }

        /// <summary>
        /// Rewrites the editable columns of one order and stamps mod_date. orderseq, saleseq,
        /// salecode and ordercode must all equal the stored values; they only identify the row and
        /// are not changed, so a mismatch in any of them updates nothing. ordertype, payorderseq,
        /// externaltype, deliveryrequest and add_date are left untouched.
        /// </summary>
        public int UpdateOrderData(int orderseq, int saleseq, string salecode, int ordersort, string ordercode, string orderdate, string sectioncode, string sectionname, string tablecode, string tablename, int ordertotalprice, string userno, string username, int originorderseq, int status)
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = string.Format("UPDATE tbl_order ")
                     + " SET  ordersort = @ordersort, orderdate = @orderdate, sectioncode = @sectioncode, sectionname = @sectionname, tablecode = @tablecode, tablename = @tablename, ordertotalprice = @ordertotalprice, userno = @userno , username = @username, originorderseq = @originorderseq, status = @status,  mod_date = DATETIME('now', 'localtime')"
                     + " WHERE orderseq = @orderseq AND saleseq = @saleseq AND salecode = @salecode AND ordercode = @ordercode";

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.Parameters.Add(CreateParameter("@ordersort", ordersort));
                    cmd.Parameters.Add(CreateParameter("@orderdate", orderdate));
                    cmd.Parameters.Add(CreateParameter("@sectioncode", sectioncode));
                    cmd.Parameters.Add(CreateParameter("@sectionname", sectionname));
                    cmd.Parameters.Add(CreateParameter("@tablecode", tablecode));
                    cmd.Parameters.Add(CreateParameter("@tablename", tablename));
                    cmd.Parameters.Add(CreateParameter("@ordertotalprice", ordertotalprice));
                    cmd.Parameters.Add(CreateParameter("@userno", userno));
                    cmd.Parameters.Add(CreateParameter("@username", username));
                    cmd.Parameters.Add(CreateParameter("@originorderseq", originorderseq));
                    cmd.Parameters.Add(CreateParameter("@status", status));
                    cmd.Parameters.Add(CreateParameter("@orderseq", orderseq));
                    cmd.Parameters.Add(CreateParameter("@saleseq", saleseq));
                    cmd.Parameters.Add(CreateParameter("@salecode", salecode));
                    cmd.Parameters.Add(CreateParameter("@ordercode", ordercode));

                    cmd.ExecuteNonQuery();
                }
                sqlCon.Close();
            }

            // Returns the orderseq that was passed in, whether or not a row matched and also when
            // there is no connection. The affected-row count from ExecuteNonQuery is discarded.
            return orderseq;

        }

        /// <summary>
        /// Deletes the order with this orderseq whatever its status, and touches only tbl_order.
        /// The int is formatted in as a quoted literal; because orderseq has INTEGER affinity,
        /// SQLite converts '42' to 42 before comparing, so the match still works.
        /// </summary>
        public void DeleteOrderData(int orderseq)
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = "DELETE FROM tbl_order   "
                     + string.Format("WHERE orderseq = '{0}' ", orderseq);

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.ExecuteNonQuery();
                }

                sqlCon.Close();
            }
        }

        /// <summary>
        /// Works like DeleteOrderData but removes the row only when its status is 2. An order in
        /// any other status is left in place and the call changes nothing.
        /// </summary>
        public void DeleteTempOrderData(int orderseq)
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = "DELETE FROM tbl_order   "
                     + string.Format("WHERE orderseq = '{0}' AND status = 2", orderseq);

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.ExecuteNonQuery();
                }

                sqlCon.Close();
            }
        }

        /// <summary>
        /// Changes only status and mod_date. Both ints are formatted as quoted literals, which the
        /// INTEGER columns convert back to numbers for storage and comparison.
        /// </summary>
        public void UpdateStatusOrderData(int orderseq, int status)
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = "UPDATE tbl_order   "
                     + string.Format(" SET status = '{0}', mod_date = DATETIME('now', 'localtime')", status)
                     + string.Format(" WHERE orderseq = '{0}' ", orderseq);

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.ExecuteNonQuery();
                }

                sqlCon.Close();
            }
        }

        /// <summary>
        /// Sets the total and the status in one statement and leaves the other columns unchanged.
        /// price replaces ordertotalprice outright; nothing here adds to or subtracts from the
        /// previous total.
        /// </summary>
        public void UpdateToPartOrderData(int orderseq, int price, int status)
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = "UPDATE tbl_order   "
                     + string.Format(" SET ordertotalprice = '{0}' ,  status = '{1}', mod_date = DATETIME('now', 'localtime')", price, status)
                     + string.Format(" WHERE orderseq = '{0}' ", orderseq);

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.ExecuteNonQuery();
                }

                sqlCon.Close();
            }
        }


        /// <summary>
        /// Moves an order to another section and table and records the clerk, with named parameters
        /// for the text values and a formatted literal for orderseq. Like UpdateOrderData, it
        /// returns the given orderseq even when no row matched.
        /// </summary>
        public int UpdateOrderTableData(int orderseq, string sectioncode, string sectionname, string tablecode, string tablename, string userno, string username)
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = string.Format("UPDATE tbl_order ")
                     + " SET  sectioncode = @sectioncode, sectionname = @sectionname, tablecode = @tablecode, tablename = @tablename, userno = @userno , username = @username,  mod_date = DATETIME('now', 'localtime')"
                     + string.Format(" WHERE orderseq = '{0}' ", orderseq);

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.Parameters.Add(CreateParameter("@sectioncode", sectioncode));
                    cmd.Parameters.Add(CreateParameter("@sectionname", sectionname));
                    cmd.Parameters.Add(CreateParameter("@tablecode", tablecode));
                    cmd.Parameters.Add(CreateParameter("@tablename", tablename));
                    cmd.Parameters.Add(CreateParameter("@userno", userno));
                    cmd.Parameters.Add(CreateParameter("@username", username));

                    cmd.ExecuteNonQuery();
                }
                sqlCon.Close();
            }

            return orderseq;

        }

        /// <summary>
        /// Shared by SetOrderInfo and SetOrderListInfo. Because orderseq is supplied explicitly, an
        /// existing row with that orderseq is deleted and replaced rather than merged, while an
        /// unused orderseq inserts a fresh row. Every column is rewritten, including add_date and
        /// mod_date taken from the Order, so a null text property clears the stored value to ''.
        /// </summary>
        private const string InsertOrReplaceQuery = "INSERT OR REPLACE INTO tbl_order (orderseq, saleseq, salecode,  ordersort, ordercode, orderdate, sectioncode, sectionname, tablecode, tablename, ordertotalprice, userno, username, status, ordertype, externaltype, payorderseq, originorderseq, deliveryrequest ,add_date, mod_date) VALUES  "
                    + "(@orderseq, @saleseq, @salecode, @ordersort, @ordercode, @orderdate, @sectioncode, @sectionname, @tablecode, @tablename, @ordertotalprice, @userno, @username, @status, @ordertype, @externaltype, @payorderseq, @originorderseq, @deliveryrequest, @add_date, @mod_date)";

        /// <summary>
        /// Binds every placeholder of InsertOrReplaceQuery from one Order. Values are matched to
        /// placeholders by name, not by the order of the Add calls, so a column added to the query
        /// needs a matching parameter here.
        /// </summary>
        private static void AddOrderParameters(SQLiteCommand cmd, Order order)
        {
            cmd.Parameters.Add(CreateParameter("@orderseq", order.Orderseq));
            cmd.Parameters.Add(CreateParameter("@saleseq", order.Saleseq));
            cmd.Parameters.Add(CreateParameter("@salecode", order.Salecode));
            cmd.Parameters.Add(CreateParameter("@ordersort", order.Ordersort));
            cmd.Parameters.Add(CreateParameter("@ordercode", order.Ordercode));
            cmd.Parameters.Add(CreateParameter("@orderdate", order.Orderdate));
            cmd.Parameters.Add(CreateParameter("@sectioncode", order.Sectioncode));
            cmd.Parameters.Add(CreateParameter("@sectionname", order.Sectionname));
            cmd.Parameters.Add(CreateParameter("@tablecode", order.Tablecode));
            cmd.Parameters.Add(CreateParameter("@tablename", order.Tablename));
            cmd.Parameters.Add(CreateParameter("@ordertotalprice", order.Ordertotalprice));
            cmd.Parameters.Add(CreateParameter("@userno", order.Userno));
            cmd.Parameters.Add(CreateParameter("@username", order.Username));
            cmd.Parameters.Add(CreateParameter("@status", order.Status));
            cmd.Parameters.Add(CreateParameter("@ordertype", order.OrderType));
            cmd.Parameters.Add(CreateParameter("@externaltype", order.ExternalType));
            cmd.Parameters.Add(CreateParameter("@payorderseq", order.Payorderseq));
            cmd.Parameters.Add(CreateParameter("@originorderseq", order.Originorderseq));
            cmd.Parameters.Add(CreateParameter("@deliveryrequest", order.Deliveryrequest));
            cmd.Parameters.Add(CreateParameter("@add_date", order.Add_date));
            cmd.Parameters.Add(CreateParameter("@mod_date", order.Mod_date));
        }

        /// <summary>
        /// Writes one Order as it is, so orderseq and both date columns come from the object and
        /// are not stamped by SQLite.
        /// </summary>
        public void SetOrderInfo(Order order)
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = InsertOrReplaceQuery;

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    AddOrderParameters(cmd, order);
                    cmd.ExecuteNonQuery();
                }
                sqlCon.Close();
            }
        }

        /// <summary>
        /// Writes the whole list inside one transaction, so the rows become visible together at
        /// Commit and there is no separate commit per row. An empty list commits an empty
        /// transaction.
        /// </summary>
        public void SetOrderListInfo(List<Order> orderList)
        {
            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                string strQuery = InsertOrReplaceQuery;

                using (SQLiteTransaction transaction = sqlCon.BeginTransaction())
                {
                    foreach (var order in orderList)
                    {
                        // Each command is tied to the transaction explicitly. Fresh parameters are
                        // built for every order because a new command is created per row.
                        using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon, transaction))
                        {
                            AddOrderParameters(cmd, order);
                            cmd.ExecuteNonQuery();
                        }
                    }

                    // If any ExecuteNonQuery throws, Commit is skipped, and disposing the
                    // transaction rolls back the rows already written in this batch.
                    transaction.Commit();
                }
                sqlCon.Close();
            }
        }

        /// <summary>
        /// Returns the order whose ordercode is greatest as text among the codes starting with
        /// saledate. Unlike GetOrderInfo, the empty case, with no match or no connection, is null
        /// and not a blank Order.
        /// </summary>
        public Order GetOrderData(string saledate)
        {
            Order order = null;

            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

                // saledate is used as a prefix: the LIKE pattern is the parameter followed by '%',
                // so '_' or '%' inside saledate act as wildcards, and SQLite's LIKE ignores ASCII
                // case. ORDER BY compares text character by character; for example, 'X-1-0010'
                // ranks above 'X-1-0009' because the first differing characters are 1 and 0.
                string strQuery = "SELECT * FROM tbl_order "
                    + "WHERE  ordercode like @saledate || '%' ORDER BY ordercode DESC LIMIT 1";

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    cmd.Parameters.Add(CreateParameter("@saledate", saledate));

                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            order = new Order
                            {
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Saleseq = Convert.ToInt32(reader["saleseq"]),
                                Salecode = reader["salecode"].ToString(),
                                Ordersort = Convert.ToInt32(reader["ordersort"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Orderdate = reader["orderdate"].ToString(),
                                Sectioncode = reader["sectioncode"].ToString(),
                                Sectionname = reader["sectionname"].ToString(),
                                Tablecode = reader["tablecode"].ToString(),
                                Tablename = reader["tablename"].ToString(),
                                Ordertotalprice = Convert.ToInt32(reader["ordertotalprice"]),
                                Userno = reader["userno"].ToString(),
                                Username = reader["username"].ToString(),
                                Payorderseq = reader["payorderseq"].ToString(),
                                OrderType = Convert.ToInt32(reader["ordertype"]),
                                ExternalType = Convert.ToInt32(reader["externaltype"]),
                                Originorderseq = Convert.ToInt32(reader["originorderseq"]),
                                Deliveryrequest = reader["deliveryrequest"].ToString(),
                                Status = Convert.ToInt32(reader["status"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };
                        }
                    }
                }

                sqlCon.Close();
            }

            return order;
        }

        /// <summary>
        /// Finds orders by their external reference, where payorderseq and externaltype must both
        /// match; without ORDER BY, rows come back in whatever order SQLite returns them. A null
        /// argument becomes '' through CreateParameter and therefore matches rows stored with ''
        /// rather than NULL ones.
        /// </summary>
        public List<Order> GetOrderDataUsingPayorderseq(string payorderseq, int externaltype)
        {
            string strQuery = @"SELECT * FROM tbl_order ";

            strQuery += @"WHERE  payorderseq = @payorderseq AND externaltype = @externaltype ";

            return ExcuteQuerySelect(strQuery, new[] { CreateParameter("@payorderseq", payorderseq), CreateParameter("@externaltype", externaltype) });
        }


        /// <summary>
        /// Returns all orders whose ordercode starts with saledate, lowest code first in text
        /// order.
        /// </summary>
        public List<Order> GetOrderDataList(string saledate)
        {
            string strQuery = @"SELECT * FROM tbl_order ";

            strQuery += @"WHERE  ordercode like @saledate || '%' ORDER BY ordercode ASC ";

            return ExcuteQuerySelect(strQuery, new[] { CreateParameter("@saledate", saledate) });
        }

        /// <summary>
        /// Returns the orders of one sale, identified by the pair saleseq and salecode, sorted by
        /// ordercode ascending.
        /// </summary>
        public List<Order> GetOrderDataListUsingSaleSeq(int saleseq, string salecode)
        {
            string strQuery = @"SELECT * FROM tbl_order ";

            strQuery += @"WHERE  saleseq = @saleseq AND salecode = @salecode ORDER BY ordercode ASC ";

            return ExcuteQuerySelect(strQuery, new[] { CreateParameter("@saleseq", saleseq), CreateParameter("@salecode", salecode) });
        }

        /// <summary>
        /// Works like GetOrderDataListUsingSaleSeq but keeps only rows with status 2, the same rows
        /// DeleteTempOrderData is allowed to remove. The quoted '2' is converted to a number when
        /// compared with the INTEGER status column.
        /// </summary>
        public List<Order> GetWaitOrderDataListUsingSaleSeq(int saleseq, string salecode)
        {
            string strQuery = @"SELECT * FROM tbl_order ";

            strQuery += @"WHERE  saleseq = @saleseq AND salecode = @salecode AND status = '2' ORDER BY ordercode ASC ";

            return ExcuteQuerySelect(strQuery, new[] { CreateParameter("@saleseq", saleseq), CreateParameter("@salecode", salecode) });
        }

        /// <summary>
        /// Returns every row of tbl_order without any filter, so the list grows with the whole
        /// table.
        /// </summary>
        public List<Order> GetOrderListAll()
        {
            string strQuery = @"SELECT * FROM tbl_order ORDER BY ordercode ASC ";

            return ExcuteQuerySelect(strQuery);
        }


        /// <summary>
        /// Returns rows whose ordercode starts with saledate plus rows whose mod_date lies between
        /// startdate and enddate inclusive. UNION drops exact duplicates, so an order matching both
        /// conditions appears once. mod_date values stamped here by DATETIME are text shaped
        /// 'YYYY-MM-DD HH:MM:SS', so BETWEEN compares strings and the bounds need the same shape.
        /// Rows never updated after InsertOrderData have NULL mod_date and come in only through the
        /// prefix branch.
        /// </summary>
        public List<Order> GetUploadDataList(string saledate, string startdate, string enddate)
        {
            string strQuery = @"SELECT * FROM tbl_order ";

            strQuery += @"WHERE  ordercode like @saledate || '%' ";

            strQuery += @"UNION ";


            strQuery += @"SELECT * FROM tbl_order ";
            strQuery += @"WHERE  mod_date BETWEEN @startdate AND  @enddate ";


            return ExcuteQuerySelect(strQuery, new[] { CreateParameter("@saledate", saledate), CreateParameter("@startdate", startdate), CreateParameter("@enddate", enddate) });


        }

        /// <summary>
        /// Public entry point for running a caller-supplied SELECT with no parameters. The query
        /// must return every tbl_order column the mapper reads, since each column is looked up by
        /// name and a missing one throws.
        /// </summary>
        public List<Order> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Shared mapper behind the list reads: opens a connection, binds the given parameters and
        /// converts each row to an Order. It returns null when there is no connection and an empty
        /// list when nothing matches, so callers must handle both cases.
        /// </summary>
        private List<Order> ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
        {
            List<Order> order = null;

            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();

          

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    // A null parameters array is treated as no parameters; the public overload
                    // passes an empty array instead.
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }

                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        // The list is created only once the reader exists, which is what separates
                        // the null result with no connection from the empty list with no rows.
                        order = new List<Order>();
                        while (reader.Read())
                        {
                            Order orderModel = new Order
                            {

                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Saleseq = Convert.ToInt32(reader["saleseq"]),
                                Salecode = reader["salecode"].ToString(),
                                Ordersort = Convert.ToInt32(reader["ordersort"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Orderdate = reader["orderdate"].ToString(),
                                Sectioncode = reader["sectioncode"].ToString(),
                                Sectionname = reader["sectionname"].ToString(),
                                Tablecode = reader["tablecode"].ToString(),
                                Tablename = reader["tablename"].ToString(),
                                Ordertotalprice = Convert.ToInt32(reader["ordertotalprice"]),
                                Userno = reader["userno"].ToString(),
                                Username = reader["username"].ToString(),
                                Payorderseq = reader["payorderseq"].ToString(),
                                OrderType = Convert.ToInt32(reader["ordertype"]),
                                ExternalType = Convert.ToInt32(reader["externaltype"]),
                                Originorderseq = Convert.ToInt32(reader["originorderseq"]),
                                Deliveryrequest = reader["deliveryrequest"].ToString(),
                                Status = Convert.ToInt32(reader["status"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                            };

                            order.Add(orderModel);
                        }
                    }
                }

                sqlCon.Close();

            }

            return order;
        }


        /// <summary>
        /// Public entry point for caller-supplied summary SELECTs. The result set must include
        /// rowtype, orderseq, ordercode, ordertotalprice, status, ordertype, externaltype and
        /// originorderseq.
        /// </summary>
        public List<ReceiptSummaryModel> ExcuteQuerySelectSummary(string strQuery)
        {
            return ExcuteQuerySelectSummary(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Turns summary rows into ReceiptSummaryModel items in reader order. It returns null
        /// without a connection and an empty list when nothing matches.
        /// </summary>
        private List<ReceiptSummaryModel> ExcuteQuerySelectSummary(string strQuery, SQLiteParameter[] parameters)
        {
            List<ReceiptSummaryModel> resultList = null;


            // Display counter for 'ori' rows only: it starts at 1 and advances once per 'ori' row,
            // while every other row gets Seq 0. For rows ori, sub, sub, ori the Seq values come
            // out 1, 0, 0, 2.
            int seqCnt = 1;

            if (_connection != null)
            {
                SQLiteConnection sqlCon = null;
                sqlCon = new SQLiteConnection(_connection.ConnectionString);
                sqlCon.Open();



                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }

                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        resultList = new List<ReceiptSummaryModel>();
                        while (reader.Read())
                        {
                            // Cash, Card, Other, ETCOther and TelleZa start at zero, and nothing
                            // in this class fills them. OrderSeq is kept as text, while the other
                            // numeric columns go through Convert.ToInt32.
                            ReceiptSummaryModel resultModel = new ReceiptSummaryModel
                            {
                                RowType = reader["rowtype"].ToString(),
                                Seq = reader["rowtype"].ToString() == "ori" ? seqCnt++ : 0,
                                OrderSeq = reader["orderseq"].ToString(),
                                ReceiptNo = reader["ordercode"].ToString(),
                                Price = Convert.ToInt32(reader["ordertotalprice"]),
                                Cash = 0,
                                Card = 0,
                                Other = 0,
                                ETCOther = 0,
                                TelleZa = 0,
                                IntStatus = Convert.ToInt32(reader["status"]),
                                Ordertype = Convert.ToInt32(reader["ordertype"]),
                                ExternalType = Convert.ToInt32(reader["externaltype"]),
                                Originorderseq = Convert.ToInt32(reader["originorderseq"])
                            };

                            resultList.Add(resultModel);
                        }
                    }
                }

                sqlCon.Close();

            }

            return resultList;
        }

        /// <summary>
        /// Builds a receipt summary for payments that match an approval number within a date
        /// prefix. Orders are joined to tbl_order_payment on orderseq and kept when
        /// paymentconfirmno or originconfirmno equals appprovenum. An order with several matching
        /// payment rows appears once per payment row.
        /// </summary>
        public List<ReceiptSummaryModel> GetReceiptSummaryApprovenum(string saledate, string appprovenum)
        {


            string strQuery = @"SELECT rowtype, * FROM ";
            strQuery += @" (SELECT ""ori"" AS rowtype,* FROM ";
            // The 'ori' branch lists each matched order once per matching payment, labelled 'ori'.
            strQuery += @" (SELECT A.* FROM  tbl_order A , tbl_order_payment B WHERE A.orderseq = B.orderseq AND A.ordercode LIKE @saledate || '%' AND (B.paymentconfirmno = @appprovenum OR B.originconfirmno = @appprovenum)) o ";

            strQuery += @" UNION ALL ";

            // The 'sub' branch repeats the matched orders whose originorderseq points to an
            // existing order; the WHERE on the LEFT JOIN drops those without one. Such an order
            // therefore shows up twice: as 'ori' under its own orderseq and as 'sub' under its
            // original's orderseq.
            strQuery += @" SELECT ""sub"" AS rowtype,o1.* FROM ";
            strQuery += @" (SELECT A.* FROM  tbl_order A , tbl_order_payment B WHERE A.orderseq = B.orderseq AND A.ordercode LIKE @saledate || '%' AND (B.paymentconfirmno = @appprovenum OR B.originconfirmno = @appprovenum)) o1 ";
            strQuery += @" LEFT JOIN tbl_order o2 WHERE o2.orderseq = o1.originorderseq)";
            strQuery += @"ORDER BY";
            // The sort key is orderseq for 'ori' rows and originorderseq for 'sub' rows,
            // descending, so a derived order is listed beneath its original. Ties fall to rowtype,
            // where 'ori' sorts before 'sub', then to ordercode descending. Example: if original 7
            // and a derived order 9 pointing to 7 both match, the rows come out as ori 9 (key 9),
            // ori 7 (key 7), sub 9 (key 7).
            strQuery += @" CASE WHEN rowtype = 'ori' THEN orderseq WHEN rowtype = 'sub' THEN originorderseq END DESC, rowtype, ordercode DESC ; ";

            return ExcuteQuerySelectSummary(strQuery, new[] { CreateParameter("@saledate", saledate), CreateParameter("@appprovenum", appprovenum) });
        }


        /// <summary>
        /// Builds a receipt summary for one ordercode: the matching order as an 'ori' row, followed
        /// by every order whose originorderseq points at it as a 'sub' row.
        /// </summary>
        public List<ReceiptSummaryModel> GetReceiptSummaryOrderCode(string ordercode)
        {

            string strQuery = @"SELECT rowtype, * FROM ";
            strQuery += @" (SELECT ""ori"" AS rowtype,* FROM ";
            strQuery += @" (SELECT * FROM tbl_order WHERE  ordercode = @ordercode ORDER BY ordercode DESC) o ";

            strQuery += @" UNION ALL ";

            // Here the 'sub' rows are o2, the orders that refer back to the matched order, which
            // is the reverse of GetReceiptSummaryApprovenum. The WHERE drops rows where the LEFT
            // JOIN found nothing, so an order that nothing refers to yields only its 'ori' row.
            strQuery += @" SELECT ""sub"" AS rowtype,o2.* FROM ";
            strQuery += @" (SELECT * FROM tbl_order WHERE  ordercode = @ordercode ORDER BY ordercode DESC) o1 ";
            strQuery += @" LEFT JOIN tbl_order o2 WHERE o1.orderseq = o2.originorderseq) A1 ORDER BY ";
            // Each 'sub' row's originorderseq equals its original's orderseq, so a whole group
            // shares one key and rowtype puts the original first. Example: order 12 with derived
            // orders 15 and 18 gives keys 12, 12, 12, with ori 12 first and the two subs in no
            // fixed order.
            strQuery += @" CASE WHEN rowtype = 'ori' THEN orderseq WHEN rowtype = 'sub' THEN originorderseq END DESC, rowtype ; ";

            return ExcuteQuerySelectSummary(strQuery, new[] { CreateParameter("@ordercode", ordercode) });
        }

        /// <summary>
        /// Lists all orders whose ordercode starts with saledate as 'ori' rows, greatest code first
        /// in text order, so Seq 1 goes to that greatest code.
        /// </summary>
        public List<ReceiptSummaryModel> GetReceiptSummaryList(string saledate)
        {
            string strQuery = @"SELECT ""ori"" AS rowtype, * FROM tbl_order ";

            strQuery += @"WHERE  ordercode like @saledate || '%' ORDER BY ordercode DESC ";

            return ExcuteQuerySelectSummary(strQuery, new[] { CreateParameter("@saledate", saledate) });
        }

        /// <summary>
        /// Returns the number in the third '-'-separated segment of the greatest ordercode with
        /// this prefix. It returns 0 when saledate is empty, nothing matches, there is no
        /// connection or the segment cannot be parsed.
        /// </summary>
        public int ReceiptnoOrderData(string saledate)
        {
            int tempvalue = 0;

            // An empty prefix would turn the pattern into '%' and match every order, so it returns
            // 0 before querying.
            if(saledate == "")
            {
                return 0;
            }

            try
            {
                if (_connection != null)
                {
                    SQLiteConnection sqlCon = null;
                    sqlCon = new SQLiteConnection(_connection.ConnectionString);
                    sqlCon.Open();

                    // This is the same query as GetOrderData, and LIMIT 1 means the loop body runs
                    // at most once.
                    string strQuery = "SELECT * FROM tbl_order "
                        + "WHERE  ordercode like @saledate || '%' ORDER BY ordercode DESC LIMIT 1";

                  

                    using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlCon))
                    {
                        cmd.Parameters.Add(CreateParameter("@saledate", saledate));

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {

                                Order temp = new Order
                                {

                                    Orderseq = Convert.ToInt32(reader["orderseq"]),
                                    Saleseq = Convert.ToInt32(reader["saleseq"]),
                                    Salecode = reader["salecode"].ToString(),
                                    Ordersort = Convert.ToInt32(reader["ordersort"]),
                                    Ordercode = reader["ordercode"].ToString(),
                                    Orderdate = reader["orderdate"].ToString(),
                                    Sectioncode = reader["sectioncode"].ToString(),
                                    Sectionname = reader["sectionname"].ToString(),
                                    Tablecode = reader["tablecode"].ToString(),
                                    Tablename = reader["tablename"].ToString(),
                                    Ordertotalprice = Convert.ToInt32(reader["ordertotalprice"]),
                                    Userno = reader["userno"].ToString(),
                                    Username = reader["username"].ToString(),
                                    Payorderseq = reader["payorderseq"].ToString(),
                                    OrderType = Convert.ToInt32(reader["ordertype"]),    
                                    ExternalType = Convert.ToInt32(reader["externaltype"]),
                                    Originorderseq = Convert.ToInt32(reader["originorderseq"]),
                                    Deliveryrequest = reader["deliveryrequest"].ToString(),
                                    Status = Convert.ToInt32(reader["status"]),
                                    Add_date = reader["add_date"].ToString(),
                                    Mod_date = reader["mod_date"].ToString(),
                                };

                         
                                // Splits on '-' and parses index 2: 'A-B-0042' yields the segments
                                // A, B and 0042 and returns 42. A code with fewer than three
                                // segments, or a non-numeric third segment, throws, and the catch
                                // below turns that into a log entry.
                                tempvalue = Convert.ToInt32(temp.Ordercode.Split('-')[2]);
                           
                            }
                        }
                    }

                    sqlCon.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown, and tempvalue keeps 0 because the assignment
                // is the last step that can fail.
                Common.MakeLog.consoleLog(ex.ToString());
            }
           


            return tempvalue;
        }
    }
}
