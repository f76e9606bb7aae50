/*
 * Builds a per-product sales view in SQLite and reads from it. initTable must run first, because
 * it stores the connection whose string every later call copies into a fresh connection. The view
 * totals each order's product lines per product and skips orders whose tbl_order status is '2'.
 * The two read methods re-aggregate the view over a range of eight-character ordercode prefixes:
 * one gives a ranked row per product, the other a row per day for one product. deleteTable drops
 * the view.
 */
using System.Collections.Generic;
using System;
using System.Data.SQLite;

using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    public class DaoProductSalesSummary : IDao
    {

        #region [+] 멤버변수

        /// <summary>
        /// Set only by initTable, and afterwards used only for its connection string. While it is
        /// null, the read methods return an empty list and deleteTable does nothing.
        /// </summary>
        private SQLiteConnection _connection;

        #endregion

        #region [+] 초기 테이블 생성

        /// <summary>
        /// 상품별 판매 현황 View 생성
        /// </summary>
        /// <param name="connStr"></param>
        public void initTable(string connStr)
        {
            // 기본 쿼리 - 초기 데이터베이스 생성/테이블 CREATE   : 할인 추가시 조정 필요
            string strQuery = @"CREATE VIEW IF NOT EXISTS vw_productsalessummary as
                      SELECT  ordercode, orderseq, productcode, productname, SUM(orderproducttotalprice + orderproductdiscountprice) as sumtotal, 
        	             SUM(CASE WHEN orderproductcount< 0 Then 0 ELSE orderproductcount END) as sumpluscount,
            	         SUM(CASE WHEN orderproductcount > 0 Then 0 ELSE -1 * orderproductcount END) as summinuscount
  	                    FROM tbl_order_product
                       WHERE ordercode NOT IN ( SELECT ordercode FROM tbl_order where status in ('2'))        
    	               GROUP BY ordercode, orderseq, productcode ;";

            // The view keeps one row per ordercode, orderseq and productcode. sumtotal adds the
            // discount back onto each line total. sumpluscount sums only positive counts and
            // summinuscount sums the magnitudes of negative ones, so lines of 3, 2 and -1 give 5
            // and 1. productname is not grouped, so SQLite takes it from one of the group's rows.
            // IF NOT EXISTS lets repeat calls pass, but it also leaves an existing view's
            // definition unchanged.
            try
            {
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
                // A failure is only written to the console. _connection keeps the object made
                // before Open, so the other methods still go ahead with its connection string.
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }


        #endregion

        /// <summary>
        /// Returns one row per productcode for orders whose first eight ordercode characters fall
        /// between startdate and enddate, both ends included. The comparison is on text, so the
        /// bounds must use the same format as that prefix. The list is empty when initTable has not
        /// run or nothing matches.
        /// </summary>
        public List<ProductSalesSummary> GetProductSalesSummarylist(string startdate, string enddate)
        {
            List<ProductSalesSummary> retData = new List<ProductSalesSummary>();

            int nIndex = 0;

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                // SQLite's SUBSTR(ordercode,0,9) counts one position before the first character,
                // so it yields the first eight characters, the same as SUBSTR(ordercode,1,8).
                string a = "SELECT productcode, productname, sum(sumtotal) as sumtotal, sum(sumpluscount) as sumpluscount, sum(summinuscount) as summinuscount FROM vw_productsalessummary "
                          + " WHERE SUBSTR(ordercode,0,9) >= @startdate AND  SUBSTR(ordercode,0,9) <= @enddate "
                          + string.Format(" GROUP BY productcode ORDER BY sumtotal DESC, sumpluscount DESC");


                using (SQLiteCommand cmd = new SQLiteCommand(a, conn))
                {
                    cmd.Parameters.AddWithValue("@startdate", startdate);
                    cmd.Parameters.AddWithValue("@enddate", enddate);

                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {

                        retData = new List<ProductSalesSummary>();

                        while (rdr.Read())
                        {
                            // Ranking is the 1-based row position after sorting by sumtotal and
                            // then sumpluscount, both descending. Equal totals still get
                            // consecutive ranks such as 1, 2, 3. Convert.ToInt32 throws if a
                            // summed value exceeds the int range.
                            ProductSalesSummary data = new ProductSalesSummary
                            {                               

                                // 컬럼 데이터 모델 맵핑
                                Ranking         = ++nIndex,
                                Productcode     = rdr["productcode"].ToString(),
                                Productname     = rdr["productname"].ToString(),

                                Sumtotal        = Convert.ToInt32(rdr["sumtotal"]),
                                Sumpluscount    = Convert.ToInt32(rdr["sumpluscount"]),
                                Summinuscount   = Convert.ToInt32(rdr["summinuscount"]),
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
        /// Uses the same date filter as the summary list, narrowed to one productcode and grouped
        /// by the eight-character date prefix, giving one row per sale day. Rows are sorted by
        /// sumtotal, not by date, so callers who need calendar order must sort them.
        /// </summary>
        public List<ProductSalesDetail> GetProductSalesDetaillist(string productcode, string startdate, string enddate)
        {
            List<ProductSalesDetail> retData = new List<ProductSalesDetail>();

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                string a = "SELECT  SUBSTR(ordercode,0,9) as saledate, productcode, productname, sum(sumtotal) as sumtotal, sum(sumpluscount) as sumpluscount, sum(summinuscount) as summinuscount FROM vw_productsalessummary "
                          + " WHERE productcode = @productcode AND SUBSTR(ordercode,0,9) >= @startdate AND  SUBSTR(ordercode,0,9) <= @enddate "
                          + string.Format(" GROUP BY SUBSTR(ordercode,0,9), productcode ORDER BY sumtotal DESC, sumpluscount DESC");


                using (SQLiteCommand cmd = new SQLiteCommand(a, conn))
                {
                    cmd.Parameters.AddWithValue("@productcode", productcode);
                    cmd.Parameters.AddWithValue("@startdate", startdate);
                    cmd.Parameters.AddWithValue("@enddate", enddate);

                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {

                        retData = new List<ProductSalesDetail>();

                        while (rdr.Read())
                        {
                            ProductSalesDetail data = new ProductSalesDetail
                            {
                                // 컬럼 데이터 모델 맵핑
                                Saledate     = rdr["saledate"].ToString(),
                                Productcode  = rdr["productcode"].ToString(),
                                Productname  = rdr["productname"].ToString(),

                                Sumtotal        = Convert.ToInt32(rdr["sumtotal"]),
                                Sumpluscount    = Convert.ToInt32(rdr["sumpluscount"]),
                                Summinuscount   = Convert.ToInt32(rdr["summinuscount"]),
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
        /// DROP VIEW has no IF EXISTS, so it raises a SQLiteException when the view is absent.
        /// Nothing runs if initTable never set _connection.
        /// </summary>
        public void deleteTable()
        {

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand("DROP VIEW vw_productsalessummary;", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                conn.Close();
            }

        }


    }
}
