/*
 * Reads menu option rows from tbl_order_option into OrderOption objects, either all of them or
 * only those whose product belongs to one receipt. init keeps a connection object as the string
 * source. Both getters route through the private ExcuteQuerySelect, which opens its own
 * connection, binds any parameters, maps every row and closes the connection.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;


namespace MPOSUploader.Dao
{
    /// <summary>
    /// Class Desc   : 영수증 메뉴 옵션정보 Dao 처리
    /// </summary>
    public class DaoOrderOption : IDao
    {
        /// <summary>
        /// Null until init succeeds, and while it is null the queries return null.
        /// </summary>
        private SQLiteConnection _connection;
        private string constconnStr = string.Empty;

        /// <summary>
        /// Does not open the database; errors are printed and swallowed, leaving _connection as it
        /// was.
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
        /// 전체 메뉴옵션 정보조회
        /// </summary>
        /// <returns></returns>
        public List<OrderOption> GetReceiptOptionListAll()
        {
            // The alias B stands alone here, with no join; every option row is returned, sorted by
            // orderoptionseq.
            string strQuery = "SELECT B.* FROM tbl_order_option B ORDER BY orderoptionseq ASC ";

            return ExcuteQuerySelect(strQuery);
        }

        /// <summary>
        /// 영수증 메뉴 옵션정보 조회
        /// </summary>
        /// <param name="ordercode"></param>
        /// <returns></returns>
        public List<OrderOption> GetReceiptOptionList(string ordercode)
        {
            // An option is tied to a receipt only through its product. B rows are kept when their
            // orderproductseq matches a tbl_order_product row carrying the given ordercode. For
            // example, product 7 on receipt R1 with options 11 and 12 yields those two option rows
            // for R1. There is no ORDER BY, so the query does not fix the row order.
            string strQuery = "SELECT B.* FROM tbl_order_product A , tbl_order_option B ";
            strQuery += string.Format("WHERE  A.orderproductseq = B.orderproductseq ");
            strQuery += "  AND  A.ordercode  = @ordercode";

            // Null becomes an empty string, so a null code matches products whose ordercode is ''.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@ordercode", ordercode ?? string.Empty));
        }


        /// <summary>
        /// 쿼리 리턴 처리
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<OrderOption> ExcuteQuerySelect(string strQuery)
        {
            // Passes no parameters, so the SQL must have no placeholders to fill and must select
            // all the columns the mapper reads.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        private List<OrderOption> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            // Left null when no connection is stored; an executed query with no rows gives an
            // empty list.
            List<OrderOption> lstOrderOption = null;

            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, connection))
                {
                    command.Parameters.AddRange(parameters);

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        lstOrderOption = new List<OrderOption>();

                        // Optiontype is parsed from the column's text. A NULL becomes an empty
                        // string, on which Convert.ToInt32 throws FormatException; the other ints
                        // throw on NULL directly.
                        while (reader.Read())
                        {
                            // Process data retrieved from the database
                            OrderOption objOrderOption = new OrderOption
                            {
                                Orderoptionseq = Convert.ToInt32(reader["orderoptionseq"]),
                                Orderproductseq = Convert.ToInt32(reader["orderproductseq"]),
                                Optioncode = reader["optioncode"].ToString(),
                                Optionname = reader["optionname"].ToString(),
                                Optiontype = Convert.ToInt32(reader["optiontype"].ToString()),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            lstOrderOption.Add(objOrderOption);
                        }
                    }
                }

                // Skipped if any step above throws, in which case the exception propagates to the
                // caller.
                connection.Close();
            }

            return lstOrderOption;
        }
    }
}
