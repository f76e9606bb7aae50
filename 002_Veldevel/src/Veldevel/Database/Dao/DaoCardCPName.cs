/*
 * Keeps a SQLite table of card company names. initTable creates the table and, the first time,
 * fills it from the fixed name array. GetCardCpNames reads every row back, and
 * SetCardCpNameListInfo upserts a supplied list by sequence number. initTable must run first,
 * because it is the only place that sets _connection; every other method does nothing, or returns
 * null, while that field is null. Most methods open a fresh connection from _connection's
 * connection string and close it again, while GetCardCpNames opens and closes _connection itself.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Veldevel.Database.Model;

namespace Veldevel.Database.Dao
{
    public class DaoCardCPName : IDao
    {
        /// <summary>
        /// Set only by initTable and kept afterwards mostly as a source of the connection string;
        /// it stays assigned even if opening it failed.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// Creates the table if it is absent, then seeds it while _connection is still open, which
        /// the read inside InsertCardCpName needs. Any failure, including one raised while seeding,
        /// is only written to the console and not rethrown.
        /// </summary>
        public void initTable(string connStr)
        {   
            string strSql = $@"CREATE TABLE IF NOT EXISTS tbl_card_cp_name (
					cardcpnameseq   		INTEGER NOT NULL,	-- 순번
					cardcpname				TEXT NOT NULL,		-- 포스번호
					add_date				TEXT,				-- 등록일자 yyyy-MM-dd HH:mm:ss
					PRIMARY KEY(cardcpnameseq AUTOINCREMENT)); ";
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

                    InsertCardCpName();

                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        /// <summary>
        /// Throws if the table does not exist, since the statement has no IF EXISTS and nothing
        /// here catches the exception.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                using (var cmd = new SQLiteCommand("DROP TABLE tbl_card_cp_name;", db))
                {
                    cmd.ExecuteNonQuery();
                }

                db.Close();
            }
        }

        #region 카드회사명

        /// <summary>
        /// Seeds the names only when the table is empty, so repeated startups do not add them
        /// again. The read goes through _connection, which must already be open, while the inserts
        /// go through the separate db connection.
        /// </summary>
        public void InsertCardCpName()
        {
            List<CardCpname> cardcpnamelist = new List<CardCpname>();
            if (_connection != null)
            {
                SQLiteConnection db = null;
                db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                using(var cmd = new SQLiteCommand("SELECT * FROM tbl_card_cp_name;", _connection))
                {
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var cardcpname = new CardCpname
                            {
                                Cardcpnameseq = Convert.ToInt32(reader["cardcpnameseq"]),
                                Cardcpname = reader["cardcpname"].ToString()
                            };
                             
                            cardcpnamelist.Add(cardcpname);
                        }
                    }
                }

                if(cardcpnamelist.Count == 0)
                {
                    // Each array entry becomes its own row with an autoincremented cardcpnameseq.
                    // The array holds one name twice, and because cardcpname has no unique
                    // constraint both copies are stored, so an empty table ends with 17 rows.
                    foreach (string cpname in MakeCardCpName())
                    {
                        // 대상 데이터가 없을때만 생성
                        using (var command = new SQLiteCommand("INSERT INTO tbl_card_cp_name " +
                            " ( cardcpname " +
                            " , add_date ) VALUES "
                            + String.Format("('{0}', DATETIME('now', 'localtime'))",
                            cpname), db))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                }
                db.Close();
            }
        }

        /// <summary>
        /// Builds a new array on every call, so a caller that changes the returned array does not
        /// affect later seeding.
        /// </summary>
        public static string[] MakeCardCpName()
        {
            string[] mycardArray =
            {
                "BC카드",
                "KB국민카드",
                "NH농협카드",
                "광주은행",
                "우리카드",
                "롯데카드",
                "삼성카드",
                "수협은행",
                "씨티카드",
                "신한카드",
                "삼성카드",
                "현대카드",
                "지드림카드",
                "전북은행",
                "제주은행",
                "컬러풀드림카드",
                "하나카드",
            };

            return mycardArray;
        }

        /// <summary>
        /// Returns null when initTable has not run, and otherwise a list that is empty for an empty
        /// table; add_date is not read into the items.
        /// </summary>
        public List<CardCpname> GetCardCpNames()
        {
            List<CardCpname> cardcpnamelist = null;

            if (_connection != null)
            {
                _connection.Open();

                using (var cmd = new SQLiteCommand("SELECT * FROM tbl_card_cp_name;", _connection))
                {
                    cardcpnamelist = new List<CardCpname>();
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var cardcpname = new CardCpname
                            {
                                Cardcpnameseq = Convert.ToInt32(reader["cardcpnameseq"]),
                                Cardcpname = reader["cardcpname"].ToString()
                            };

                            cardcpnamelist.Add(cardcpname);
                        }
                    }
                }

                _connection.Close();
            }
            return cardcpnamelist;
        }

        // 서버에서 내려받은 카드회사명을 저장
        public void SetCardCpNameListInfo(List<CardCpname> cardcpnameList)
        {
            // A row whose cardcpnameseq already exists is replaced whole, and any other row is
            // inserted with that exact sequence number. Null names or dates are stored as empty
            // strings, and a null list throws when enumerated.
            if (_connection != null)
            {
                SQLiteConnection db = new SQLiteConnection(_connection.ConnectionString);
                db.Open();

                foreach (CardCpname cardcpname in cardcpnameList)
                {
                    using (var command = new SQLiteCommand("INSERT OR REPLACE INTO tbl_card_cp_name (cardcpnameseq, cardcpname, add_date) VALUES (@cardcpnameseq, @cardcpname, @add_date);", db))
                    {
                        command.Parameters.AddWithValue("@cardcpnameseq", cardcpname.Cardcpnameseq);
                        command.Parameters.AddWithValue("@cardcpname", cardcpname.Cardcpname ?? string.Empty);
                        command.Parameters.AddWithValue("@add_date", cardcpname.Add_date ?? string.Empty);
                        command.ExecuteNonQuery();
                    }
                }
                db.Close();
            }
        }

        #endregion
    }
}
