/*
 * Reads payment rows from tbl_order_payment into OrderPayment objects, for all receipts, for one
 * receipt, or for one receipt together with the receipts linked to it through
 * tbl_order.originorderseq. The linked query has its own reader loop because it adds a rowtype
 * column and also reads sendflag. The other getters share the private ExcuteQuerySelect, which
 * maps the common columns only. Every query method opens a new connection from the string that
 * init stored and closes it after reading.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;


namespace MPOSUploader.Dao
{
    /// <summary>
    /// Class Desc   : 영수증 결제정보 테이블 Dao 처리
    /// </summary>
    public class DaoOrderPayment : IDao
    {
        /// <summary>
        /// Null until init succeeds, and every query method then returns null.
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
        /// 전체 결제정보 조회
        /// </summary>
        /// <returns></returns>
        public List<OrderPayment> GetOrderPaymentListAll()
        {
            // Returns all payment rows with no ORDER BY.
            string strQuery = "SELECT * FROM tbl_order_payment ";

            return ExcuteQuerySelect(strQuery);
        }


        /// <summary>
        /// 영수증 결제정보 조회
        /// </summary>
        /// <param name="ordercode"></param>
        /// <returns></returns>
        public List<OrderPayment> GetOrderPaymentListOrdercode(string ordercode)
        {
            string strQuery = "SELECT * FROM tbl_order_payment ";
            strQuery += " WHERE  ordercode = @ordercode";

            // Null becomes an empty string, so it matches payments whose ordercode is ''.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@ordercode", ordercode ?? string.Empty));
        }


        /// <summary>
        /// 원영수증, 부가세복사영수증, 부가세역알림용 영수증 같이 조회
        /// </summary>
        /// <param name="ordercode"></param>
        /// <returns></returns>
        public List<OrderPayment> GetOrderPaymentAllListOrdercode(string ordercode)
        {
            // Stays null when no connection is stored; otherwise it holds the combined rows,
            // possibly none.
            List<OrderPayment> lstOrderPayment = null;

            // Three SELECTs are combined with UNION ALL, so duplicates are kept. The first returns
            // the receipt's own payments tagged ori. The second returns payments of the receipt
            // that this one's originorderseq points to. The third returns payments of receipts
            // whose originorderseq points back to this one. The second and third are both tagged
            // sub.
            string strQuery = "SELECT * FROM (";
            strQuery += " SELECT \"ori\" AS rowtype,* FROM tbl_order_payment ";
            strQuery += " WHERE  ordercode = @ordercode";
            strQuery += " UNION ALL ";
            strQuery += " SELECT \"sub\" AS rowtype, A.* FROM tbl_order_payment A, ";
            // o2 is the given receipt and o1 is the order it was derived from. For example, if
            // receipt R2 has originorderseq 5 and order 5 is R1, querying R2 adds R1's payments as
            // sub rows.
            strQuery += "(SELECT o1.* FROM tbl_order o1, tbl_order o2 WHERE  o1.orderseq = o2.originorderseq AND o2.ordercode = @ordercode) B ";
            // A payment counts only when both its orderseq and its ordercode match the linked
            // order.
            strQuery += string.Format(" WHERE A.orderseq = B.orderseq AND A.ordercode = B.ordercode ");
            strQuery += " UNION ALL ";
            strQuery += " SELECT \"sub\" AS rowtype, A.* FROM tbl_order_payment A, ";
            // The reverse direction: o1 is the given receipt and o2 is any order that names it as
            // origin. Querying R1 in the example above adds R2's payments as sub rows.
            strQuery += "(SELECT o2.* FROM tbl_order o1, tbl_order o2 WHERE  o1.orderseq = o2.originorderseq AND o1.ordercode = @ordercode) B ";
            strQuery += string.Format(" WHERE A.orderseq = B.orderseq AND A.ordercode = B.ordercode ");
            // The outer SELECT lets one ORDER BY sort the merged rows by paymentseq, so ori and
            // sub rows interleave by that number.
            strQuery += string.Format(" ) ORDER BY paymentseq");

            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, connection))
                {
                    // One binding fills all three @ordercode placeholders in the query.
                    command.Parameters.AddWithValue("@ordercode", ordercode ?? string.Empty);

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        lstOrderPayment = new List<OrderPayment>();

                        // Unlike the shared mapper, this loop also reads rowtype and sendflag. The
                        // conversion rules are the same: NULL ints throw, and NULL text becomes an
                        // empty string.
                        while (reader.Read())
                        {
                            // Process data retrieved from the database
                            OrderPayment objReceiptPayment = new OrderPayment
                            {
                                Paymentseq = Convert.ToInt32(reader["paymentseq"]),
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Paymenttype = Convert.ToInt32(reader["paymenttype"]),
                                Paymentstring = reader["paymentstring"].ToString(),
                                Paymentprice = Util.CostTexttoPrice(reader["paymentprice"].ToString()),
                                Paymentinstallment = Convert.ToInt32(reader["paymentinstallment"]),
                                Paymentconfirmno = reader["paymentconfirmno"].ToString(),
                                Paymentconfirmdate = reader["paymentconfirmdate"].ToString(),
                                Getprice = Convert.ToInt32(reader["getprice"]),
                                Originconfirmno = reader["originconfirmno"].ToString(),
                                Originconfirmdate = reader["originconfirmdate"].ToString(),
                                Confirmuserno = reader["confirmuserno"].ToString(),
                                Confirmusername = reader["confirmusername"].ToString(),
                                Cardname = reader["cardname"].ToString(),
                                Cardno = reader["cardno"].ToString(),
                                Catid = reader["catid"].ToString(),
                                Acquirecode = reader["acquirecode"].ToString(),
                                Status = Convert.ToInt32(reader["status"]),
                                Payorderseq = reader["payorderseq"].ToString(),
                                Rowtype = reader["rowtype"].ToString(),
                                Sendflag = reader["sendflag"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            lstOrderPayment.Add(objReceiptPayment);
                        }
                    }
                }

                // Skipped if reading or conversion throws; the exception then reaches the caller.
                connection.Close();
            }

            return lstOrderPayment;
        }

        /// <summary>
        /// 쿼리 리턴 처리
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<OrderPayment> ExcuteQuerySelect(string strQuery)
        {
            // Any SQL passed here runs without parameters and needs every common payment column,
            // though it does not need rowtype or sendflag.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Shared by the all-rows and per-receipt getters. It does not set Rowtype or Sendflag, so
        /// those properties keep whatever default OrderPayment gives them.
        /// </summary>
        private List<OrderPayment> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            // Null when no connection is stored; an empty list when no row matches.
            List<OrderPayment> lstOrderPayment = null;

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

                        lstOrderPayment = new List<OrderPayment>();

                        // Paymentprice is derived from the column's text through
                        // Util.CostTexttoPrice. The other ints use Convert.ToInt32, which throws
                        // on NULL and stops the whole read.
                        while (reader.Read())
                        {
                            // Process data retrieved from the database
                            OrderPayment objReceiptPayment = new OrderPayment
                            {
                                Paymentseq = Convert.ToInt32(reader["paymentseq"]),
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Paymenttype = Convert.ToInt32(reader["paymenttype"]),
                                Paymentstring = reader["paymentstring"].ToString(),
                                Paymentprice = Util.CostTexttoPrice(reader["paymentprice"].ToString()),
                                Paymentinstallment = Convert.ToInt32(reader["paymentinstallment"]),
                                Paymentconfirmno = reader["paymentconfirmno"].ToString(),
                                Paymentconfirmdate = reader["paymentconfirmdate"].ToString(),
                                Getprice = Convert.ToInt32(reader["getprice"]),
                                Originconfirmno = reader["originconfirmno"].ToString(),
                                Originconfirmdate = reader["originconfirmdate"].ToString(),
                                Confirmuserno = reader["confirmuserno"].ToString(),
                                Confirmusername = reader["confirmusername"].ToString(),
                                Cardname = reader["cardname"].ToString(),
                                Cardno = reader["cardno"].ToString(),
                                Catid = reader["catid"].ToString(),
                                Acquirecode = reader["acquirecode"].ToString(),
                                Status = Convert.ToInt32(reader["status"]),
                                Payorderseq = reader["payorderseq"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            lstOrderPayment.Add(objReceiptPayment);
                        }
                    }
                }

                // Reached only when the read loop completed without an exception.
                connection.Close();
            }

            return lstOrderPayment;
        }
    }
}
