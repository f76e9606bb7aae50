/*
 * Reads ordered-menu rows from tbl_order_product into OrderProduct objects, either for one receipt
 * or for the whole table. init keeps a connection object only as the source of the connection
 * string. Both getters pass SQL and an optional ordercode parameter to the private
 * ExcuteQuerySelect, which opens a fresh connection, maps each row and closes the connection. The
 * public one-argument overload forwards caller SQL with no parameters.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;


namespace MPOSUploader.Dao
{
    /// <summary>
    /// Class Desc   : 영수증 메뉴 Dao 처리
    /// </summary>
    public class DaoOrderProduct : IDao
    {
        /// <summary>
        /// Null until init succeeds, and then every query returns null.
        /// </summary>
        private SQLiteConnection _connection;
        private string constconnStr = string.Empty;

        /// <summary>
        /// Does not open the database; errors are printed and swallowed, leaving _connection
        /// unchanged.
        /// </summary>
        public void init(string connStr)
        {
            try
            {
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    constconnStr = connStr;
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Handle exceptions
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }


        /// <summary>
        /// 영수증 메뉴정보 조회
        /// </summary>
        /// <param name="ordercode"></param>
        /// <returns></returns>
        public List<OrderProduct> GetReceiptProdcuctList(string ordercode)
        {
            string strQuery = "SELECT * FROM tbl_order_product ";
            // No ORDER BY, so the query does not fix the order of the products. A null ordercode
            // is bound as an empty string below.
            strQuery += "WHERE  ordercode = @ordercode  ";

            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@ordercode", ordercode ?? string.Empty));
        }

        /// <summary>
        /// 전체 메뉴정보 가져오기
        /// </summary>
        /// <returns></returns>
        public List<OrderProduct> GetReceiptProdcuctListAll()
        {
            // Returns every product row for all receipts, unsorted.
            string strQuery = "SELECT * FROM tbl_order_product ";

            return ExcuteQuerySelect(strQuery);
        }

        /// <summary>
        /// 쿼리 리턴 처리
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<OrderProduct> ExcuteQuerySelect(string strQuery)
        {
            // Runs with no bound parameters; the SELECT must return all the columns mapped below.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        private List<OrderProduct> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            // Null when no connection is stored; an empty list when the query returns no rows.
            List<OrderProduct> lstOrderProduct = null;

            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, connection))
                {
                    // Attaches the ordercode parameter when one was given; an empty array adds
                    // nothing.
                    command.Parameters.AddRange(parameters);

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {

                        lstOrderProduct = new List<OrderProduct>();

                        // The price, count, total, discount, state and tax values go through
                        // Convert.ToInt32, which throws on NULL and abandons the list. Text
                        // columns read as empty strings when NULL.
                        while (reader.Read())
                        {
                            // Process data retrieved from the database
                            OrderProduct objOrderProduct = new OrderProduct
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
                                Orderproductstate = Convert.ToInt32(reader["Orderproductstate"]),
                                Taxstatus = Convert.ToInt32(reader["taxstatus"]),
                                Menurequest = reader["menurequest"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            lstOrderProduct.Add(objOrderProduct);
                        }
                    }


                }

                // Reached only when every row converted without error; otherwise the exception
                // leaves before this line.
                connection.Close();
            }

            return lstOrderProduct;
        }
    }
}
