using System;
using System.IO;

namespace Veldevel.Tests
{
    /// <summary>A fresh SQLite file in a temporary folder, removed afterwards.</summary>
    public sealed class TempDatabase : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "vtest-" + Guid.NewGuid().ToString("N"));

        public string ConnectionString => "Data Source=" + Path.Combine(Folder, "mpos.db") + ";Version=3;";

        public TempDatabase() { Directory.CreateDirectory(Folder); }

        public void Dispose()
        {
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
