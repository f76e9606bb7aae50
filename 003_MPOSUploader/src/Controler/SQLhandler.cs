/*
 * Provides one shared set of SQLite DAOs, all pointed at mpos.db in a Veldevel subfolder of the
 * user's local application data folder. The first Instance() call runs the constructor, which
 * hands the same connection string to each DAO's init so their tables exist before any query runs.
 */
using log4net;
using MPOSUploader.Dao;
using System;
using System.IO;
using System.Reflection;

namespace MPOSUploader.Controler
{
    public class SQLhandler
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static SQLhandler _instance = null;

        public DaoOrder DaoOrder = new DaoOrder();

        public DaoOrderOption DaoOrderOption = new DaoOrderOption();

        public DaoOrderOptionDetail DaoOrderOptionDetail = new DaoOrderOptionDetail();

        public DaoOrderPayment DaoOrderPayment = new DaoOrderPayment();

        public DaoOrderPrintRow DaoOrderPrintRow = new DaoOrderPrintRow();

        public DaoOrderProduct DaoOrderProduct = new DaoOrderProduct();

        public DaoUploadData DaoUploadData = new DaoUploadData();

        public DaoExternOrder DaoExternOrder = new DaoExternOrder();

        /// <summary>
        /// 싱글톤 패턴으로 작동, 인스턴스 반환방식의 select
        /// </summary>
        /// <returns></returns>
        public static SQLhandler Instance()
        {
            // _instance is assigned only after the constructor returns, so a failed DB init leaves
            // it null and the next call tries again.
            if (_instance == null)
            {
                _instance = new SQLhandler();
            }
            return _instance;
        }

        /// <summary>
        /// 생성자, 인스턴스 최초 생성시 DB의 초기화 구문들이 실행되게 되어있음
        /// </summary>
        public SQLhandler()
        {
            // LocalApplicationData is resolved per user, so each Windows account gets its own
            // database file.
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string folderName = "Veldevel";
            string fullPath = Path.Combine(folderPath, folderName);
            try
            {
                string dbFile = Path.Combine(fullPath, "mpos.db");
                string connStr = "Data Source=" + dbFile + ";";
                DaoOrder.init(connStr);
                DaoOrderOption.init(connStr);
                DaoOrderOptionDetail.init(connStr);
                DaoOrderPayment.init(connStr);
                DaoOrderPrintRow.init(connStr);
                DaoOrderProduct.init(connStr);
                DaoExternOrder.init(connStr);
                DaoUploadData.init(connStr);
                
            }
            catch (Exception ex)
            {
                Log.Error("DB init failed: " + fullPath, ex);
                // Rethrows after logging, so the failure propagates out of Instance() and leaves
                // _instance unset.
                throw;
            }
        }
    }
}
