/*
 * Stores and reads option-detail rows in a SQLite table, with each method opening its own
 * short-lived connection from the connection string that initTable keeps. initTable must run
 * first. Until then every method returns null, 0 or an empty list, or does nothing, without
 * touching the database. Reads copy each row column by column into ProductOptionDetail objects.
 * Writes pass values either as named parameters built by Param or, for the bulk upsert, as quoted
 * literals prepared by Escape. Inserts from the view model let SQL generate the detail code and
 * sort position, while the upsert methods write every column exactly as given.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;

namespace Veldevel.Database.Dao
{
    public class DaoOptionDetail : IDao
    {
        /// <summary>
        /// Set only by initTable and never kept open afterwards. Other methods read only its
        /// ConnectionString and treat null as "not initialised".
        /// </summary>
        private SQLiteConnection _connection = null;

        /// <summary>
        /// Creates the table if it is absent and remembers the connection for later calls. Any
        /// failure, including a bad connection string, is written to the console and swallowed. If
        /// the constructor throws, _connection keeps its previous value (null on first use).
        /// </summary>
        public void initTable(string connStr)
        {
            // IF NOT EXISTS makes repeated calls harmless. AUTOINCREMENT means a seq value is
            // never reused after a row is deleted. optiondetailsoldoutflag defaults to 0 because
            // the model insert does not supply it.
            string query = @"CREATE TABLE IF NOT EXISTS tbl_optiondetail (
					optiondetailseq		INTEGER NOT NULL,		-- 상세옵션순번
					optionseq			INTEGER NOT NULL,		-- 옵션순번
					optioncode	TEXT NOT NULL,					-- 옵션코드
					optiondetailcode	TEXT NOT NULL,			-- 상세옵션코드
					optiondetailname	TEXT NOT NULL,			-- 상세옵션명칭
					optiondetailprice	INTEGER DEFAULT 0,		-- 금액
					optiondetailsort	INTEGER DEFAULT 0,		-- 정렬순서
                    optiondetailsoldoutflag			INTEGER	NOT NULL DEFAULT 0,		-- 품절여부
					add_date			TEXT,					-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,					-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(optionseq) REFERENCES tbl_option(optionseq),
					PRIMARY KEY(optiondetailseq AUTOINCREMENT));";

            try
            {
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    // The connection is opened only for the DDL and closed right away. Later
                    // methods open their own connections from its ConnectionString.
                    _connection.Open();
                    using (var cmd = new SQLiteCommand(query, _connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                // 오류 처리
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        /// <summary>
        /// Without IF EXISTS, dropping a table that is not there throws, and the exception is not
        /// caught here.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                // A new connection is built from the stored string, so the connection object kept
                // by initTable is never reused for queries.
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                using (var cmd = new SQLiteCommand("DROP TABLE tbl_optiondetail;", _connections))
                {
                    cmd.ExecuteNonQuery();
                }
                _connections.Close();
            }
        }

        /// <summary>
        /// Returns null when initTable has not run. Otherwise it returns a list that is empty when
        /// the table has no rows. Rows come back in whatever order SQLite scans them, not by
        /// optiondetailsort.
        /// </summary>
        public List<ProductOptionDetail> GetOptionDetailList()
        {
            List<ProductOptionDetail> optionList = null;
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM tbl_optiondetail ", _connections))
                {
                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {
                        // The list is created only after the reader opens. This is why a
                        // successful query with no rows yields an empty list rather than null.
                        optionList = new List<ProductOptionDetail>();
                        while (rdr.Read())
                        {
                            ProductOptionDetail option = new ProductOptionDetail()
                            {
                                Optiondetailseq = Convert.ToInt32(rdr["optiondetailseq"]),
                                Optionseq = Convert.ToInt32(rdr["optionseq"]),
                                Optioncode = rdr["optioncode"].ToString(),
                                Optiondetailcode = rdr["optiondetailcode"].ToString(),
                                Optiondetailname = rdr["optiondetailname"].ToString(),
                                Optiondetailprice = Convert.ToInt32(rdr["optiondetailprice"]),
                                Optiondetailsort = Convert.ToInt32(rdr["optiondetailsort"]),
                                Optiondetailsoldoutflag = Convert.ToInt32(rdr["optiondetailsoldoutflag"]),
                                Add_date = rdr["add_date"].ToString(),
                                Mod_date = rdr["mod_date"].ToString()
                            };
                            optionList.Add(option);
                        }
                    }
                }

                _connections.Close();
            }
            return optionList;
        }

        /// <summary>
        /// Returns the new row's optiondetailseq (LastInsertRowId, cast to int), or 0 when
        /// initTable has not run. The caller supplies only optionseq, optioncode, name and price.
        /// The detail code, sort position and both dates are computed inside the INSERT.
        /// </summary>
        public int InsertProductOptionDetailInfo(ProductOptionDetailModel productOptionDetailModel)
        {
            int state = 0;  // 실패
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();

                // The detail code is 'D' plus the next seq padded to five digits: with a current
                // max seq of 41 it becomes D00042. The sort is one past the highest sort among
                // rows with the same optionseq, so the first detail of an option gets 1. Both
                // subqueries run inside this one statement, so no separate read is needed.
                using (SQLiteCommand cmd = new SQLiteCommand(
                    @"INSERT INTO tbl_optiondetail (optionseq, optioncode, optiondetailcode, optiondetailname, optiondetailprice, optiondetailsort, add_date, mod_date) 
                                            VALUES ( @optionseq, @optioncode, 
                                                    printf('D%05d', (SELECT COALESCE(MAX(CAST(optiondetailseq AS INTEGER)), 0) + 1 FROM tbl_optiondetail)),
                                                    @optiondetailname, @optiondetailprice,
                                                    (SELECT COALESCE(MAX(CAST(optiondetailsort AS INTEGER)), 0) + 1 FROM tbl_optiondetail WHERE OptionSeq = @optionseq), 
                                                    datetime('now', 'localtime'), datetime('now', 'localtime') );", _connections))
                {
                    // Param turns a null into an empty string, so NOT NULL text columns receive ''
                    // rather than failing on NULL.
                    cmd.Parameters.Add(Param("@optionseq", productOptionDetailModel.OptionSeq));
                    cmd.Parameters.Add(Param("@optioncode", productOptionDetailModel.OptionCode));
                    cmd.Parameters.Add(Param("@optiondetailname", productOptionDetailModel.OptionDetailName));
                    cmd.Parameters.Add(Param("@optiondetailprice", productOptionDetailModel.OptionDetailPrice));
                    cmd.ExecuteNonQuery();
                    state = (int)_connections.LastInsertRowId;
                }

                _connections.Close();
            }
            return state;
        }

        /// <summary>
        /// Overwrites every editable column of the row whose optiondetailseq matches, and stamps
        /// mod_date with local time while add_date stays unchanged. Returns the affected row count:
        /// 1 on a match, 0 when no row matches or initTable has not run.
        /// </summary>
        public int UdateProductOptionDetailInfo(ProductOptionDetailModel productOptionDetailModel)
        {
            string strQuery = @"UPDATE tbl_optiondetail
                                        SET optionseq = @optionseq, optioncode = @optioncode, optiondetailcode = @optiondetailcode, optiondetailname = @optiondetailname, optiondetailprice = @optiondetailprice, optiondetailsort = @optiondetailsort, optiondetailsoldoutflag = @optiondetailsoldoutflag, mod_date = datetime('now', 'localtime') WHERE optiondetailseq = @optiondetailseq;";
            return ExcuteNonQuery(strQuery, new[]
            {
                Param("@optionseq", productOptionDetailModel.OptionSeq),
                Param("@optioncode", productOptionDetailModel.OptionCode),
                Param("@optiondetailcode", productOptionDetailModel.OptionDetailCode),
                Param("@optiondetailname", productOptionDetailModel.OptionDetailName),
                Param("@optiondetailprice", productOptionDetailModel.OptionDetailPrice),
                Param("@optiondetailsort", productOptionDetailModel.OptionDetailSort),
                Param("@optiondetailsoldoutflag", productOptionDetailModel.OptiondetailSoldoutFlag),
                Param("@optiondetailseq", productOptionDetailModel.OptionDetailSeq)
            });
        }

        /// <summary>
        /// Upserts one row with every column taken from the object, including seq and both dates.
        /// INSERT OR REPLACE deletes any row with the same optiondetailseq and inserts this one in
        /// its place. The row count is discarded.
        /// </summary>
        public void SetOrderOptionDetailInfo(ProductOptionDetail optiondetail)
        {
            string strQuery = "INSERT OR REPLACE INTO tbl_optiondetail (optiondetailseq, optionseq, optioncode,  optiondetailcode,  optiondetailname, optiondetailprice, optiondetailsort,  optiondetailsoldoutflag, add_date, mod_date ) VALUES  ";
            strQuery += "(@optiondetailseq,@optionseq,@optioncode,@optiondetailcode,@optiondetailname,@optiondetailprice,@optiondetailsort,@optiondetailsoldoutflag,@add_date,@mod_date)";

            ExcuteNonQuery(strQuery, new[]
            {
                Param("@optiondetailseq", optiondetail.Optiondetailseq),
                Param("@optionseq", optiondetail.Optionseq),
                Param("@optioncode", optiondetail.Optioncode),
                Param("@optiondetailcode", optiondetail.Optiondetailcode),
                Param("@optiondetailname", optiondetail.Optiondetailname),
                Param("@optiondetailprice", optiondetail.Optiondetailprice),
                Param("@optiondetailsort", optiondetail.Optiondetailsort),
                Param("@optiondetailsoldoutflag", optiondetail.Optiondetailsoldoutflag),
                Param("@add_date", optiondetail.Add_date),
                Param("@mod_date", optiondetail.Mod_date)
            });
        }

        /// <summary>
        /// Upserts many rows in one statement. Each value is embedded as a quoted literal rather
        /// than a parameter.
        /// </summary>
        public void SetOrderOptionDetailListInfo(List<ProductOptionDetail> optiondetailList)
        {
            // An empty list would leave a VALUES clause with no tuples, so it returns before
            // building any SQL.
            if (optiondetailList.Count == 0)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT OR REPLACE INTO tbl_optiondetail (optiondetailseq, optionseq, optioncode,  optiondetailcode,  optiondetailname, optiondetailprice, optiondetailsort,  optiondetailsoldoutflag, add_date, mod_date ) VALUES  ");
            foreach (ProductOptionDetail option in optiondetailList)
            {
                // Escape doubles single quotes so a name like O'Neil becomes 'O''Neil'. Numbers
                // are quoted too, and the INTEGER column affinity turns '1500' back into 1500 when
                // stored.
                sb.AppendFormat("('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}'),", Escape(option.Optiondetailseq), Escape(option.Optionseq), Escape(option.Optioncode), Escape(option.Optiondetailcode), Escape(option.Optiondetailname), Escape(option.Optiondetailprice), Escape(option.Optiondetailsort), Escape(option.Optiondetailsoldoutflag), Escape(option.Add_date), Escape(option.Mod_date));
            }
            string strQuery = sb.ToString();
            if (strQuery.Length > 0)
            {
                // Drops the comma left after the last tuple, so three items give
                // "(...),(...),(...)".
                strQuery = strQuery.Remove(strQuery.Length - 1);
            }

            ExcuteNonQuery(strQuery);
        }

        /// <summary>
        /// Despite the name, this only reads. It returns every optiondetailseq in the table, or an
        /// empty list before initTable.
        /// </summary>
        public List<int> SelectDeleteProductOptionDetailSeqAll()
        {
            List<int> seqList = new List<int>();
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                using (SQLiteCommand cmd = new SQLiteCommand($"SELECT optiondetailseq FROM tbl_optiondetail", _connections))
                {
                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            seqList.Add(Convert.ToInt32(rdr["optiondetailseq"]));
                        }
                    }
                }

                _connections.Close();
            }
            return seqList;
        }

        /// <summary>
        /// The int is interpolated straight into the SQL. Returns how many detail rows were removed
        /// for that option (0 when none).
        /// </summary>
        public int DeleteOptionDetailInfoByOptionSeq(int strOptionSeq)
        {
            string strQuery = $"DELETE FROM tbl_optiondetail WHERE optionseq = {strOptionSeq};";
            return ExcuteNonQuery(strQuery);
        }

        public int DeleteOptionDetailInfoByOptionDetailSeq(int strOptionDetailSeq)
        {
            string strQuery = $"DELETE FROM tbl_optiondetail WHERE optiondetailseq = {strOptionDetailSeq};";
            return ExcuteNonQuery(strQuery);
        }

        /// <summary>
        /// Returns the seq of every detail belonging to the option, or an empty list when there are
        /// none or initTable has not run.
        /// </summary>
        public List<int> SelectOptionDetailInfoByOptionSeq(int strOptionSeq)
        {
            List<int> seqList = new List<int>();
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();

                using (SQLiteCommand cmd = new SQLiteCommand($"SELECT optiondetailseq FROM tbl_optiondetail WHERE optionseq = {strOptionSeq};", _connections))
                {
                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            seqList.Add(Convert.ToInt32(rdr["optiondetailseq"]));
                        }
                    }
                }
                _connections.Close();
            }
            return seqList;
        }

        public ProductOptionDetail SelectOptionDetailSeq(int strOptionDetailSeq)
        {
            // The quoted number is compared against the INTEGER column, and SQLite applies the
            // column's affinity, so '7' matches the row with seq 7.
            string strQuery = $"SELECT * FROM tbl_optiondetail WHERE optiondetailseq = '{strOptionDetailSeq}'";
            return ExcuteQuerySelect(strQuery);
        }

        /// <summary>
        /// Returns a default-valued object, not null, when no code matches, because
        /// ExcuteQuerySelect creates the object before reading.
        /// </summary>
        public ProductOptionDetail SelectOptionDetailByDetailCode(string detailcode)
        {
            string strQuery = "SELECT * FROM tbl_optiondetail WHERE optiondetailcode = @detailcode";
            return ExcuteQuerySelect(strQuery, new[] { Param("@detailcode", detailcode) });
        }

        /// <summary>
        /// Like GetOptionDetailList but restricted to one option. It returns null only before
        /// initTable, and an empty list when the option has no details.
        /// </summary>
        public List<ProductOptionDetail> SelectOptionDetailByOpsionSeq(int strOptionSeq)
        {
            List<ProductOptionDetail> optionList = null;
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                using (SQLiteCommand cmd = new SQLiteCommand($"SELECT * FROM tbl_optiondetail WHERE optionseq = '{strOptionSeq}'", _connections))
                {
                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {
                        optionList = new List<ProductOptionDetail>();
                        while (rdr.Read())
                        {
                            ProductOptionDetail option = new ProductOptionDetail()
                            {
                                Optiondetailseq = Convert.ToInt32(rdr["optiondetailseq"]),
                                Optionseq = Convert.ToInt32(rdr["optionseq"]),
                                Optioncode = rdr["optioncode"].ToString(),
                                Optiondetailcode = rdr["optiondetailcode"].ToString(),
                                Optiondetailname = rdr["optiondetailname"].ToString(),
                                Optiondetailprice = Convert.ToInt32(rdr["optiondetailprice"]),
                                Optiondetailsort = Convert.ToInt32(rdr["optiondetailsort"]),
                                Optiondetailsoldoutflag = Convert.ToInt32(rdr["optiondetailsoldoutflag"]),
                                Add_date = rdr["add_date"].ToString(),
                                Mod_date = rdr["mod_date"].ToString()
                            };
                            optionList.Add(option);
                        }
                    }
                }

                _connections.Close();
            }
            return optionList;
        }

        /// <summary>
        /// Public entry for raw SQL with no parameters. Callers must embed and quote any values
        /// themselves.
        /// </summary>
        public int ExcuteNonQuery(string strQuery)
        {
            return ExcuteNonQuery(strQuery, null);
        }

        /// <summary>
        /// Shared write path. Opens a fresh connection, binds the optional parameters and returns
        /// the affected row count, or 0 when initTable has not run.
        /// </summary>
        private int ExcuteNonQuery(string strQuery, SQLiteParameter[] parameters)
        {
            int state = 0;  // 실패
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, _connections))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    state = cmd.ExecuteNonQuery();
                }
                _connections.Close();
            }
            return state;
        }

        public ProductOptionDetail ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, null);
        }

        /// <summary>
        /// The object is created before the query runs. No match therefore returns an object with
        /// default values, and only a missing initTable returns null. When several rows match, each
        /// one overwrites the fields, so the last row read wins.
        /// </summary>
        private ProductOptionDetail ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
        {
            ProductOptionDetail optiondetail = null;
            if (_connection != null)
            {
                SQLiteConnection _connections = null;
                _connections = new SQLiteConnection(_connection.ConnectionString);
                _connections.Open();
                optiondetail = new ProductOptionDetail();
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, _connections))
                {
                    if (parameters != null)
                    {
                        cmd.Parameters.AddRange(parameters);
                    }
                    using (SQLiteDataReader rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            optiondetail.Optiondetailseq = Convert.ToInt32(rdr["optiondetailseq"]);
                            optiondetail.Optionseq = Convert.ToInt32(rdr["optionseq"]);
                            optiondetail.Optioncode = rdr["optioncode"].ToString();
                            optiondetail.Optiondetailcode = rdr["optiondetailcode"].ToString();
                            optiondetail.Optiondetailname = rdr["optiondetailname"].ToString();
                            optiondetail.Optiondetailprice = Convert.ToInt32(rdr["optiondetailprice"]);
                            optiondetail.Optiondetailsort = Convert.ToInt32(rdr["optiondetailsort"]);
                            optiondetail.Optiondetailsoldoutflag = Convert.ToInt32(rdr["optiondetailsoldoutflag"]);
                            optiondetail.Add_date = rdr["add_date"].ToString();
                            optiondetail.Mod_date = rdr["mod_date"].ToString();
                        }
                    }
                }
                _connections.Close();
            }
            return optiondetail;
        }

        private static SQLiteParameter Param(string name, object value)
        {
            // A null value becomes an empty string, so parameters never bind SQL NULL. An unset
            // date, for example, is stored as ''.
            return new SQLiteParameter(name, value ?? string.Empty);
        }

        private static string Escape(object value)
        {
            // Convert.ToString turns null into an empty string. Doubling quotes keeps the value
            // inside its surrounding '…' literal.
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
