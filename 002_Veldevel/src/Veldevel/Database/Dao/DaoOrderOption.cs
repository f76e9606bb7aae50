/*
 * Stores, reads and deletes the option rows attached to ordered products in an SQLite table, where
 * each row links to a product row through orderproductseq. initTable must run first: it creates
 * the table and keeps a connection whose ConnectionString every other method copies. Each of those
 * other methods returns early, or returns 0 or null, while that field is null. Each call opens its
 * own fresh connection and closes it before returning. Lookups and deletes by order reach the
 * option rows by joining through tbl_order_product on orderproductseq, and all row-to-object
 * mapping goes through the private ExcuteQuerySelect.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    /**************************************************************
     *    상 품  옵 션 
     **************************************************************/
    public class DaoOrderOption : IDao
    {
        /// <summary>
        /// Set only by initTable and used only as a source of the connection string. It is opened
        /// and closed there, and no other method opens it.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// [테이블 생성]
        /// </summary>
        /// <param name="connStr">데이테베이스 연결</param>
        public void initTable(string connStr)
        {

            // SQL 쿼리로 테이블 생성
            string createTableQuery = @"CREATE TABLE IF NOT EXISTS tbl_order_option (
					orderoptionseq		INTEGER NOT NULL,			-- 순번 
					orderproductseq		INTEGER NOT NULL,			-- 주문상품순번
					optioncode			TEXT NOT NULL,				-- 옵션코드
					optionname			TEXT NOT NULL,				-- 옵션명칭
					optiontype			TEXT NOT NULL DEFAULT 0,				-- 옵션구분
					add_date			TEXT,						-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,						-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(orderproductseq) REFERENCES tbl_order_product(orderproductseq),
					PRIMARY KEY(orderoptionseq AUTOINCREMENT));";

            // The SQL omits the create step's errors from the caller: any exception, including a
            // bad connection string or a failed Open, is written to the console and swallowed. If
            // the constructor throws, _connection keeps its earlier value. If Open or the command
            // fails, _connection is already set, so later calls still try to connect.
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


            // Uses a plain DROP TABLE without IF EXISTS and has no catch, so calling it when the
            // table is absent throws an SQLiteException to the caller.
            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                // Command로 쿼리 실행
                using (SQLiteCommand createTableCommand = new SQLiteCommand("DROP TABLE tbl_order_option;", connection))
                {
                    createTableCommand.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Adds one option row and lets AUTOINCREMENT choose orderoptionseq. add_date is filled by
        /// SQLite's local clock, and mod_date is left NULL.
        /// </summary>
        public int InsertOrderOptionData(int orderproductseq, string optioncode, string optionname, int optiontype)
        {
            int orderoptionseq = 0;

            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                string sqlQuery = "INSERT INTO tbl_order_option " +
                    "(orderproductseq, optioncode, optionname, optiontype, add_date) " +
                    "VALUES  " +
                    "(@orderproductseq, @optioncode, @optionname, @optiontype, DATETIME('now', 'localtime'))";

                // Command로 쿼리 실행
                using (SQLiteCommand deleteCommand = new SQLiteCommand(sqlQuery, connection))
                {
                    deleteCommand.Parameters.AddWithValue("@orderproductseq", orderproductseq);
                    // A null code or name is bound as an empty string because both columns are NOT
                    // NULL.
                    deleteCommand.Parameters.AddWithValue("@optioncode", optioncode ?? string.Empty);
                    deleteCommand.Parameters.AddWithValue("@optionname", optionname ?? string.Empty);
                    deleteCommand.Parameters.AddWithValue("@optiontype", optiontype);
                    deleteCommand.ExecuteNonQuery();
                    // LastInsertRowId is per connection, so it must be read on this same
                    // connection right after the insert, before Close.
                    orderoptionseq = (int)connection.LastInsertRowId;
                }

                connection.Close();
            }

            // 0 means nothing was inserted because initTable had not set the connection.
            return orderoptionseq;
        }


        /// <summary>
        /// Returns every option row ordered by its sequence number. It does not filter by order.
        /// </summary>
        public List<OrderOption> GetReceiptOptionListAll()
        {
            string strQuery = "SELECT B.* FROM tbl_order_option B ORDER BY orderoptionseq ASC ";
            return ExcuteQuerySelect(strQuery);
        }


        /// <summary>
        /// An inner join, so options whose orderproductseq has no product row are never returned. A
        /// null ordercode becomes an empty string and normally matches nothing.
        /// </summary>
        public List<OrderOption> GetReceiptOptionList(string ordercode)
        {
            string strQuery = "SELECT B.* FROM tbl_order_product A , tbl_order_option B ";
            strQuery += "WHERE  A.orderproductseq = B.orderproductseq ";
            strQuery += "  AND  A.ordercode  = @ordercode";


            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@ordercode", ordercode ?? string.Empty));
        }

        public List<OrderOption> GetUploadReceiptOptionList(string saledate)
        {
            string strQuery = "SELECT B.* FROM tbl_order_product A , tbl_order_option B ";
            strQuery += "WHERE  A.orderproductseq = B.orderproductseq ";
            strQuery += "  AND  A.ordercode like @saledate";


            // Prefix match: for "A1" the bound value is "A1%", so every ordercode starting with A1
            // matches. A null saledate concatenates to just "%", which matches all ordercodes, and
            // any % or _ inside saledate acts as a wildcard.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@saledate", saledate + "%"));
        }

        /// <summary>
        /// Writes the object with its own orderoptionseq as the key. INSERT OR REPLACE deletes an
        /// existing row with that key and inserts this one, so every column, dates included, is
        /// overwritten by the object's values.
        /// </summary>
        public void SetOrderOptionInfo(OrderOption orderOption)
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                string sqlQuery = "INSERT OR REPLACE INTO tbl_order_option " +
                    "(orderoptionseq, orderproductseq, optioncode, optionname, optiontype, add_date, mod_date) " +
                    "VALUES  " +
                    "(@orderoptionseq, @orderproductseq, @optioncode, @optionname, @optiontype, @add_date, @mod_date)";


                // Command로 쿼리 실행
                using (SQLiteCommand insertCommand = new SQLiteCommand(sqlQuery, connection))
                {
                    insertCommand.Parameters.AddWithValue("@orderoptionseq", orderOption.Orderoptionseq);
                    insertCommand.Parameters.AddWithValue("@orderproductseq", orderOption.Orderproductseq);
                    insertCommand.Parameters.AddWithValue("@optioncode", orderOption.Optioncode ?? string.Empty);
                    insertCommand.Parameters.AddWithValue("@optionname", orderOption.Optionname ?? string.Empty);
                    insertCommand.Parameters.AddWithValue("@optiontype", orderOption.Optiontype);
                    // Null dates are stored as empty strings, not NULL. Reading back gives "" in
                    // both cases.
                    insertCommand.Parameters.AddWithValue("@add_date", orderOption.Add_date ?? string.Empty);
                    insertCommand.Parameters.AddWithValue("@mod_date", orderOption.Mod_date ?? string.Empty);
                    insertCommand.ExecuteNonQuery();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// Same upsert as SetOrderOptionInfo, but all rows share one transaction. Either all rows
        /// are committed together, or, if any row throws, Commit is never reached and disposing the
        /// transaction rolls the batch back. An empty list commits nothing.
        /// </summary>
        public void SetOrderOptionListInfo(List<OrderOption> orderOptionList)
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                string sqlQuery = "INSERT OR REPLACE INTO tbl_order_option (orderoptionseq, orderproductseq, optioncode, optionname, optiontype, add_date, mod_date) VALUES  " +
                    "(@orderoptionseq, @orderproductseq, @optioncode, @optionname, @optiontype, @add_date, @mod_date)";

                // Command로 쿼리 실행
                using (SQLiteTransaction transaction = connection.BeginTransaction())
                using (SQLiteCommand insertCommand = new SQLiteCommand(sqlQuery, connection, transaction))
                {
                    foreach (OrderOption item in orderOptionList)
                    {
                        // The command object is reused for each item, so its parameters are
                        // cleared first. Otherwise AddWithValue would keep appending duplicates of
                        // every name.
                        insertCommand.Parameters.Clear();
                        insertCommand.Parameters.AddWithValue("@orderoptionseq", item.Orderoptionseq);
                        insertCommand.Parameters.AddWithValue("@orderproductseq", item.Orderproductseq);
                        insertCommand.Parameters.AddWithValue("@optioncode", item.Optioncode ?? string.Empty);
                        insertCommand.Parameters.AddWithValue("@optionname", item.Optionname ?? string.Empty);
                        insertCommand.Parameters.AddWithValue("@optiontype", item.Optiontype);
                        insertCommand.Parameters.AddWithValue("@add_date", item.Add_date ?? string.Empty);
                        insertCommand.Parameters.AddWithValue("@mod_date", item.Mod_date ?? string.Empty);
                        insertCommand.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }

                connection.Close();
            }
        }

        /// <summary>
        /// [주문별 옵션데이터 삭제]
        /// </summary>
        public void DeleteOrderOptionData(string ordercode)
        {
            if (_connection != null)
            {
                SQLiteConnection connection = null;

                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();


                // Deletes every option row whose product belongs to ordercode, found through the
                // same join as GetReceiptOptionList. The product rows themselves are left in
                // place.
                string sqlQuery = "DELETE FROM tbl_order_option " +
                    string.Format(" WHERE orderoptionseq IN (") +
                    string.Format("SELECT B.orderoptionseq ") +
                    string.Format("  FROM  tbl_order_product A, tbl_order_option B ") +
                    string.Format(" WHERE  A.orderproductseq = B.orderproductseq ") +
                    string.Format("   AND  A.ordercode  = @ordercode)");

                // Command로 쿼리 실행
                using (SQLiteCommand deleteCommand = new SQLiteCommand(sqlQuery, connection))
                {
                    deleteCommand.Parameters.AddWithValue("@ordercode", ordercode ?? string.Empty);
                    deleteCommand.ExecuteNonQuery();
                }

                connection.Close();
            }
        }


        /// <summary>
        /// Public entry for queries without parameters. An empty array is passed so the private
        /// overload's AddRange gets no values.
        /// </summary>
        public List<OrderOption> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// The query must select all seven columns read below, or the reader indexer throws. Column
        /// names are looked up by name, so a SELECT B.* from a join works.
        /// </summary>
        private List<OrderOption> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            List<OrderOption> orderProductList = null;

            // Returns null, not an empty list, when initTable has not set the connection. When the
            // query finds no rows, the list is empty.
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

                        orderProductList = new List<OrderOption>();

                        while (reader.Read())
                        {
                            // optiontype is declared TEXT, so it is read through its string form
                            // and parsed. A stored value that is not an integer makes
                            // Convert.ToInt32 throw a FormatException. A NULL add_date or mod_date
                            // turns into "" through DBNull.ToString.
                            OrderOption item = new OrderOption()
                            {
                                Orderoptionseq = System.Convert.ToInt32(reader["orderoptionseq"]),
                                Orderproductseq = System.Convert.ToInt32(reader["orderproductseq"]),
                                Optioncode = reader["optioncode"].ToString(),
                                Optionname = reader["optionname"].ToString(),
                                Optiontype = System.Convert.ToInt32(reader["optiontype"].ToString()),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                            };

                            orderProductList.Add(item);
                        }
                    }
                }
                connection.Close();
            }

            return orderProductList;
        }




    }
}
