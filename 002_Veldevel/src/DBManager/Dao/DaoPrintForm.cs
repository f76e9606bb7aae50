/*
 * Keeps print form rows (a type, a detail type, use and bold flags and a font size) in the SQLite
 * table tbl_printform. initTable must run first: it creates and seeds the table and stores a
 * connection whose only later use is to supply its ConnectionString. Every other database call
 * opens its own SQLiteConnection from that string and closes it when done. Reads go through
 * ExcuteQuerySelect, which maps rows to PrintForm objects. Writes either change the display flags
 * of one matched row or replace whole rows keyed by printformseq.
 */
using Veldevel.Database.Model;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    public class DaoPrintForm : IDao
    {
        /// <summary>
        /// Set by initTable and afterwards used only for its ConnectionString. While it is null,
        /// the methods that check it skip their work, but SetPrintFormInfo and SetPrintFormListInfo
        /// do not check it and throw a NullReferenceException.
        /// </summary>
        private SQLiteConnection _connection;
        public int trycount = 0;

        /// <summary>
        /// Sends CREATE TABLE and the seeding INSERT as one command text; System.Data.SQLite runs
        /// both statements in one ExecuteNonQuery. Any exception is only printed to the console,
        /// and _connection keeps whatever object was assigned before the failure.
        /// </summary>
        public void initTable(string connStr)
        {
            // AUTOINCREMENT on printformseq makes SQLite hand out keys above the largest one ever
            // used, so keys of deleted rows are not reused.
            var builder = "CREATE TABLE IF NOT EXISTS tbl_printform (\r\n" +

                        "\t\t\t\t\tprintformseq\t\t\tINTEGER NOT NULL,\t\t\t-- 순번\r\n" +
                        "\t\t\t\t\tprintformtype\t\t\tINTEGER NOT NULL DEFAULT 1,\t-- 출력물 타입\r\n" +
                        "\t\t\t\t\tprintformdetailtype\t\tINTEGER NOT NULL DEFAULT 0,\t-- 출력항목 타입\r\n" +
                        "\t\t\t\t\tuseflag\t\t\t\t\tINTEGER NOT NULL DEFAULT 1,\t-- 사용여부\r\n" +
                        "\t\t\t\t\tboldflag\t\t\t\tINTEGER NOT NULL DEFAULT 0,\t-- 강조여부\r\n" +
                        "\t\t\t\t\tfontsize\t\t\t\tINTEGER NOT NULL DEFAULT 0,\t-- 폰트크기\r\n" +
                        "\t\t\t\t\tadd_date\t\t\t\tTEXT,\t\t\t\t\t\t-- 등록일자 yyyy-MM-dd hh:mm:ss\r\n" +
                        "\t\t\t\t\tmod_date\t\t\t\tTEXT,\t\t\t\t\t\t-- 수정일자 yyyy-MM-dd hh:mm:ss\r\n" +
                        "\t\t\t\t\tPRIMARY KEY(printformseq AUTOINCREMENT)); ";

            // Seeds nine rows with fixed keys 1 to 9, but only while the table has no rows at all,
            // so calling initTable again adds nothing. Quoted values such as '0' are stored as
            // integers through the INTEGER column affinity. useflag and boldflag take their
            // defaults 1 and 0, mod_date stays NULL, and only row 7 gets fontsize 2.
            builder += "INSERT INTO tbl_printform (printformseq, printformtype, printformdetailtype, fontsize, add_date)\r\n" +
                        "                                    SELECT *\r\n" +
                        "                                      FROM (\r\n" +
                        "                                             SELECT 1, '0', '0', '0', DATETIME('now', 'localtime') \r\n" +
                        "                                              UNION ALL\r\n" +
                        "                                             SELECT 2, '0', '4', '0', DATETIME('now', 'localtime')\r\n" +
                        "                                             UNION ALL\r\n" +
                        "                                             SELECT 3, '1', '1', '0', DATETIME('now', 'localtime')\r\n" +
                        "                                             UNION ALL\r\n" +
                        "                                             SELECT 4, '1', '2', '0', DATETIME('now', 'localtime')\r\n" +
                        "                                             UNION ALL\r\n" +
                        "                                             SELECT 5, '1', '0', '0', DATETIME('now', 'localtime')\r\n" +
                        "                                             UNION ALL\r\n" +
                        "                                             SELECT 6, '1', '3', '0', DATETIME('now', 'localtime')\r\n" +
                        "                                             UNION ALL\r\n" +
                        "                                             SELECT 7, '0', '5', '2', DATETIME('now', 'localtime')\r\n" +
                        "                                             UNION ALL\r\n" +
                        "                                             SELECT 8, '0', '6', '0',  DATETIME('now', 'localtime')\r\n" +
                        "                                             UNION ALL\r\n" +
                        "                                             SELECT 9, '0', '7', '0', DATETIME('now', 'localtime')\r\n" +
                        "                                          ) AS temp\r\n" +
                        "                                    WHERE NOT EXISTS (\r\n" +
                        "                                                    SELECT 1 FROM tbl_printform\r\n" +
                        "                                                    );";
                        
            try
            {
                _connection = new SQLiteConnection(connStr);
                
                if (_connection != null)
                {
                    _connection.Open();

                    using (var command = new SQLiteCommand(builder, _connection))
                        command.ExecuteNonQuery();

                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"An error occurred while initializing the table: {ex.Message}");
            }
        }

        /// <summary>
        /// Uses DROP TABLE without IF EXISTS, so a missing table raises an SQLiteException that
        /// nothing here catches. Does nothing when initTable has not run.
        /// </summary>
        public void deleteTable()
        {
            var query = "DROP TABLE tbl_printform;";

            if(_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();

                using (var command = new SQLiteCommand(query, newConnection))
                    command.ExecuteNonQuery();

                newConnection.Close();
            }
        }

        /// <summary>
        /// Returns every row in key order, or null when initTable has not run.
        /// </summary>
        public List<PrintForm> GetPrintFormsInfoAll()
        {
            var strQuery = "";

            strQuery = "SELECT * FROM tbl_printform ORDER BY printformseq ASC";

            return ExcuteQuerySelect(strQuery);
        }

        /// <summary>
        /// The flag is written as a quoted literal, but the INTEGER affinity of printformtype makes
        /// '1' equal 1. With the seed rows, 1 returns keys 3, 4, 5 and 6, and 0 returns keys 1, 2,
        /// 7, 8 and 9.
        /// </summary>
        public List<PrintForm> GetPrintFormsInfo(int printformtypeflag)
        {
            var strQuery = "";

            strQuery = "SELECT * FROM tbl_printform WHERE ";
            strQuery += string.Format("printformtype = '{0}' ORDER BY printformseq ASC", printformtypeflag);

            return ExcuteQuerySelect(strQuery);
        }


        /// <summary>
        /// Returns null when _connection is null, and an empty list when the query matches nothing.
        /// Columns are read by name, so the query must return every tbl_printform column, as SELECT
        /// * does. A NULL date reads as an empty string, so seeded rows have Mod_date "".
        /// </summary>
        public List<PrintForm> ExcuteQuerySelect(string strQuery)
        {
            List<PrintForm> list = null;

            if (_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();

                using (var command = new SQLiteCommand(strQuery, newConnection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        list = new List<PrintForm>();

                        while (reader.Read())
                        {
                            PrintForm item = new PrintForm()
                            {
                                Printformseq = Convert.ToInt32(reader["printformseq"]),
                                Printformtype = Convert.ToInt32(reader["printformtype"]),
                                Printformdetailtype = Convert.ToInt32(reader["printformdetailtype"]),
                                Useflag = Convert.ToInt32(reader["useflag"]),
                                Boldflag = Convert.ToInt32(reader["boldflag"]),
                                Fontsize = Convert.ToInt32(reader["fontsize"]),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString()
                            };

                            list.Add(item);
                        }
                    }
                }

                newConnection.Close();
            }

            return list;
        }

        /// <summary>
        /// Inserts nine rows with the same type and detail pairs, in the same order, as the seed in
        /// initTable. It leaves out printformseq, so AUTOINCREMENT picks the keys, for example 10
        /// to 18 right after the seed. It does not check whether the table already has rows, and
        /// fontsize always takes the default 0.
        /// </summary>
        public void MakePrintFormDefaultData()
        {
            var query = "INSERT INTO tbl_printform (printformtype, printformdetailtype, add_date) VALUES ";
            var orderDepartmentFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 0, 0);
            var orderUnitFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 0, 4);
            var reciptHeaderFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 1, 1);
            var reciptFooterFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 1, 2);
            var reciptTableFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 1, 0);
            var reciptTableBottomFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 1, 3);
            var orderProductFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 0, 5);
            var orderModifierFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 0, 6);
            var oderQrFlag = query + string.Format("('{0}','{1}', DATETIME('now', 'localtime'))", 0, 7);
            

            // Each INSERT commits on its own, and the empty catch hides every error, so a failure
            // partway through keeps the rows already written.
            try
            {

                if (_connection != null)
                {
                    SQLiteConnection newConnection = null;

                    newConnection = new SQLiteConnection(_connection.ConnectionString);
                    newConnection.Open();

                    using (var command = new SQLiteCommand(orderDepartmentFlag, newConnection))
                        command.ExecuteNonQuery();

                    using (var command = new SQLiteCommand(orderUnitFlag, newConnection))
                        command.ExecuteNonQuery();

                    using (var command = new SQLiteCommand(reciptHeaderFlag, newConnection))
                        command.ExecuteNonQuery();

                    using (var command = new SQLiteCommand(reciptFooterFlag, newConnection))
                        command.ExecuteNonQuery();

                    using (var command = new SQLiteCommand(reciptTableFlag, newConnection))
                        command.ExecuteNonQuery();

                    using (var command = new SQLiteCommand(reciptTableBottomFlag, newConnection))
                        command.ExecuteNonQuery();

                    using (var command = new SQLiteCommand(orderProductFlag, newConnection))
                        command.ExecuteNonQuery();

                    using (var command = new SQLiteCommand(orderModifierFlag, newConnection))
                        command.ExecuteNonQuery();

                    using (var command = new SQLiteCommand(oderQrFlag, newConnection))
                        command.ExecuteNonQuery();

                    newConnection.Close();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Changes only useflag, boldflag and fontsize, and stamps mod_date; add_date is left as it
        /// was. The row must match printformseq, printformtype and printformdetailtype all at once.
        /// If any of them differs, no row changes and no error is raised.
        /// </summary>
        public void UpdatePrintFormData(PrintForm printForm)
        {

            if (_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();

                var query = "UPDATE tbl_printform SET " + string.Format("useflag = '{0}' , boldflag = '{1}', fontsize = '{2}', mod_date = DATETIME('now', 'localtime')", printForm.Useflag, printForm.Boldflag, printForm.Fontsize);
                    query += string.Format(" WHERE  printformseq = '{0}' AND printformtype = '{1}' AND printformdetailtype = '{2}'", printForm.Printformseq, printForm.Printformtype, printForm.Printformdetailtype);

                using (var command = new SQLiteCommand(query, newConnection))
                    command.ExecuteNonQuery();

                    newConnection.Close();
            }
        }

        /// <summary>
        /// INSERT OR REPLACE keyed by printformseq removes any row with that key and writes a new
        /// one, so every column comes from the argument. Dates go in as parameters, and a null date
        /// is stored as an empty string rather than NULL.
        /// </summary>
        public void SetPrintFormInfo(PrintForm printForm)
        {
            SQLiteConnection newConnection = null;
            newConnection = new SQLiteConnection(_connection.ConnectionString);
            newConnection.Open();

            var query = "INSERT OR REPLACE INTO tbl_printform (printformseq,  printformtype, printformdetailtype, useflag, boldflag, fontsize, add_date , mod_date) VALUES  ";
            query += string.Format("('{0}','{1}','{2}','{3}','{4}','{5}',@add_date,@mod_date)",
                printForm.Printformseq,
                printForm.Printformtype,
                printForm.Printformdetailtype,
                printForm.Useflag,
                printForm.Boldflag,
                printForm.Fontsize);

            using (var command = new SQLiteCommand(query, newConnection))
            {
                command.Parameters.AddWithValue("@add_date", printForm.Add_date ?? string.Empty);
                command.Parameters.AddWithValue("@mod_date", printForm.Mod_date ?? string.Empty);
                command.ExecuteNonQuery();
            }

            newConnection.Close();
        }

        /// <summary>
        /// Writes the whole list as one multi-row INSERT OR REPLACE. An empty list returns before
        /// any connection is opened.
        /// </summary>
        public void SetPrintFormListInfo(List<PrintForm> printFormList)
        {
            if (printFormList.Count == 0)
                return;

            SQLiteConnection newConnection = null;

            newConnection = new SQLiteConnection(_connection.ConnectionString);
            newConnection.Open();

            var query = "INSERT OR REPLACE INTO tbl_printform (printformseq,  printformtype, printformdetailtype, useflag, boldflag, fontsize, add_date , mod_date) VALUES  ";
            var index = 0;

            foreach (PrintForm item in printFormList)
            {
                // Each row gets its own numbered date parameters. Two items produce
                // "('..',@add_date0,@mod_date0),('..',@add_date1,@mod_date1)," with a trailing
                // comma.
                query += string.Format("('{0}','{1}','{2}','{3}','{4}','{5}',@add_date{6},@mod_date{6}),",
                     item.Printformseq,
                     item.Printformtype,
                     item.Printformdetailtype,
                     item.Useflag,
                     item.Boldflag,
                     item.Fontsize,
                     index);
                index++;
            }

            // Removes that trailing comma; the list is not empty at this point, so at least one
            // row remains.
            if (query.Length > 0)
                query = query.Remove(query.Length - 1);

            using (var command = new SQLiteCommand(query, newConnection))
            {
                // Restarting at 0 makes the parameter names match the placeholders built above,
                // item for item.
                index = 0;

                foreach (PrintForm item in printFormList)
                {
                    command.Parameters.AddWithValue("@add_date" + index, item.Add_date ?? string.Empty);
                    command.Parameters.AddWithValue("@mod_date" + index, item.Mod_date ?? string.Empty);
                    index++;
                }

                // Being a single statement, it writes either all rows or, on error, none. When two
                // items share a printformseq, the later one replaces the earlier.
                command.ExecuteNonQuery();
            }

            newConnection.Close();
        }
    }
}
