/*
 * Reads external-order rows from the tbl_externorder SQLite table into ExternOrder objects. init
 * must run first: it keeps a SQLiteConnection that is never opened and serves only as the holder
 * of the connection string. GetOrderInfo builds a filtered SELECT and passes it to
 * ExcuteQuerySelect, which opens a fresh connection from that string, maps each row column by
 * column and closes the connection again.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
namespace MPOSUploader.Dao
{
    public class DaoExternOrder : IDao
    {
        /// <summary>
        /// Null until init succeeds; while it is null, ExcuteQuerySelect skips the database and
        /// returns null instead of a list.
        /// </summary>
        private SQLiteConnection _connection;
        private string constconnStr = string.Empty;

        /// <summary>
        /// Only builds the connection object and does not open it. Any exception is printed and
        /// swallowed, so a failed call leaves _connection at its earlier value, which is null on
        /// the first call.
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
        /// 외부주문의 전문주문번호로 등록된 정보가 있는지 체크
        /// 반환 : List ExternOrder Object
        /// </summary>
        /// <param name="exorderseq"></param>
        /// <returns></returns>
        public List<ExternOrder> GetOrderInfo(int exorderseq)
        {
            string strQuery = "SELECT * FROM tbl_externorder ";
            // The int is formatted into a quoted literal, so exorderseq 42 gives the clause WHERE
            // exorderseq = '42'.
            strQuery += string.Format(" WHERE exorderseq = '{0}' ", exorderseq);

            return ExcuteQuerySelect(strQuery);
        }


        /// <summary>
        /// 쿼리 리턴 처리
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<ExternOrder> ExcuteQuerySelect(string strQuery)
        {
            // Stays null when no connection was stored, so callers must tell null (no connection)
            // apart from an empty list (no matching rows).
            List<ExternOrder> lstExternOrder = null;

            if (_connection != null)
            {
                SQLiteConnection connection = null;
                // Each query gets its own connection, opened from the stored string and closed
                // once the reader and command blocks have ended.
                connection = new SQLiteConnection(_connection.ConnectionString);
                connection.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, connection))
                {
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        lstExternOrder = new List<ExternOrder>();

                        // Convert.ToInt32 throws on a NULL integer column, which aborts the whole
                        // list, while ToString turns NULL text columns into empty strings.
                        while (reader.Read())
                        {
                            // Process data retrieved from the database
                            ExternOrder objExternOrder = new ExternOrder
                            {
                                Exorderseq = Convert.ToInt32(reader["exorderseq"]),
                                Exordercode = reader["exordercode"].ToString(),
                                Saleseq = Convert.ToInt32(reader["saleseq"]),
                                Ordertype = Convert.ToInt32(reader["ordertype"]),
                                Ordertime = reader["ordertime"].ToString(),
                                Callnum = reader["callnum"].ToString(),
                                Address = reader["address"].ToString(),
                                Requestmemo = reader["requestmemo"].ToString(),
                                Payamount = reader["payamount"].ToString(),
                                Products = reader["products"].ToString(),
                                Deliveryamount = reader["deliveryamount"].ToString(),
                                Comname = reader["comname"].ToString(),
                                Status = Convert.ToInt32(reader["status"]),
                                Ordernumber = reader["ordernumber"].ToString(),
                                Deliverynumber = reader["deliverynumber"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            lstExternOrder.Add(objExternOrder);
                        }
                    }
                }

                // If opening, executing or a conversion throws, this line is skipped and the
                // exception reaches the caller.
                connection.Close();
            }

            return lstExternOrder;
        }
    }
}
