/*
 * Stores and reads clerk records in the SQLite table tbl_user. initTable must run first because it
 * keeps the connection whose string every later call reuses. Until it has run, each read returns
 * null and each write returns 0 without touching the database. Reads go through ExcuteQuerySelect,
 * which opens and closes that shared connection around one command. Writes go through
 * ExcuteNonQuery, which opens a fresh connection from the same string on each call. Every string
 * parameter turns null into an empty string before binding.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel.User;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace Veldevel.Database.Dao
{
    public class DaoUser : IDao
    {
        /// <summary>
        /// Only initTable sets this; while it is null every other method does nothing. Readers open
        /// and close this same object, so it must be closed whenever a read starts, or Open throws.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // Creates the table if it is absent and, in the same batch, seeds a row with userno
            // '00000' and usertype 0 unless a row with that userno already exists, so running it
            // on every start adds no duplicate.
            string cmdCreateTempView1 =
                @"
						CREATE TABLE IF NOT EXISTS tbl_user (
					userid		INTEGER NOT NULL,           -- 순번
                    usertype	INTEGER NOT NULL DEFAULT 1, -- 점원타입
					userno		TEXT NOT NULL,              -- 점원번호
					name		TEXT,		                -- 점원이림
					password	TEXT,		                -- 비밀번호
					useflag		INTEGER DEFAULT 1,	        -- 1:사용,0:미사용
                    add_date	TEXT,						-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date	TEXT,						-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(userid AUTOINCREMENT)); INSERT INTO tbl_user
					(usertype, userno, name, password, add_date, mod_date, useflag)
					SELECT '0', '00000', '관리자', '', DATETIME('now','localtime') , DATETIME('now','localtime'),1
					WHERE NOT EXISTS (
						SELECT 1 FROM tbl_user
						WHERE userno = '00000'
					);";

            try
            {
                // Assigned before Open, so even if the batch fails and the catch below only logs,
                // later calls still use this connection string.
                _connection = new SQLiteConnection(connStr);
                if (_connection != null)
                {
                    _connection.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(cmdCreateTempView1, _connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is printed and swallowed, so a failed creation only shows up when a
                // later query touches tbl_user.
                Console.WriteLine($"An error occurred while initializing the table: {ex.Message}");
            }
        }
        public void deleteTable()
        {
            if (_connection != null)
            {
                // Uses its own connection, so the shared one is left as it was. The DROP has no IF
                // EXISTS, so a missing table raises an error that nothing here catches.
                SQLiteConnection _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();
                using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE tbl_user;", _connectionLocal))
                {
                    cmd.ExecuteNonQuery();
                }
                _connectionLocal.Close();
            }
        }

        public List<User> GetAllUserInfo()
        {
            string srtQuery = "SELECT * FROM tbl_user;";
            return ExcuteQuerySelect(srtQuery);
        }

        public List<User> GetEnableUserInfo()
        {
            // The quoted '1' still matches the integer flags because the column's INTEGER affinity
            // converts the text before comparing.
            string srtQuery = "SELECT * FROM tbl_user WHERE useflag ='1';";
            return ExcuteQuerySelect(srtQuery);
        }

        public List<User> GetEnableUserInfoByUserNO(string strUserNo)
        {
            string srtQuery = "SELECT * FROM tbl_user WHERE userno = @userno AND useflag ='1';";
            // A null number is bound as '' and so matches only a stored empty userno; a list is
            // returned because userno is not declared unique.
            return ExcuteQuerySelect(srtQuery, new SQLiteParameter("@userno", strUserNo ?? string.Empty));
        }

        public List<User> GetUserInfo(int userid)
        {
            // userid is the primary key, so the list holds at most one user.
            string srtQuery = $"SELECT * FROM tbl_user WHERE userid = '{userid}';";
            return ExcuteQuerySelect(srtQuery);
        }

        public List<User> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Builds one User per row in read order. It returns null when there is no connection and
        /// an empty list when nothing matches, so callers have to tell the two apart.
        /// </summary>
        private List<User> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
        {
            List<User> user_list = null;
            if (_connection != null)
            {
                _connection.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(
                    strQuery, _connection))
                {
                    cmd.Parameters.AddRange(parameters);
                    using (SQLiteDataReader dr = cmd.ExecuteReader())
                    {
                        user_list = new List<User>();
                        while (dr.Read())
                        {
                            User _user = new User
                            {
                                UserId = Convert.ToInt32(dr["userid"]),     // 순번
                                UserType = Convert.ToInt32(dr["usertype"]),
                                Userno = dr["userno"].ToString(),
                                Name = dr["name"].ToString(),      // 점원명
                                Password = dr["password"].ToString(),
                                Add_date = dr["add_date"].ToString(),     // 등록
                                Mod_date = dr["mod_date"].ToString(),
                                Useflag = Convert.ToInt32(dr["useflag"]),
                            };
                            user_list.Add(_user);
                        }
                    }
                }
                _connection.Close();
            }

            return user_list;
        }

        /// <summary>
        /// Rewrites number, name, password and flag for the row whose userid matches and stamps
        /// mod_date with local time, while usertype and add_date stay as stored. The value returned
        /// is ExcuteNonQuery's last-insert rowid on a fresh connection, which an UPDATE does not
        /// set, so it is not a count of changed rows.
        /// </summary>
        public int UdateUserInfo(UserModel userModel)
        {
            string strQuery = "UPDATE tbl_user SET ";
            strQuery += "userno = @userno, ";
            strQuery += "name = @name, ";
            strQuery += "password = @password, ";
            strQuery += "useflag = @useflag, ";
            strQuery += "mod_date = datetime('now', 'localtime') ";
            strQuery += "WHERE userid = @userid;";
            return ExcuteNonQuery(strQuery,
                new SQLiteParameter("@userno", userModel.UserNo ?? string.Empty),
                new SQLiteParameter("@name", userModel.UserName ?? string.Empty),
                new SQLiteParameter("@password", userModel.UserPw ?? string.Empty),
                new SQLiteParameter("@useflag", userModel.UseFlag),
                new SQLiteParameter("@userid", userModel.UserID));
        }

        /// <summary>
        /// userno is not taken from the model but computed in SQL as the largest numeric userno
        /// plus one, padded to five digits. With '00000' and '00007' stored, MAX gives 7 and the
        /// new number is '00008'; on an empty table COALESCE gives 0, so the result is '00001'.
        /// UserType is written into the text as an integer. Returns the new row's userid.
        /// </summary>
        public int InsertUserInfo(UserModel userModel)
        {
            string strQuery = $@"INSERT INTO tbl_user (usertype, userno, name, password, useflag, add_date, mod_date) 
                                            VALUES ({(int)userModel.UserType}, 
                                                    printf('%05d', (SELECT COALESCE(MAX(CAST(userno AS INTEGER)), 0) + 1 FROM tbl_user)),
                                                    @name, @password, @useflag, datetime('now', 'localtime'), datetime('now', 'localtime') );";

            return ExcuteNonQuery(strQuery,
                new SQLiteParameter("@name", userModel.UserName ?? string.Empty),
                new SQLiteParameter("@password", userModel.UserPw ?? string.Empty),
                new SQLiteParameter("@useflag", userModel.UseFlag));
        }

        public void SetUserInfo(User user)
        {
            // INSERT OR REPLACE is keyed on userid: a row with the same userid is replaced in
            // full, with dates taken from the object instead of the clock; otherwise a new row is
            // added.
            string strQuery = "INSERT OR REPLACE INTO tbl_user (userid, usertype,  userno, name, password, useflag, add_date, mod_date) VALUES  ";

            strQuery += "(@userid,@usertype,@userno,@name,@password,@useflag,@add_date,@mod_date)";

            ExcuteNonQuery(strQuery,
                new SQLiteParameter("@userid", user.UserId),
                new SQLiteParameter("@usertype", user.UserType),
                new SQLiteParameter("@userno", user.Userno ?? string.Empty),
                new SQLiteParameter("@name", user.Name ?? string.Empty),
                new SQLiteParameter("@password", user.Password ?? string.Empty),
                new SQLiteParameter("@useflag", user.Useflag),
                new SQLiteParameter("@add_date", user.Add_date ?? string.Empty),
                new SQLiteParameter("@mod_date", user.Mod_date ?? string.Empty));
        }

        public void SetUserListInfo(List<User> userList)
        {
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("INSERT OR REPLACE INTO tbl_user (userid, usertype,  userno, name, password, useflag, add_date, mod_date) VALUES ");

            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            int index = 0;
            foreach (User user in userList)
            {
                // Each user adds one parenthesised row whose parameter names carry its index, so
                // two users give (@userid0,…),(@userid1,…), and every name stays unique within the
                // single statement.
                strQuery.AppendFormat("(@userid{0},@usertype{0},@userno{0},@name{0},@password{0},@useflag{0},@add_date{0},@mod_date{0}),", index);
                parameters.Add(new SQLiteParameter($"@userid{index}", user.UserId));
                parameters.Add(new SQLiteParameter($"@usertype{index}", user.UserType));
                parameters.Add(new SQLiteParameter($"@userno{index}", user.Userno ?? string.Empty));
                parameters.Add(new SQLiteParameter($"@name{index}", user.Name ?? string.Empty));
                parameters.Add(new SQLiteParameter($"@password{index}", user.Password ?? string.Empty));
                parameters.Add(new SQLiteParameter($"@useflag{index}", user.Useflag));
                parameters.Add(new SQLiteParameter($"@add_date{index}", user.Add_date ?? string.Empty));
                parameters.Add(new SQLiteParameter($"@mod_date{index}", user.Mod_date ?? string.Empty));
                index++;
            }

            string strResultQuery = strQuery.ToString();
            // Trim the trailing comma
            if (strResultQuery.Length > 0)
            {
                strResultQuery = strResultQuery.Remove(strResultQuery.Length - 1);
            }
            ExcuteNonQuery(strResultQuery, parameters.ToArray());
        }

        public int ExcuteNonQuery(string strQuery)
        {
            return ExcuteNonQuery(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Returns the connection's last-insert rowid cast to int. Because the connection is new
        /// for each call, this is the rowid of a row inserted by strQuery, or 0 when it inserted
        /// none.
        /// </summary>
        private int ExcuteNonQuery(string strQuery, params SQLiteParameter[] parameters)
        {
            int _rowid = 0;
            if (_connection != null)
            {
                SQLiteConnection _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(
                    strQuery
, _connectionLocal))
                {
                    cmd.Parameters.AddRange(parameters);
                    cmd.ExecuteNonQuery();
                    _rowid = (int)_connectionLocal.LastInsertRowId;
                }
                _connectionLocal.Close();
            }
            return _rowid;
        }

    }
}
