/*
 * Reads option-detail rows from tbl_order_optiondetail into OrderOptionDetail objects, either all
 * of them or those reachable from one receipt through its products and options. init stores a
 * connection object whose string is reused. The getters build the SQL and pass it, with an
 * optional ordercode parameter, to the private ExcuteQuerySelect, which opens a fresh connection,
 * maps each row and closes the connection.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;


namespace MPOSUploader.Dao
{
    /// <summary>
    /// Class Desc   : 영수증 메뉴 옵션 상세정보 Dao 처리
    /// </summary>
    public class DaoOrderOptionDetail : IDao
    {
        /// <summary>
        /// Null until init succeeds; queries then return null rather than a list.
        /// </summary>
        private SQLiteConnection _connection;
        private string constconnStr = string.Empty;

        /// <summary>
        /// Builds the connection without opening it; exceptions are only printed, so the field
        /// keeps its previous value.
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
        /// 영수증 메뉴 옵션 상세정보 조회
        /// </summary>
        /// <param name="ordercode"></param>
        /// <returns></returns>
        public List<OrderOptionDetail> GetReceiptOptionDetailList(string ordercode)
        {
            // Three-table chain of receipt product (A), option (B) and option detail (C),
            // returning only C's columns. For example, if receipt R1 has product 7, product 7 has
            // option 11, and option 11 has details 101 and 102, both detail rows come back for R1.
            // A product with no options contributes nothing.
            string strQuery = "SELECT C.* FROM tbl_order_product A , tbl_order_option B, tbl_order_optiondetail C   ";
            strQuery += string.Format("WHERE  A.orderproductseq = B.orderproductseq ");
            strQuery += string.Format("  AND  B.orderoptionseq = C.orderoptionseq ");
            strQuery += "  AND  A.ordercode  = @ordercode";

            // A null ordercode is bound as an empty string.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@ordercode", ordercode ?? string.Empty));
        }

        /// <summary>
        /// 전체메뉴 옵션 상세정보 조회
        /// </summary>
        /// <returns></returns>
        public List<OrderOptionDetail> GetReceiptOptionDetailListAll()
        {
            // Returns every detail row, in no order set by the query.
            string strQuery = "SELECT C.* FROM tbl_order_optiondetail C   ";

            return ExcuteQuerySelect(strQuery);
        }


        /// <summary>
        /// 쿼리 리턴 처리
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<OrderOptionDetail> ExcuteQuerySelect(string strQuery)
        {
            // Forwards with an empty parameter array, so nothing is bound.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        private List<OrderOptionDetail> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            // Null means no connection was stored; an empty list means the query matched no rows.
            List<OrderOptionDetail> lstOrderOptionDetail = null;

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
                        lstOrderOptionDetail = new List<OrderOptionDetail>();

                        // The price is converted from the column's text through
                        // Util.CostTexttoPrice, while the other int columns use Convert.ToInt32,
                        // which throws on NULL. Text columns read as empty strings when NULL.
                        while (reader.Read())
                        {
                            // Process data retrieved from the database
                            OrderOptionDetail objOrderOptionDetail = new OrderOptionDetail
                            {
                                Orderoptiondetailseq = Convert.ToInt32(reader["orderoptiondetailseq"]),
                                Orderoptionseq = Convert.ToInt32(reader["orderoptionseq"]),
                                Optiondetailcode = reader["optiondetailcode"].ToString(),
                                Optiondetailname = reader["optiondetailname"].ToString(),
                                Orderoptiondetailprice = Util.CostTexttoPrice(reader["Orderoptiondetailprice"].ToString()),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            lstOrderOptionDetail.Add(objOrderOptionDetail);
                        }
                    }
                }

                // Not reached if a conversion throws mid-read; the exception goes to the caller.
                connection.Close();
            }

            return lstOrderOptionDetail;
        }
    }
}
