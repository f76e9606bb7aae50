/*
 * Reads receipt rows from tbl_order into Order objects, either every row sorted by ordercode or
 * the rows for one ordercode. init stores a connection object whose string is reused by every
 * query. The public getters build SQL and hand it, with an optional bound parameter, to the
 * private ExcuteQuerySelect, which opens a new connection, binds the parameters, maps each row and
 * closes the connection. The public one-argument ExcuteQuerySelect forwards any caller-written
 * SELECT with no parameters.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;


namespace MPOSUploader.Dao
{
    /// <summary>
    /// Class Desc   : 영수증 테이블 Dao 처리
    /// </summary>
    public class DaoOrder : IDao
    {
        /// <summary>
        /// Used only as the source of the connection string; null until init succeeds, and then
        /// every query returns null.
        /// </summary>
        private SQLiteConnection _connection;
        private string constconnStr = string.Empty;

        /// <summary>
        /// Builds the connection without opening it; exceptions are printed and swallowed, so a
        /// failed call leaves _connection unchanged.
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
        /// 전체 영수증 정보조회
        /// </summary>
        /// <returns></returns>
        public List<Order> GetOrderListAll()
        {
            // Returns an empty list when the table has no rows, or null when init never stored a
            // connection.
            string strQuery = "SELECT * FROM tbl_order ORDER BY ordercode ASC ";

            return ExcuteQuerySelect(strQuery);
        }


        /// <summary>
        /// 영수증번호 에 해당하는 영수증 정보조회
        /// </summary>
        /// <param name="ordercode"></param>
        /// <returns></returns>
        public List<Order> GetOrderInfo(string ordercode)
        {
            string strQuery = "SELECT * FROM tbl_order  ";
            strQuery += "WHERE ordercode = @ordercode";

            // A null ordercode is bound as an empty string, so it matches rows whose ordercode is
            // '' rather than matching nothing the way a NULL comparison would.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@ordercode", ordercode ?? string.Empty));
        }


        /// <summary>
        /// 쿼리 리턴 처리
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<Order> ExcuteQuerySelect(string strQuery)
        {
            // The empty array adds no parameters. The SELECT passed in must return every column
            // the mapper reads by name, or the reader lookup fails.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        private List<Order> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            List<Order> lstOrder = null;

            if (_connection != null)
            {
                SQLiteConnection connection = null;
                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, connection))
                {
                    // Parameters are attached before ExecuteReader, so each @name placeholder in
                    // the SQL receives its value.
                    command.Parameters.AddRange(parameters);

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        lstOrder = new List<Order>();

                        // Each int property goes through Convert.ToInt32, which throws on a NULL
                        // column and abandons the partly built list. Text properties use ToString,
                        // which gives an empty string for NULL.
                        while (reader.Read())
                        {
                            // Process data retrieved from the database
                            Order objOrder = new Order
                            {
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Saleseq = Convert.ToInt32(reader["saleseq"]),
                                Salecode = reader["salecode"].ToString(),
                                Ordersort = Convert.ToInt32(reader["ordersort"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Orderdate = reader["orderdate"].ToString(),
                                Sectioncode = reader["sectioncode"].ToString(),
                                Sectionname = reader["sectionname"].ToString(),
                                Tablecode = reader["tablecode"].ToString(),
                                Tablename = reader["tablename"].ToString(),
                                Ordertotalprice = Convert.ToInt32(reader["ordertotalprice"]),
                                Userno = reader["userno"].ToString(),
                                Username = reader["username"].ToString(),
                                Payorderseq = reader["payorderseq"].ToString(),
                                OrderType = Convert.ToInt32(reader["ordertype"]),
                                ExternalType = Convert.ToInt32(reader["externaltype"]),
                                Originorderseq = Convert.ToInt32(reader["originorderseq"]),
                                Deliveryrequest = reader["deliveryrequest"].ToString(),
                                Status = Convert.ToInt32(reader["status"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            lstOrder.Add(objOrder);
                        }
                    }
                }

                // Reached only when reading finished without an exception; otherwise the exception
                // leaves this method and the connection is not closed here.
                connection.Close();
            }

            return lstOrder;
        }
    }
}
