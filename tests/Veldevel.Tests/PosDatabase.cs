using System;
using System.IO;
using System.Linq;
using Veldevel.Database;
using Veldevel.Database.Dao;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Veldevel.Tests
{
    /// <summary>
    /// The POS's own database object, SQLite.Instance(), on a fresh file: every Dao it holds runs its initTable, as
    /// SQLite.init() does (init() itself names the entry assembly for the folder, and a test run has none).
    /// A test that needs the POS database calls Fresh() to start from empty tables.
    /// </summary>
    public static class PosDatabase
    {
        /// <summary>
        /// Static and changed by every Fresh() call, which is why the assembly turns off parallel
        /// tests.
        /// </summary>
        public static string ConnectionString { get; private set; }

        public static SQLite Fresh()
        {
            // A new folder per call, so no rows carry over from one test to the next.
            string folder = Path.Combine(Path.GetTempPath(), "vpos-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ConnectionString = "Data Source=" + Path.Combine(folder, "mpos.db") + ";";
            SQLite db = SQLite.Instance();
            // Every IDao property is found by reflection, so a Dao added to SQLite is initialised
            // here without editing this code.
            foreach (var property in typeof(SQLite).GetProperties().Where(p => typeof(IDao).IsAssignableFrom(p.PropertyType)))
            {
                ((IDao)property.GetValue(db)).initTable(ConnectionString);
            }
            return db;
        }
    }
}
