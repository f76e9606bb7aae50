/*
 * Stores and reads rows of the SQLite table tbl_option, and joins them with tbl_optiondetail to
 * build option models with their detail lists. initTable must be called first to set _connection.
 * While it is unset, every other method returns null, 0 or an empty list, or does nothing.
 * ExcuteQuerySelect turns each returned row into a flat ProductOption, using a fresh connection
 * per call. ExcuteQuerySelect2 folds joined rows into ProductOptionModel objects, one per
 * optionseq, each holding its distinct details. ExcuteNonQuery and ExcuteQuerySelect2 open and
 * close the shared _connection itself rather than a new one.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System.Linq;
using System.Text;

namespace Veldevel.Database.Dao
{
    public class DaoOption : IDao
    {
        /// <summary>
        /// Set by initTable and left closed between calls. ExcuteNonQuery and ExcuteQuerySelect2
        /// open it directly, while the other methods copy its ConnectionString into a new
        /// connection.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// Creates tbl_option only if it is absent. tbl_optiondetail, which the join queries need,
        /// is not created here.
        /// </summary>
        public void initTable(string connStr)
        {
            string query = @"CREATE TABLE IF NOT EXISTS tbl_option (
									optionseq			INTEGER NOT NULL,		-- 옵션순번
									optioncode			TEXT NOT NULL,			-- 옵션코드
									optionname			TEXT NOT NULL,			-- 옵션명칭
									optiontype			INTEGER DEFAULT 0,		-- 옵션구분
									optionhash			TEXT NOT NULL,		    -- 옵션해쉬
                                    optionsoldoutflag	INTEGER	NOT NULL DEFAULT 0,		-- 품절여부
									add_date			TEXT,					-- 등록일자 yyyy-MM-dd hh:mm:ss
									mod_date			TEXT,					-- 수정일자 yyyy-MM-dd hh:mm:ss
									PRIMARY KEY(optionseq AUTOINCREMENT));";
            try
            {
                // Assigned before Open, so the field is set even when Open or the CREATE statement
                // throws, and later calls will still use it.
                _connection = new SQLiteConnection(connStr);

                if (_connection != null)
                {
                    _connection.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(query, _connection))
                    {
                        cmd.ExecuteNonQuery();
                    }

                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are only printed, so the caller receives no exception.
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection newConn = new SQLiteConnection(_connection.ConnectionString);
                newConn.Open();
                // Has no IF EXISTS, so a missing table makes ExecuteNonQuery throw.
                using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE tbl_option;", newConn))
                {
                    cmd.ExecuteNonQuery();
                }
                newConn.Close();
            }
        }

        public List<ProductOption> GetOptionInfoByHash(string strHash)
        {
            string strQuery = @"SELECT * FROM tbl_option WHERE optionhash = @optionhash;";

            // A null hash is matched as an empty string. The result holds every row that has this
            // hash.
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[] { new SQLiteParameter("@optionhash", strHash ?? string.Empty) });
        }

        /// <summary>
        /// Takes a comma-separated list of hashes, which may be quoted, and returns the joined
        /// options whose hash is none of them. Each value becomes its own parameter.
        /// </summary>
        public List<ProductOptionModel> GetOptionInfoByNotInHash(string strHash)
        {
            List<string> names = new List<string>();
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();

            // Splitting happens before any quotes are removed, so a comma inside a quoted value
            // still splits it into two entries.
            foreach (string item in (strHash ?? string.Empty).Split(','))
            {
                string value = item.Trim();
                // Blank entries such as the gap in "a,,b" are skipped and produce no parameter.
                if (value.Length == 0)
                {
                    continue;
                }

                if (value.Length >= 2 && value[0] == '\'' && value[value.Length - 1] == '\'')
                {
                    // Strips matching outer single quotes and turns doubled inner quotes back into
                    // one, so 'it''s' becomes it's. The double-quote branch below does the same
                    // for " characters.
                    value = value.Substring(1, value.Length - 2).Replace("''", "'");
                }
                else if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                {
                    value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
                }

                // Names are numbered by how many values were kept, so input "'ab', ,x" gives
                // @optionhash0 = ab and @optionhash1 = x. The query then reads NOT IN
                // (@optionhash0,@optionhash1).
                string name = "@optionhash" + names.Count;
                names.Add(name);
                parameters.Add(new SQLiteParameter(name, value));
            }

            string strQuery = string.Format(@"SELECT  * FROM  tbl_option to2 JOIN tbl_optiondetail to3 on to2.optionseq = to3.optionseq WHERE optionhash NOT IN ({0});"
                , string.Join(",", names));

            return ExcuteQuerySelect2(strQuery, parameters.ToArray());
        }

        public List<ProductOptionModel> GetAllOptionInfo()
        {
            // An inner join, so an option with no tbl_optiondetail row is left out of the result.
            string strQuery = "SELECT  * FROM  tbl_option to2 JOIN tbl_optiondetail to3 on to2.optionseq = to3.optionseq;";

            return ExcuteQuerySelect2(strQuery);
        }

        public List<ProductOption> GetAllTableOptionInfo()
        {
            string strQuery = "SELECT * FROM  tbl_option;";

            return ExcuteQuerySelect(strQuery);
        }

        public List<ProductOptionModel> GetSelectedOptionInfo(int optiondetailseq)
        {
            string strQuery = "SELECT  * FROM  tbl_option to2 JOIN tbl_optiondetail to3 on to2.optionseq = to3.optionseq ";

            // The id is written as a quoted literal, and the column's affinity converts it for the
            // comparison. Only the one matching detail row is returned, inside its parent option.
            strQuery += string.Format(" WHERE  to3.optiondetailseq = '{0}'", optiondetailseq);

            return ExcuteQuerySelect2(strQuery);
        }

        public List<ProductOption> GetSelectedSeqOptionInfo(int optiondetailseq)
        {
            string strQuery = "SELECT  * FROM  tbl_option to2 JOIN tbl_optiondetail to3 on to2.optionseq = to3.optionseq ";

            // Filters on to2.optionseq, so the argument is compared with the option's sequence
            // number. ExcuteQuerySelect builds one ProductOption per joined row, so an option with
            // three details comes back three times.
            strQuery += string.Format(" WHERE  to2.optionseq = '{0}'", optiondetailseq);

            return ExcuteQuerySelect(strQuery);
        }

        public List<ProductOption> InsertProductOptionInfo(ProductOptionModel productOptionModel)
        {
            // Sends an INSERT and a SELECT in one command. The reader returns the rows of the
            // trailing SELECT, which include the generated optionseq and optioncode. Every stored
            // row with the same hash is returned, not only the new one. The code is 'O' plus the
            // highest optionseq plus one, e.g. 'O00004' after seq 3, or 'O00001' on an empty
            // table. optionsoldoutflag takes its column default of 0.
            string strQuery = string.Format(@"INSERT INTO tbl_option (optioncode, optionname, optiontype, optionhash, add_date, mod_date) 
                                            VALUES ( printf('O%05d', (SELECT COALESCE(MAX(CAST(optionseq AS INTEGER)), 0) + 1 FROM tbl_option)),
                                                    @optionname, {0}, @optionhash, 
                                                    datetime('now', 'localtime'), datetime('now', 'localtime') );
                                            SELECT * FROM tbl_option WHERE optionhash = @optionhash;"
                                            , productOptionModel.OptionType);

            return ExcuteQuerySelect(strQuery, new SQLiteParameter[]
            {
                new SQLiteParameter("@optionname", productOptionModel.OptionName ?? string.Empty),
                new SQLiteParameter("@optionhash", productOptionModel.OptionHash ?? string.Empty)
            });
        }

        public int UdateProductOptionInfo(ProductOptionModel productOptionModel)
        {
            // optiontype and optionsoldoutflag are written as quoted literals, which the INTEGER
            // column affinity stores as numbers. The return value is the count of changed rows, so
            // 0 means no row with that optionseq.
            string strQuery = string.Format(@"UPDATE tbl_option
                                        SET optioncode = @optioncode, optionname = @optionname, optiontype = '{0}', optionhash = @optionhash, optionsoldoutflag = '{1}', mod_date = datetime('now', 'localtime') WHERE optionseq = {2};",
                                        productOptionModel.OptionType, productOptionModel.OptionSoldoutFlag, productOptionModel.OptionSeq);

            return ExcuteNonQuery(strQuery, new SQLiteParameter[]
            {
                new SQLiteParameter("@optioncode", productOptionModel.OptionCode ?? string.Empty),
                new SQLiteParameter("@optionname", productOptionModel.OptionName ?? string.Empty),
                new SQLiteParameter("@optionhash", productOptionModel.OptionHash ?? string.Empty)
            });
        }

        public void SetOptionInfo(ProductOption option)
        {
            // INSERT OR REPLACE with an explicit optionseq replaces an existing row with that key
            // as a whole. The dates given in the object are kept rather than regenerated.
            string strQuery = "INSERT OR REPLACE INTO tbl_option (optionseq, optioncode,  optionname, optiontype, optionhash, optionsoldoutflag, add_date, mod_date ) VALUES  ";


            strQuery += string.Format("('{0}',@optioncode,@optionname,'{1}',@optionhash,'{2}',@add_date,@mod_date)"
                , option.Optionseq
                , option.Optiontype
                , option.OptionSoldoutflag);


            ExcuteNonQuery(strQuery, new SQLiteParameter[]
            {
                new SQLiteParameter("@optioncode", option.Optioncode ?? string.Empty),
                new SQLiteParameter("@optionname", option.Optionname ?? string.Empty),
                new SQLiteParameter("@optionhash", option.Optionhash ?? string.Empty),
                new SQLiteParameter("@add_date", option.Add_date ?? string.Empty),
                new SQLiteParameter("@mod_date", option.Mod_date ?? string.Empty)
            });
        }

        public void SetOptionListInfo(List<ProductOption> optionList)
        {
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append("INSERT OR REPLACE INTO tbl_option (optionseq, optioncode,  optionname, optiontype, optionhash, optionsoldoutflag, add_date, mod_date ) VALUES  ");
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            int index = 0;


            // Each option adds one VALUES tuple and five parameters whose names carry the index,
            // e.g. @optionhash0 and @optionhash1, so one statement can hold all rows.
            foreach (ProductOption option in optionList)
            {
                strQuery.AppendFormat("('{0}',@optioncode{1},@optionname{1},'{2}',@optionhash{1},'{3}',@add_date{1},@mod_date{1}),"
                    , option.Optionseq
                    , index
                    , option.Optiontype
                    , option.OptionSoldoutflag);

                parameters.Add(new SQLiteParameter("@optioncode" + index, option.Optioncode ?? string.Empty));
                parameters.Add(new SQLiteParameter("@optionname" + index, option.Optionname ?? string.Empty));
                parameters.Add(new SQLiteParameter("@optionhash" + index, option.Optionhash ?? string.Empty));
                parameters.Add(new SQLiteParameter("@add_date" + index, option.Add_date ?? string.Empty));
                parameters.Add(new SQLiteParameter("@mod_date" + index, option.Mod_date ?? string.Empty));
                index++;
            }

            // With an empty list no tuple was added, so nothing is executed and the database is
            // left as it was.
            if (index == 0)
            {
                return;
            }

            string str = strQuery.ToString();
            if(str.Length > 0)
            {
                // Removes the comma that follows the last tuple.
                str = str.Remove(str.Length - 1);
            }

            ExcuteNonQuery(str, parameters.ToArray());
        }

        public int DeleteProductOptionInfoByOptionSeq(int strOptionSeq)
        {
            // Deletes only from tbl_option; this method issues no statement against
            // tbl_optiondetail. It returns the number of rows removed.
            string strQuery = string.Format("DELETE FROM tbl_option WHERE optionseq = {0};", strOptionSeq);

            return ExcuteNonQuery(strQuery);
        }

        /// <summary>
        /// Returns the optionseq of every tbl_option row in no set order, since the query has no
        /// ORDER BY. Unlike ExcuteQuerySelect, it gives an empty list rather than null when the DAO
        /// was never initialized.
        /// </summary>
        public List<int> SelectDeleteProductOptionSeqAll()
        {
            List<int> result = new List<int>();
            if (_connection != null)
            {
                SQLiteConnection newConn = new SQLiteConnection(_connection.ConnectionString);
                newConn.Open();
                string query = "SELECT optionseq FROM tbl_option";

                using (SQLiteCommand cmd = new SQLiteCommand(query, newConn))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(Convert.ToInt32(reader["optionseq"]));
                    }
                }
                newConn.Close();
            }


            return result;
        }

        public List<ProductOption> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Returns null without a connection and an empty list when no row matches. Every column is
        /// read by name, so the query must return all tbl_option columns.
        /// </summary>
        private List<ProductOption> ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
        {
            List<ProductOption> result = null;

            if (_connection != null)
            {
                SQLiteConnection newConn = new SQLiteConnection(_connection.ConnectionString);
                newConn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, newConn))
                {
                    cmd.Parameters.AddRange(parameters);

                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        result = new List<ProductOption>();
                        while (reader.Read())
                        {
                            ProductOption option = new ProductOption
                            {
                                Optionseq = Convert.ToInt32(reader["optionseq"]),
                                Optioncode = reader["optioncode"].ToString(),
                                Optionname = reader["optionname"].ToString(),
                                Optiontype = Convert.ToInt32(reader["optiontype"]),
                                Optionhash = reader["optionhash"].ToString(),
                                OptionSoldoutflag = Convert.ToInt32(reader["optionsoldoutflag"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            result.Add(option);
                        }
                    }
                }
                newConn.Close();
            }


            return result;
        }

        public int ExcuteNonQuery(string strQuery)
        {
            return ExcuteNonQuery(strQuery, new SQLiteParameter[0]);
        }

        private int ExcuteNonQuery(string strQuery, SQLiteParameter[] parameters)
        {
            int result = 0;
            if (_connection != null)
            {
                // Opens the shared connection for this single call. The finally block closes it
                // again even when the command throws.
                _connection.Open();

                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(strQuery, _connection))
                    {
                        cmd.Parameters.AddRange(parameters);
                        result = cmd.ExecuteNonQuery();
                    }
                }
                finally
                {
                    _connection.Close();
                }
            }

            return result;
        }

        public List<ProductOptionModel> ExcuteQuerySelect2(string strQuery)
        {
            return ExcuteQuerySelect2(strQuery, new SQLiteParameter[0]);
        }

        /// <summary>
        /// Turns flat join rows into a tree. For rows (option 1, detail 10), (option 1, detail 11)
        /// and (option 2, detail 20), the result is two options: option 1 with details 10 and 11,
        /// and option 2 with detail 20.
        /// </summary>
        private List<ProductOptionModel> ExcuteQuerySelect2(string strQuery, SQLiteParameter[] parameters)
        {
            List<ProductOptionModel> result = null;

            if (_connection != null)
            {
                // Uses the shared connection, closed in the finally block whether or not reading
                // succeeds.
                _connection.Open();

                try
                {
                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, _connection))
                {
                cmd.Parameters.AddRange(parameters);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    result = new List<ProductOptionModel>();
                    while (reader.Read())
                    {
                        // Looks for an already built option with this optionseq. Rows for one
                        // option need not be adjacent, because the search covers the whole list
                        // built so far.
                        ProductOptionModel option = result.FirstOrDefault(po => po.OptionSeq == Convert.ToInt32(reader["optionseq"]));
                        if (option == null)
                        {
                            option = new ProductOptionModel() 
                            { 
                                OptionSeq = Convert.ToInt32(reader["optionseq"]),
                                OptionCode = reader["optioncode"].ToString(),
                                OptionName = reader["optionname"].ToString(),
                                OptionType = Convert.ToInt32(reader["optiontype"]),
                                OptionHash = reader["optionhash"].ToString(),
                                OptionSoldoutFlag = Convert.ToInt32(reader["optionsoldoutflag"]),
                                AddDate = reader["add_date"].ToString(),
                                ModDate = reader["mod_date"].ToString()
                            };

                            result.Add(option);
                        }

                        // A detail seq already present in this option is skipped, so repeated join
                        // rows do not add the same detail twice.
                        ProductOptionDetailModel optiondetail = option.OptionDetails.FirstOrDefault(po => po.OptionDetailSeq == Convert.ToInt32(reader["optiondetailseq"]));
                        if (optiondetail == null)
                        {
                            optiondetail = new ProductOptionDetailModel()
                            {
                                OptionDetailSeq = Convert.ToInt32(reader["optiondetailseq"]),
                                OptionSeq = Convert.ToInt32(reader["optionseq"]),
                                OptionCode = reader["optioncode"].ToString(),
                                OptionDetailCode = reader["optiondetailcode"].ToString(),
                                OptionDetailName = reader["optiondetailname"].ToString(),
                                OptionDetailPrice = Convert.ToInt32(reader["optiondetailprice"]),
                                OptionDetailSort  = Convert.ToInt32(reader["optiondetailsort"]),
                                OptiondetailSoldoutFlag = Convert.ToInt32(reader["optiondetailsoldoutflag"]),
                                AddDate = reader["add_date"].ToString(),
                                ModDate = reader["mod_date"].ToString()

                            };

                            option.OptionDetails.Add(optiondetail);
                        }
                    }

                }
                }
                }
                finally
                {
                    _connection.Close();
                }
            }


            return result;
        }


    }
}
