/*
 * Keeps the links between products and options in tbl_productoptionlink, one row per
 * product-option pair keyed by poseq. initTable must run first to create the table and set the
 * connection; until then inserts and deletes return 0, the Set methods do nothing, the row queries
 * return null and the poseq queries return empty lists. Queries are built by formatting integer
 * values straight into the SQL text instead of binding parameters. Reads and the insert open a
 * fresh connection from the stored connection string, while ExcuteNonQuery opens and closes the
 * stored connection itself, so the deletes and the INSERT OR REPLACE writers all run on that one
 * object.
 */
#nullable disable

using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    public class DaoProductOptionLink : IDao
    {
        /// <summary>
        /// Set by initTable; reads and the insert use only its connection string, but
        /// ExcuteNonQuery opens this object directly.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            string query = @"CREATE TABLE IF NOT EXISTS tbl_productoptionlink (
					poseq			INTEGER NOT NULL,		-- 순번
					productseq		INTEGER NOT NULL,			-- 상품순번
					optionseq		INTEGER NOT NULL,			-- 옵션순번
					FOREIGN KEY(productseq) REFERENCES tbl_product(productseq),
					FOREIGN KEY(optionseq) REFERENCES tbl_option(optionseq),
					PRIMARY KEY(poseq AUTOINCREMENT));";

            // Failures are only written to the console and do not reach the caller. The field is
            // already set if Open or the statement throws.
            try
            {
                this._connection = new SQLiteConnection(connStr);

                if (this._connection != null)
                {
                    this._connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand(query, this._connection))
                        command.ExecuteNonQuery();

                    this._connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }
        }

        /// <summary>
        /// Drops the table on a fresh connection; without IF EXISTS or a catch, a missing table
        /// throws to the caller.
        /// </summary>
        public void deleteTable()
        {
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand(@"DROP TABLE tbl_productoptionlink;", conn))
                    command.ExecuteNonQuery();

                conn.Close();
            }
        }

        /// <summary>
        /// Inserts one link and returns its generated poseq from the last inserted rowid, or 0
        /// without a connection. The str-prefixed arguments are ints formatted into the SQL as
        /// digits: 3 and 7 give VALUES ( 3, 7 ).
        /// </summary>
        public int InsertProductOptionLinkInfo(int strProductSeq, int strOptionSeq)
        {
            int Id = 0;
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                string query = String.Format(@"INSERT INTO tbl_productoptionlink (productseq, optionseq) 
                                            VALUES ( {0}, {1} );", strProductSeq, strOptionSeq);
                using (var command = new SQLiteCommand(query, conn))
                {
                    command.ExecuteNonQuery();
                    Id = (int)conn.LastInsertRowId;
                }

                conn.Close();
            }
            return Id;
        }

        public List<ProductOptionLink> SelectProductOptionLinkInfoBySeq(int strProductSeq)
        {
            string query = String.Format(@"SELECT * FROM tbl_productoptionlink WHERE productseq = {0};", strProductSeq);
            return ExcuteQuerySelect(query);
        }

        /// <summary>
        /// Returns the number of link rows removed for this product, as reported by ExcuteNonQuery.
        /// </summary>
        public int DeleteProductOptionLinkInfoBySeq(int strProductSeq)
        {
            string query = String.Format(@"DELETE FROM tbl_productoptionlink WHERE productseq = {0};", strProductSeq);
            return ExcuteNonQuery(query);
        }

        public List<ProductOptionLink> SelectProductOptionLinkInfoByOptionSeq(int strOptionSeq)
        {
            string query = String.Format(@"SELECT * FROM tbl_productoptionlink WHERE optionseq = {0};", strOptionSeq);
            return ExcuteQuerySelect(query);
        }

        public int DeleteProductOptionLinkInfoByOptionSeq(int strOptionSeq)
        {
            string query = String.Format(@"DELETE FROM tbl_productoptionlink WHERE optionseq = {0};", strOptionSeq);
            return ExcuteNonQuery(query);
        }

        /// <summary>
        /// Collects only the poseq keys of the product's links; the list is empty, never null, when
        /// there is no connection or no match.
        /// </summary>
        public List<int> SelectDeleteProductOptionLinkSeqByProductSeq(int strProductSeq)
        {
            List<int> seqList = new List<int>();
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                string query = String.Format(@"SELECT poseq FROM tbl_productoptionlink WHERE productseq = {0};", strProductSeq);
                using (var command = new SQLiteCommand(query, conn))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        seqList.Add(Convert.ToInt32(reader["poseq"]));
                    }
                }
                conn.Close();
            }
            return seqList;
        }

        public List<int> SelectDeleteProductOptionLinkSeqByOptionSeq(int strOptionSeq)
        {
            List<int> seqList = new List<int>();
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                string query = String.Format(@"SELECT poseq FROM tbl_productoptionlink WHERE optionseq = {0};", strOptionSeq);
                using (var command = new SQLiteCommand(query, conn))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        seqList.Add(Convert.ToInt32(reader["poseq"]));
                    }
                }
                conn.Close();
            }
            return seqList;
        }

        /// <summary>
        /// Same as above but over every row, with no filter and no ORDER BY.
        /// </summary>
        public List<int> SelectDeleteProductOptionLinkSeqAll()
        {
            List<int> seqList = new List<int>();
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();
                string query = String.Format(@"SELECT poseq FROM tbl_productoptionlink");
                using (var command = new SQLiteCommand(query, conn))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        seqList.Add(Convert.ToInt32(reader["poseq"]));
                    }
                }
                conn.Close();
            }
            return seqList;
        }

        /// <summary>
        /// Full rows sorted by poseq ascending.
        /// </summary>
        public List<ProductOptionLink> GetAllProductOptionLinkInfo()
        {
            string query = String.Format(@"SELECT * FROM tbl_productoptionlink ORDER BY poseq ASC;");
            return ExcuteQuerySelect(query);
        }

        /// <summary>
        /// Yields a list of at most one row, since poseq is the primary key.
        /// </summary>
        public List<ProductOptionLink> GetSelectProductOptionLinkInfo(int poseq)
        {
            string query = String.Format(@"SELECT * FROM tbl_productoptionlink WHERE poseq = {0};", poseq);
            return ExcuteQuerySelect(query);
        }

        /// <summary>
        /// Upserts one link with its given poseq, replacing any row with that key. The numbers are
        /// written as quoted text, such as ('4','2','9'), and the INTEGER column affinity stores
        /// them back as the integers 4, 2 and 9.
        /// </summary>
        public void SetProductOptionLinkInfo(ProductOptionLink productOptionLink)
        {
            string query = @"INSERT OR REPLACE INTO tbl_productoptionlink (poseq, productseq, optionseq) VALUES  ";
            query += string.Format("('{0}','{1}','{2}')", productOptionLink.Poseq, productOptionLink.Productseq, productOptionLink.Optionseq);
            ExcuteNonQuery(query);
        }

        /// <summary>
        /// An empty list returns early, because an INSERT with no VALUES groups would not parse.
        /// Otherwise each link adds one group and a comma, and the last comma is cut: links
        /// (1,10,100) and (2,10,101) give VALUES  ('1','10','100'),('2','10','101').
        /// </summary>
        public void SetProductOptionLinkListInfo(List<ProductOptionLink> productOptionLinkList)
        {
            if (productOptionLinkList.Count == 0)
                return;
            string query = @"INSERT OR REPLACE INTO tbl_productoptionlink (poseq, productseq, optionseq) VALUES  ";
            foreach (ProductOptionLink productOptionLink in productOptionLinkList)
            {
                query += string.Format("('{0}','{1}','{2}'),", productOptionLink.Poseq, productOptionLink.Productseq, productOptionLink.Optionseq);
            }
            if (query.Length > 0)
                query = query.Remove(query.Length - 1);
            ExcuteNonQuery(query);
        }

        /// <summary>
        /// Runs a statement on the stored connection and returns the number of rows it changed, or
        /// 0 without a connection. The finally block closes the connection even when the statement
        /// throws.
        /// </summary>
        public int ExcuteNonQuery(string strQuery)
        {
            int Id = 0;
            if (this._connection != null)
            {
                _connection.Open();
                try
                {
                    using (var command = new SQLiteCommand(strQuery, this._connection))
                        Id = command.ExecuteNonQuery();
                }
                finally
                {
                    _connection.Close();
                }
            }
            return Id;
        }

        /// <summary>
        /// Maps poseq, productseq and optionseq from each row into a list. Returns null without a
        /// connection and an empty list when nothing matches, so any query passed in must return
        /// those three columns.
        /// </summary>
        public List<ProductOptionLink> ExcuteQuerySelect(string strQuery)
        {
            List<ProductOptionLink> ProductOptionLinkList = null;
            if (this._connection != null)
            {
                SQLiteConnection conn = null;
                conn = new SQLiteConnection(_connection.ConnectionString); //다른 스레드에서 Insert 가능
                conn.Open();

                using (var command = new SQLiteCommand(strQuery, conn))
                using (var reader = command.ExecuteReader())
                {
                    ProductOptionLinkList = new List<ProductOptionLink>();


                    while (reader.Read())
                    {
                        ProductOptionLink ProductOptionLink = new ProductOptionLink
                        {
                            Poseq = Convert.ToInt32(reader["poseq"]),
                            Productseq = Convert.ToInt32(reader["productseq"]),
                            Optionseq = Convert.ToInt32(reader["optionseq"]),
                        };

                        ProductOptionLinkList.Add(ProductOptionLink);
                    }
                }
                conn.Close();
            }
            return ProductOptionLinkList;
        }
    }
}
