/*
 * Stores and reads the line items of an order in the SQLite table tbl_order_product. initTable
 * must run first: it creates the table and its index and keeps a connection whose only later use
 * is as a source of its connection string, since every other method opens, uses and closes its own
 * SQLiteConnection built from that string. Until initTable has set that field, writes do nothing,
 * InsertOrderProductData returns 0 and the list queries return null. All reads go through the
 * private ExcuteQuerySelect, which maps each row to an OrderProduct, and the INSERT OR REPLACE
 * writers share OrderProductValues and CreateOrderProductParameters, whose placeholder names must
 * stay in step.
 */
#nullable disable

using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    public class DaoOrderProduct : IDao
    {
        /// <summary>
        /// Set only by initTable; the other methods read just its ConnectionString and never open
        /// this object.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // Sent as one command holding two statements. orderproductseq is an AUTOINCREMENT
            // INTEGER PRIMARY KEY, so it is the rowid that LastInsertRowId reports after an
            // insert.
            string query = @"CREATE TABLE IF NOT EXISTS tbl_order_product (
					orderproductseq			INTEGER NOT NULL,				-- 순번 
					orderseq				INTEGER NOT NULL,				-- 주문순번
					ordercode				TEXT NOT NULL,					-- 주문코드
                    categorycode          	TEXT NOT NULL,					-- 카테고리코드
					productcode				TEXT NOT NULL,					-- 상품코드
					productname				TEXT NOT NULL,					-- 상품명
					orderproductprice		INTEGER NOT NULL DEFAULT 0,		-- 단가 
					orderproductcount		INTEGER NOT NULL DEFAULT 0,		-- 상품 개수
					orderproducttotalprice		INTEGER ,					-- 상품 * 단가
					orderproductdiscountprice	INTEGER ,	    			-- 상품 할인금액
					orderproductstate			INTEGER ,					-- 상품상태  0 : 취소 1 : 정상 2 : 할인 3 : 서비스 4 : 선불
					taxstatus			INTEGER NOT NULL DEFAULT 1, 		-- 과세 여부 0 : 면세 1 : 과세
                    menurequest             TEXT,                           -- 고객메뉴요청사항
					add_date		    	TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			    TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(orderseq) REFERENCES tbl_order(orderseq),
					PRIMARY KEY(orderproductseq AUTOINCREMENT)); CREATE INDEX i2Order_Product ON tbl_order_product (orderproductseq, productcode, productname);";

            // Any exception from building, opening or running the command is caught and dropped,
            // so the caller gets no sign of a failed setup.
            try
            {
                // The field is assigned before Open, so even if the statements throw, later
                // methods still have a connection string to work with.
                this._connection = new SQLiteConnection(connStr);

                if (this._connection != null)
                {
                    this._connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand(query, this._connection))
                        command.ExecuteNonQuery();

                    this._connection.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Drops the table through a fresh connection; there is no IF EXISTS and no catch, so a
        /// missing table raises an exception to the caller.
        /// </summary>
        public void deleteTable()
        {
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(@"DROP TABLE tbl_order_product;", conn))
                    command.ExecuteNonQuery();

                conn.Close();
            }
        }

        /// <summary>
        /// Adds one line item and returns its new orderproductseq, read from the connection's last
        /// inserted rowid, or 0 when initTable has not set the connection. The catagorycode
        /// argument fills the categorycode column.
        /// </summary>
        public int InsertOrderProductData(int orderseq, string ordercode, string catagorycode, string productcode, string productname,
            int orderproductprice, int orderproductcount, int orderproducttotalprice, int orderproductdiscountprice, int orderproductstate, string menurequest, int taxstatus)
        {
            int Id = 0;
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                // add_date is filled by SQLite with local time as text 'YYYY-MM-DD HH:MM:SS';
                // orderproductseq and mod_date are left out, so the key is generated and mod_date
                // stays NULL.
                string query = @"INSERT INTO tbl_order_product (orderseq, ordercode, categorycode, productcode, productname, orderproductprice, orderproductcount, orderproducttotalprice, orderproductdiscountprice, orderproductstate, taxstatus, menurequest, add_date) VALUES  "
                               + "(@orderseq, @ordercode, @categorycode, @productcode, @productname, @orderproductprice, @orderproductcount, @orderproducttotalprice, @orderproductdiscountprice, @orderproductstate, @taxstatus, @menurequest, DATETIME('now', 'localtime'))";
                using (var command = new SQLiteCommand(query, conn))
                {
                    command.Parameters.Add(CreateParameter("@orderseq", orderseq));
                    // CreateParameter turns a null string into an empty one, so null codes or
                    // names still pass the NOT NULL constraints and are stored as ''.
                    command.Parameters.Add(CreateParameter("@ordercode", ordercode));
                    command.Parameters.Add(CreateParameter("@categorycode", catagorycode));
                    command.Parameters.Add(CreateParameter("@productcode", productcode));
                    command.Parameters.Add(CreateParameter("@productname", productname));
                    command.Parameters.Add(CreateParameter("@orderproductprice", orderproductprice));
                    command.Parameters.Add(CreateParameter("@orderproductcount", orderproductcount));
                    command.Parameters.Add(CreateParameter("@orderproducttotalprice", orderproducttotalprice));
                    command.Parameters.Add(CreateParameter("@orderproductdiscountprice", orderproductdiscountprice));
                    command.Parameters.Add(CreateParameter("@orderproductstate", orderproductstate));
                    command.Parameters.Add(CreateParameter("@taxstatus", taxstatus));
                    command.Parameters.Add(CreateParameter("@menurequest", menurequest));
                    command.ExecuteNonQuery();
                    Id = (int)conn.LastInsertRowId;
                }
                conn.Close();
            }
            return Id;
        }

        /// <summary>
        /// Returns every line item whose ordercode equals the argument exactly, in no set order.
        /// </summary>
        public List<OrderProduct> GetReceiptProdcuctList(string ordercode)
        {
            string query = "SELECT * FROM tbl_order_product ";
            query += "WHERE  ordercode = @ordercode  ";
            return ExcuteQuerySelect(query, CreateParameter("@ordercode", ordercode));
        }

        public List<OrderProduct> GetReceiptProdcuctListAll()
        {
            string query = "SELECT * FROM tbl_order_product ";
            return ExcuteQuerySelect(query);
        }

        /// <summary>
        /// Prefix match: the parameter is joined with '%' in SQL, so saledate 'AB12' matches
        /// ordercodes 'AB12' and 'AB12-7', and an empty saledate matches every row. SQLite's LIKE
        /// ignores ASCII case by default, and any '%' or '_' inside saledate also acts as a
        /// wildcard. Results are sorted by ordercode.
        /// </summary>
        public List<OrderProduct> GetUploadReceiptProdcuctList(string saledate)
        {
            string query = "SELECT * FROM tbl_order_product ";
            query += "WHERE ordercode like @saledate || '%' ORDER BY ordercode";
            return ExcuteQuerySelect(query, CreateParameter("@saledate", saledate));
        }

        /// <summary>
        /// Joins each line item to its tbl_order row on both orderseq and ordercode, then keeps
        /// those whose order has the given saleseq and salecode; only the line-item columns come
        /// back.
        /// </summary>
        public List<OrderProduct> GetReceiptProdcuctListSaleCode(int saleseq, string salecode)
        {
            string query = "SELECT A.* FROM tbl_order_product A, tbl_order B WHERE A.orderseq = B.orderseq AND A.ordercode = B.ordercode ";
            query += "AND B.saleseq = @saleseq AND B.salecode = @salecode ORDER BY A.ordercode";
            return ExcuteQuerySelect(query, CreateParameter("@saleseq", saleseq), CreateParameter("@salecode", salecode));
        }

        public void SetOrderProductInfo(OrderProduct product)
        {
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                string query = @"INSERT OR REPLACE INTO tbl_order_product (orderproductseq, orderseq, ordercode, categorycode, productcode, productname, orderproductprice, orderproductcount, orderproducttotalprice, orderproductdiscountprice, orderproductstate, taxstatus, menurequest, add_date, mod_date) VALUES  "
                               + OrderProductValues(string.Empty);
                using (var command = new SQLiteCommand(query, conn))
                {
                    command.Parameters.AddRange(CreateOrderProductParameters(product, string.Empty));
                    command.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        public void SetOrderProductListInfo(List<OrderProduct> productList)
        {
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                List<SQLiteParameter> parameters = new List<SQLiteParameter>();
                sb.Append(@"INSERT OR REPLACE INTO tbl_order_product (orderproductseq, orderseq, ordercode, categorycode, productcode, productname, orderproductprice, orderproductcount, orderproducttotalprice, orderproductdiscountprice, orderproductstate, taxstatus, menurequest, add_date, mod_date) VALUES ");
                int index = 0;
                foreach (OrderProduct product in productList)
                {
                    string suffix = "_" + index++;
                    sb.Append(OrderProductValues(suffix) + ",");
                    parameters.AddRange(CreateOrderProductParameters(product, suffix));
                }
                string queryInsert = sb.ToString();
                // Strips the comma left after the last row group.
                if (queryInsert.Length > 0)
                    queryInsert = queryInsert.Remove(queryInsert.Length - 1);
                using (var command = new SQLiteCommand(queryInsert, conn))
                {
                    command.Parameters.AddRange(parameters.ToArray());
                    command.ExecuteNonQuery();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// Removes every line item with this ordercode, however many there are.
        /// </summary>
        public void DeleteOrderProductData(string ordercode)
        {
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                string query = "DELETE FROM tbl_order_product   "
                               + "WHERE ordercode = @ordercode ";
                using (var command = new SQLiteCommand(query, conn))
                {
                    command.Parameters.Add(CreateParameter("@ordercode", ordercode));
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Public entry for a query with no parameters; the empty array sends it to the params
        /// overload below.
        /// </summary>
        public List<OrderProduct> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Runs the query on its own connection and maps each row. Returns null when initTable has
        /// not set the connection, otherwise a list that is empty if nothing matches. Columns are
        /// read by name, so the query must return all fifteen table columns, as SELECT * and SELECT
        /// A.* do.
        /// </summary>
        private List<OrderProduct> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            List<OrderProduct> OrderProductList = null;
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();

                using (var command = new SQLiteCommand(strQuery, conn))
                {
                    command.Parameters.AddRange(parameters);
                    using (var reader = command.ExecuteReader())
                    {
                        OrderProductList = new List<OrderProduct>();
                        while (reader.Read())
                        {
                            // A NULL text column becomes an empty string because DBNull's ToString
                            // gives "", so a row never modified reads Mod_date as "". The integer
                            // columns go through Convert.ToInt32, which needs a non-NULL value.
                            OrderProduct orderproduct = new OrderProduct
                            {
                                Orderproductseq = Convert.ToInt32(reader["orderproductseq"]),
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Categorycode = reader["categorycode"].ToString(),
                                Productcode = reader["productcode"].ToString(),
                                Productname = reader["productname"].ToString(),
                                Orderproductprice = Convert.ToInt32(reader["orderproductprice"]),
                                Orderproductcount = Convert.ToInt32(reader["orderproductcount"]),
                                Orderproducttotalprice = Convert.ToInt32(reader["orderproducttotalprice"]),
                                Orderproductdiscountprice = Convert.ToInt32(reader["orderproductdiscountprice"]),
                                Orderproductstate = Convert.ToInt32(reader["Orderproductstate"]), // 상품상태  0 : 취소 1 : 정상 2 : 할인 3 : 서비스 4 : 선불
                                Taxstatus = Convert.ToInt32(reader["taxstatus"]),   // 과세 여부 0 : 면세 1 : 과세
                                Menurequest = reader["menurequest"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            OrderProductList.Add(orderproduct);
                        }
                    }
                }
                conn.Close();
            }
            return OrderProductList;
        }

        /// <summary>
        /// Null values are bound as an empty string; non-null values are passed through unchanged.
        /// </summary>
        private static SQLiteParameter CreateParameter(string name, object value)
        {
            return new SQLiteParameter(name, value ?? string.Empty);
        }

        /// <summary>
        /// Builds one row of fifteen placeholders with the suffix appended to each; their order
        /// must match the column list in the INSERT OR REPLACE statements and the names made by
        /// CreateOrderProductParameters.
        /// </summary>
        private static string OrderProductValues(string suffix)
        {
            return string.Format("(@orderproductseq{0},@orderseq{0},@ordercode{0},@categorycode{0},@productcode{0},@productname{0},@orderproductprice{0},@orderproductcount{0},@orderproducttotalprice{0},@orderproductdiscountprice{0},@orderproductstate{0},@taxstatus{0},@menurequest{0},@add_date{0},@mod_date{0})", suffix);
        }

        /// <summary>
        /// Produces the fifteen values for one row under the same suffixed names; null strings in
        /// the object become empty strings through CreateParameter.
        /// </summary>
        private static SQLiteParameter[] CreateOrderProductParameters(OrderProduct product, string suffix)
        {
            return new SQLiteParameter[]
            {
                CreateParameter("@orderproductseq" + suffix, product.Orderproductseq),
                CreateParameter("@orderseq" + suffix, product.Orderseq),
                CreateParameter("@ordercode" + suffix, product.Ordercode),
                CreateParameter("@categorycode" + suffix, product.Categorycode),
                CreateParameter("@productcode" + suffix, product.Productcode),
                CreateParameter("@productname" + suffix, product.Productname),
                CreateParameter("@orderproductprice" + suffix, product.Orderproductprice),
                CreateParameter("@orderproductcount" + suffix, product.Orderproductcount),
                CreateParameter("@orderproducttotalprice" + suffix, product.Orderproducttotalprice),
                CreateParameter("@orderproductdiscountprice" + suffix, product.Orderproductdiscountprice),
                CreateParameter("@orderproductstate" + suffix, product.Orderproductstate),
                CreateParameter("@taxstatus" + suffix, product.Taxstatus),
                CreateParameter("@menurequest" + suffix, product.Menurequest),
                CreateParameter("@add_date" + suffix, product.Add_date),
                CreateParameter("@mod_date" + suffix, product.Mod_date)
            };
        }
    }
}
