/*
 * Tests the database layer. Running init through PosConfig.Start must create every table and
 * report view in a data folder named after the entry program. Queued upload entries must stay
 * listed until they are marked. A failed statement must leave the option and product DAOs able to
 * save again. The first test builds a throwaway executable and redirects XDG_DATA_HOME, restoring
 * it in a finally block; the other tests each start from PosDatabase.Fresh().
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Veldevel.Database;
using Veldevel.Database.Model;
using Xunit;

namespace Veldevel.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Lists the sqlite_master names of one entry type, such as "table" or "view", over a
        /// connection of its own that is opened and closed here.
        /// </summary>
        private static List<string> Names(string connectionString, string type)
        {
            var names = new List<string>();
            using (var conn = new SQLiteConnection(connectionString))
            {
                conn.Open();
                using (var cmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type = '" + type + "'", conn))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read()) names.Add(reader.GetString(0));
                }
            }
            return names;
        }

        // The start's SQLite.init(): mpos.db in the local data folder named after the program (the entry assembly, here an
        // empty program made for the test, as a test run has none), with every table and report view.
        [Fact]
        public void InitCreatesEveryTableAndTheReportViews()
        {
            // A new folder for each run, so an mpos.db left by an earlier run cannot satisfy the
            // checks.
            string data = Path.Combine(Path.GetTempPath(), "vinit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // The saved assembly has only an empty static Main; its name, PosStart, is the folder
            // name the database path below expects.
            AssemblyBuilder program = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PosStart"), AssemblyBuilderAccess.Save, data);
            TypeBuilder start = program.DefineDynamicModule("PosStart", "PosStart.exe").DefineType("Start");
            start.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static).GetILGenerator().Emit(OpCodes.Ret);
            start.CreateType();
            program.SetEntryPoint(start.GetMethod("Main"));
            program.Save("PosStart.exe");
            // The old value is kept so the finally block can restore it even if Start throws,
            // leaving later tests' data folder unchanged.
            string localAppData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data); // %LOCALAPPDATA% under Mono
            try
            {
                using (var pos = new PosConfig())
                {
                    pos.Start(() => { SQLite.Instance().init(); return null; }, Path.Combine(data, "PosStart.exe"));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", localAppData);
            }
            // The database ends up in the redirected data folder, under the program's name:
            // data/PosStart/mpos.db.
            string db = "Data Source=" + Path.Combine(data, "PosStart", "mpos.db") + ";";

            var tables = Names(db, "table");
            // Each expected table is checked on its own with Contains, so extra tables do not fail
            // the test.
            foreach (var table in new[] { "tbl_system", "tbl_user", "tbl_printer", "tbl_printform", "tbl_cat", "tbl_section", "tbl_table",
                "tbl_category", "tbl_product", "tbl_option", "tbl_optiondetail", "tbl_productoptionlink", "tbl_possale", "tbl_order",
                "tbl_order_product", "tbl_order_option", "tbl_order_optiondetail", "tbl_order_payment", "tbl_deposit", "tbl_order_printrow",
                "tbl_card_cp_name", "tbl_inoutcash", "tbl_orderwait", "tbl_otherpay", "tbl_needmatchorder", "tbl_parsepattern",
                "tbl_externorder", "tbl_uploaddata", "tbl_golfstore", "tbl_golfsection", "tbl_golftable", "tbl_golfgamelist" })
            {
                Assert.Contains(table, tables);
            }
            var views = Names(db, "view");
            foreach (var view in new[] { "vw_totalsummary", "vw_receiptsummary", "vw_categorysalessummary", "vw_productsalessummary" })
            {
                Assert.Contains(view, views);
                // Selecting from each view makes the test fail when the view's query cannot run,
                // not only when the view is absent.
                using (var conn = new SQLiteConnection(db))
                {
                    conn.Open();
                    new SQLiteCommand("SELECT * FROM " + view, conn).ExecuteReader().Close();
                }
            }
        }

        [Fact]
        public void QueuedReceiptsAndExternOrdersAreListedUntilMarked()
        {
            var db = PosDatabase.Fresh();
            // a receipt is queued with an empty external-order number, an external order with its sequence
            int receipt = db.DaoUploadData.InsertUploadData("1234567890", "R-1", string.Empty, 0);
            int externOrder = db.DaoUploadData.InsertUploadData("1234567890", string.Empty, "7", 1);

            var pending = db.DaoUploadData.GetUploadList();
            // Both entries are pending before anything is marked, and the external order keeps its
            // sequence "7" as a string.
            Assert.Equal(2, pending.Count);
            Assert.Equal("7", pending.Find(u => u.Uploadseq == externOrder).Exorderseq);

            // After the receipt is marked, the external order must still appear exactly once in
            // the pending list.
            db.DaoUploadData.UpdateUploadData(receipt);
            Assert.Single(db.DaoUploadData.GetUploadList(), u => u.Uploadseq == externOrder);
        }

        // A statement that fails (a NOT NULL column left empty) leaves the Dao's shared connection closed, so the
        // option and product screens' next save still goes through.
        [Fact]
        public void AFailedStatementLeavesTheDaosConnectionUsable()
        {
            var db = PosDatabase.Fresh();
            // Leaving optionname NULL breaks its NOT NULL rule and throws. The next SetOptionInfo
            // on the same DAO must still succeed, and the table then holds just that one option,
            // since the failed insert added no row.
            Assert.ThrowsAny<SQLiteException>(() => db.DaoOption.ExcuteNonQuery("INSERT INTO tbl_option (optionname, optionhash) VALUES (NULL, 'h')"));
            db.DaoOption.SetOptionInfo(new ProductOption { Optionseq = 1, Optioncode = "O00001", Optionname = "샷", Optionhash = "h" });
            Assert.Single(db.DaoOption.GetAllTableOptionInfo());

            // Same check for products: after the failed insert, SetProductInfo must add the single
            // product that is listed.
            Assert.ThrowsAny<SQLiteException>(() => db.DaoProduct.ExcuteNonQuery("INSERT INTO tbl_product (productname) VALUES (NULL)"));
            db.DaoProduct.SetProductInfo(new Product { ProductSeq = 1, CategorySeq = 1, CategoryCode = "C00001", ProductCode = "P00001", ProductName = "아메리카노" });
            Assert.Single(db.DaoProduct.GetAllProductInfo());
        }
    }
}
