/*
 * Stores and reads rows of the SQLite table tbl_category, turning each row into a Category and
 * taking CategoryModel values for inserts and updates. initTable must run first because it sets
 * _connection. Until it is set, every other method returns null or 0, or does nothing. Each later
 * call opens a fresh SQLiteConnection from that field's connection string and closes it before
 * returning. Reads go through ExcuteQuerySelect and writes through the private ExcuteNonQuery.
 * Text values are bound as parameters, while numeric values are formatted straight into the SQL.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Xaml;

namespace Veldevel.Database.Dao
{
    public class DaoCategory : IDao
    {
        /// <summary>
        /// Set by initTable and left closed after it. Other methods use it only as the
        /// not-initialized check and as the source of ConnectionString for their own connections.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// Creates the table only when it is absent, so calling this again on an existing database
        /// keeps its rows.
        /// </summary>
        public void initTable(string connStr)
        {
            string query = @"CREATE TABLE IF NOT EXISTS tbl_category (
									categoryseq			INTEGER NOT NULL,				-- 순번
									categorycode		TEXT NOT NULL,					-- 카테고리코드
									categoryname		TEXT NOT NULL,					-- 카테고리명
									categorysort		INTEGER NOT NULL,					-- 카테고리순서
									useflag				INTEGER	NOT NULL DEFAULT 1,		-- 사용여부
									deleteflag			INTEGER	NOT NULL DEFAULT 0,		-- 삭제여부
									add_date			TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
									mod_date			TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
									PRIMARY KEY(categoryseq AUTOINCREMENT));";
            try
            {
                // Assigned before Open, so _connection is already set if Open or the CREATE
                // statement then throws, and later methods will still try to run against it.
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
                // Errors are only written to the console and not rethrown, so the caller gets no
                // signal that the table may be missing.
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection newConn = new SQLiteConnection(_connection.ConnectionString);
                newConn.Open();
                // Uses no IF EXISTS clause, so dropping a table that is not there surfaces as an
                // exception from ExecuteNonQuery.
                using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE tbl_category;", newConn))
                {
                    cmd.ExecuteNonQuery();
                }
                newConn.Close();
            }
        }

        public List<Category> GetCategoryInfo(int categoryseq)
        {
            // The number is written as a quoted text literal. The INTEGER column's affinity
            // converts it for the comparison, so 7 gives WHERE categoryseq = '7' and matches row
            // 7. The list holds at most one item because categoryseq is the primary key.
            string strQuery = string.Format(@"SELECT * FROM tbl_category WHERE categoryseq = '{0}'", categoryseq);

            return ExcuteQuerySelect(strQuery);
        }

        public List<Category> GetAllCategoryInfo()
        {
            string strQuery = "SELECT * FROM tbl_category ORDER BY categorysort ASC;";
            
            return ExcuteQuerySelect(strQuery);
        }

        public List<Category> GetNotDeleteCategoryInfo()
        {
            // Keeps rows whose deleteflag is 0 whatever their useflag. The next method also
            // requires useflag = 1.
            string strQuery = "SELECT * FROM tbl_category WHERE deleteflag = 0 ORDER BY categorysort ASC;";

            return ExcuteQuerySelect(strQuery);
        }

        public List<Category> GetNotDeleteAndUseCategoryInfo()
        {
            string strQuery = "SELECT * FROM tbl_category WHERE deleteflag = 0 AND useflag = 1 ORDER BY categorysort ASC;";

            return ExcuteQuerySelect(strQuery);
        }

        public int InsertCategoryInfo(CategoryModel categoryModel)
        {
            int result = 0;
            // The code is built from the current highest categoryseq, not from the rowid this
            // insert receives. With a highest seq of 12 it is 'C00013', and on an empty table
            // COALESCE gives 0, so 'C00001'. categorysort is the highest sort plus one, which puts
            // the new row last in every sorted query. deleteflag is always inserted as 0.
            string strQuery = string.Format(@"INSERT INTO tbl_category (categorycode, categoryname, categorysort, useflag, deleteflag, add_date, mod_date) 
                                            VALUES ( printf('C%05d', (SELECT COALESCE(MAX(CAST(categoryseq AS INTEGER)), 0) + 1 FROM tbl_category)),
                                                    @categoryname,
                                                    (SELECT COALESCE(MAX(CAST(categorysort AS INTEGER)), 0) + 1 FROM tbl_category)
                                                    , {0}, {1}, datetime('now', 'localtime'), datetime('now', 'localtime') );"
                                            , categoryModel.UseFlag
                                            , 0);


            if (_connection != null)
            {
                SQLiteConnection newConn = new SQLiteConnection(_connection.ConnectionString);
                newConn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, newConn))
                {
                    // A null name is stored as an empty string, which satisfies the NOT NULL
                    // constraint.
                    cmd.Parameters.AddWithValue("@categoryname", categoryModel.CategoryName ?? string.Empty);
                    cmd.ExecuteNonQuery();
                    // categoryseq is the INTEGER PRIMARY KEY, so the last rowid is the new row's
                    // categoryseq. It is read on the same connection that ran the insert, and it
                    // stays 0 when the DAO was never initialized.
                    result = (int)newConn.LastInsertRowId;
                }
                newConn.Close();
            }

            return result;
        }

        /// <summary>
        /// Overwrites every editable column of the row with the model's CategorySeq and refreshes
        /// mod_date. It returns the number of rows changed, so 0 means no such row or no
        /// initialized connection.
        /// </summary>
        public int UdateCategoryInfo(CategoryModel categoryModel)
        {
            string strQuery = string.Format(@"UPDATE tbl_category
                                    SET categorycode = @categorycode, categoryname = @categoryname, categorysort = {0}, useflag = {1}, deleteflag = {2} 
                                    , mod_date = datetime('now', 'localtime') WHERE categoryseq = {3};",
                                    categoryModel.CategorySort, categoryModel.UseFlag, categoryModel.DeleteFlag, categoryModel.CategorySeq);
           
            return ExcuteNonQuery(strQuery, new SQLiteParameter[]
            {
                new SQLiteParameter("@categorycode", categoryModel.CategoryCode ?? string.Empty),
                new SQLiteParameter("@categoryname", categoryModel.CategoryName ?? string.Empty)
            });
        }

        /// <summary>
        /// Returns null when initTable never set the connection, and an empty list when the query
        /// finds no rows. Any caller must check for both.
        /// </summary>
        public List<Category> ExcuteQuerySelect(string strQuery)
        {
            List<Category> result = null;

            if (_connection != null)
            {
                SQLiteConnection newConn = new SQLiteConnection(_connection.ConnectionString);
                newConn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, newConn))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    result = new List<Category>();
                    while (reader.Read())
                    {
                        Category category = new Category
                        {
                            CategorySeq = Convert.ToInt32(reader["categoryseq"]),
                            CategoryCode = reader["categorycode"].ToString(),
                            CategoryName = reader["categoryname"].ToString(),
                            CategorySort = Convert.ToInt32(reader["categorysort"]),
                            Add_date = reader["add_date"].ToString(),
                            Mod_date = reader["mod_date"].ToString(),
                            Useflag = Convert.ToInt32(reader["useflag"]),
                            Deleteflag =  Convert.ToInt32(reader["deleteflag"])
                        };

                        result.Add(category);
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
                SQLiteConnection newConn = new SQLiteConnection(_connection.ConnectionString);
                newConn.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(strQuery, newConn))
                {
                    cmd.Parameters.AddRange(parameters);
                    result = cmd.ExecuteNonQuery();
                }
                newConn.Close();
            }

            return result;
        }

        public void SetCategoryInfo(Category category)
        {
            // INSERT OR REPLACE with an explicit categoryseq replaces any existing row with that
            // seq as a whole. The stored add_date and mod_date come from the object, not from the
            // current time.
            string strQuery = @"INSERT OR REPLACE INTO tbl_category (categoryseq,  categorycode, categoryname, categorysort, useflag, deleteflag, add_date, mod_date ) VALUES  ";


            strQuery += string.Format("('{0}',@categorycode,@categoryname,'{1}','{2}','{3}',@add_date,@mod_date)"
                , category.CategorySeq
                , category.CategorySort
                , category.Useflag
                , category.Deleteflag);

            ExcuteNonQuery(strQuery, new SQLiteParameter[]
            {
                new SQLiteParameter("@categorycode", category.CategoryCode ?? string.Empty),
                new SQLiteParameter("@categoryname", category.CategoryName ?? string.Empty),
                new SQLiteParameter("@add_date", category.Add_date ?? string.Empty),
                new SQLiteParameter("@mod_date", category.Mod_date ?? string.Empty)
            });
        }

        /// <summary>
        /// Writes the whole list in one multi-row INSERT OR REPLACE statement, so all rows are sent
        /// in a single command.
        /// </summary>
        public void SetCategoryListInfo(List<Category> categoryList)
        {
            StringBuilder strQuery =new StringBuilder();
            strQuery.Append(@"INSERT OR REPLACE INTO tbl_category (categoryseq,  categorycode, categoryname, categorysort, useflag, deleteflag, add_date, mod_date ) VALUES  ");
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            int index = 0;


            foreach (Category category in categoryList)
            {
                // Each row gets its own parameter names by appending the index, e.g.
                // @categoryname0 and @categoryname1 for two categories. That keeps one shared
                // parameter list unambiguous. Every row ends with a comma.
                strQuery.AppendFormat("('{0}',@categorycode{1},@categoryname{1},'{2}','{3}','{4}',@add_date{1},@mod_date{1}),"
                    , category.CategorySeq
                    , index
                    , category.CategorySort
                    , category.Useflag
                    , category.Deleteflag);

                parameters.Add(new SQLiteParameter("@categorycode" + index, category.CategoryCode ?? string.Empty));
                parameters.Add(new SQLiteParameter("@categoryname" + index, category.CategoryName ?? string.Empty));
                parameters.Add(new SQLiteParameter("@add_date" + index, category.Add_date ?? string.Empty));
                parameters.Add(new SQLiteParameter("@mod_date" + index, category.Mod_date ?? string.Empty));
                index++;
            }

            string str = strQuery.ToString();
            if(str.Length > 0)
            {
                // Drops the comma after the last row so the VALUES list ends cleanly.
                str = str.Remove(str.Length - 1);
            }

            ExcuteNonQuery(str, parameters.ToArray());
        }
    }
}
