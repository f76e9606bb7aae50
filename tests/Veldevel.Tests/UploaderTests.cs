extern alias uploader;

using uploader::MPOSUploader.Controler;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Veldevel.Database.Dao;
using UploadData = uploader::Veldevel.Database.Model.UploadData;
using Xunit;

namespace Veldevel.Tests
{
    /// <summary>
    /// The uploader's database (%LOCALAPPDATA%\Veldevel\mpos.db, under Mono $XDG_DATA_HOME) with the POS's own tables,
    /// and the stand-in POS server on the port the uploader's Api_Resources names.
    /// </summary>
    public sealed class UploaderFixture : IDisposable
    {
        /// <summary>
        /// A fresh temp folder per fixture, named with a GUID in "N" format (32 hex digits, no
        /// dashes), so runs never reuse an old mpos.db.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "vup-" + Guid.NewGuid().ToString("N"));
        public string ConnectionString { get; }
        public PosServer.PosServer Server { get; } = new PosServer.PosServer(18080);

        public UploaderFixture()
        {
            // This must run before GetFolderPath below, so that the database path resolves inside
            // the temp Folder and Dispose can delete it.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
            string dbFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Veldevel");
            Directory.CreateDirectory(dbFolder);
            ConnectionString = "Data Source=" + Path.Combine(dbFolder, "mpos.db") + ";";
            // Each table is created here once so that the uploader's own SQLhandler finds the
            // schema before any test touches it.
            new DaoOrder().initTable(ConnectionString);
            new DaoOrderProduct().initTable(ConnectionString);
            new DaoOrderOption().initTable(ConnectionString);
            new DaoOrderOptionDetail().initTable(ConnectionString);
            new DaoOrderPayment().initTable(ConnectionString);
            new DaoOrderPrintRow().initTable(ConnectionString);
            new DaoUploadData().initTable(ConnectionString);
            new DaoExternOrder().initTable(ConnectionString);
            Server.Start();
        }

        public void Dispose()
        {
            Server.Dispose();
            // Pooled SQLite connections can keep mpos.db open, so they are released first; a
            // folder that still can't be deleted is left behind rather than failing the run.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Every class in the "uploader" collection gets the same fixture instance, and xUnit runs that
    /// collection's tests one after another.
    /// </summary>
    [CollectionDefinition("uploader")]
    public class UploaderCollection : ICollectionFixture<UploaderFixture> { }

    [Collection("uploader")]
    public class UploaderTests
    {
        private readonly UploaderFixture fx;

        public UploaderTests(UploaderFixture fx) { this.fx = fx; }

        /// <summary>Saves a paid receipt as the POS does and queues it for upload; returns the upload row.</summary>
        private UploadData SaveReceipt(string companynum, string ordercode)
        {
            // Each insert returns the new row's sequence number, which links the next child row:
            // order, product, option, option detail, then payment and print row.
            var daoOrder = new DaoOrder(); daoOrder.initTable(fx.ConnectionString);
            int orderseq = daoOrder.InsertOrderData(1, "S1", 1, ordercode, "20261210", "", "", "", "", 5500, "1", "관리자", 1, 0, "", 0, 0, "");
            var daoProduct = new DaoOrderProduct(); daoProduct.initTable(fx.ConnectionString);
            int productseq = daoProduct.InsertOrderProductData(orderseq, ordercode, "C1", "P1", "아메리카노", 5000, 1, 5000, 0, 1, "", 0);
            var daoOption = new DaoOrderOption(); daoOption.initTable(fx.ConnectionString);
            int optionseq = daoOption.InsertOrderOptionData(productseq, "O1", "샷", 0);
            var daoDetail = new DaoOrderOptionDetail(); daoDetail.initTable(fx.ConnectionString);
            daoDetail.InsertOrderOptionDetailData(optionseq, "D1", "샷 추가", 500);
            var daoPayment = new DaoOrderPayment(); daoPayment.initTable(fx.ConnectionString);
            daoPayment.InsertOrderPaymentData(orderseq, ordercode, 0, "현금", 5500, 0, "", "", 10000, "", "", "1", "관리자", "", "", 1, "", "", "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            var daoPrint = new DaoOrderPrintRow(); daoPrint.initTable(fx.ConnectionString);
            daoPrint.InsertOrderPrintRowData(orderseq, ordercode, 1, 0, 1, "P1", "아메리카노", 5000, 1, 5000, 1);
            var daoUpload = new DaoUploadData(); daoUpload.initTable(fx.ConnectionString);
            // The last argument marks the datatype: 0 for a receipt keyed by ordercode, 1 for an
            // extern order keyed by its sequence number.
            int uploadseq = daoUpload.InsertUploadData(companynum, ordercode, string.Empty, 0);
            // The row is read back through the uploader's singleton so the test holds the same
            // UploadData type the uploader uses; Single throws unless exactly one row matches.
            return SQLhandler.Instance().DaoUploadData.GetUploadList().Single(u => u.Uploadseq == uploadseq);
        }

        /// <summary>Saves an external (delivery) order as the POS does and queues it for upload.</summary>
        private int SaveExternOrder(string companynum, string exordercode)
        {
            var dao = new DaoExternOrder(); dao.initTable(fx.ConnectionString);
            int exorderseq = dao.InsertExternOrderData(exordercode, 1, 1, "2026-12-10 12:00", "010-0000-0000", "서울 강남구", "문 앞", "23000", "치킨 1", "3000", "배달앱", "A-1", "D-1", 1);
            var daoUpload = new DaoUploadData(); daoUpload.initTable(fx.ConnectionString);
            // The ordercode is empty and the extern order's sequence number goes in as text, so
            // the uploader has to find it by that value.
            return daoUpload.InsertUploadData(companynum, string.Empty, exorderseq.ToString(), 1);
        }

        private int WaitForStatus(int uploadseq, int from)
        {
            var dao = new DaoUploadData(); dao.initTable(fx.ConnectionString);
            // Polls up to 100 times, 100 ms apart (about 10 seconds), because the upload finishes
            // on another thread. It returns the first status that differs from 'from', or 'from'
            // itself on timeout.
            for (int i = 0; i < 100; i++)
            {
                // A new connection per poll gives each read a fresh view of the file that the
                // uploader writes.
                var row = new System.Data.SQLite.SQLiteConnection(fx.ConnectionString);
                row.Open();
                using (var cmd = new System.Data.SQLite.SQLiteCommand("SELECT status FROM tbl_uploaddata WHERE uploadseq = " + uploadseq, row))
                {
                    int status = Convert.ToInt32(cmd.ExecuteScalar());
                    row.Close();
                    if (status != from) return status;
                }
                Thread.Sleep(100);
            }
            return from;
        }

        [Fact]
        public void SavedReceiptIsUploadedWithAllItsRowsAndMarkedDone()
        {
            UploadData row = SaveReceipt("1234567890", "R-0001");
            // The row is set to status 1 before uploading, so WaitForStatus can tell when the
            // upload has changed it.
            SQLhandler.Instance().DaoUploadData.UpdateUploadData(row.Uploadseq, 1);

            APIHandler.UploadPOSOrderData(row);

            // A successful upload is expected to leave the status at 2.
            Assert.Equal(2, WaitForStatus(row.Uploadseq, 1));
            var kept = fx.Server.Kept["1234567890"];
            Assert.Contains(kept["OrderList"], o => (string)o["ordercode"] == "R-0001");
            Assert.Contains(kept["OrderproductList"], p => (string)p["productname"] == "아메리카노");
            // The 500 is the option detail price inserted in SaveReceipt; the 5500 payment is the
            // 5000 product plus that option.
            Assert.Contains(kept["OrderoptiondetailList"], d => (int)d["orderoptiondetailprice"] == 500);
            Assert.Contains(kept["OrderpaymentList"], p => (int)p["paymentprice"] == 5500);
            Assert.NotEmpty(kept["OrderprintrowList"]);
        }

        [Fact]
        public void SavedExternOrderIsUploadedAndMarkedDone()
        {
            int uploadseq = SaveExternOrder("2222222222", "EX-0001");
            UploadData row = SQLhandler.Instance().DaoUploadData.GetUploadList().Single(u => u.Uploadseq == uploadseq);
            SQLhandler.Instance().DaoUploadData.UpdateUploadData(uploadseq, 1);

            APIHandler.UploadPOSExternOrderData(row);

            Assert.Equal(2, WaitForStatus(uploadseq, 1));
            // payamount is compared as a string because SaveExternOrder stores it as the text
            // "23000".
            Assert.Contains(fx.Server.Kept["2222222222"]["ExternOrderList"], o => (string)o["exordercode"] == "EX-0001" && (string)o["payamount"] == "23000");
        }

        [Fact]
        public void StartHandsEachPendingRowToItsUploadByDatatype()
        {
            int receipt = SaveReceipt("3333333333", "R-0003").Uploadseq;
            int extern_ = SaveExternOrder("3333333333", "EX-0003");

            // Here no status is set beforehand; the call itself must pick up both queued rows and
            // route each one by its datatype.
            uploader::MPOSUploader.App.UploadPending();

            Assert.Equal(2, WaitForStatus(receipt, 1));
            Assert.Equal(2, WaitForStatus(extern_, 1));
            Assert.Contains(fx.Server.Kept["3333333333"]["OrderList"], o => (string)o["ordercode"] == "R-0003");
            Assert.Contains(fx.Server.Kept["3333333333"]["ExternOrderList"], o => (string)o["exordercode"] == "EX-0003");
        }

        [Fact]
        public void RefusedUploadGoesBackToWaiting()
        {
            // the server refuses a request without a company number
            UploadData row = SaveReceipt("", "R-0002");
            SQLhandler.Instance().DaoUploadData.UpdateUploadData(row.Uploadseq, 1);

            APIHandler.UploadPOSOrderData(row);

            // A refused upload has to bring the row back to 0 rather than leave it at 1.
            Assert.Equal(0, WaitForStatus(row.Uploadseq, 1));
        }
    }
}
