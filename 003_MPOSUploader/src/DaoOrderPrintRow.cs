/*
 * Reads receipt print rows from tbl_order_printrow into OrderPrintRow objects, either for one
 * receipt sorted by receiptrowno or for the whole table. init keeps a connection object as the
 * source of the string. Both getters pass through the private ExcuteQuerySelect, which opens a new
 * connection per call, binds parameters, maps each row and closes the connection.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;


namespace MPOSUploader.Dao
{
    /// <summary>
    /// Class Desc   : 영수증 출력정보(rowdata 정보입력 시 사용)  Dao 처리
    /// </summary>
    public class DaoOrderPrintRow : IDao
    {
        /// <summary>
        /// Null until init succeeds; queries then return null instead of a list.
        /// </summary>
        private SQLiteConnection _connection;
        private string constconnStr = string.Empty;

        /// <summary>
        /// Builds the connection without opening it; exceptions are printed and swallowed, so the
        /// field keeps its previous value.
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
        /// 영수증 출력정보 조회
        /// </summary>
        /// <param name="ordercode"></param>
        /// <returns></returns>
        public List<OrderPrintRow> GetReceiptPrintRowList(string ordercode)
        {
            string strQuery = "SELECT * FROM tbl_order_printrow ";
            // Rows come back in ascending receiptrowno, so rows numbered 1, 2 and 3 arrive in that
            // order whatever order they were stored in.
            strQuery += "WHERE  ordercode = @ordercode ORDER BY receiptrowno ASC ";

            // A null ordercode is bound as an empty string and matches rows whose ordercode is ''.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@ordercode", ordercode ?? string.Empty));
        }

        /// <summary>
        /// 전체 영수증 출력정보 조회
        /// </summary>
        /// <returns></returns>
        public List<OrderPrintRow> GetReceiptPrintRowListAll()
        {
            string strQuery = "SELECT * FROM tbl_order_printrow ";

            // Unlike the per-receipt query, this one has no ORDER BY, so the query fixes no row
            // order.
            return ExcuteQuerySelect(strQuery);
        }


        /// <summary>
        /// 쿼리 리턴 처리
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<OrderPrintRow> ExcuteQuerySelect(string strQuery)
        {
            // Adds no parameters; the SQL must select every column the mapper reads.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        private List<OrderPrintRow> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            // Null signals that no connection was stored; a run query always replaces it with a
            // list, which may be empty.
            List<OrderPrintRow> lstOrderPrintRow = null;

            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, connection))
                {
                    // The parameters are bound before the reader runs, so each placeholder
                    // receives its value.
                    command.Parameters.AddRange(parameters);

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {


                        lstOrderPrintRow = new List<OrderPrintRow>();

                        // Every int column, including rowcost, rowcount and rowprice, goes through
                        // Convert.ToInt32, so a NULL in any of them throws and no list is
                        // returned. Text columns read as empty strings.
                        while (reader.Read())
                        {
                            // Process data retrieved from the database
                            OrderPrintRow objOrderPrintRow = new OrderPrintRow
                            {
                                Printrowseq = Convert.ToInt32(reader["printrowseq"]),
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Receiptrowno = Convert.ToInt32(reader["receiptrowno"]),
                                Typeflag = Convert.ToInt32(reader["typeflag"]),
                                Rowseq = Convert.ToInt32(reader["rowseq"]),
                                Rowcode = reader["rowcode"].ToString(),
                                Rowname = reader["rowname"].ToString(),
                                Rowcost = Convert.ToInt32(reader["rowcost"]),
                                Rowcount = Convert.ToInt32(reader["rowcount"]),
                                Rowprice = Convert.ToInt32(reader["rowprice"]),
                                Status = Convert.ToInt32(reader["status"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            lstOrderPrintRow.Add(objOrderPrintRow);
                        }
                    }


                }

                // Skipped if anything above throws; the exception then propagates to the caller.
                connection.Close();
            }

            return lstOrderPrintRow;
        }
    }
}
