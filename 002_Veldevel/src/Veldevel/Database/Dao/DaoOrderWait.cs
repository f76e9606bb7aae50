/*
 * Stores and reads pending order lists, kept per table, in the SQLite table tbl_orderwait.
 * initTable creates the table and keeps the connection whose string every other call copies into a
 * fresh connection. Reads go through ExcuteQuerySelect and writes through ExcuteNonQuery, each
 * with optional bound parameters. Most lookups, and the updates keyed by table, act only on rows
 * whose status is 0. SetOrderWaitListInfo upserts a whole list by orderwaitseq.
 */
using System.Collections.Generic;
using System;
using System.Data.SQLite;
using System.Text.RegularExpressions;

using Veldevel.ViewModel;
using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    public class DaoOrderWait : IDao
    {

        #region [+] 멤버변수

        /// <summary>
        /// Set only in initTable. While it is null, selects return null instead of an empty list
        /// and writes report 0 rows.
        /// </summary>
        private SQLiteConnection _connection;

        #endregion

        #region [+] 초기 테이블 생성

        /// <summary>
        /// 사전예약 정보 생성
        /// </summary>
        /// <param name="connStr"></param>
        public void initTable(string connStr)
        {
            // 기본 쿼리 - 초기 데이터베이스 생성/테이블 CREATE 
            string strQuery = @"CREATE TABLE IF NOT EXISTS tbl_orderwait (
									orderwaitseq		INTEGER NOT NULL,				-- 순번 
									tableseq			INTEGER,		    	            -- 테이블순번
									status				INTEGER NOT NULL,		    	    -- 상태
									saleslist			TEXT,					        -- 상품목록
                    totalprice			INTEGER NOT NULL DEFAULT 0,	    -- 상품총금액
                    add_date			TEXT,							            -- 등록일자 yyyy-MM-dd hh:mm:ss
									mod_date			TEXT,							            -- 수정일자 yyyy-MM-dd hh:mm:ss
									PRIMARY KEY(orderwaitseq AUTOINCREMENT)); ";

            // orderwaitseq uses AUTOINCREMENT, so inserts that omit it never get a value from a
            // deleted row again. A failure here is only printed to the console.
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
        /// DROP TABLE has no IF EXISTS, so it throws when tbl_orderwait is missing. When it
        /// succeeds it removes every stored row.
        /// </summary>
        public void deleteTable()
        {

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE tbl_orderwait;", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                conn.Close();
            }

        }



        // 결제상세 번호에 해당하는 주문 사전예약 리스트를 가져오는  쿼리
        public List<OrderWait> GetWaitSalesListByPayOrderSeq(string payorderseq)
        {

            string strQuery = @"SELECT A.* FROM tbl_orderwait A, tbl_needmatchorder B WHERE A.tableseq = B.tableseq AND A.status = 0 AND B.payorderseq = @payorderseq;";

            return  ExcuteQuerySelect(strQuery, new SQLiteParameter("@payorderseq", payorderseq));
        }


        // 테이블정보에 해당하는 주문 사전예약 리스트를 가져오는  쿼리
        public List<OrderWait> GetWaitSalesListByTableSeq(TableInfo ti)
        {

            string strQuery = @"SELECT * FROM tbl_orderwait WHERE status = '0' AND tableseq = @tableseq ORDER BY orderwaitseq DESC;";

            return ExcuteQuerySelect(strQuery, new SQLiteParameter("@tableseq", ti.TableSeq));
        }

        // 주문사전예약 리스트를 가져오는  쿼리
        public List<OrderWait> GetWaitSalesListByOrderDefer()
        {

            string strQuery = string.Format(@"SELECT * FROM tbl_orderwait WHERE status = '0' AND tableseq <> '0' ORDER BY orderwaitseq DESC;");

            return ExcuteQuerySelect(strQuery);
        }

        // 전체 사전예약 리스트를 가져오는 쿼리
        public List<OrderWait> GetOrderWaitAll()
        {

            string strQuery = string.Format(@"SELECT * FROM tbl_orderwait ORDER BY orderwaitseq ASC;");

            return ExcuteQuerySelect(strQuery);
        }

        // 사전예약 정보를 입력하는  쿼리
        public int InsertOrderWaitInfo(TableInfo ti, string strSalesList)
        {
            string strQuery = @"INSERT INTO tbl_orderwait (tableseq, status, saleslist, totalprice, add_date, mod_date) 
                                            VALUES (@tableseq, '0', @saleslist, @totalprice, datetime('now', 'localtime'), datetime('now', 'localtime'));";

            return ExcuteNonQuery(strQuery,
                                  new SQLiteParameter("@tableseq", ti.TableSeq),
                                  new SQLiteParameter("@saleslist", strSalesList),
                                  new SQLiteParameter("@totalprice", Regex.Replace(ti.TotalPrice, "[^0-9]", "")));
        }
        
        // 사전예약 정보를 갱신하는   쿼리
        public int UpdateOrderWaitInfo(TableInfo ti, string strStatus, string strSalesList)
        {
            string strQuery = @"UPDATE tbl_orderwait SET status = @status, saleslist = @saleslist, totalprice = @totalprice, mod_date = datetime('now', 'localtime') WHERE status = '0' AND tableseq = @tableseq;";

            return ExcuteNonQuery(strQuery,
                                  new SQLiteParameter("@status", strStatus),
                                  new SQLiteParameter("@saleslist", strSalesList),
                                  new SQLiteParameter("@tableseq", ti.TableSeq),
                                  new SQLiteParameter("@totalprice", Regex.Replace(ti.TotalPrice, "[^0-9]", "")));
        }

        // 사전예약 정보를 수정하는   쿼리
        public int UpdateOrderWaitStatusByOrderWait(OrderWait ow, string strStatus)
        {
            string strQuery = @"UPDATE tbl_orderwait SET status = @status, mod_date = datetime('now', 'localtime') WHERE orderwaitseq = @orderwaitseq;";

            return ExcuteNonQuery(strQuery,
                                  new SQLiteParameter("@status", strStatus),
                                  new SQLiteParameter("@orderwaitseq", ow.OrderWaitSeq));
        }

        // 사전예약 상태 및 상품 주문목록 모두 갱신하는  정보를 수정하는   쿼리
        public int UpdateOrderWaitStatusByOrderWaitSeq(int tableseq, string strStatus, string strSalesList, int totalprice)
        {
            string strQuery = @"UPDATE tbl_orderwait SET status = @status, saleslist = @saleslist, totalprice = @totalprice, mod_date = datetime('now', 'localtime') WHERE status = '0' AND tableseq = @tableseq;";

            return ExcuteNonQuery(strQuery,
                                  new SQLiteParameter("@status", strStatus),
                                  new SQLiteParameter("@saleslist", strSalesList),
                                  new SQLiteParameter("@totalprice", totalprice),
                                  new SQLiteParameter("@tableseq", tableseq));

        }

        // 서버에서 내려받은 사전예약 정보를 저장하는 쿼리
        public void SetOrderWaitListInfo(List<OrderWait> orderWaitList)
        {
            // An empty list returns early, because the statement would otherwise end at VALUES
            // with no rows. A null list throws here.
            if (orderWaitList.Count == 0)
                return;

            string strQuery = "INSERT OR REPLACE INTO tbl_orderwait (orderwaitseq, tableseq, status, saleslist, totalprice, add_date, mod_date) VALUES ";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            int index = 0;
            foreach (OrderWait ow in orderWaitList)
            {
                strQuery += string.Format("(@orderwaitseq{0},@tableseq{0},@status{0},@saleslist{0},@totalprice{0},@add_date{0},@mod_date{0}),", index);
                parameters.Add(new SQLiteParameter("@orderwaitseq" + index, ow.OrderWaitSeq));
                parameters.Add(new SQLiteParameter("@tableseq" + index, ow.TableSeq));
                parameters.Add(new SQLiteParameter("@status" + index, ow.Status));
                parameters.Add(new SQLiteParameter("@saleslist" + index, ow.SalesList ?? string.Empty));
                parameters.Add(new SQLiteParameter("@totalprice" + index, ow.TotalPrice));
                parameters.Add(new SQLiteParameter("@add_date" + index, ow.Add_date ?? string.Empty));
                parameters.Add(new SQLiteParameter("@mod_date" + index, ow.Mod_date ?? string.Empty));
                index++;
            }

            // Remove drops the comma left after the last value group.
            ExcuteNonQuery(strQuery.Remove(strQuery.Length - 1), parameters.ToArray());
        }


        /// <summary>
        /// 쿼리 실행(행이 포함된 결과 Return)
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<OrderWait> ExcuteQuerySelect(string strQuery)
        {
            // The explicit empty array makes this call bind to the params overload. Passing only
            // the string would resolve back to this same method.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Opens a new connection from the stored string, binds the given parameters and maps each
        /// row into an OrderWait. Returns null when initTable has not run, and an empty list when
        /// nothing matches. Convert.ToInt32 throws on a NULL column, so rows read here need
        /// tableseq set.
        /// </summary>
        private List<OrderWait> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {

            List<OrderWait> retData = null;

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, conn))
                {
                    cmd.Parameters.AddRange(parameters);

                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {
                        retData = new List<OrderWait>();

                        while (rdr.Read())
                        {
                            OrderWait ow = new OrderWait
                            {       

                                // 컬럼 데이터 모델 맵핑                             
                                OrderWaitSeq    = Convert.ToInt32(rdr["orderwaitseq"]),
                                TableSeq        = Convert.ToInt32(rdr["tableseq"]),
                                Status          = Convert.ToInt32(rdr["status"]),
                                SalesList       = rdr["saleslist"].ToString(),
                                TotalPrice      = Convert.ToInt32(rdr["totalprice"]),
                                Add_date        = rdr["add_date"].ToString(),
                                Mod_date        = rdr["mod_date"].ToString(),
                            };

                            retData.Add(ow);
                        }
                    }
                }

                conn.Close();

            }

            return retData;

        }


        // ExcuteNonQuery => Insert , Update , Delete 쿼리 실행(영향받은 Row 수를 전달)
        public int ExcuteNonQuery(string strQuery)
        {
            // The empty array selects the params overload for the same reason as in
            // ExcuteQuerySelect.
            return ExcuteNonQuery(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Returns SQLite's changed-row count for the statement, or 0 when _connection is null.
        /// Errors from Open or from the statement reach the caller, since nothing here catches
        /// them.
        /// </summary>
        private int ExcuteNonQuery(string strQuery, params SQLiteParameter[] parameters)
        {

            int retResult = 0;

            if (_connection != null)
            {
                SQLiteConnection conn = null;

                conn = new SQLiteConnection(_connection.ConnectionString);

                conn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, conn))
                {
                    cmd.Parameters.AddRange(parameters);

                    retResult = cmd.ExecuteNonQuery();
                }

                conn.Close();
            }

            return retResult;

        }

    }
}
