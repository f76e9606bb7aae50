/*
 * Builds and reads a sales summary per category from the order-product and category tables.
 * initTable must run first: it creates the SQLite view and keeps the connection object whose
 * connection string every other method reuses. The two query methods then add up the view's
 * per-order rows over an ordercode prefix range. The summary method ranks whole categories; the
 * detail method splits one category by that prefix. deleteTable drops the view again.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    public class DaoCategorySalesSummary : IDao
    {
        /// <summary>
        /// Set only by initTable. Later methods read just its ConnectionString and open a fresh
        /// connection of their own. While it is null, both query methods return an empty list and
        /// deleteTable does nothing.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // The view has one row per order and category. sumtotal adds total price and discount
            // price. sumpluscount adds only positive counts, and summinuscount adds the absolute
            // values of negative counts. For counts 3, -1 and 2, sumpluscount is 5 and
            // summinuscount is 1.
            string sql = @"CREATE VIEW IF NOT EXISTS vw_categorysalessummary as
                      SELECT  A.ordercode, B.categorycode, B.categoryname, SUM(A.orderproducttotalprice + A.orderproductdiscountprice) as sumtotal,   
      	        	             SUM(CASE WHEN A.orderproductcount< 0 Then 0 ELSE A.orderproductcount END) as sumpluscount,
        			  	         SUM(CASE WHEN A.orderproductcount > 0 Then 0 ELSE -1 * A.orderproductcount END) as summinuscount
       	               FROM tbl_order_product A, tbl_category B 
       	               WHERE A.categorycode = B.categorycode 
                         AND A.ordercode NOT IN (SELECT ordercode FROM tbl_order where status in ('2'))       
       	               GROUP by A.ordercode, A.categorycode  ;";

            try
            {
                // The field is assigned before Open, so it keeps its connection string even if
                // opening or creating the view then fails.
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    _connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(sql, _connection))
                    {
                        command.ExecuteNonQuery();

                    }
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console and not rethrown, so the caller cannot
                // tell whether the view exists.
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        public List<CategorySalesSummary> GetCategorySalesSummarylist(string startdate, string enddate)
        {
            List<CategorySalesSummary> result = new List<CategorySalesSummary>();

            // Running counter behind Ranking. It is pre-incremented, so the first row read gets
            // rank 1.
            int Num = 0;

            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();

                var queryStr = "SELECT categorycode, categoryname, sum(sumtotal) as sumtotal, sum(sumpluscount) as sumpluscount, sum(summinuscount) as summinuscount FROM vw_categorysalessummary ";
                // The ordercode prefix is compared as text against startdate and enddate, with
                // both bounds inclusive. The arguments therefore need the same format and length
                // as that prefix. A null argument is bound as an empty string.
                queryStr += " WHERE SUBSTR(ordercode,0,9) >= @startdate AND  SUBSTR(ordercode,0,9) <= @enddate ";
                // The per-order rows are summed again per category. Rows are ranked by total
                // amount, and ties are broken by the positive quantity.
                queryStr += " GROUP BY categorycode ORDER BY sumtotal DESC, sumpluscount DESC";

                using (SQLiteCommand command = new SQLiteCommand(queryStr, conn))
                {
                    command.Parameters.AddWithValue("@startdate", startdate ?? "");
                    command.Parameters.AddWithValue("@enddate", enddate ?? "");
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // The list is rebuilt here. With no matching rows the method returns an
                        // empty list, never null.
                        result = new List<CategorySalesSummary>();
                        while (reader.Read())
                        {
                            CategorySalesSummary categorySales = new CategorySalesSummary
                            {
                                Ranking = ++Num,
                                Categorycode = reader["categorycode"].ToString(),
                                Categoryname = reader["categoryname"].ToString(),
                                Sumtotal = Convert.ToInt32(reader["sumtotal"]),
                                Sumpluscount = Convert.ToInt32(reader["sumpluscount"]),
                                Summinuscount = Convert.ToInt32(reader["summinuscount"])
                            };
                            result.Add(categorySales);
                        }
                    }
                }

                conn.Close();
            }

            return result;
        }

        public List<CategorySalesDetail> GetCategorySalesDetaillist(string categorycode, string startdate, string enddate)
        {
            List<CategorySalesDetail> result = new List<CategorySalesDetail>();

            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();

                // Same totals as the summary query, restricted to one category and grouped by the
                // ordercode prefix. That prefix is returned as saledate, so each result row is one
                // prefix value within the range.
                var queryStr = "SELECT  SUBSTR(ordercode,0,9) as saledate, categorycode, categoryname, sum(sumtotal) as sumtotal, sum(sumpluscount) as sumpluscount, sum(summinuscount) as summinuscount FROM vw_categorysalessummary ";
                queryStr += " WHERE categorycode = @categorycode AND SUBSTR(ordercode,0,9) >= @startdate AND  SUBSTR(ordercode,0,9) <= @enddate ";
                queryStr += " GROUP BY SUBSTR(ordercode,0,9), categorycode ORDER BY sumtotal DESC, sumpluscount DESC";

                using (SQLiteCommand command = new SQLiteCommand(queryStr, conn))
                {
                    command.Parameters.AddWithValue("@categorycode", categorycode ?? "");
                    command.Parameters.AddWithValue("@startdate", startdate ?? "");
                    command.Parameters.AddWithValue("@enddate", enddate ?? "");
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        result = new List<CategorySalesDetail>();
                        while (reader.Read())
                        {
                            CategorySalesDetail categorySales = new CategorySalesDetail
                            {
                                Saledate = reader["saledate"].ToString(),
                                Categorycode = reader["categorycode"].ToString(),
                                Categoryname = reader["categoryname"].ToString(),
                                Sumtotal = Convert.ToInt32(reader["sumtotal"]),
                                Sumpluscount = Convert.ToInt32(reader["sumpluscount"]),
                                Summinuscount = Convert.ToInt32(reader["summinuscount"])
                            };
                            result.Add(categorySales);
                        }
                    }
                }

                conn.Close();
            }

            return result;
        }

        public void deleteTable()
        {
            // Drops only the view; the underlying tables stay untouched. It runs only after
            // initTable has set the connection.
            string sql = "DROP VIEW vw_categorysalessummary;";

            if (_connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString);
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(sql, conn))
                {
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
        }
    }
}
