using Veldevel.Database.Model;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace Veldevel.Database.Dao
{
    public class DaoSystem : IDao
    {
        /// <summary>
        /// Set by initTable. The header, footer, auto-finish, cash-drawer and shop-type setters
        /// open this object directly, so it must be closed when they are called; the other methods
        /// only copy its ConnectionString.
        /// </summary>
        private SQLiteConnection _connection;

        public void initTable(string connStr)
        {
            // The seed inserts systemcode '01' only when no row with systemseq 1 exists. On an
            // empty table AUTOINCREMENT gives that first row systemseq 1, which every single-row
            // query below targets.
            string cmdCreateTempView1 =
                @"
						CREATE TABLE IF NOT EXISTS tbl_system (
							systemseq				INTEGER NOT NULL,	-- 순번
							systemcode				TEXT NOT NULL,		-- 포스번호
							systemname				TEXT NOT NULL,		-- 포스명
							fixedcode               TEXT,               -- 결제코드
							businessnum             TEXT,               -- 사업자번호
							companynum              TEXT,               -- 가맹점번호
							autofinishflag			INTEGER NOT NULL DEFAULT 0,	-- 자동마감설정
							autofinishtime			TEXT,				-- 자동마감시간
							shoptype				INTEGER	NOT NULL DEFAULT 0,	-- 선불/후불/골프
							cashdrawerflag			INTEGER	NOT NULL DEFAULT 0,	-- 현금돈통열기여부
							cashdrawerport			TEXT,						-- 돈통포트
							cashdrawerbaudrate		INTEGER NOT NULL DEFAULT 0,	-- 돈통전송속도
							businessnamestring		TEXT,				-- 가맹점명
							businessnostring		TEXT,				-- 사업자번호
							businessownerstring		TEXT,				-- 대표자명
							businesstelnostring		TEXT,				-- 전화번호
							businessaddressstring	TEXT,				-- 주소
							foodsourcestring		TEXT,				-- 원산지표시
							add_date				TEXT,				-- 등록일자 yyyy-MM-dd hh:mm:ss
							mod_date				TEXT,				-- 수정일자 yyyy-MM-dd hh:mm:ss
							PRIMARY KEY(systemseq AUTOINCREMENT)); INSERT INTO tbl_system
							(systemcode, systemname, add_date )
						 SELECT '01', '포스01', DATETIME('now','localtime')
							WHERE NOT EXISTS (
								SELECT 1 FROM tbl_system
								WHERE systemseq = '1'
							);";

            try
            {
                // Assigned before Open, so the connection string is kept even when the creation
                // batch fails.
                _connection = new SQLiteConnection(connStr);
                if (_connection != null)
                {
                    // Opened only for the creation batch and closed again, so the stored
                    // connection is left closed for the setters that open it.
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
                // later call touches tbl_system.
                Console.WriteLine($"An error occurred while initializing the table: {ex.Message}");
            }
        }
        public void deleteTable()
        {
            if (_connection != null)
            {
                SQLiteConnection _connectionLocal = null;
                _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();
                // The DROP has no IF EXISTS, so a missing table raises an error that nothing here
                // catches.
                using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE tbl_system;", _connectionLocal))
                {
                    cmd.ExecuteNonQuery();
                }
                _connectionLocal.Close();
            }
        }

        /// <summary>
        /// Drops the other tables, views and indexes in one batch; tbl_system is not in the list,
        /// so the settings row survives. Only the index drops carry IF EXISTS, so a missing table
        /// or view raises an error at its statement, and statements already run before it stay
        /// applied.
        /// </summary>
        public void deleteTableAll()
        {
            if (_connection != null)
            {
                SQLiteConnection _connectionLocal = null;
                _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "DROP TABLE tbl_user ; " +
                    "DROP TABLE tbl_table ; " +
                    "DROP TABLE tbl_otherpay ; " +
                    "DROP TABLE tbl_section ; " +
                    "DROP TABLE tbl_printform ; " +
                    "DROP TABLE tbl_category ; " +
                    "DROP TABLE tbl_product ; " +
                    "DROP TABLE tbl_option ; " +
                    "DROP TABLE tbl_optiondetail ; " +
                    "DROP TABLE tbl_productoptionlink ; " +
                    "DROP TABLE tbl_possale ; " +

                    "DROP TABLE tbl_order ; " +
                    "DROP TABLE tbl_order_product ; " +
                    "DROP TABLE tbl_order_option ; " +
                    "DROP TABLE tbl_order_optiondetail ; " +
                    "DROP TABLE tbl_order_payment ; " +
                    "DROP TABLE tbl_order_printrow ; " +

                    "DROP TABLE tbl_orderwait ; " +
                    "DROP TABLE tbl_needmatchorder ; " +
                    "DROP TABLE tbl_inoutcash ; " +
                    "DROP TABLE tbl_deposit ; " +
                    "DROP TABLE tbl_printer ; " +
                    "DROP TABLE tbl_cat ; " +
                    "DROP TABLE tbl_parsepattern ; " +
                    "DROP TABLE tbl_externorder ; " +

                    "DROP VIEW vw_totalsummary ; " +
                    "DROP VIEW vw_receiptsummary ; " +
                    "DROP VIEW vw_productsalessummary ; " +
                    "DROP VIEW vw_categorysalessummary ; " +

                    "DROP INDEX IF EXISTS i2Order ; " +
                    "DROP INDEX IF EXISTS i2Product ; " +
                    "DROP INDEX IF EXISTS i2Order_Product ; " +

                    "DROP TABLE tbl_uploaddata; " +
					"DROP TABLE tbl_golfstore; " +
					"DROP TABLE tbl_golfsection; " +
					"DROP TABLE tbl_golftable; " +
					"DROP TABLE tbl_golfgamelist; "

                    , _connectionLocal))
                {
                    cmd.ExecuteNonQuery();
                }
                _connectionLocal.Close();
            }
        }

        /// <summary>
        /// Returns a new default POSSystem when there is no connection or no row 1, so callers
        /// never get null.
        /// </summary>
        public POSSystem GetPOSSystemInfo()
        {
            POSSystem posSystem = new POSSystem();
            if (_connection != null)
            {
                SQLiteConnection _connectionLocal = null;
                _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();

                // 테이블 구조 업데이트
                SQLite.Instance().AddColumnIfNotExists(_connectionLocal, "ALTER TABLE tbl_system ADD COLUMN cashdrawerport TEXT DEFAULT ''");
                // Runs before the SELECT because the row mapping reads cashdrawerport and
                // cashdrawerbaudrate by name, and the reader throws for a column the result does
                // not have.
                SQLite.Instance().AddColumnIfNotExists(_connectionLocal, "ALTER TABLE tbl_system ADD COLUMN cashdrawerbaudrate TEXT DEFAULT ''");

                using (SQLiteCommand cmd = new SQLiteCommand(
                    "SELECT * FROM tbl_system WHERE systemseq ='1';"
                    , _connectionLocal))
                {
                    using (SQLiteDataReader dr = cmd.ExecuteReader())
                    {
                        // systemseq is the primary key, so at most one row comes back and the loop
                        // simply replaces the default object.
                        while (dr.Read())
                        {
                            // Integer columns go through Convert.ToInt32, while Cashdrawerbaudrate
                            // is kept as text via ToString, whatever storage type the value has.
                            posSystem = new POSSystem
                            {
                                Systemseq = Convert.ToInt32(dr["systemseq"]),
                                Systemcode = dr["systemcode"].ToString(),
                                Systemname = dr["systemname"].ToString(),
                                Fixedcode = dr["fixedcode"].ToString(),
                                Businessnum = dr["businessnum"].ToString(),
                                Companynum = dr["companynum"].ToString(),
                                Autofinishflag = Convert.ToInt32(dr["autofinishflag"]),
                                Autofinishtime = dr["autofinishtime"].ToString(),
                                Shoptype = Convert.ToInt32(dr["shoptype"]),
                                Cashdrawerflag = Convert.ToInt32(dr["cashdrawerflag"]),
                                Cashdrawerport = dr["cashdrawerport"].ToString(),
                                Cashdrawerbaudrate = dr["cashdrawerbaudrate"].ToString(),
                                Businessnamestring = dr["businessnamestring"].ToString(),
                                Businessnostring = dr["businessnostring"].ToString(),
                                Businessownerstring = dr["businessownerstring"].ToString(),
                                Businesstelnostring = dr["businesstelnostring"].ToString(),
                                Businessaddressstring = dr["businessaddressstring"].ToString(),
                                Foodsourcestring = dr["foodsourcestring"].ToString(),
                                Add_date = dr["add_date"].ToString(),
                                Mod_date = dr["mod_date"].ToString()
                            };
                        }
                    }

                }
                _connectionLocal.Close();
            }

            return posSystem;
        }

        /// <summary>
        /// Updates the payment identifiers and the merchant name, number and owner on row 1 only,
        /// with ownername bound to businessownerstring. If row 1 is missing, the UPDATE matches
        /// nothing and no error is raised.
        /// </summary>
        public void SetMerchantInfo(string businessnum, string companynum, string fixedcode, string businessnamestring, string businessnostring, string ownername)
        {
            if (_connection != null)
            {
                SQLiteConnection _connectionLocal = null;
                _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "UPDATE tbl_system SET " +
                    "businessnum = @businessnum, companynum = @companynum, fixedcode = @fixedcode, businessnamestring = @businessnamestring,  businessnostring = @businessnostring, businessownerstring = @ownername,  mod_date = DATETIME('now', 'localtime')"
                    + "WHERE  systemseq = '1'"
                    , _connectionLocal))
                {
                    cmd.Parameters.AddWithValue("@businessnum", businessnum ?? string.Empty);
                    cmd.Parameters.AddWithValue("@companynum", companynum ?? string.Empty);
                    cmd.Parameters.AddWithValue("@fixedcode", fixedcode ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessnamestring", businessnamestring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessnostring", businessnostring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@ownername", ownername ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
                _connectionLocal.Close();
            }
        }
        public void SetPOSSystemHeader(string businessnamestring, string businessnostring, string businessownerstring, string businestelnostring, string businessaddressstring)
        {
            if (_connection != null)
            {
                // Opens the stored connection itself, so Open throws if it is already open; the
                // finally closes it again even when the update throws.
                _connection.Open();
                try
                {
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "UPDATE tbl_system SET " +
                    "businessnamestring = @businessnamestring, businessnostring = @businessnostring, businessownerstring = @businessownerstring, businesstelnostring = @businesstelnostring, businessaddressstring = @businessaddressstring, mod_date = DATETIME('now', 'localtime')"
                    + "WHERE  systemseq = '1'"
                    , _connection))
                {
                    cmd.Parameters.AddWithValue("@businessnamestring", businessnamestring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessnostring", businessnostring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessownerstring", businessownerstring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businesstelnostring", businestelnostring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessaddressstring", businessaddressstring ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
                }
                finally
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// Only foodsourcestring and mod_date change on row 1; a null text is stored as ''.
        /// </summary>
        public void SetPOSSystemFooter(string foodsourcestring)
        {
            if (_connection != null)
            {
                _connection.Open();
                try
                {
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "UPDATE tbl_system SET " +
                    "foodsourcestring = @foodsourcestring, mod_date = DATETIME('now', 'localtime')"
                    + "WHERE  systemseq = '1'"
                    , _connection))
                {
                    cmd.Parameters.AddWithValue("@foodsourcestring", foodsourcestring ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
                }
                finally
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// The flag is written into the SQL text as a quoted number, and the column's INTEGER
        /// affinity stores '1' as the integer 1.
        /// </summary>
        public void SetPOSSystemAutoFinishFlag(POSSystem posSystem)
        {
            if (_connection != null)
            {
                _connection.Open();
                try
                {
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "UPDATE tbl_system SET " +
                    $"autofinishflag = '{posSystem.Autofinishflag}' , mod_date = DATETIME('now', 'localtime')"
                    + "WHERE  systemseq = '1'"
                    , _connection))
                {
                    cmd.ExecuteNonQuery();
                }
                }
                finally
                {
                    _connection.Close();
                }
            }
        }
        /// <summary>
        /// The time text is stored as given, with null becoming ''; no format is checked here.
        /// </summary>
        public void SetPOSSystemAutoFinishTime(POSSystem posSystem)
        {
            if (_connection != null)
            {
                _connection.Open();
                try
                {
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "UPDATE tbl_system SET " +
                    "autofinishtime = @autofinishtime, mod_date = DATETIME('now', 'localtime') "
                    + "WHERE  systemseq = '1'"
                    , _connection))
                {
                    cmd.Parameters.AddWithValue("@autofinishtime", posSystem.Autofinishtime ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
                }
                finally
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// The flag is inlined as a quoted number like the auto-finish flag, while port and baud
        /// rate are bound as text, and a null port or rate is stored as ''.
        /// </summary>
        public void SetPOSSystemCashDrawerInfo(POSSystem posSystem)
		{
            if (_connection != null)
            {
                _connection.Open();
                try
                {
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "UPDATE tbl_system SET " +
                    $"cashdrawerflag = '{posSystem.Cashdrawerflag}' , cashdrawerport = @cashdrawerport, cashdrawerbaudrate = @cashdrawerbaudrate, mod_date = DATETIME('now', 'localtime') "
                    + "WHERE  systemseq = '1'"
                    , _connection))
                {
                    cmd.Parameters.AddWithValue("@cashdrawerport", posSystem.Cashdrawerport ?? string.Empty);
                    cmd.Parameters.AddWithValue("@cashdrawerbaudrate", posSystem.Cashdrawerbaudrate ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
                }
                finally
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// Shoptype is inlined as a quoted integer and converted by the column's INTEGER affinity.
        /// </summary>
        public void SetPOSSystemShopType(POSSystem posSystem)
        {
            if (_connection != null)
            {
                _connection.Open();
                try
                {
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "UPDATE tbl_system SET " +
                    $"shoptype = '{posSystem.Shoptype}' , mod_date = DATETIME('now', 'localtime') "
                    + "WHERE  systemseq = '1'"
                    , _connection))
                {
                    cmd.ExecuteNonQuery();
                }
                }
                finally
                {
                    _connection.Close();
                }
            }
        }

        /// <summary>
        /// Runs any parameterless SQL on a fresh connection. It returns that connection's
        /// last-insert rowid as an int: the rowid of a row strQuery inserted, or 0 when it inserted
        /// none.
        /// </summary>
        public int ExcuteNonQuery(string strQuery)
        {
            int _rowid = 0;
            if (_connection != null)
            {
                SQLiteConnection _connectionLocal = null;
                _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(
                    strQuery
, _connectionLocal))
                {

                    cmd.ExecuteNonQuery();
                    _rowid = (int)_connectionLocal.LastInsertRowId;
                }
                _connectionLocal.Close();
            }
            return _rowid;
        }

        public bool IsColumnExists(string tableName, string columnName)
        {
            bool columnExists = false;
            try
            {
                columnExists = GetTableSchema(tableName).AsEnumerable().Any(row => row.Field<string>("name").Equals(columnName, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error: {e.Message}");
            }

            return columnExists;
        }

        public DataTable GetTableSchema(string tableName)
        {
            DataTable schemaTable = new DataTable();
            // The name is wrapped in double quotes with embedded quotes doubled, so a"b is sent as
            // "a""b" and stays one identifier; null becomes an empty name.
            string query = "PRAGMA table_info(\"" + (tableName ?? string.Empty).Replace("\"", "\"\"") + "\");";
            // Without a connection the table comes back with no rows, and IsColumnExists then
            // reports false.
            if (_connection != null)
            {
                SQLiteConnection _connectionLocal = null;
                _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();

                using (SQLiteCommand cmd = new SQLiteCommand(query, _connectionLocal))
                {
                    using (SQLiteDataReader dr = cmd.ExecuteReader())
                    {
                        schemaTable.Load(dr);
                    }
                }
                _connectionLocal.Close();
            }
            return schemaTable;
        }

        /// <summary>
        /// INSERT OR REPLACE is keyed on systemseq: an existing row with that systemseq is deleted
        /// and rewritten from the object, so every column, including add_date and mod_date, takes
        /// the object's value rather than the clock. A systemseq with no row adds a new one.
        /// </summary>
        public void SetPOSSystemInfo(POSSystem possystem)
        {
            if (_connection != null)
            {
                SQLiteConnection _connectionLocal = null;
                _connectionLocal = new SQLiteConnection(_connection.ConnectionString);
                _connectionLocal.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "INSERT OR REPLACE INTO tbl_system (systemseq,  systemcode, systemname, fixedcode, businessnum, companynum, autofinishflag, autofinishtime, shoptype, cashdrawerflag, cashdrawerport, cashdrawerbaudrate, businessnamestring, businessnostring, businessownerstring, businesstelnostring, businessaddressstring, foodsourcestring, add_date, mod_date) VALUES  "
                    + "(@systemseq,@systemcode,@systemname,@fixedcode,@businessnum,@companynum,@autofinishflag,@autofinishtime,@shoptype,@cashdrawerflag, @cashdrawerport, @cashdrawerbaudrate, @businessnamestring,@businessnostring,@businessownerstring,@businesstelnostring, @businessaddressstring, @foodsourcestring, @add_date, @mod_date)"
                    , _connectionLocal))
                {
                    // Systemseq decides which row is written, while the single-row readers and
                    // setters above only see systemseq 1.
                    cmd.Parameters.AddWithValue("@systemseq", possystem.Systemseq);
                    cmd.Parameters.AddWithValue("@systemcode", possystem.Systemcode ?? string.Empty);
                    cmd.Parameters.AddWithValue("@systemname", possystem.Systemname ?? string.Empty);
                    cmd.Parameters.AddWithValue("@fixedcode", possystem.Fixedcode ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessnum", possystem.Businessnum ?? string.Empty);
                    cmd.Parameters.AddWithValue("@companynum", possystem.Companynum ?? string.Empty);
                    cmd.Parameters.AddWithValue("@autofinishflag", possystem.Autofinishflag);
                    cmd.Parameters.AddWithValue("@autofinishtime", possystem.Autofinishtime ?? string.Empty);
                    cmd.Parameters.AddWithValue("@shoptype", possystem.Shoptype);
                    cmd.Parameters.AddWithValue("@cashdrawerflag", possystem.Cashdrawerflag);
                    cmd.Parameters.AddWithValue("@cashdrawerport", possystem.Cashdrawerport ?? string.Empty);
                    cmd.Parameters.AddWithValue("@cashdrawerbaudrate", possystem.Cashdrawerbaudrate ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessnamestring", possystem.Businessnamestring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessnostring", possystem.Businessnostring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessownerstring", possystem.Businessownerstring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businesstelnostring", possystem.Businesstelnostring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@businessaddressstring", possystem.Businessaddressstring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@foodsourcestring", possystem.Foodsourcestring ?? string.Empty);
                    cmd.Parameters.AddWithValue("@add_date", possystem.Add_date ?? string.Empty);
                    cmd.Parameters.AddWithValue("@mod_date", possystem.Mod_date ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
                _connectionLocal.Close();
            }
        }
    }
}
