/*
 * Manages the tbl_cat table of CAT settings rows. initTable creates it and sets _connection, which
 * every other method needs. Rows are then added with InsertCATData, changed with UpdateCATData or
 * the two flag setters, or upserted whole with SetCATInfo. Removal is soft:
 * UpdateDeleteFlagCATData sets deleteflag to 1 and GetCATListData hides such rows, while
 * GetCATList and GetUploadCATListData still return them. Reads build either CatItem objects with
 * boolean flags inside an ObservableCollection, or plain CAT objects with integer flags through
 * ExcuteQuerySelect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using Veldevel.Common;
using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    public class DaoCat : IDao
    {
        /// <summary>
        /// Assigned only in initTable. The other methods use it mainly for its connection string,
        /// and each of them skips its work while it is null.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// Only creates the schema and adds no rows. useflag defaults to 1 and deleteflag to 0, so
        /// a row inserted without them is active and visible. Errors are written to the console and
        /// swallowed, leaving _connection assigned.
        /// </summary>
        public void initTable(string connStr)
        {   
            string strSql = $@"CREATE TABLE IF NOT EXISTS tbl_cat (
					catseq			INTEGER NOT NULL,			-- 순번
					catname			TEXT NOT NULL,				-- CAT명
					vantype			INTEGER NOT NULL DEFAULT 0, -- VAN 타입
					cattype			INTEGER NOT NULL DEFAULT 0, -- CAT 타입
					catport			TEXT NOT NULL,				-- CAT포트
					baudrate		INTEGER NOT NULL,			-- 전송속도
					tid				TEXT,						-- 터미널아이디
					useflag			INTEGER	NOT NULL DEFAULT 1,	-- 사용여부
					deleteflag		INTEGER	NOT NULL DEFAULT 0,	-- 삭제여부
					add_date		TEXT,						-- 등록일자 yyyy-MM-dd HH:mm:ss
					mod_date		TEXT,						-- 수정일자 yyyy-MM-dd HH:mm:ss
					PRIMARY KEY(catseq AUTOINCREMENT)); ";
            try
            {
                _connection = new SQLiteConnection(connStr);
                if (_connection != null)
                {
                    _connection.Open();

                    using (var cmd = new SQLiteCommand(strSql, _connection))
                    {
                        cmd.ExecuteNonQuery();
                    }

                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        /// <summary>
        /// Throws if tbl_cat does not exist, because the DROP has no IF EXISTS and the exception is
        /// not caught here.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                using (var cmd = new SQLiteCommand("DROP TABLE tbl_cat;", db))
                {
                    cmd.ExecuteNonQuery();
                }

                db.Close();
            }
        }

        #region CAT정보

        /// <summary>
        /// CAT 데이타 입력
        /// </summary>
        /// <param name="catname"></param>
        /// <param name="vantype"></param>
        /// <param name="cattype"></param>
        /// <param name="catport"></param>
        /// <param name="baudrate"></param>
        /// <param name="tid"></param>
        public int InsertCATData(string catname, int vantype, int cattype, string catport, int baudrate, String tid)
        {
            // Stays 0 when initTable has not run; AUTOINCREMENT keys start at 1, so a result of 0
            // means nothing was inserted.
            int lastInsertId = 0;

            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                // useflag and deleteflag are left to their defaults of 1 and 0, and mod_date stays
                // NULL until the row is first updated.
                using (var command = new SQLiteCommand("INSERT INTO tbl_cat " +
                    " (catname, vantype, cattype, catport, baudrate, tid, add_date) VALUES  "
                    + "(@catname, @vantype, @cattype, @catport, @baudrate, @tid, DATETIME('now', 'localtime'))", db))
                {
                    command.Parameters.AddWithValue("@catname", catname ?? "");
                    command.Parameters.AddWithValue("@vantype", vantype);
                    command.Parameters.AddWithValue("@cattype", cattype);
                    command.Parameters.AddWithValue("@catport", catport ?? "");
                    command.Parameters.AddWithValue("@baudrate", baudrate);
                    command.Parameters.AddWithValue("@tid", tid ?? "");
                    command.ExecuteNonQuery();
                    // Read on the same connection right after the insert, because LastInsertRowId
                    // reports the last insert made on that connection; the long value is narrowed
                    // to int.
                    lastInsertId = (int)db.LastInsertRowId;
                }

                db.Close();
            }

            return lastInsertId;
        }

        /// <summary>
        /// CAT 데이타 수정
        /// </summary>
        /// <param name="catseq"></param>
        /// <param name="catname"></param>
        /// <param name="vantype"></param>
        /// <param name="cattype"></param>
        /// <param name="catport"></param>
        /// <param name="baudrate"></param>
        public void UpdateCATData(int catseq, string catname, int vantype, int cattype, string catport, int baudrate, String tid)
        {
            // Overwrites the editable columns of the row with that catseq and stamps mod_date,
            // while the flags and add_date are kept. An unknown catseq changes nothing and raises
            // no error.
            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                using (var command = new SQLiteCommand("UPDATE tbl_cat SET " +
                   " catname = @catname, vantype = @vantype, cattype = @cattype, catport = @catport, baudrate = @baudrate, tid = @tid, mod_date = DATETIME('now', 'localtime')" +
                   " WHERE catseq  = @catseq"
                   , db))
                {
                    command.Parameters.AddWithValue("@catname", catname ?? "");
                    command.Parameters.AddWithValue("@vantype", vantype);
                    command.Parameters.AddWithValue("@cattype", cattype);
                    command.Parameters.AddWithValue("@catport", catport ?? "");
                    command.Parameters.AddWithValue("@baudrate", baudrate);
                    command.Parameters.AddWithValue("@tid", tid ?? "");
                    command.Parameters.AddWithValue("@catseq", catseq);
                    command.ExecuteNonQuery();
                }

                db.Close();
            }
        }

        /// <summary>
        /// CAT 데이타 Useflag 수정
        /// </summary>
        /// <param name="catseq"></param>
        /// <param name="useflag"></param>
        public void UpdateUseFlagCATData(int catseq, int useflag)
        {
            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                // The flag and key are formatted into the SQL as quoted text: useflag 0 and catseq
                // 5 give SET useflag = '0' … WHERE catseq = '5'. The INTEGER affinity of both
                // columns turns '0' and '5' back into numbers, so the row still matches.
                using (var command = new SQLiteCommand("UPDATE tbl_cat   " +
                  String.Format(" SET useflag = '{0}', mod_date = DATETIME('now', 'localtime')",useflag)+
                  String.Format(" WHERE catseq = '{0}' ", catseq)
                  , db))
                {
                    command.ExecuteNonQuery();
                }

                db.Close();
            }
        }

        /// <summary>
        /// CAT 데이타 Deleteflag 수정
        /// </summary>
        /// <param name="catseq"></param>
        public void UpdateDeleteFlagCATData(int catseq)
        {
            // Soft delete: the row stays in the table and only deleteflag becomes 1, which removes
            // it from GetCATListData but not from GetCATList.
            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                // catseq is quoted as text here too and matched as a number through the column's
                // INTEGER affinity; an unknown catseq updates nothing.
                using (var command = new SQLiteCommand("UPDATE tbl_cat SET deleteflag = '1', mod_date = DATETIME('now', 'localtime') " +
                    String.Format(" WHERE catseq = '{0}' ", catseq)
                    , db))
                {
                    command.ExecuteNonQuery();
                }

                db.Close();
            }
        }

        /// <summary>
        /// TBL_CAT로 삽입
        /// </summary>
        /// <param name="item"></param>
        public void SetCATInfo(CAT item)
        {
            // Writes all eleven columns, including catseq, so an existing row with that catseq is
            // replaced outright. Its dates come from the item rather than from SQLite, and null
            // dates become empty strings rather than NULL.
            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                using (var command = new SQLiteCommand("INSERT OR REPLACE INTO tbl_cat " +
                    " (catseq, catname, vantype, cattype, catport, baudrate, tid, useflag, deleteflag, add_date, mod_date) VALUES  "
                    + "(@catseq, @catname, @vantype, @cattype, @catport, @baudrate, @tid, @useflag, @deleteflag, @add_date, @mod_date)", db))
                {
                    command.Parameters.AddWithValue("@catseq", item.CATSeq);
                    command.Parameters.AddWithValue("@catname", item.CATName ?? "");
                    command.Parameters.AddWithValue("@vantype", item.VANType);
                    command.Parameters.AddWithValue("@cattype", item.CATType);
                    command.Parameters.AddWithValue("@catport", item.CATPort ?? "");
                    command.Parameters.AddWithValue("@baudrate", item.BaudRate);
                    command.Parameters.AddWithValue("@tid", item.TID ?? "");
                    command.Parameters.AddWithValue("@useflag", item.UseFlag);
                    command.Parameters.AddWithValue("@deleteflag", item.DeleteFlag);
                    command.Parameters.AddWithValue("@add_date", item.Add_date ?? "");
                    command.Parameters.AddWithValue("@mod_date", item.Mod_date ?? "");
                    command.ExecuteNonQuery();
                }

                db.Close();
            }
        }

        /// <summary>
        /// CAT 데이타 조회
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<CatItem> GetCATListData(object ob)
        {
            // Created up front, so the result is empty rather than null when initTable has not
            // run.
            ObservableCollection<CatItem> cats = new ObservableCollection<CatItem>();

            if (_connection != null)
            {
                // Uses _connection directly, unlike most methods here, and closes it again
                // afterwards.
                _connection.Open();

                using (SQLiteCommand cmd = new SQLiteCommand("SELECT * FROM tbl_cat WHERE deleteflag = '0'", _connection))
                {
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The flags pass through CommonUtil.MakeIntStringTobool on their text
                            // form, and each item gets the caller's ob as Owner. A NULL tid,
                            // add_date or mod_date reads as an empty string, because
                            // DBNull.ToString() returns one; a freshly inserted row therefore has
                            // Mod_date "".
                            var item = new CatItem
                            {
                                CATSeq = Convert.ToInt32(reader["catseq"]),
                                CATName = reader["catname"].ToString(),
                                VANType = Convert.ToInt32(reader["vantype"]),
                                CATType = Convert.ToInt32(reader["cattype"]),
                                CATPort = reader["catport"].ToString(),
                                BaudRate = Convert.ToInt32(reader["baudrate"]),
                                TID = reader["tid"].ToString(),
                                UseFlag = CommonUtil.MakeIntStringTobool(reader["useflag"].ToString()) ,
                                DeleteFlag = CommonUtil.MakeIntStringTobool(reader["deleteflag"].ToString()),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                                Owner = ob
                            };

                            cats.Add(item);
                        }
                    }
                }

                _connection.Close();
            }

            return cats;
        }

        /// <summary>
        /// Returns soft-deleted rows as well, unlike GetCATListData.
        /// </summary>
        public List<CAT> GetCATList()
        {
            string strSql = "SELECT * FROM tbl_cat ";
            return ExcuteQuerySelect(strSql);
        }

        /// <summary>
        /// 지정순번 CAT 데이타 조회
        /// </summary>
        /// <returns></returns>
        public List<CAT> GetUploadCATListData(Int32 catseq)
        {
            // catseq is the primary key, so the list has at most one entry. For example, catseq 7
            // builds WHERE catseq = '7', which SQLite compares as the number 7.
            string strSql = "SELECT * FROM tbl_cat   ";
            strSql += String.Format(" WHERE catseq = '{0}' ", catseq);
            return ExcuteQuerySelect(strSql);
        }

        /// <summary>
        /// 사용자 Select Query 처리
        /// </summary>
        /// <param name="strQuery"></param>
        /// <returns></returns>
        public List<CAT> ExcuteQuerySelect(string strQuery)
        {
            // Null is returned only when initTable has not run; otherwise the list exists even
            // when no row matches.
            List<CAT> catlist = null;

            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                // The query must return every column read below by name, in practice all columns
                // of tbl_cat, or the reader access throws. Unlike GetCATListData, the flags stay
                // integers here.
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, db))
                {
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        catlist = new List<CAT>();
                        while (reader.Read())
                        {
                            var item = new CAT
                            {
                                CATSeq = Convert.ToInt32(reader["catseq"]),
                                CATName = reader["catname"].ToString(),
                                VANType = Convert.ToInt32(reader["vantype"]),
                                CATType = Convert.ToInt32(reader["cattype"]),
                                CATPort = reader["catport"].ToString(),
                                BaudRate = Convert.ToInt32(reader["baudrate"]),
                                TID = reader["tid"].ToString(),
                                UseFlag = Convert.ToInt32(reader["useflag"]),
                                DeleteFlag = Convert.ToInt32(reader["deleteflag"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            catlist.Add(item);
                        }
                    }
                }
                db.Close();
            }
            return catlist;
            #endregion
        }
    }
}
