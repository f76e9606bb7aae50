/*
 * Keeps the payment rows of orders in the SQLite table tbl_order_payment: it creates or drops the
 * table, inserts, deletes and updates rows, and reads them back. initTable has to run first,
 * because it stores the connection whose connection string every other method reuses. Each later
 * call then opens its own new connection and closes it before returning. If initTable never ran,
 * the write methods do nothing, InsertOrderPaymentData returns 0 and the read methods return null.
 * All parameterised statements take positional @pN parameters from CreateParameters. Rows are read
 * into OrderPayment objects by ExcuteQuerySelect, or into name and price pairs by ExcuteSumSelect.
 */
using Veldevel.Common;
using Veldevel.Database.Model;
using Sentry;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    /// <summary>
    /// Data access object for tbl_order_payment. Every public query method builds its SQL here and
    /// hands it to one of the two private readers at the bottom, except
    /// GetOrderPaymentAllListOrdercode, which reads its rows itself.
    /// </summary>
    public class DaoOrderPayment : IDao
    {
        /// <summary>
        /// Set only by initTable. Later methods never run commands on this object; they read its
        /// ConnectionString, open a fresh SQLiteConnection, and treat a null field as "not
        /// initialised".
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// 테이블 생성 (테이블 없을경우 생성)
        /// </summary>
        public void initTable(string connStr)
        {
            // paymentseq is declared with AUTOINCREMENT, so it is an alias of the rowid and ids
            // are not reused after deletes. InsertOrderPaymentData relies on this when it returns
            // LastInsertRowId as the new paymentseq. The foreign key to tbl_order is enforced only
            // when SQLite foreign key support is turned on for the connection. sendflag has no
            // default, so rows written without it hold NULL.
            string query = @"CREATE TABLE IF NOT EXISTS tbl_order_payment (
					paymentseq				INTEGER NOT NULL,				-- 거래순번
					orderseq				INTEGER NOT NULL,				-- 주문순번
					ordercode				TEXT NOT NULL,		    		-- 주문코드
					paymenttype				INTEGER NOT NULL DEFAULT 0,	    -- 결제수단
                	paymentstring   		TEXT,							-- 결제수단명
					paymentprice			INTEGER NOT NULL DEFAULT 0,		-- 결제금액
					paymentinstallment		INTEGER         ,				-- 할부개월
					paymentconfirmno		TEXT,							-- 승인번호
					paymentconfirmdate		TEXT,							-- 승인일시
                    getprice                INTEGER NOT NULL DEFAULT 0,     -- 받은금액
					originconfirmno	    	TEXT,							-- 원승인번호
					originconfirmdate		TEXT,							-- 원승인일시
            		confirmuserno			TEXT,							-- 결제점원번호
					confirmusername			TEXT,							-- 결제점원명
					cardname				TEXT,							-- 결제카드명
					cardno					TEXT,							-- 카드번호
                    catid                   TEXT,                           -- CATID
                    acquirecode			TEXT,                           -- 매입사코드
					status					INTEGER NOT NULL,				-- 상태
                    payorderseq             TEXT,                           -- 외부결제 오더seq
					add_date				TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date				TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
                    sendflag                TEXT,
					FOREIGN KEY(orderseq) REFERENCES tbl_order(orderseq),
					PRIMARY KEY(paymentseq AUTOINCREMENT));";

            // Any failure here is only written to the console and not rethrown, so callers cannot
            // tell whether the table exists afterwards.
            try
            {
                // SQLite 데이터베이스 파일에 연결
                _connection = new SQLiteConnection(connStr);

                // 연결 열기
                if (_connection != null)
                {
                    // _connection is assigned before Open. If Open or the CREATE statement throws,
                    // the field still holds the connection and later methods will try that same
                    // connection string again.
                    _connection.Open();

                    // 쿼리 실행을 위한 SQLiteCommand 생성
                    using (SQLiteCommand command = new SQLiteCommand(query, _connection))
                    {
                        // SQL 쿼리 실행
                        command.ExecuteNonQuery();
                    }

                    // 연결 해제
                    _connection.Close();
                }

            }
            catch (Exception ex)
            {
                // 예외 처리
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        /// <summary>
        /// 테이블 삭제 
        /// </summary>
        public void deleteTable()
        {
            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                // DROP TABLE has no IF EXISTS, so it throws an SQLiteException when the table is
                // already gone; nothing in this method catches it. Nothing happens at all if
                // initTable was never called.
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();

                // 쿼리 작성
                string query = "DROP TABLE tbl_order_payment;";

                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(query, newConnection))
                {
                    // SQL 쿼리 실행
                    command.ExecuteNonQuery();
                }

                // 연결 해제
                newConnection.Close();
            }
        }

        /// <summary>
        /// 주문결제 데이터 입력
        /// </summary>

        public int InsertOrderPaymentData(int orderseq, string ordercode, int paymenttype, string paymentstring, int paymentprice
            , int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, int getprice, string originconfirmno, string originconfirmdate
            , string confirmuserno, string confirmusername, string cardname, string cardno, int status, string payorderseq, string catid, string acquirecode
            , string adddate)
        {
            // Stays 0 when _connection is null, so a return of 0 means nothing was inserted.
            int lastId = 0;
            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원               
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();

                // There are 21 columns but only 20 parameters, because sendflag is the literal 'N'
                // placed before add_date. The twentieth argument, adddate, is therefore bound to
                // @p19. paymentseq is left out so SQLite assigns the next id.
                var insert_sql = "INSERT INTO tbl_order_payment (orderseq, ordercode, paymenttype, paymentstring, paymentprice, paymentinstallment, paymentconfirmno, paymentconfirmdate, getprice, originconfirmno, originconfirmdate, confirmuserno, confirmusername, cardname, cardno,  status, payorderseq, catid, acquirecode, sendflag, add_date) VALUES  " +
                    "(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12, @p13, @p14, @p15, @p16, @p17, @p18, 'N', @p19)";
                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(insert_sql, newConnection))
                {
                    // The arguments must stay in the exact order of the column list, because
                    // CreateParameters names them @p0 to @p19 by position. Swapping two arguments
                    // silently stores values in the wrong columns.
                    command.Parameters.AddRange(CreateParameters(orderseq, ordercode, paymenttype, paymentstring, paymentprice, paymentinstallment, paymentconfirmno, paymentconfirmdate, getprice, originconfirmno
                    , originconfirmdate, confirmuserno, confirmusername, cardname, cardno, status, payorderseq, catid, acquirecode, adddate));

                    // SQL 쿼리 실행
                    command.ExecuteNonQuery();

                    // 마지막으로 삽입된 행의 ID를 가져옴
                    lastId = (int)newConnection.LastInsertRowId;
                }

                // 연결 해제
                newConnection.Close();
            }
            // LastInsertRowId is a long and is cast to int before being returned here.
            return lastId;
        }

        /// <summary>
        /// 주문결제 데이터 삭제
        /// </summary>
        /// <param name="orderseq"></param>
        public void DeleteOrderPaymentData(int orderseq)
        {
            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();

                // orderseq is an int, so the formatted text is a quoted number such as '42'.
                // SQLite's integer affinity on orderseq turns it back into a number for the
                // comparison. Every payment row of that order is removed, and no rows matching
                // raises no error.
                var delete_sql = "DELETE FROM tbl_order_payment   " +
                    string.Format("WHERE orderseq = '{0}' ", orderseq);
                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(delete_sql, newConnection))
                {
                    // SQL 쿼리 실행
                    command.ExecuteNonQuery();
                }

                // 연결 해제
                newConnection.Close();
            }
        }

        /// <summary>
        /// 주문결제 상태값 업데이트
        /// </summary>
        /// <param name="paymentseq"></param>
        public void UpdateStautsOrderPaymentData(int paymentseq)
        {
            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();

                // status is set to the fixed value 3 and mod_date to the current local time. Both
                // paymentseq and the status value are formatted into the SQL as quoted text, and
                // the INTEGER columns convert them back through type affinity. At most one row
                // changes, because paymentseq is the primary key.
                var update_sql = "UPDATE tbl_order_payment   " +
                    string.Format("SET status = '{0}', mod_date = DATETIME('now', 'localtime') ", 3) +
                    string.Format("WHERE paymentseq = '{0}' ", paymentseq);

                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(update_sql, newConnection))
                {
                    // SQL 쿼리 실행
                    command.ExecuteNonQuery();
                }

                // 연결 해제
                newConnection.Close();
            }
        }

        /// <summary>
        /// Fills in card number, confirmation number and date, CATID and acquirer code on one
        /// payment row, and marks the row for sending again with sendflag 'N'.
        /// </summary>
        public void UpdatePayMentCashReceiptAddData(int paymentseq, int orderseq, string ordercode, string cardno, string paymentconfirmno, string paymentconfirmdate, string catid, string acquirecode)
        {
            // A null or empty confirmation number is stored as "", and any other value loses its
            // surrounding whitespace. For example, " 123 " is written as "123".
            string paymentconfirmno2 = "";

            if (!string.IsNullOrEmpty(paymentconfirmno))
            {
                paymentconfirmno2 = paymentconfirmno.Trim();
            }

            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();

                // The row must match paymentseq, orderseq and ordercode, and must also have
                // paymenttype 0 and status 1. If any of these differ, no row is updated and no
                // error is raised.
                string update_sql = "UPDATE tbl_order_payment SET cardno = @p0, paymentconfirmno = @p1 , paymentconfirmdate = @p2 , catid = @p3, acquirecode = @p4, sendflag = 'N', mod_date = DATETIME('now', 'localtime') " +
                                   " WHERE paymentseq = @p5 AND orderseq = @p6 AND ordercode = @p7 AND paymenttype = '0' AND status = 1";
                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(update_sql, newConnection))
                {
                    // The position decides the name: the five new values become @p0 to @p4, and
                    // the three keys become @p5 (paymentseq), @p6 (orderseq) and @p7 (ordercode).
                    command.Parameters.AddRange(CreateParameters(cardno, paymentconfirmno2, paymentconfirmdate, catid, acquirecode, paymentseq, orderseq, ordercode));

                    // SQL 쿼리 실행
                    command.ExecuteNonQuery();
                }

                // 연결 해제
                newConnection.Close();
            }
        }

        /// <summary>
        /// Reads every row with no filter, through the parameterless ExcuteQuerySelect overload.
        /// </summary>
        public List<OrderPayment> GetOrderPaymentListAll()
        {
            string select_sql = "SELECT * FROM tbl_order_payment ";

            return ExcuteQuerySelect(select_sql);
        }

        /// <summary>
        /// Returns the union of two sets: rows whose ordercode starts with saledate, and rows whose
        /// mod_date text lies between startdate and enddate. UNION removes rows that appear in both
        /// sets.
        /// </summary>
        public List<OrderPayment> GetUploadOrderPaymentList(string saledate, string startdate, string enddate)
        {
            string select_sql = "SELECT * FROM tbl_order_payment ";
            // saledate is used as a LIKE prefix. Any % or _ inside it acts as a wildcard, and an
            // empty or null saledate (null becomes "") matches every row.
            select_sql += "WHERE  ordercode like @p0 || '%' ";
            select_sql += "UNION ";
            select_sql += "SELECT * FROM tbl_order_payment ";
            // BETWEEN on TEXT columns compares strings and includes both ends. It only gives date
            // order when the stored text and both bounds use the same fixed-width format.
            select_sql += "WHERE  mod_date BETWEEN @p1 AND  @p2 ";

            return ExcuteQuerySelect(select_sql, CreateParameters(saledate, startdate, enddate));
        }

        /// <summary>
        /// Same prefix match on ordercode as the first half of GetUploadOrderPaymentList, without
        /// the mod_date part.
        /// </summary>
        public List<OrderPayment> GetOrderPaymentListSaledate(string saledate)
        {
            string select_sql = "SELECT * FROM tbl_order_payment ";
            select_sql += "WHERE  ordercode like @p0 || '%' ";


            return ExcuteQuerySelect(select_sql, CreateParameters(saledate));
        }

        /// <summary>
        /// Joins each payment to its order on both orderseq and ordercode, and keeps only orders
        /// whose saleseq and salecode match. Rows come back sorted by ordercode.
        /// </summary>
        public List<OrderPayment> GetOrderPaymentListSaleCode(int saleseq, string salecode)
        {
            string select_sql = "SELECT A.* FROM tbl_order_payment A, tbl_order B ";
            select_sql += string.Format(" WHERE A.orderseq = B.orderseq AND A.ordercode = B.ordercode ");
            select_sql += " AND B.saleseq = @p0 AND B.salecode = @p1 ORDER BY A.ordercode";

            return ExcuteQuerySelect(select_sql, CreateParameters(saleseq, salecode));
        }

        /// <summary>
        /// Builds one total per entry of tbl_otherpay for the given sale, read into CloseItemModel
        /// name and price pairs through ExcuteSumSelect.
        /// </summary>
        public List<Views.Item.SalesConditions.DesignModel.CloseItemModel> GetOrderETCPaymentListSaleCode(int saleseq, string salecode)
        {
            string select_sql = "SELECT DISTINCT(Y.otherpayname) AS name,  IFNULL(X.price, 0) AS price ";
            select_sql += " FROM (";
            // The inner query X adds up paymentprice for each paymentstring, counting only
            // payments with paymenttype 5 whose order belongs to the sale. For example, two rows
            // with the same paymentstring and prices 1000 and 500 give one row with a price of
            // 1500.
            select_sql += "SELECT DISTINCT(A.paymentstring) name, SUM(A.paymentprice) price FROM tbl_order_payment A, tbl_order B ";
            select_sql += string.Format(" WHERE A.orderseq = B.orderseq AND A.ordercode = B.ordercode AND A.paymenttype = '5' ");
            select_sql += " AND B.saleseq = @p0 AND B.salecode = @p1 GROUP BY A.paymentstring";
            // The RIGHT JOIN keeps every tbl_otherpay row even when the sale has no matching
            // payment. Its X.price is then NULL, and the outer IFNULL turns that into 0.
            select_sql += " ) X Right JOIN  tbl_otherpay Y  ON X.name = Y.otherpayname";
            // Entries with deleteflag '0' always appear, even with a total of 0. Entries with
            // deleteflag '1' appear only when the sale has a positive total for them. A NULL
            // X.price fails the X.price > 0 test.
            select_sql += " WHERE ( X.price > 0 AND  Y.deleteflag = '1' ) OR (Y.deleteflag = '0')  ORDER BY Y.otherpaysort ";
            return ExcuteSumSelect(select_sql, CreateParameters(saleseq, salecode));
        }

        /// <summary>
        /// Exact match on ordercode, unlike the prefix matches above.
        /// </summary>
        public List<OrderPayment> GetOrderPaymentListOrdercode(string ordercode)
        {
            string select_sql = "SELECT * FROM tbl_order_payment ";
            select_sql += " WHERE  ordercode = @p0";


            return ExcuteQuerySelect(select_sql, CreateParameters(ordercode));
        }

        /// <summary>
        /// Returns the order's own payments tagged rowtype "ori", plus payments of related orders
        /// tagged "sub". All of them are merged in paymentseq order.
        /// </summary>
        public List<OrderPayment> GetOrderPaymentAllListOrdercode(string ordercode)
        {
            List<OrderPayment> result = null;

            string query = "SELECT * FROM (";
            // Inside SQL, SQLite treats a double-quoted word that names no column as a string
            // literal, so rowtype holds the text ori or sub.
            query += " SELECT \"ori\" AS rowtype,* FROM tbl_order_payment ";
            query += " WHERE  ordercode = @p0";
            query += " UNION ALL ";
            query += " SELECT \"sub\" AS rowtype, A.* FROM tbl_order_payment A, ";
            // Here o2 is the requested order, so B is the order that o2.originorderseq points to.
            // These are the payments of the order this one came from.
            query += "(SELECT o1.* FROM tbl_order o1, tbl_order o2 WHERE  o1.orderseq = o2.originorderseq AND o2.ordercode = @p0) B ";
            query += string.Format(" WHERE A.orderseq = B.orderseq AND A.ordercode = B.ordercode ");
            query += " UNION ALL ";
            query += " SELECT \"sub\" AS rowtype, A.* FROM tbl_order_payment A, ";
            // Here o1 is the requested order, so B is any order whose originorderseq points to it.
            // These are the payments of orders made from this one. UNION ALL keeps duplicates
            // across the three parts.
            query += "(SELECT o2.* FROM tbl_order o1, tbl_order o2 WHERE  o1.orderseq = o2.originorderseq AND o1.ordercode = @p0) B ";
            query += string.Format(" WHERE A.orderseq = B.orderseq AND A.ordercode = B.ordercode ");
            // The outer SELECT wraps the three parts so that a single ORDER BY paymentseq applies
            // to the whole result.
            query += string.Format(" ) ORDER BY paymentseq");

            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();


                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(query, newConnection))
                {
                    command.Parameters.AddRange(CreateParameters(ordercode));

                    // SQL 쿼리 실행
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // The list is created only after the reader opens, so the result is an
                        // empty list when nothing matches and null only when _connection is null.
                        result = new List<OrderPayment>();
                        while (reader.Read())
                        {
                            // Same mapping as in ExcuteQuerySelect, plus Rowtype. Text columns
                            // holding NULL become "" through DBNull's ToString. Convert.ToInt32
                            // throws InvalidCastException on NULL, and paymentinstallment is the
                            // one nullable integer column read this way.
                            OrderPayment orderpayment = new OrderPayment()
                            {
                                Paymentseq = Convert.ToInt32(reader["paymentseq"]),
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Paymenttype = Convert.ToInt32(reader["paymenttype"]),
                                Paymentstring = reader["paymentstring"].ToString(),
                                Paymentprice = CommonUtil.CostTexttoPrice(reader["paymentprice"].ToString()),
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
                            result.Add(orderpayment);
                        }
                    }
                }


                // 연결 해제
                newConnection.Close();
            }

            // Because this method reads its rows itself, a change to the OrderPayment mapping has
            // to be made both here and in ExcuteQuerySelect.
            return result;
        }

        /// <summary>
        /// Writes one row with an explicit paymentseq. INSERT OR REPLACE deletes any row that has
        /// the same paymentseq and then inserts this one.
        /// </summary>
        public void SetOrderPaymentInfo(OrderPayment orderPayment)
        {
            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();

                // sendflag is not in this column list. When a row is replaced, its sendflag is
                // therefore NULL rather than the old value or 'N'.
                var insert_sql = "INSERT OR REPLACE INTO tbl_order_payment (paymentseq, orderseq, ordercode, paymenttype, paymentstring, paymentprice, paymentinstallment, paymentconfirmno, paymentconfirmdate, getprice, originconfirmno, originconfirmdate, confirmuserno, confirmusername, cardname, cardno, status, payorderseq, catid, acquirecode, add_date, mod_date) VALUES  " +
                    "(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19,@p20,@p21)";
                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(insert_sql, newConnection))
                {
                    command.Parameters.AddRange(CreateParameters(orderPayment.Paymentseq, orderPayment.Orderseq, orderPayment.Ordercode, orderPayment.Paymenttype, orderPayment.Paymentstring, orderPayment.Paymentprice
                    , orderPayment.Paymentinstallment, orderPayment.Paymentconfirmno, orderPayment.Paymentconfirmdate, orderPayment.Getprice, orderPayment.Originconfirmno
                    , orderPayment.Originconfirmdate, orderPayment.Confirmuserno, orderPayment.Confirmusername, orderPayment.Cardname, orderPayment.Cardno, orderPayment.Status, orderPayment.Payorderseq, orderPayment.Catid, orderPayment.Acquirecode, orderPayment.Add_date, orderPayment.Mod_date));

                    // SQL 쿼리 실행
                    command.ExecuteNonQuery();
                }

                // 연결 해제
                newConnection.Close();
            }
        }

        /// <summary>
        /// Bulk upsert of many rows inside one transaction, marking each row with sendflag 'N'.
        /// </summary>
        public void SetOrderPaymentListInfo(List<OrderPayment> orderPaymentList)
        {
            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();

                // The 22 parameters are @p0 to @p21, with the literal 'N' for sendflag sitting
                // between @p19 (acquirecode) and @p20 (add_date).
                string insert_sql = "INSERT OR REPLACE INTO tbl_order_payment (paymentseq, orderseq, ordercode, paymenttype, paymentstring, paymentprice, paymentinstallment, paymentconfirmno, paymentconfirmdate, getprice, originconfirmno, originconfirmdate, confirmuserno, confirmusername, cardname, cardno, status, payorderseq, catid, acquirecode, sendflag, add_date, mod_date) VALUES  " +
                    "(@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19,'N',@p20,@p21)";

                // Either all rows are written or none: Commit runs only after the loop, and
                // disposing an uncommitted transaction rolls it back if any insert throws.
                using (SQLiteTransaction transaction = newConnection.BeginTransaction())
                {
                    foreach (OrderPayment orderPayment in orderPaymentList)
                    {
                        // As in UpdatePayMentCashReceiptAddData, a null confirmation number is
                        // written as "" and any other value is trimmed. The same applies to the
                        // original confirmation number below.
                        string paymentconfirmno2 = "";

                        if (!string.IsNullOrEmpty(orderPayment.Paymentconfirmno))
                        {
                            paymentconfirmno2 = orderPayment.Paymentconfirmno.Trim();
                        }

                        string originconfirmno2 = "";

                        if (!string.IsNullOrEmpty(orderPayment.Originconfirmno))
                        {
                            originconfirmno2 = orderPayment.Originconfirmno.Trim();
                        }

                        // 쿼리 실행
                        using (SQLiteCommand command = new SQLiteCommand(insert_sql, newConnection, transaction))
                        {
                            // Each command must be given the transaction as well as the
                            // connection, so that its insert is part of the batch being committed.
                            command.Parameters.AddRange(CreateParameters(orderPayment.Paymentseq, orderPayment.Orderseq, orderPayment.Ordercode, orderPayment.Paymenttype, orderPayment.Paymentstring, orderPayment.Paymentprice
                                                , orderPayment.Paymentinstallment, paymentconfirmno2, orderPayment.Paymentconfirmdate, orderPayment.Getprice, originconfirmno2
                                                , orderPayment.Originconfirmdate, orderPayment.Confirmuserno, orderPayment.Confirmusername, orderPayment.Cardname, orderPayment.Cardno, orderPayment.Status, orderPayment.Payorderseq, orderPayment.Catid, orderPayment.Acquirecode, orderPayment.Add_date, orderPayment.Mod_date));

                            // SQL 쿼리 실행
                            command.ExecuteNonQuery();
                        }
                    }

                    // An empty list commits an empty transaction, and a null list throws from the
                    // foreach before anything is written.
                    transaction.Commit();
                }

                // 연결 해제
                newConnection.Close();
            }
        }


        /// <summary>
        /// Public entry point for ad-hoc SELECTs with no parameters. The query must return every
        /// column that the mapping below reads.
        /// </summary>
        public List<OrderPayment> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Runs a SELECT on a new connection and maps each row to an OrderPayment. Any query passed
        /// in must return all of these columns by name.
        /// </summary>
        private List<OrderPayment> ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
        {
            // Left null when _connection is null, so callers get null rather than an empty list
            // before initTable has run.
            List<OrderPayment> result = null;

            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();


                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(strQuery, newConnection))
                {
                    // The parameter names in the array have to match the @pN placeholders in
                    // strQuery. An empty array suits queries that have none.
                    command.Parameters.AddRange(parameters);

                    // SQL 쿼리 실행
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // Created only once the reader opens, so an empty list means the query ran
                        // but matched no rows.
                        result = new List<OrderPayment>();
                        while (reader.Read())
                        {
                            // Rowtype is not set here because SELECT * on this table has no
                            // rowtype column. An integer column holding NULL makes Convert.ToInt32
                            // throw for that row.
                            OrderPayment orderpayment = new OrderPayment()
                            {
                                Paymentseq = Convert.ToInt32(reader["paymentseq"]),
                                Orderseq = Convert.ToInt32(reader["orderseq"]),
                                Ordercode = reader["ordercode"].ToString(),
                                Paymenttype = Convert.ToInt32(reader["paymenttype"]),
                                Paymentstring = reader["paymentstring"].ToString(),
                                Paymentprice = CommonUtil.CostTexttoPrice(reader["paymentprice"].ToString()),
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
                                Sendflag = reader["sendflag"].ToString(),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };
                            result.Add(orderpayment);
                        }
                    }
                }


                // 연결 해제
                newConnection.Close();
            }

            return result;
        }

        /// <summary>
        /// Parameterless entry point for queries that return name and price columns.
        /// </summary>
        public List<Views.Item.SalesConditions.DesignModel.CloseItemModel> ExcuteSumSelect(string strQuery)
        {
            return ExcuteSumSelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Maps each row's name and price columns into a CloseItemModel. It returns null when
        /// _connection is null and an empty list when there are no rows.
        /// </summary>
        private List<Views.Item.SalesConditions.DesignModel.CloseItemModel> ExcuteSumSelect(string strQuery, SQLiteParameter[] parameters)
        {
            List<Views.Item.SalesConditions.DesignModel.CloseItemModel>  result = null;

            // 연결이 null이 아닌 경우에만 처리
            if (_connection != null)
            {
                // 연결 복원
                SQLiteConnection newConnection = null;
                newConnection = new SQLiteConnection(_connection.ConnectionString);
                // 연결 열기
                newConnection.Open();


                // 쿼리 실행
                using (SQLiteCommand command = new SQLiteCommand(strQuery, newConnection))
                {
                    command.Parameters.AddRange(parameters);

                    // SQL 쿼리 실행
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        result = new List<Views.Item.SalesConditions.DesignModel.CloseItemModel>();
                        while (reader.Read())
                        {
                            // price must not be NULL, or Convert.ToInt32 throws.
                            // GetOrderETCPaymentListSaleCode makes sure of this with
                            // IFNULL(X.price, 0).
                            Views.Item.SalesConditions.DesignModel.CloseItemModel CloseItemmodel = new Views.Item.SalesConditions.DesignModel.CloseItemModel()
                            {
                                ItemName = reader["name"].ToString(),
                                ItemPrice = Convert.ToInt32(reader["price"])
                            };
                            result.Add(CloseItemmodel);
                        }
                    }
                }


                // 연결 해제
                newConnection.Close();
            }

            return result;
        }

        /// <summary>
        /// 쿼리 파라미터 생성 (@p0, @p1, ... 순서, null은 빈 문자열)
        /// </summary>
        private static SQLiteParameter[] CreateParameters(params object[] values)
        {
            // One parameter is built for each argument, in call order. For example,
            // CreateParameters(saleseq, salecode) gives @p0 = saleseq and @p1 = salecode.
            SQLiteParameter[] parameters = new SQLiteParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // A null argument is bound as "" rather than NULL, so the column stores an empty
                // string. In a WHERE clause it compares against "" instead of failing to match.
                parameters[i] = new SQLiteParameter("@p" + i, values[i] ?? "");
            }
            return parameters;
        }
    }

}
