/*
 * SQLite access for the product table: creating and dropping it, reading rows into model objects,
 * and inserting or updating products. initTable must run first, because it builds the connection
 * that the other methods either reuse or copy the connection string from. Before that, reads
 * return null and writes do nothing. Each reader maps rows by column name, and the join queries
 * feed ExcuteQuerySelect2, which folds flat joined rows back into products holding nested options
 * and option details. Inserts and updates send values as SQLite parameters, and the insert and
 * update methods read the changed row back within the same command text.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace Veldevel.Database.Dao
{
    /// <summary>
    ///product Table DATABAE Access Object Class
    /// </summary>
    public class DaoProduct : IDao
    {
        /// <summary>
        /// Set by initTable. ExcuteQuerySelect1, ExcuteNonQuery and ExcuteQuerySelect2 open and
        /// close it around each command, while deleteTable and ExcuteQuerySelect take only its
        /// connection string.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// Creates the table, its foreign key to tbl_category and an index on productseq and
        /// productname. Both statements use IF NOT EXISTS, so calling this on every start-up leaves
        /// an existing table and its data untouched.
        /// </summary>
        public void initTable(string strConnDB)
        {
            //  SQL 쿼리문을 사용하여 테이블을 생성합니다.
            string strQuery = @"CREATE TABLE IF NOT EXISTS tbl_product (
					productseq			INTEGER NOT NULL,				-- 순번
					categoryseq			INTEGER NOT NULL,				-- 카테고리순번
					categorycode		TEXT NOT NULL,	    			-- 카테고리코드
					productcode			TEXT NOT NULL,					-- 상품코드
					productname			TEXT NOT NULL,					-- 상품명
					productprice		INTEGER DEFAULT 0,				-- 금액
					taxstatus			INTEGER DEFAULT 0,				-- 과세
					productsort			INTEGER NOT NULL,				-- 상품순서
					useflag				INTEGER	NOT NULL DEFAULT 1,		-- 사용여부
                    soldoutflag			INTEGER	NOT NULL DEFAULT 0,		-- 품절여부
					deleteflag			INTEGER	NOT NULL DEFAULT 0,		-- 삭제여부
					add_date			TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date			TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(categoryseq) REFERENCES tbl_category(categoryseq),
					PRIMARY KEY(productseq AUTOINCREMENT)); CREATE INDEX IF NOT EXISTS i2Product ON tbl_product(productseq, productname);";

            try
            {
                _connection = new SQLiteConnection(strConnDB);
                if (_connection != null)
                {
                    _connection.Open(); // 데이터베이스 연결을 엽니다.

                    using (SQLiteCommand command = new SQLiteCommand(strQuery, _connection))
                    {
                        command.ExecuteNonQuery(); // 쿼리문을 실행하여 테이블을 생성합니다.
                    }

                    // The connection is closed after setup and reopened per call by the helpers
                    // below, so no open handle is held between calls.
                    _connection.Close(); // 작업이 완료되면 데이터베이스 연결을 닫습니다.
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console. If the connection object was built
                // before the failure, _connection stays set, and later calls still try to use it.
                Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
            }

        }


        /// <summary>
        /// Drops the table through a fresh connection built from the stored connection string. The
        /// statement has no IF EXISTS, so it throws when the table is absent, and nothing runs if
        /// initTable never set the connection.
        /// </summary>
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection dbConnection = null;
                dbConnection = new SQLiteConnection(_connection.ConnectionString);
                dbConnection.Open();

                string strQuery = "DROP TABLE tbl_product;";
                using (SQLiteCommand Command = new SQLiteCommand(strQuery, dbConnection))
                {
                    Command.ExecuteNonQuery(); // 쿼리문을 실행하여 테이블을 삭제합니다.
                }

                dbConnection.Close(); // 작업이 완료되면 데이터베이스 연결을 닫습니다.
            }
        }

        /// <summary>
        /// Returns every row, including deleted and unused ones, ordered only by productsort, so
        /// products of different categories interleave.
        /// </summary>
        public List<Product> GetAllProductInfo()
        {
            string query = @"SELECT * FROM tbl_product ORDER BY productsort ASC;";
            return ExcuteQuerySelect(query);
        }
        /// <summary>
        /// Only products that are not deleted and in use, ordered by category and then by sort
        /// order within each category.
        /// </summary>
        public List<Product> GetNotDeleteAndUseAllCategoryProductInfo()
        {
            string query = string.Format(@"SELECT * FROM tbl_product WHERE deleteflag = 0 AND useflag = 1 ORDER BY categoryseq,productsort ASC;");
            return ExcuteQuerySelect(query);
        }
        /// <summary>
        /// The quoted id is compared with the integer column, and SQLite applies the column's
        /// integer affinity to the text, so '5' matches productseq 5. Since productseq is the
        /// primary key, the list holds at most one row.
        /// </summary>
        public List<Product> GetProductInfo(int productseq )
        {
            string query = string.Format(@"SELECT * FROM tbl_product WHERE productseq  = '{0}';", productseq);
            return ExcuteQuerySelect(query);
        }
        /// <summary>
        /// Unlike the all-category query, this keeps products whose useflag is 0, so disabled
        /// products that are not deleted are included.
        /// </summary>
        public List<Product> GetNotDeleteCategoryProductInfo(CategoryModel categoryModel)
        {
            string query = string.Format(@"SELECT * FROM tbl_product WHERE categoryseq = {0} AND deleteflag = 0  ORDER BY productsort ASC;",categoryModel.CategorySeq);
            return ExcuteQuerySelect(query);
        }


        /// <summary>
        /// 상품정보
        /// </summary>
        /// <param name="productModel"></param>
        /// <returns></returns>
        public List<ProductModel> GetProductOptionInfo(ProductModel productModel)
        {
            // JOIN하여 데이터 가져오기
            string query = string.Format(@"SELECT p.*,op.*, opd.* FROM tbl_product p 
                                            join tbl_productoptionlink pl on p.productseq = pl.productseq 
                                            join tbl_option op on pl.optionseq = op.optionseq 
                                            join tbl_optiondetail opd on op.optionseq = opd.optionseq 
                                            WHERE p.productseq ={0}; ", productModel.ProductSeq);
            // Inner joins keep only a product that has at least one linked option with at least
            // one detail; otherwise the list is empty.
            return ExcuteQuerySelect2(query);
        }
        /// <summary>
        /// 상품정보
        /// </summary>
        /// <returns></returns>
        public List<ProductModel> GetAllProductOptionInfo()
        {
            // JOIN하여 데이터 가져오기
            string query = string.Format(@"SELECT p.*,op.*, opd.* FROM tbl_product p 
                                            LEFT JOIN tbl_productoptionlink pl on p.productseq = pl.productseq 
                                            LEFT JOIN tbl_option op on pl.optionseq = op.optionseq 
                                            LEFT JOIN tbl_optiondetail opd on op.optionseq = opd.optionseq 
                                            WHERE p.deleteflag = 0 AND p.useflag = 1 ORDER BY p.categoryseq,p.productsort ASC;");
            // Left joins keep active products that have no options. Their option columns come back
            // NULL, and the IsDBNull checks in ExcuteQuerySelect2 skip them.
            return ExcuteQuerySelect2(query);
        }

        /// <summary>
        /// Finds the products linked to one option through tbl_productoptionlink. Only product
        /// columns are selected, so the flat mapper in ExcuteQuerySelect1 fits the result.
        /// </summary>
        public List<ProductModel> GetProductInfoByOptionSeq(string OptionSeq)
        {
            string query = @"SELECT tp.* FROM tbl_product tp join tbl_productoptionlink tp1 ON tp.productseq = tp1.productseq WHERE tp1.optionseq = @optionseq;";
            return ExcuteQuerySelect1(query, new SQLiteParameter[] { new SQLiteParameter("@optionseq", OptionSeq) });
        }

        /// <summary>
        /// productcode has no unique constraint in the schema, so the result can hold several rows.
        /// </summary>
        public List<ProductModel>GetProductInfoByProductCode(string productcode) 
        {
            string query = @"SELECT * FROM tbl_product WHERE productcode  = @productcode;";
            return ExcuteQuerySelect1(query, new SQLiteParameter[] { new SQLiteParameter("@productcode", productcode) });
        }

        /// <summary>
        /// 상품정보
        /// </summary>
        /// <param name="productModel"></param>
        /// <param name="categoryModel"></param>
        /// <returns></returns>

        public List<Product> InsertProductInfo(ProductModel productModel, CategoryModel categoryModel)
        {
            // One command inserts and then selects. The product code is "P" plus the highest
            // productseq plus one, zero-padded to five digits, and productsort is one past the
            // highest sort in the same category. Example: if productseq 41 is the highest and the
            // category's sorts go up to 7, the new row gets code "P00042" and sort 8. If
            // AUTOINCREMENT gives it productseq 42, the trailing SELECT rebuilds "P00042" from the
            // new maximum and returns that row.
            string query = @"INSERT INTO tbl_product (categoryseq, categorycode, productcode, productname, productprice, taxstatus, productsort, useflag, deleteflag, add_date, mod_date) 
                                            VALUES ( @categoryseq, @categorycode,
                                                    printf('P%05d', (SELECT COALESCE(MAX(CAST(productseq AS INTEGER)), 0) + 1 FROM tbl_product)),
                                                    @productname, @productprice, @taxstatus,
                                                    (SELECT COALESCE(MAX(CAST(productsort AS INTEGER)), 0) + 1 FROM tbl_product WHERE categoryseq = @categoryseq)
                                                    , @useflag, 0, datetime('now', 'localtime'), datetime('now', 'localtime') );
                                            SELECT * FROM tbl_product WHERE productcode = printf('P%05d', (SELECT COALESCE(MAX(CAST(productseq AS INTEGER)), 0) FROM tbl_product))";
            // @categoryseq is bound once but used twice, as the column value and inside the sort
            // subquery. Null names and category codes are sent as empty strings to satisfy the NOT
            // NULL columns.
            return ExcuteQuerySelect(query, new SQLiteParameter[]
            {
                new SQLiteParameter("@categoryseq", categoryModel.CategorySeq),
                new SQLiteParameter("@categorycode", categoryModel.CategoryCode ?? string.Empty),
                new SQLiteParameter("@productname", productModel.ProductName ?? string.Empty),
                new SQLiteParameter("@productprice", productModel.ProductPrice),
                new SQLiteParameter("@taxstatus", productModel.TaxStatus),
                new SQLiteParameter("@useflag", productModel.UseFlag)
            });
        }

        /// <summary>
        /// 상품정보
        /// </summary>
        /// <param name="productModel"></param>
        /// <returns></returns>
        public List<Product> UdateProductInfo(ProductModel productModel)
        {
            string query = string.Empty;
            // Updates by productseq but reads back by the new productcode, so the result holds
            // every row sharing that code, or is empty if none matches.
            query = @"UPDATE tbl_product
                                    SET productcode = @productcode, productname = @productname, productprice = @productprice, taxstatus = @taxstatus, productsort = @productsort, useflag = @useflag, soldoutflag = @soldoutflag, deleteflag = @deleteflag 
                                    , mod_date = datetime('now', 'localtime') WHERE productseq = @productseq;
                                    SELECT * FROM tbl_product WHERE productcode = @productcode;";

            return ExcuteQuerySelect(query, new SQLiteParameter[]
            {
                new SQLiteParameter("@productcode", productModel.ProductCode ?? string.Empty),
                new SQLiteParameter("@productname", productModel.ProductName ?? string.Empty),
                new SQLiteParameter("@productprice", productModel.ProductPrice),
                new SQLiteParameter("@taxstatus", productModel.TaxStatus),
                new SQLiteParameter("@productsort", productModel.ProductSort),
                new SQLiteParameter("@useflag", productModel.UseFlag),
                new SQLiteParameter("@soldoutflag", productModel.SoldoutFlag),
                new SQLiteParameter("@deleteflag", productModel.DeleteFlag),
                new SQLiteParameter("@productseq", productModel.ProductSeq)
            });
        }



        /// <summary>
        /// INSERT OR REPLACE is keyed on productseq: a row with the same productseq is replaced,
        /// otherwise a row with that id is added. All values, including add_date and mod_date, are
        /// written as given, and null strings become empty strings.
        /// </summary>
        public void SetProductInfo(Product product)
        {
            String query = @"INSERT OR REPLACE INTO tbl_product (productseq, categoryseq,  categorycode, productcode, productname,productprice, taxstatus, productsort, useflag, soldoutflag, deleteflag, add_date, mod_date ) VALUES  ";

            query += CreateProductValues(string.Empty);

            ExcuteNonQuery(query, CreateProductParameters(product, string.Empty));
        }

        /// <summary>
        /// Builds one multi-row INSERT OR REPLACE, so the whole list goes in a single command. Each
        /// product's placeholders carry its list index as a suffix to keep the parameter names
        /// distinct.
        /// </summary>
        public void SetProductListInfo(List<Product> productList)
        {
            String query = @"INSERT OR REPLACE INTO tbl_product (productseq, categoryseq,  categorycode, productcode, productname,productprice, taxstatus, productsort, useflag, soldoutflag, deleteflag, add_date, mod_date ) VALUES  ";
            List<SQLiteParameter> parameters = new List<SQLiteParameter>();
            int index = 0;
            foreach (Product product in productList)
            {
                // Example for two products: the text ends with
                // "(@productseq0,…,@mod_date0),(@productseq1,…,@mod_date1),", and parameters
                // suffixed 0 and then 1 are added in the same order.
                query += CreateProductValues(index.ToString()) + ",";
                parameters.AddRange(CreateProductParameters(product, index.ToString()));
                index++;
            }

            if (query.Length > 0)
            {
                // Removes the comma after the last tuple.
                query = query.Remove(query.Length - 1);
            }
            ExcuteNonQuery(query, parameters.ToArray());
        }

        /// <summary>
        /// The suffix is appended to every placeholder and must match the suffix passed to
        /// CreateProductParameters for the same product.
        /// </summary>
        private static string CreateProductValues(string suffix)
        {
            return String.Format("(@productseq{0},@categoryseq{0},@categorycode{0},@productcode{0},@productname{0},@productprice{0},@taxstatus{0},@productsort{0},@useflag{0},@soldoutflag{0},@deleteflag{0},@add_date{0},@mod_date{0})", suffix);
        }

        /// <summary>
        /// Produces 13 parameters in the column order of the INSERT statements, with null strings
        /// sent as empty strings.
        /// </summary>
        private static SQLiteParameter[] CreateProductParameters(Product product, string suffix)
        {
            return new SQLiteParameter[]
            {
                new SQLiteParameter("@productseq" + suffix, product.ProductSeq),
                new SQLiteParameter("@categoryseq" + suffix, product.CategorySeq),
                new SQLiteParameter("@categorycode" + suffix, product.CategoryCode ?? string.Empty),
                new SQLiteParameter("@productcode" + suffix, product.ProductCode ?? string.Empty),
                new SQLiteParameter("@productname" + suffix, product.ProductName ?? string.Empty),
                new SQLiteParameter("@productprice" + suffix, product.ProductPrice),
                new SQLiteParameter("@taxstatus" + suffix, product.TaxStatus),
                new SQLiteParameter("@productsort" + suffix, product.ProductSort),
                new SQLiteParameter("@useflag" + suffix, product.Useflag),
                new SQLiteParameter("@soldoutflag" + suffix, product.Soldoutflag),
                new SQLiteParameter("@deleteflag" + suffix, product.Deleteflag),
                new SQLiteParameter("@add_date" + suffix, product.Add_date ?? string.Empty),
                new SQLiteParameter("@mod_date" + suffix, product.Mod_date ?? string.Empty)
            };
        }



        /// <summary>
        /// Public entry point for queries without parameters, mapping each row into a Product.
        /// </summary>
        public List<Product> ExcuteQuerySelect(string strQuery)
        {
            return ExcuteQuerySelect(strQuery, null);
        }

        /// <summary>
        /// Opens a separate connection from the stored connection string instead of opening
        /// _connection. Returns null when initTable has not run, and an empty list when the query
        /// matches nothing.
        /// </summary>
        private List<Product> ExcuteQuerySelect(string strQuery, SQLiteParameter[] parameters)
        {
            List<Product> productList = null;
            if (_connection != null)
            {
                SQLiteConnection dbConnection = null;
                dbConnection = new SQLiteConnection(_connection.ConnectionString);
                dbConnection.Open();

                using (SQLiteCommand command = new SQLiteCommand(strQuery, dbConnection))
                {
                    if (parameters != null)
                    {
                        command.Parameters.AddRange(parameters);
                    }

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // The list is created only once the reader exists, so a non-null result
                        // means the command ran.
                        productList = new List<Product>();

                        while (reader.Read())
                        {
                            Product product = new Product()
                            {
                                ProductSeq = Convert.ToInt32(reader["productseq"]),
                                CategorySeq = Convert.ToInt32(reader["categoryseq"]),
                                CategoryCode = reader["categorycode"].ToString(),
                                ProductCode = reader["productcode"].ToString(),
                                ProductName = reader["productname"].ToString(),
                                ProductPrice = Convert.ToInt32(reader["productprice"]),
                                TaxStatus = Convert.ToInt32(reader["taxstatus"]),
                                ProductSort = Convert.ToInt32(reader["productsort"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                                Useflag = Convert.ToInt32(reader["useflag"]) ,
                                Soldoutflag = Convert.ToInt32(reader["soldoutflag"]),
                                Deleteflag = Convert.ToInt32(reader["deleteflag"])
                            };


                            productList.Add(product);

                        }
                    }

                }
                dbConnection.Close();
            }
            return productList;
        }


        public List<ProductModel> ExcuteQuerySelect1(string strQuery)
        {
            return ExcuteQuerySelect1(strQuery, null);
        }

        /// <summary>
        /// Same column mapping as ExcuteQuerySelect, but into ProductModel and on the shared
        /// _connection.
        /// </summary>
        private List<ProductModel> ExcuteQuerySelect1(string strQuery, SQLiteParameter[] parameters)
        {
            List<ProductModel> productList = null;
            if (_connection != null)
            {
                // Opening the shared connection relies on it being closed at this point. The
                // finally block below closes it again even when the query or a conversion throws.
                _connection.Open();

                try
                {
                using (SQLiteCommand command = new SQLiteCommand(strQuery, _connection))
                {
                    if (parameters != null)
                    {
                        command.Parameters.AddRange(parameters);
                    }

                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        productList = new List<ProductModel>();

                        while (reader.Read())
                        {
                            ProductModel product = new ProductModel()
                            {
                                ProductSeq = Convert.ToInt32(reader["productseq"]),
                                CategorySeq = Convert.ToInt32(reader["categoryseq"]),
                                CategoryCode = reader["categorycode"].ToString(),
                                ProductCode = reader["productcode"].ToString(),
                                ProductName = reader["productname"].ToString(),
                                ProductPrice = Convert.ToInt32(reader["productprice"]),
                                TaxStatus = Convert.ToInt32(reader["taxstatus"]),
                                ProductSort = Convert.ToInt32(reader["productsort"]),
                                AddDate = reader["add_date"].ToString(),
                                ModDate = reader["mod_date"].ToString(),
                                UseFlag = Convert.ToInt32(reader["useflag"]),
                                SoldoutFlag = Convert.ToInt32(reader["soldoutflag"]),
                                DeleteFlag = Convert.ToInt32(reader["deleteflag"])
                            };

                            productList.Add(product);

                        }
                    }

                }
                }
                finally
                {
                    _connection.Close();
                }
            }
            return productList;
        }

        public int ExcuteNonQuery(string strQuery)
        {
            return ExcuteNonQuery(strQuery, null);
        }

        /// <summary>
        /// Runs a write on the shared connection and returns the connection's last inserted rowid.
        /// SetProductInfo and SetProductListInfo ignore this value.
        /// </summary>
        private int ExcuteNonQuery(string strQuery, SQLiteParameter[] parameters)
        {
            int lastInsertRowId = 0;
            if (_connection != null)
            {
                _connection.Open();
                try
                {
                using (SQLiteCommand command = new SQLiteCommand(strQuery, _connection))
                {
                    if (parameters != null)
                    {
                        command.Parameters.AddRange(parameters);
                    }
                    command.ExecuteNonQuery(); // 쿼리문을 실행합니다.
                    // LastInsertRowId is a long, and the unchecked cast keeps only its low 32
                    // bits.
                    lastInsertRowId = (int)_connection.LastInsertRowId;
                }
                }
                finally
                {
                    _connection.Close();
                }
            }
            return lastInsertRowId;

        }

        /// <summary>
        /// Turns flat joined rows into a tree: one ProductModel per productseq, each holding its
        /// distinct options, each of which holds its distinct details. Rows are matched to models
        /// already built by linear search, so the rows need not arrive grouped.
        /// </summary>
        public List<ProductModel> ExcuteQuerySelect2(string strQuery)
        {
            List<ProductModel> productList = null;

            if (_connection != null)
            {
                _connection.Open();

                try
                {
                using (SQLiteCommand command = new SQLiteCommand(strQuery, _connection))
                {
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        productList = new List<ProductModel>();

                        while (reader.Read())
                        {
                            // Example: rows (P1,O1,D1), (P1,O1,D2) and (P1,O2,D3) produce one
                            // product whose option O1 holds D1 and D2 and whose option O2 holds
                            // D3.
                            var product = productList.FirstOrDefault(p => p.ProductSeq == Convert.ToInt32(reader["productseq"]));
                            if (product == null)
                            {
                                
                                product = new ProductModel
                                {
                                    ProductSeq = Convert.ToInt32(reader["productseq"]),
                                    CategorySeq = Convert.ToInt32(reader["categoryseq"]),
                                    CategoryCode = reader["categorycode"].ToString(),
                                    ProductCode = reader["productcode"].ToString(),
                                    ProductName = reader["productname"].ToString(),
                                    ProductPrice = Convert.ToInt32(reader["productprice"]),
                                    TaxStatus = Convert.ToInt32(reader["taxstatus"]),
                                    ProductSort = Convert.ToInt32(reader["productsort"]),
                                    AddDate = reader["add_date"].ToString(),
                                    ModDate = reader["mod_date"].ToString(),
                                    UseFlag = Convert.ToInt32(reader["useflag"]),
                                    SoldoutFlag = Convert.ToInt32(reader["soldoutflag"]),
                                    DeleteFlag = Convert.ToInt32(reader["deleteflag"]),
                                };
                                productList.Add(product);
                            
                            
                            }
                            if (product != null)
                            {
                                var productOptionModel = product.Options.FirstOrDefault(po => po.OptionSeq == Convert.ToInt32(reader["optionseq"]));
                                // A LEFT JOIN row with NULL optionseq creates no option, and later
                                // rows for the same option reuse the one already in the list.
                                if (productOptionModel == null && !reader.IsDBNull(reader.GetOrdinal("optionseq")))
                                {
                                    productOptionModel = new ProductOptionModel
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
                                    product.Options.Add(productOptionModel);
                                }
                                if (productOptionModel != null)
                                {
                                    // Same pattern one level down: a detail is added once per
                                    // optiondetailseq, and only when that column is not NULL.
                                    if (productOptionModel.OptionDetails.FirstOrDefault(po => po.OptionDetailSeq == Convert.ToInt32(reader["optiondetailseq"])) == null && !reader.IsDBNull(reader.GetOrdinal("optiondetailseq")))
                                    {
                                        var optionDetailModel = new ProductOptionDetailModel
                                        {
                                            OptionDetailSeq = Convert.ToInt32(reader["optiondetailseq"]),
                                            OptionSeq = Convert.ToInt32(reader["optionseq"]),
                                            OptionCode = reader["optioncode"].ToString(),
                                            OptionDetailCode = reader["optiondetailcode"].ToString(),
                                            OptionDetailName = reader["optiondetailname"].ToString(),
                                            OptionDetailPrice = Convert.ToInt32(reader["optiondetailprice"]),
                                            OptionDetailSort = Convert.ToInt32(reader["optiondetailsort"]),
                                            OptiondetailSoldoutFlag = Convert.ToInt32(reader["optiondetailsoldoutflag"]),
                                            AddDate = reader["add_date"].ToString(),
                                            ModDate = reader["mod_date"].ToString()
                                        };
                                        productOptionModel.OptionDetails.Add(optionDetailModel);
                                    }
                                }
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

            // Null if initTable has not run, otherwise one entry per distinct product in
            // first-seen order, which follows the query's ORDER BY.
            return productList;
        }


    }
}
