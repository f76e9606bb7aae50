/*
 * Owns the local SQLite database file and one data-access object per table set, all reached
 * through the shared object that Instance() returns. init builds the file path under the user's
 * local application data folder and creates the folder. It then passes one connection string to
 * each DAO's initTable in a fixed order; initSystem does the same for DaoSystem alone. The Execute
 * helpers use a given connection only for its connection string and open their own connection for
 * each call. On a SQLiteException they log it, report it through App.CallSentryMessageSend, and
 * return 0 or an empty or partial list. ExecuteQuerySelect maps rows to model objects by property
 * name.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace Veldevel.Database
{
    public class SQLite
    {
        /// <summary>
        /// One logger for the class, keyed by its declaring type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static SQLite _instance = null;

        /// <summary>
        /// Creates the object on the first call and returns that same object on every later call.
        /// </summary>
        public static SQLite Instance()
        {
            if (_instance == null)
            {
                _instance = new SQLite();
            }

            return _instance;
        }

        /// <summary>
        /// Each DAO below is created with its field, so all exist as soon as the shared object
        /// does. A setter replaces the instance that init and every later caller of the property
        /// will use.
        /// </summary>
        Dao.DaoProduct _daoProduct = new Dao.DaoProduct();
        public Dao.DaoProduct DaoProduct
        {
            get { return _daoProduct; }
            set { _daoProduct = value; }
        }

        Dao.DaoCategory _daoCategory = new Dao.DaoCategory();
        public Dao.DaoCategory DaoCategory
        {
            get { return _daoCategory; }
            set { _daoCategory = value; }
        }

        Dao.DaoOption _daoOption = new Dao.DaoOption();
        public Dao.DaoOption DaoOption
        {
            get { return _daoOption; }
            set { _daoOption = value; }
        }

        Dao.DaoUser _daoUser = new Dao.DaoUser();
        public Dao.DaoUser DaoUser
        {
            get { return _daoUser; }
            set { _daoUser = value; }
        }

        Dao.DaoSystem _daoSystem = new Dao.DaoSystem();
        public Dao.DaoSystem DaoSystem
        {
            get { return _daoSystem; }
            set { _daoSystem = value; }
        }

        Dao.DaoPrinter _daoPrinter = new Dao.DaoPrinter();
        public Dao.DaoPrinter DaoPrinter
        {
            get { return _daoPrinter; }
            set { _daoPrinter = value; }
        }

        Dao.DaoPrintForm _daoPrintForm = new Dao.DaoPrintForm();
        public Dao.DaoPrintForm DaoPrintForm
        {
            get { return _daoPrintForm; }
            set { _daoPrintForm = value; }
        }

        Dao.DaoCat _daoCat = new Dao.DaoCat();
        public Dao.DaoCat DaoCat
        {
            get { return _daoCat; }
            set { _daoCat = value; }
        }

        Dao.DaoSection _daoSection = new Dao.DaoSection();
        public Dao.DaoSection DaoSection
        {
            get { return _daoSection; }
            set { _daoSection = value; }
        }

        Dao.DaoTable _daoTable = new Dao.DaoTable();
        public Dao.DaoTable DaoTable
        {
            get { return _daoTable; }
            set { _daoTable = value; }
        }

        Dao.DaoOptionDetail _daoOptionDetail = new Dao.DaoOptionDetail();
        public Dao.DaoOptionDetail DaoOptionDetail
        {
            get { return _daoOptionDetail; }
            set { _daoOptionDetail = value; }
        }


        Dao.DaoProductOptionLink _daoProductOptionLink = new Dao.DaoProductOptionLink();
        public Dao.DaoProductOptionLink DaoProductOptionLink
        {
            get { return _daoProductOptionLink; }
            set { _daoProductOptionLink = value; }
        }

        Dao.DaoPosSale _daoPosSale = new Dao.DaoPosSale();
        public Dao.DaoPosSale DaoPosSale
        {
            get { return _daoPosSale; }
            set { _daoPosSale = value; }
        }

        Dao.DaoOrder _daoOrder = new Dao.DaoOrder();
        public Dao.DaoOrder DaoOrder
        {
            get { return _daoOrder; }
            set { _daoOrder = value; }
        }

        Dao.DaoOrderProduct _daoOrderProduct = new Dao.DaoOrderProduct();
        public Dao.DaoOrderProduct DaoOrderProduct
        {
            get { return _daoOrderProduct; }
            set { _daoOrderProduct = value; }
        }

        Dao.DaoOrderOption _daoOrderOption = new Dao.DaoOrderOption();
        public Dao.DaoOrderOption DaoOrderOption
        {
            get { return _daoOrderOption; }
            set { _daoOrderOption = value; }
        }

        Dao.DaoOrderOptionDetail _daoOrderOptionDetail = new Dao.DaoOrderOptionDetail();
        public Dao.DaoOrderOptionDetail DaoOrderOptionDetail
        {
            get { return _daoOrderOptionDetail; }
            set { _daoOrderOptionDetail = value; }
        }

        Dao.DaoOrderPayment _daoOrderPayment = new Dao.DaoOrderPayment();
        public Dao.DaoOrderPayment DaoOrderPayment
        {
            get { return _daoOrderPayment; }
            set { _daoOrderPayment = value; }
        }

        Dao.DaoDeposit _daoDeposit = new Dao.DaoDeposit();
        public Dao.DaoDeposit DaoDeposit
        {
            get { return _daoDeposit; }
            set { _daoDeposit = value; }
        }

        Dao.DaoOrderPrintRow _daoOrderPrintRow = new Dao.DaoOrderPrintRow();
        public Dao.DaoOrderPrintRow DaoOrderPrintRow
        {
            get { return _daoOrderPrintRow; }
            set { _daoOrderPrintRow = value; }
        }

        Dao.DaoCardCPName _daoCardCpName = new Dao.DaoCardCPName();
        public Dao.DaoCardCPName DaoCardCPName
        {
            get { return _daoCardCpName; }
            set { _daoCardCpName = value; }
        }

        Dao.DaoInOutCash _daoInOutCash = new Dao.DaoInOutCash();
        public Dao.DaoInOutCash DaoInOutCash
        {
            get { return _daoInOutCash; }
            set { _daoInOutCash = value; }
        }


        Dao.DaoTotalSummary _daoTotalSummary = new Dao.DaoTotalSummary();
        public Dao.DaoTotalSummary DaoTotalSummary
        {
            get { return _daoTotalSummary; }
            set { _daoTotalSummary = value; }
        }

        Dao.DaoReceiptSummary _daoReceiptSummary = new Dao.DaoReceiptSummary();
        public Dao.DaoReceiptSummary DaoReceiptSummary
        {
            get { return _daoReceiptSummary; }
            set { _daoReceiptSummary = value; }
        }


        Dao.DaoProductSalesSummary _daoProductSalesSummary = new Dao.DaoProductSalesSummary();
        public Dao.DaoProductSalesSummary DaoProductSalesSummary
        {
            get { return _daoProductSalesSummary; }
            set { _daoProductSalesSummary = value; }
        }

        Dao.DaoCategorySalesSummary _daoCategorySalesSummary = new Dao.DaoCategorySalesSummary();
        public Dao.DaoCategorySalesSummary DaoCategorySalesSummary
        {
            get { return _daoCategorySalesSummary; }
            set { _daoCategorySalesSummary = value; }
        }

        Dao.DaoOrderWait _daoOrderWait = new Dao.DaoOrderWait();
        public Dao.DaoOrderWait DaoOrderWait
        {
            get { return _daoOrderWait; }
            set { _daoOrderWait = value; }
        }

        Dao.DaoOtherPay _daoOtherPay = new Dao.DaoOtherPay();
        public Dao.DaoOtherPay DaoOtherPay
        {
            get { return _daoOtherPay; }
            set { _daoOtherPay = value; }
        }

        Dao.DaoNeedMatchOrder _daoNeedMatchOrder = new Dao.DaoNeedMatchOrder();
        public Dao.DaoNeedMatchOrder DaoNeedMatchOrder
        {
            get { return _daoNeedMatchOrder; }
            set { _daoNeedMatchOrder = value; }
        }

        Dao.DaoParsePattern _daoParsePattern = new Dao.DaoParsePattern();
        public Dao.DaoParsePattern DaoParsePattern
        {
            get { return _daoParsePattern; }
            set { _daoParsePattern = value; }
        }

        Dao.DaoExternOrder _daoExternOrder = new Dao.DaoExternOrder();
        public Dao.DaoExternOrder DaoExternOrder
        {
            get { return _daoExternOrder; }
            set { _daoExternOrder = value; }
        }

        Dao.DaoUploadData _daoUploadData = new Dao.DaoUploadData();
        public Dao.DaoUploadData DaoUploadData
        {
            get { return _daoUploadData; }
            set { _daoUploadData = value; }
        }

        //골프 전용 테이블
        Dao.DaoGolfSection _daoGolfSection = new Dao.DaoGolfSection();
        /// <summary>
        /// The golf DAOs follow the same pattern and are the last ones initialized in init.
        /// </summary>
        public Dao.DaoGolfSection DaoGolfSection
        {
            get { return _daoGolfSection; }
            set { _daoGolfSection = value; }
        }

        Dao.DaoGolfTable _daoGolfTable = new Dao.DaoGolfTable();
        public Dao.DaoGolfTable DaoGolfTable
        {
            get { return _daoGolfTable; }
            set { _daoGolfTable = value; }
        }

        Dao.DaoGolfStore _daoGolfStore = new Dao.DaoGolfStore();
        public Dao.DaoGolfStore DaoGolfStore
        {
            get { return _daoGolfStore; }
            set { _daoGolfStore = value; }
        }

        Dao.DaoGolfGameList _daoGolfGameList = new Dao.DaoGolfGameList();
        public Dao.DaoGolfGameList DaoGolfGameList
        {
            get { return _daoGolfGameList; }
            set { _daoGolfGameList = value; }
        }

        /// <summary>
        /// Makes sure the data folder exists, then runs initTable on every DAO against the same
        /// mpos.db file.
        /// </summary>
        public void init()
        {            
            Log.Info("*****************************************");
            Log.Info("* Database Init                         *");
            Log.Info("*****************************************");

            // The database sits in a subfolder named after the entry assembly, inside the per-user
            // local application data folder; for an entry assembly named App, the file is
            // LocalApplicationData/App/mpos.db.
            string sAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string appName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            string dataLocation = Path.Combine(sAppData, appName);

            // Folder creation sits outside the try, so an exception here reaches the caller
            // instead of being logged.
            if (!Directory.Exists(dataLocation))
            {
                Directory.CreateDirectory(dataLocation);
            }

            try
            {
                string databaseLocation = Path.Combine(dataLocation, "mpos.db");

                // The connection string sets no other options, so the provider's defaults apply,
                // and System.Data.SQLite creates the file on first open if it is missing.
                string connectionString = "Data Source=" + databaseLocation + ";";

                // Tables are initialized one at a time in this order. The try covers the whole
                // sequence, so the first initTable that throws is logged and every initTable after
                // it is skipped for this run.
                DaoSystem.initTable(connectionString);
                DaoUser.initTable(connectionString);
                DaoPrinter.initTable(connectionString);
                DaoPrintForm.initTable(connectionString);
                DaoCat.initTable(connectionString);
                DaoSection.initTable(connectionString);
                DaoTable.initTable(connectionString);
                DaoCategory.initTable(connectionString);
                DaoProduct.initTable(connectionString);
                DaoOption.initTable(connectionString);
                DaoOptionDetail.initTable(connectionString);
                DaoProductOptionLink.initTable(connectionString);
                DaoPosSale.initTable(connectionString);
                DaoOrder.initTable(connectionString);
                DaoOrderProduct.initTable(connectionString);
                DaoOrderOption.initTable(connectionString);
                DaoOrderOptionDetail.initTable(connectionString);
                DaoOrderPayment.initTable(connectionString);
                DaoDeposit.initTable(connectionString);
                DaoOrderPrintRow.initTable(connectionString);
                DaoCardCPName.initTable(connectionString);
                DaoInOutCash.initTable(connectionString);
                DaoTotalSummary.initTable(connectionString);
                DaoReceiptSummary.initTable(connectionString);
                DaoProductSalesSummary.initTable(connectionString);
                DaoCategorySalesSummary.initTable(connectionString);
                DaoOrderWait.initTable(connectionString);
                DaoOtherPay.initTable(connectionString);
                DaoNeedMatchOrder.initTable(connectionString);
                DaoParsePattern.initTable(connectionString);
                DaoExternOrder.initTable(connectionString);
                DaoUploadData.initTable(connectionString);

                //골프 전용 table
                DaoGolfStore.initTable(connectionString);
                DaoGolfSection.initTable(connectionString);
                DaoGolfTable.initTable(connectionString);
                DaoGolfGameList.initTable(connectionString);
            }
            catch (Exception e)
            {
                // The exception is only logged and init returns normally, so the caller cannot
                // tell that later tables were skipped.
                Log.Error(e);
            }
        }

        //시스템 설정만 초기화하기 위한 it
        public void initSystem()
        {
            // Same path and connection string as init, but only DaoSystem's tables are
            // initialized.
            string sAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string appName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            string dataLocation = Path.Combine(sAppData, appName);

            if (!Directory.Exists(dataLocation))
            {
                Directory.CreateDirectory(dataLocation);
            }

            // Any exception from initTable is swallowed without logging, so a failure here is
            // silent.
            try
            {
                string databaseLocation = Path.Combine(dataLocation, "mpos.db");

                string connectionString = "Data Source=" + databaseLocation + ";";

                DaoSystem.initTable(connectionString);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Calls deleteTableAll on DaoSystem only; an exception is logged and also passed to
        /// App.CallSentryMessageSend.
        /// </summary>
        public void DBClear()
        {
            Log.Info("*****************************************");
            Log.Info("* Database Clear                        *");
            Log.Info("*****************************************");

            string sAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string appName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            string dataLocation = Path.Combine(sAppData, appName);

            try
            {
                string databaseLocation = Path.Combine(dataLocation, "mpos.db");

                string connectionString = "Data Source=" + databaseLocation + ";";
                DaoSystem.deleteTableAll();
            }
            catch (Exception e)
            {
                Log.Error(e);
                App.CallSentryMessageSend(this, e.ToString());
            }
        }


        /// <summary>
        /// Runs sql on the caller's connection, which must already be open. A duplicate-column
        /// error counts as success, so repeating an ADD COLUMN statement leaves the schema
        /// unchanged instead of failing.
        /// </summary>
        public void AddColumnIfNotExists(SQLiteConnection conn, string sql)
        {
            try
            {
                using (var command = new SQLiteCommand(sql, conn))
                {
                    command.ExecuteNonQuery();
                }
            }
            catch (SQLiteException ex)
            {
                // The test is on the message text: a SQLiteException whose message contains
                // duplicate column is swallowed, and any other is rethrown with its stack trace
                // kept by the bare throw. Exceptions of other types are not caught at all.
                if (!ex.Message.Contains("duplicate column"))
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Uses _connection only for its ConnectionString. A fresh connection is opened for this
        /// one query and closed after it, so the passed connection may itself be closed.
        /// </summary>
        public long ExecuteScalar(string query, SQLiteConnection _connection)
        {
            long result = 0;
            try
            {
                // A null connection skips the query and returns 0, the same value a failed query
                // returns.
                if (_connection != null)
                {
                    SQLiteConnection _SQLite = null;
                    _SQLite = new SQLiteConnection(_connection.ConnectionString);
                    _SQLite.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(query, _SQLite))
                    {
                        object scalar = cmd.ExecuteScalar();
                        // A query with no result row gives null, which becomes 0. Any other value
                        // is unboxed as long, which matches the Int64 that System.Data.SQLite
                        // returns for integer results such as COUNT(*). Only SQLiteException is
                        // caught, so a failed cast reaches the caller.
                        result = scalar == null ? 0 : (long)scalar;
                    }
                    _SQLite.Close();
                }
            }
            catch (SQLiteException ex)
            {
                Log.Error(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }
            return result;

        }

        /// <summary>
        /// Same fresh-connection pattern as ExecuteScalar. It returns the number of rows affected,
        /// or 0 when _connection is null or the command throws a SQLiteException, so 0 alone does
        /// not tell success from failure.
        /// </summary>
        public int ExecuteNonQuery(string query, SQLiteConnection _connection)
        {
            int result = 0;
            try
            {
                if (_connection != null)
                {
                    SQLiteConnection _SQLite = new SQLiteConnection(_connection.ConnectionString);
                    _SQLite.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(query, _SQLite))
                    {
                        result = cmd.ExecuteNonQuery();
                    }
                    _SQLite.Close();
                }
            }
            catch (SQLiteException ex)
            {
                Log.Error(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Runs a query on a fresh connection and turns each row into a new T by copying columns
        /// into the public properties of the same name, ignoring case.
        /// </summary>
        public List<T> ExecuteQuerySelect<T>(string query, SQLiteConnection _connection)
            where T : new()
        {
            List<T> list = new List<T>();
            // A null connection gives an empty list, as does a query with no rows. If a
            // SQLiteException occurs partway through, the rows already read are returned.
            if (_connection == null) { return list; }
            try
            {

                using (SQLiteConnection _SQLite = new SQLiteConnection(_connection.ConnectionString))
                {
                    _SQLite.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(query, _SQLite))
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        // Matching uses the C# property names, not the JsonProperty names. For
                        // CAT, a column named catseq fills CATSeq because the comparison ignores
                        // case.
                        var modelProperties = typeof(T).GetProperties();

                        while (reader.Read())
                        {
                            // The where T : new() constraint lets each row get its own fresh
                            // instance, so rows never share an object.
                            T item = new T();
                            foreach (var prop in modelProperties)
                            {
                                // A property with no matching column keeps whatever value T's
                                // constructor gave it.
                                if (HasColumn(reader, prop.Name))
                                {
                                    object value = reader[prop.Name];
                                    // NULL columns are skipped, leaving the property at its
                                    // default.
                                    if (value != DBNull.Value)
                                    {
                                        // Convert.ChangeType targets the underlying type when the
                                        // property is Nullable; for example, an Int64 of 5 read
                                        // for an int or int? property becomes 5. A value that
                                        // cannot convert, such as text into int, throws an
                                        // exception that is not a SQLiteException and so escapes
                                        // this method.
                                        prop.SetValue(item, Convert.ChangeType(value, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
                                    }
                                }
                            }
                            // Rows are appended in reader order, so the list keeps the order given
                            // by the query's ORDER BY.
                            list.Add(item);
                        }
                    }
                }
            }
            catch (SQLiteException ex)
            {
                Log.Error(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }

            return list;
        }

        /// <summary>
        /// A linear scan of the reader's column names, run once for each property of each row.
        /// </summary>
        private bool HasColumn(SQLiteDataReader reader, string columnName)
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {
                // OrdinalIgnoreCase compares without culture rules; for example, a column ADD_DATE
                // matches the property Add_date.
                if (reader.GetName(i).Equals(columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
