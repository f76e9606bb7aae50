/*
 * Builds a per-receipt view of payments and sales in SQLite and reads from it. initTable creates
 * the view and stores the connection whose string each later call reuses to open its own
 * connection. For each order, the view joins the order row, payment totals split by payment type,
 * and product line totals with their taxstatus-filtered shares. The two read methods select from
 * it by a single date prefix or by a prefix range, ordered by ordercode. deleteTable drops the
 * view.
 */
using System.Collections.Generic;
using System;
using System.Data.SQLite;

using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    public class DaoReceiptSummary : IDao
    {

        #region [+] 멤버변수

        /// <summary>
        /// Assigned only by initTable. While it is null, both read methods return an empty list and
        /// deleteTable skips the drop.
        /// </summary>
        private SQLiteConnection _connection;

        #endregion

        #region [+] 초기 테이블 생성

        /// <summary>
        /// 영수증별 결제 현황 View 생성
        /// </summary>
        /// <param name="connStr"></param>
        public void initTable(string connStr)
        {
            // 기본 쿼리 - 초기 데이터베이스 생성/테이블 CREATE   : 할인 추가시 조정 필요
            string strQuery = @"CREATE VIEW IF NOT EXISTS vw_receiptsummary as
                       SELECT A.orderseq, A.ordercode, B.cashsale, B.cardsale, B.otheretcsale, B.tellezasale, B.etcsale,
                              C.orderproducttotalprice, C.orderproductdiscountprice,  C.taxstatus,  C.taxorderproducttotalprice,  C.taxorderproductdiscountprice 
                              FROM (SELECT orderseq, ordercode, status
                                      FROM tbl_order
                                     WHERE status in (0, 1, 3, 4)) A,
                                   ( SELECT orderseq ,ordercode,
                                           SUM((CASE paymenttype WHEN '0' THEN 1 ELSE 0 end) *paymentprice) as cashsale,
                                           SUM((CASE paymenttype WHEN '1' THEN 1 WHEN '2' THEN 1 WHEN '3' THEN 1 WHEN '4' THEN 1 ELSE 0 end) * paymentprice) as cardsale,
                                           SUM((CASE paymenttype WHEN '5' THEN 1 ELSE 0 end) *paymentprice) as otheretcsale,  
                                           SUM((CASE paymenttype WHEN '6' THEN 1 ELSE 0 end) *paymentprice) as tellezasale,
                                           SUM((CASE paymenttype WHEN '5' THEN 1 WHEN '6' THEN 1 ELSE 0 end) *paymentprice) as etcsale
                                       FROM tbl_order_payment
                                      GROUP BY ordercode) B,
                                   (SELECT  orderseq, ordercode, taxstatus, 
                                           SUM(orderproducttotalprice) as orderproducttotalprice,
                                           SUM(CASE WHEN taxstatus = 1
                                                OR (taxstatus = 0 AND orderproductprice = 0)
                                                THEN orderproducttotalprice ELSE 0
                                                END)/11 as taxorderproducttotalprice, 
                                           SUM(orderproductdiscountprice) as orderproductdiscountprice,
                                           SUM(CASE WHEN taxstatus = 1
                                                THEN orderproductdiscountprice ELSE 0
                                                END)/11 as taxorderproductdiscountprice
                                      FROM tbl_order_product
                                     GROUP BY ordercode) C
                                     WHERE A.orderseq = B.orderseq AND A.ordercode = B.ordercode 
                                       AND A.orderseq = C.orderseq AND A.ordercode = C.ordercode;";

            // Subquery A keeps orders with status 0, 1, 3 or 4. B sums paymentprice by
            // paymenttype: '0' into cashsale, '1' to '4' into cardsale, '5' into otheretcsale, '6'
            // into tellezasale, and both '5' and '6' into etcsale, so etcsale always equals
            // otheretcsale plus tellezasale. Payments of 1000 with type '0' and 2000 with type '3'
            // give cashsale 1000 and cardsale 2000. The three parts are inner-joined on orderseq
            // and ordercode, so an order with no payment rows or no product rows is absent from
            // the view.
            try
            {
                // C sums line totals and discounts per ordercode. taxorderproducttotalprice
                // divides by 11 the totals of lines with taxstatus 1, or with taxstatus 0 and a
                // zero orderproductprice. taxorderproductdiscountprice does the same for the
                // discounts of taxstatus 1 lines only. With integer sums SQLite divides as
                // integers, so 10000 becomes 909. B and C group only by ordercode, so their
                // orderseq, and C's taxstatus, come from one row of each group.
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    _connection.Open();

                    // SQLiteCommand 객체 생성 및 쿼리 실행
                    using (SQLiteCommand command = new SQLiteCommand(strQuery, _connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure is only printed. _connection keeps the object made before Open, so
                // later calls still use its connection string.
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }


        #endregion

        /// <summary>
        /// Returns receipts whose ordercode starts with saledate, using LIKE with '%' appended. An
        /// empty saledate matches every row, and any '%' or '_' inside saledate acts as a wildcard.
        /// SQLite's LIKE ignores ASCII letter case. The list is empty if initTable has not run.
        /// </summary>
        public List<ReceiptSummary> GetReceiptSummarylist(string saledate)
        {
            List<ReceiptSummary> retData = new List<ReceiptSummary>();

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                string a = "SELECT * FROM vw_receiptsummary "
                          + " WHERE  ordercode like @saledate || '%' "
                          + string.Format(" ORDER BY ordercode ASC");


                using (SQLiteCommand cmd = new SQLiteCommand(a, conn))
                {
                    cmd.Parameters.AddWithValue("@saledate", saledate);

                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {

                        retData = new List<ReceiptSummary>();

                        while (rdr.Read())
                        {
                            // Every numeric column goes through Convert.ToInt32, which throws on a
                            // NULL value. A fractional value, such as a divided tax amount stored
                            // as REAL, is rounded to the nearest integer, with halves going to the
                            // even one.
                            ReceiptSummary data = new ReceiptSummary
                            {

                                Orderseq                   = Convert.ToInt32(rdr["orderseq"]),
                                Ordercode                  = rdr["ordercode"].ToString(),

                                Cashsale                   = Convert.ToInt32(rdr["cashsale"]),
                                Cardsale                   = Convert.ToInt32(rdr["cardsale"]),
                                Etcsale                    = Convert.ToInt32(rdr["etcsale"]),
                                Tellezasale                = Convert.ToInt32(rdr["tellezasale"]),
                                OtherEtcsale               = Convert.ToInt32(rdr["otheretcsale"]),

                                Orderproducttotalprice     = Convert.ToInt32(rdr["orderproducttotalprice"]),
                                Orderproductdiscountprice  = Convert.ToInt32(rdr["orderproductdiscountprice"]),

                                Taxstatus                   = Convert.ToInt32(rdr["taxstatus"]),
                                Taxorderproducttotalprice   = Convert.ToInt32(rdr["taxorderproducttotalprice"]),
                                Taxorderproductdiscountprice= Convert.ToInt32(rdr["taxorderproductdiscountprice"]),
                            };

                            retData.Add(data);

                        }

                    }

                }
                conn.Close();
            }

            return retData;
        }

        /// <summary>
        /// Maps rows the same way as GetReceiptSummarylist, but filters on an inclusive text range
        /// over the first eight ordercode characters, which SUBSTR(ordercode,0,9) returns in
        /// SQLite. startdate and enddate need the same format as that prefix.
        /// </summary>
        public List<ReceiptSummary> GetDailyReceiptSummarylist(string startdate, string enddate)
        {
            List<ReceiptSummary> retData = new List<ReceiptSummary>();

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                // Sorting by ordercode puts receipts from different days in prefix order, and
                // receipts within one day follow the rest of the code.
                string a = "SELECT * FROM vw_receiptsummary "
                          + " WHERE  SUBSTR(ordercode,0,9) >= @startdate AND SUBSTR(ordercode,0,9) <= @enddate "
                          + string.Format(" ORDER BY ordercode ASC");


                using (SQLiteCommand cmd = new SQLiteCommand(a, conn))
                {
                    cmd.Parameters.AddWithValue("@startdate", startdate);
                    cmd.Parameters.AddWithValue("@enddate", enddate);

                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {

                        retData = new List<ReceiptSummary>();

                        while (rdr.Read())
                        {
                            ReceiptSummary data = new ReceiptSummary
                            {
                                Orderseq                    = Convert.ToInt32(rdr["orderseq"]),
                                Ordercode                   = rdr["ordercode"].ToString(),

                                Cashsale                    = Convert.ToInt32(rdr["cashsale"]),
                                Cardsale                    = Convert.ToInt32(rdr["cardsale"]),
                                Etcsale                     = Convert.ToInt32(rdr["etcsale"]),
                                Tellezasale                 = Convert.ToInt32(rdr["tellezasale"]),
                                OtherEtcsale                = Convert.ToInt32(rdr["otheretcsale"]),

                                Orderproducttotalprice      = Convert.ToInt32(rdr["orderproducttotalprice"]),
                                Orderproductdiscountprice   = Convert.ToInt32(rdr["orderproductdiscountprice"]),

                                Taxstatus                   = Convert.ToInt32(rdr["taxstatus"]),
                                Taxorderproducttotalprice   = Convert.ToInt32(rdr["taxorderproducttotalprice"]),
                                Taxorderproductdiscountprice= Convert.ToInt32(rdr["taxorderproductdiscountprice"]),
                            };

                            retData.Add(data);

                        }

                    }

                }
                conn.Close();
            }

            return retData;
        }

        /// <summary>
        /// DROP VIEW has no IF EXISTS, so this fails with a SQLiteException if vw_receiptsummary
        /// does not exist.
        /// </summary>
        public void deleteTable()
        {

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand("DROP VIEW vw_receiptsummary;", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                conn.Close();
            }

        }


    }
}
