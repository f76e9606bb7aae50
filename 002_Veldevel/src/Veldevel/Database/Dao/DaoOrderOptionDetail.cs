/*
 * Stores, reads and deletes option detail rows, each holding a code, name and price and linked to
 * an option row by orderoptionseq. A detail reaches its order only through two joins: detail to
 * tbl_order_option, then option to tbl_order_product. As with the option table, initTable must run
 * first and set the connection string template. Every later method opens a fresh connection per
 * call and does nothing, or returns 0 or null, until then. Reads funnel through the private
 * ExcuteQuerySelect, which builds OrderOptionDetail objects and passes the price text to
 * CommonUtil.CostTexttoPrice.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    /**************************************************************
     *  상 품 옵 션 상 세 
     **************************************************************/
    public class DaoOrderOptionDetail : IDao
    {
        /// <summary>
        /// Holds the connection string for all later calls. Each method builds a new connection
        /// from it, and this field is not kept open.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// [테이블 생성]
        /// </summary>
        /// <param name="connStr">데이테베이스 연결</param>
        public void initTable(string connStr)
        {

            // SQL 쿼리로 테이블 생성
            string createTableQuery = @"CREATE TABLE IF NOT EXISTS tbl_order_optiondetail (
					orderoptiondetailseq		INTEGER NOT NULL,				-- 순번 
					orderoptionseq				INTEGER NOT NULL,				-- 주문옵션순번
					optiondetailcode			TEXT NOT NULL,					-- 상세옵션코드
					optiondetailname			TEXT NOT NULL,					-- 상세옵션명칭
					orderoptiondetailprice		INTEGER NOT NULL DEFAULT 0,		-- 금액
					add_date					TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date					TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(orderoptionseq) REFERENCES tbl_order_option(orderoptionseq),
					PRIMARY KEY(orderoptiondetailseq AUTOINCREMENT));";

            // Failures while creating the table only reach the console, and the caller is not
            // told. _connection is assigned before Open, so it can be set even when creation
            // failed.
            try
            {
                // SQLite 데이터베이스 연결
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    _connection.Open();

                    // Command로 쿼리 실행
                    using (SQLiteCommand createTableCommand = new SQLiteCommand(createTableQuery, _connection))
                    {
                        createTableCommand.ExecuteNonQuery();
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
        /// [테이블 삭제]
        /// </summary>
        public void deleteTable()
        {


            // Drops the table without IF EXISTS. A missing table throws, and nothing here catches
            // it.
            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                // Command로 쿼리 실행
                using (SQLiteCommand createTableCommand = new SQLiteCommand("DROP TABLE tbl_order_optiondetail;", connection))
                {
                    createTableCommand.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Inserts a detail row with an AUTOINCREMENT key and a local-time add_date, and returns
        /// the new orderoptiondetailseq. The price goes into an INTEGER column with a default of 0,
        /// but since it is always bound here, the default never applies on this path.
        /// </summary>
        public int InsertOrderOptionDetailData(int orderoptionseq, string optiondetailcode, string optiondetailname, int orderoptiondetailprice)
        {
            int orderoptiondetailseq = 0;

            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                string sqlQuery = "INSERT INTO tbl_order_optiondetail " +
                    "(orderoptionseq, optiondetailcode, optiondetailname, orderoptiondetailprice, add_date) " +
                    "VALUES  " +
                    "(@orderoptionseq, @optiondetailcode, @optiondetailname, @orderoptiondetailprice, DATETIME('now', 'localtime'))";

                // Command로 쿼리 실행
                using (SQLiteCommand deleteCommand = new SQLiteCommand(sqlQuery, connection))
                {
                    deleteCommand.Parameters.AddWithValue("@orderoptionseq", orderoptionseq);
                    // NOT NULL text columns get an empty string in place of null.
                    deleteCommand.Parameters.AddWithValue("@optiondetailcode", optiondetailcode ?? string.Empty);
                    deleteCommand.Parameters.AddWithValue("@optiondetailname", optiondetailname ?? string.Empty);
                    deleteCommand.Parameters.AddWithValue("@orderoptiondetailprice", orderoptiondetailprice);
                    deleteCommand.ExecuteNonQuery();
                    // Must be read before the connection closes, because the last row id belongs
                    // to this connection.
                    orderoptiondetailseq = (int)connection.LastInsertRowId; 
                }

                connection.Close();
            }

            // Returns 0 when initTable has not run and no row was written.
            return orderoptiondetailseq;
        }

        /// <summary>
        /// Three-table inner join. A detail is returned only if its option row and that option's
        /// product row both exist and the product has this ordercode.
        /// </summary>
        public List<OrderOptionDetail> GetReceiptOptionDetailList(string ordercode)
        {
            string strQuery = "SELECT C.* FROM tbl_order_product A , tbl_order_option B, tbl_order_optiondetail C   ";
            strQuery += "WHERE  A.orderproductseq = B.orderproductseq ";
            strQuery += "  AND  B.orderoptionseq = C.orderoptionseq ";
            strQuery += "  AND  A.ordercode  = @ordercode";


            // A null ordercode is bound as an empty string.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@ordercode", ordercode ?? string.Empty));
        }


        /// <summary>
        /// Prefix match on ordercode, as in the option table: "A1" becomes "A1%". A null saledate
        /// becomes "%" and selects every detail that has an option and a product row.
        /// </summary>
        public List<OrderOptionDetail> GetUploadReceiptOptionDetailList(string saledate)
        {
            string strQuery = "SELECT C.* FROM tbl_order_product A , tbl_order_option B, tbl_order_optiondetail C   ";
            strQuery += "WHERE  A.orderproductseq = B.orderproductseq ";
            strQuery += "  AND  B.orderoptionseq = C.orderoptionseq ";
            strQuery += "  AND  A.ordercode like @saledate";


            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@saledate", saledate + "%"));
        }

        /// <summary>
        /// No WHERE clause and no ORDER BY, so all detail rows come back in whatever order SQLite
        /// returns them.
        /// </summary>
        public List<OrderOptionDetail> GetReceiptOptionDetailListAll()
        {
            string strQuery = "SELECT C.* FROM tbl_order_optiondetail C   ";
            return ExcuteQuerySelect(strQuery);
        }



        /// <summary>
        /// Upserts by orderoptiondetailseq: a row with the same key is removed and replaced. Every
        /// column is overwritten by the object's values, and null dates are stored as empty
        /// strings.
        /// </summary>
        public void SetOrderOptionDetailInfo(OrderOptionDetail orderOptionDetail)
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                string sqlQuery = "INSERT OR REPLACE INTO tbl_order_optiondetail " +
                    "(orderoptiondetailseq, orderoptionseq, optiondetailcode, optiondetailname, orderoptiondetailprice, add_date, mod_date) " +
                    "VALUES  " +
                    "(@orderoptiondetailseq, @orderoptionseq, @optiondetailcode, @optiondetailname, @orderoptiondetailprice, @add_date, @mod_date)";

                // Command로 쿼리 실행
                using (SQLiteCommand insertCommand = new SQLiteCommand(sqlQuery, connection))
                {
                    insertCommand.Parameters.AddWithValue("@orderoptiondetailseq", orderOptionDetail.Orderoptiondetailseq);
                    insertCommand.Parameters.AddWithValue("@orderoptionseq", orderOptionDetail.Orderoptionseq);
                    insertCommand.Parameters.AddWithValue("@optiondetailcode", orderOptionDetail.Optiondetailcode ?? string.Empty);
                    insertCommand.Parameters.AddWithValue("@optiondetailname", orderOptionDetail.Optiondetailname ?? string.Empty);
                    insertCommand.Parameters.AddWithValue("@orderoptiondetailprice", orderOptionDetail.Orderoptiondetailprice);
                    insertCommand.Parameters.AddWithValue("@add_date", orderOptionDetail.Add_date ?? string.Empty);
                    insertCommand.Parameters.AddWithValue("@mod_date", orderOptionDetail.Mod_date ?? string.Empty);
                    insertCommand.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Batch upsert inside one transaction. Rows become visible together on Commit, and an
        /// exception on any item skips Commit so that disposing the transaction rolls back the
        /// whole batch.
        /// </summary>
        public void SetOrderOptionDetailListInfo(List<OrderOptionDetail> orderOptionDetailList)
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                string sqlQuery = "INSERT OR REPLACE INTO tbl_order_optiondetail " +
                   "(orderoptiondetailseq, orderoptionseq, optiondetailcode, optiondetailname, orderoptiondetailprice, add_date, mod_date) " +
                   "VALUES  " +
                   "(@orderoptiondetailseq, @orderoptionseq, @optiondetailcode, @optiondetailname, @orderoptiondetailprice, @add_date, @mod_date)";

                // Command로 쿼리 실행
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                using (SQLiteCommand insertCommand = new SQLiteCommand(sqlQuery, connection, transaction))
                {
                    foreach (OrderOptionDetail item in orderOptionDetailList)
                    {
                        // Parameters are cleared for each item because the single command is
                        // reused across the loop.
                        insertCommand.Parameters.Clear();
                        insertCommand.Parameters.AddWithValue("@orderoptiondetailseq", item.Orderoptiondetailseq);
                        insertCommand.Parameters.AddWithValue("@orderoptionseq", item.Orderoptionseq);
                        insertCommand.Parameters.AddWithValue("@optiondetailcode", item.Optiondetailcode ?? string.Empty);
                        insertCommand.Parameters.AddWithValue("@optiondetailname", item.Optiondetailname ?? string.Empty);
                        insertCommand.Parameters.AddWithValue("@orderoptiondetailprice", item.Orderoptiondetailprice);
                        insertCommand.Parameters.AddWithValue("@add_date", item.Add_date ?? string.Empty);
                        insertCommand.Parameters.AddWithValue("@mod_date", item.Mod_date ?? string.Empty);
                        insertCommand.ExecuteNonQuery();
                    }

                    // Reached only after every item is written. An empty list commits an empty
                    // transaction.
                    transaction.Commit();
                }

                connection.Close();
            }
        }


        /// <summary>
        /// Parameterless overload that forwards an empty parameter array to the private worker.
        /// </summary>
        public List<OrderOptionDetail> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Every selected row must carry the seven detail columns read below. Callers use C.* so
        /// that only the detail table's columns are mapped.
        /// </summary>
        private List<OrderOptionDetail> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            List<OrderOptionDetail> orderOptionDetailList = null;

            // Null is returned when initTable has not set the connection, and an empty list when
            // no rows match.
            if (_connection != null)
            {
                // 데이터베이스 연결 생성
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();


                using (SQLiteCommand command = new SQLiteCommand(strQuery, connection))
                {
                    command.Parameters.AddRange(parameters);

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {

                        orderOptionDetailList = new List<OrderOptionDetail>();

                        while (reader.Read())
                        {
                            // The price is read as text and converted by
                            // CommonUtil.CostTexttoPrice rather than Convert.ToInt32. NULL dates
                            // come back as "" via DBNull.ToString.
                            OrderOptionDetail item = new OrderOptionDetail()
                            {
                                Orderoptiondetailseq = System.Convert.ToInt32(reader["orderoptiondetailseq"]),
                                Orderoptionseq = System.Convert.ToInt32(reader["orderoptionseq"]),
                                Optiondetailcode = reader["optiondetailcode"].ToString(),
                                Optiondetailname = reader["optiondetailname"].ToString(),
                                Orderoptiondetailprice = Common.CommonUtil.CostTexttoPrice(reader["Orderoptiondetailprice"].ToString()),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                            };

                            orderOptionDetailList.Add(item);
                        }
                    }
                }
                connection.Close();
            }

            return orderOptionDetailList;
        }

        /// <summary>
        /// [주문별 옵션상세데이터 삭제]
        /// </summary>
        public void DeleteOrderOptionDetailData(string ordercode)
        {
            // Finds the detail rows to delete through tbl_order_option, so it has to run while the
            // matching option rows still exist. If the option rows for the order are deleted
            // first, this subquery matches nothing and the details stay.
            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();


                // Deletes only detail rows. The option and product rows of the order are
                // untouched.
                string sqlQuery = "DELETE FROM tbl_order_optiondetail " +
                    string.Format(" WHERE orderoptiondetailseq IN (") +
                    string.Format("SELECT C.orderoptiondetailseq ") +
                    string.Format("  FROM  tbl_order_product A, tbl_order_option B, tbl_order_optiondetail C  ") +
                    string.Format(" WHERE  A.orderproductseq = B.orderproductseq ") +
                    string.Format("   AND  B.orderoptionseq = C.orderoptionseq ") +
                    string.Format("   AND  A.ordercode  = @ordercode)");


                // Command로 쿼리 실행
                using (SQLiteCommand deleteCommand = new SQLiteCommand(sqlQuery, connection))
                {
                    // A null ordercode is bound as an empty string.
                    deleteCommand.Parameters.AddWithValue("@ordercode", ordercode ?? string.Empty);
                    deleteCommand.ExecuteNonQuery();
                }

                connection.Close();
            }
        }
    }
}
