/*
 * Builds a per-day totals view in SQLite and reads from it. initTable creates the view and keeps
 * the connection whose string later calls reuse for their own connections. The view merges two
 * daily aggregations keyed by the first eight characters of an order code. One comes from
 * tbl_order and is split by status into plus and minus sides; the other comes from tbl_externorder
 * and counts only as plus. GetTotalSummarylist filters the view by an inclusive date range, and
 * deleteTable drops it.
 */
using System.Collections.Generic;
using System;
using System.Data.SQLite;

using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    public class DaoTotalSummary : IDao
    {

        #region [+] 멤버변수

        /// <summary>
        /// Assigned only in initTable. While it is null, GetTotalSummarylist returns an empty list
        /// and deleteTable does nothing.
        /// </summary>
        private SQLiteConnection _connection;

        #endregion

        #region [+] 초기 테이블 생성

        /// <summary>
        /// 일자별 합계 현황 View 생성
        /// </summary>
        /// <param name="connStr"></param>
        public void initTable(string connStr)
        {
            // Part A counts and sums tbl_order rows with status '1' or '3' per day, and part B
            // does the same for status '0' or '4'. COUNT(salecode) skips rows whose salecode is
            // NULL. Asaledate and Bsaledate each fall back to the other side, so the WHERE only
            // drops rows with no date. summinus shows B's absolute sum while sumtotal adds B's raw
            // sum: A at 50000 and B at -8000 give summinus 8000 and sumtotal 42000.
            string strQuery = @"CREATE VIEW IF NOT EXISTS vw_totalsummary as
                                        SELECT COALESCE(x.saledate, y.saledate) AS saledate,
                        COALESCE(x.sumpluscount, 0) + COALESCE(y.sumpluscount, 0) AS sumpluscount,
                        COALESCE(x.sumplus, 0) + COALESCE(y.sumplus, 0) AS sumplus,
                        COALESCE(x.summinuscount, 0) + COALESCE(y.summinuscount, 0) AS summinuscount,
                        COALESCE(x.summinus, 0) + COALESCE(y.summinus, 0) AS summinus,
                        COALESCE(x.sumtotal, 0) + COALESCE(y.sumtotal, 0) AS sumtotal
                  FROM 
                      (
                          SELECT C.ASaledate AS saledate, 
                                 sumpluscount, sumplus, summinuscount, summinus, sumtotal
                            FROM (
                                   SELECT IFNULL(A.saledate, B.saledate) AS Asaledate,
                                          IFNULL(B.saledate, A.saledate) AS Bsaledate, 
                                          IFNULL(a.sumpluscount, 0) AS sumpluscount,
                                          IFNULL(a.sumplus, 0) AS sumplus,
                                          IFNULL(b.summinuscount, 0) AS summinuscount,
                                          ABS(IFNULL(b.summinus, 0)) AS summinus,
                                          IFNULL(a.sumplus, 0) + IFNULL(b.summinus, 0) AS sumtotal
                                     FROM  (SELECT SUBSTR(ordercode, 1, 8) AS saledate,
                                                   COUNT(salecode) AS sumpluscount,
                                                   SUM(ordertotalprice) AS sumplus
                                              FROM tbl_order 
                                             WHERE status IN ('1', '3')
                                             GROUP BY SUBSTR(ordercode, 1, 8)) A
                  FULL OUTER JOIN (SELECT SUBSTR(ordercode, 1, 8) AS saledate,
                                          COUNT(salecode) AS summinuscount,
                                          SUM(ordertotalprice) AS summinus
                                     FROM tbl_order 
                                    WHERE status IN ('0', '4')
                                    GROUP BY SUBSTR(ordercode, 1, 8)) B 
                                       ON a.saledate = b.saledate
                                  ) C
                          WHERE C.Asaledate IS NOT NULL AND Asaledate = Bsaledate
                          ORDER BY C.Asaledate
                      ) X
        FULL OUTER JOIN
                      (
                         SELECT SUBSTR(exordercode, 1, 8) as saledate,    
                                0 AS summinuscount,  
                                0 AS summinus,
	                              SUM(CAST(payamount as integer)) AS sumplus,
                                COUNT(exordercode) AS sumpluscount,
                                SUM(CAST(payamount as integer)) AS sumtotal
                          FROM tbl_externorder  
                         WHERE status not in ('-1')
                      GROUP BY SUBSTR(exordercode, 1, 8) 	
                      ) Y
                  ON X.saledate = Y.saledate
        ORDER BY COALESCE(X.saledate, Y.saledate);";
            // The second FULL OUTER JOIN adds tbl_externorder days, leaving out status '-1', with
            // payamount cast to integer and counted only as plus. COALESCE fills a side that is
            // missing for a day with 0, so an X sumtotal of 42000 and a Y sumtotal of 10000 on one
            // date give 52000.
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
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        #endregion



        /// <summary>
        /// saledate in the view is the eight-character prefix, compared as text with both ends
        /// included, so startdate and enddate must use that format. Rows come back in saledate
        /// order.
        /// </summary>
        public List<TotalSummary> GetTotalSummarylist(string startdate, string enddate)
        {
            List<TotalSummary> retData = new List<TotalSummary>();

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                string a = "SELECT * FROM vw_totalsummary "
                          + " WHERE  saledate >= @startdate AND saledate <= @enddate  "
                          + string.Format(" ORDER BY saledate ASC");

                using (SQLiteCommand cmd = new SQLiteCommand(a, conn))
                {
                    cmd.Parameters.AddWithValue("@startdate", startdate);
                    cmd.Parameters.AddWithValue("@enddate", enddate);

                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {

                        retData = new List<TotalSummary>();

                        while (rdr.Read())
                        {
                            // Convert.ToInt32 throws if a day's sum exceeds the int range.
                            TotalSummary data = new TotalSummary
                            {
                                SaleDate      = rdr["saledate"].ToString(),

                                SumPlusCount  = Convert.ToInt32(rdr["sumpluscount"]),
                                SumPlus       = Convert.ToInt32(rdr["sumplus"]),

                                SumMinusCount = Convert.ToInt32(rdr["summinuscount"]),
                                SumMinus      = Convert.ToInt32(rdr["summinus"]),
     
                                SumTotal      = Convert.ToInt32(rdr["sumtotal"]),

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
        /// DROP VIEW has no IF EXISTS, so it throws when vw_totalsummary is missing.
        /// </summary>
        public void deleteTable()
        {

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand("DROP VIEW vw_totalsummary;", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                conn.Close();
            }

        }


    }
}
