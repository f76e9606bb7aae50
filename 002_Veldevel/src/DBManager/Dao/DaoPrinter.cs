/*
 * Keeps printer records (name, port, baud rate, type, order and receipt print flags, use and
 * delete flags) in the SQLite table tbl_printer. initTable must run first; it creates the table
 * and stores the connection. Most methods then open a fresh connection from that connection's
 * string, but GetPrinterListData(Object) opens the stored connection itself. Deletion is soft:
 * UpdateDeleteFlagPrinterData sets deleteflag to 1, and only GetPrinterListData(Object) leaves
 * such rows out. Reads come back either as PrinterItem objects with bool flags and an owner, or
 * through ExcuteQuerySelect as Printer objects with the flags kept as integers.
 */
using Veldevel.Common;
using Veldevel.Database.Model;
using EVTELIN.Common.Printing;
using EVTELIN.Items;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
    public class DaoPrinter : IDao
    {
        /// <summary>
        /// Assigned by initTable. It is opened directly by GetPrinterListData(Object), and the
        /// other methods only read its ConnectionString. While it is null, every method except
        /// SetPrinterInfo's callers does nothing.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// Creates the table only and adds no rows. Any exception is only printed to the console.
        /// </summary>
        public void initTable(string connStr)
        {
            var builder = "CREATE TABLE IF NOT EXISTS tbl_printer (\r\n" +
                        "\t\t\t\t\tprinterseq\t\t\t\tINTEGER NOT NULL,\t-- 프린터순번\r\n" +
                        "\t\t\t\t\tprintername\t\t\t\tTEXT NOT NULL,\t\t-- 프린터명\r\n" +
                        "\t\t\t\t\tprinterport\t\t\t\tTEXT NOT NULL,\t\t-- 프린터포트\r\n" +
                        "\t\t\t\t\tbaudrate\t\t\t\tINTEGER NOT NULL,\t-- 전송속도\r\n" +
                        "\t\t\t\t\tprintertype             INTEGER NOT NULL DEFAULT 0,\t-- 프린터 타입\r\n" +
                        "\t\t\t\t\tprintorder\t\t\t\tINTEGER\tNOT NULL DEFAULT 1,\t-- 주방주문서출력여부\r\n" +
                        "\t\t\t\t\tprintreceipt\t\t\tINTEGER\tNOT NULL DEFAULT 1,\t-- 영수증출력여부\r\n" +
                        "\t\t\t\t\tuseflag\t\t\t\t\tINTEGER\tNOT NULL DEFAULT 1,\t-- 사용여부\r\n" +
                        "\t\t\t\t\tdeleteflag\t\t\t\tINTEGER\tNOT NULL DEFAULT 0,\t-- 삭제여부\r\n" +
                        "\t\t\t\t\tadd_date\t\t\t\tTEXT,\t\t\t\t-- 등록일자 yyyy-MM-dd hh:mm:ss\r\n" +
                        "\t\t\t\t\tmod_date\t\t\t\tTEXT,\t\t\t\t-- 수정일자 yyyy-MM-dd hh:mm:ss\r\n" +
                        "\t\t\t\t\tPRIMARY KEY(printerseq AUTOINCREMENT)); ";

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
        /// Drops the table along with any soft-deleted rows. A missing table raises an
        /// SQLiteException that is not caught here.
        /// </summary>
        public void deleteTable()
        {
            var query = "DROP TABLE tbl_printer;";

            if (_connection != null)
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
        /// Name and port go in as parameters, and the numeric fields are formatted into the SQL.
        /// printerseq is omitted, so AUTOINCREMENT assigns it, and useflag and deleteflag take
        /// their defaults 1 and 0. Returns the new key, or 0 when initTable has not run.
        /// </summary>
        public int InsertPrinterData(string printername, string printerport, int baudrate, int printertype, int printorder, int printreceipt)
        {
            var query = "INSERT INTO tbl_printer (printername, printerport, baudrate, printertype, printorder, printreceipt, add_date) VALUES  ";
            query += string.Format("(@printername,@printerport,'{0}','{1}','{2}','{3}', DATETIME('now', 'localtime'))",
                baudrate,
                printertype,
                printorder,
                printreceipt);

            var lastInsertRow = 0;

            if (_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();

                using (var command = new SQLiteCommand(query, newConnection))
                {
                    command.Parameters.AddWithValue("@printername", printername ?? string.Empty);
                    command.Parameters.AddWithValue("@printerport", printerport ?? string.Empty);
                    command.ExecuteNonQuery();
                    // LastInsertRowId belongs to the connection that inserted, so it must be read
                    // from newConnection before Close. The long value is narrowed to int.
                    lastInsertRow = (int)newConnection.LastInsertRowId;
                }

                newConnection.Close();
            }

            return lastInsertRow;
        }

        /// <summary>
        /// Overwrites name, port, baud rate, type and both print flags of the row with this
        /// printerseq, and stamps mod_date. useflag, deleteflag and add_date stay unchanged, and an
        /// unknown key changes nothing.
        /// </summary>
        public void UpdatePrinterData(int printerseq, string printername, string printerport, int baudrate, int printertype, int printorder, int printreceipt)
        {
            if (_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();

                var query = string.Format("UPDATE tbl_printer ");
                    query += string.Format(" SET  printerport = @printerport, printername = @printername, baudrate = '{0}', printertype = '{1}', printorder = '{2}', printreceipt = '{3}', mod_date = DATETIME('now', 'localtime')", baudrate, printertype, printorder, printreceipt);
                    query += string.Format(" WHERE printerseq  = '{0}'", printerseq);

                using (var command = new SQLiteCommand(query, newConnection))
                {
                    command.Parameters.AddWithValue("@printerport", printerport ?? string.Empty);
                    command.Parameters.AddWithValue("@printername", printername ?? string.Empty);
                    command.ExecuteNonQuery();
                }

                newConnection.Close();
            }
        }

        /// <summary>
        /// Changes only useflag and mod_date of one printer.
        /// </summary>
        public void UpdateUseFlagPrinterData(int printerseq, int useflag)
        {
            if (_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();

                var query = "UPDATE tbl_printer   ";
                    query += string.Format(" SET useflag = '{0}', mod_date = DATETIME('now', 'localtime')", useflag);
                    query += string.Format(" WHERE printerseq = '{0}' ", printerseq);

                using (var command = new SQLiteCommand(query, newConnection))
                    command.ExecuteNonQuery();

                newConnection.Close();
            }
        }

        /// <summary>
        /// Marks the printer deleted but keeps its row. The row stays visible to
        /// GetPrinterListData() and GetUploadPrinterListData; only SetPrinterInfo with DeleteFlag 0
        /// can mark it undeleted again.
        /// </summary>
        public void UpdateDeleteFlagPrinterData(int printerseq)
        {
            if (_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();

                var query = "UPDATE tbl_printer   ";
                query += string.Format(" SET deleteflag = '1', mod_date = DATETIME('now', 'localtime') ");
                query += string.Format(" WHERE printerseq = '{0}' ", printerseq);

                using (var command = new SQLiteCommand(query, newConnection))
                    command.ExecuteNonQuery();

                newConnection.Close();
            }
        }

        /// <summary>
        /// Unlike the other reads, this opens the shared _connection and closes it again, so the
        /// connection ends in the closed state initTable leaves it in. Rows with deleteflag 1 are
        /// skipped. Returns an empty collection, not null, when initTable has not run.
        /// </summary>
        public ObservableCollection<PrinterItem> GetPrinterListData(Object ob)
        {
            var list = new ObservableCollection<PrinterItem>();

            if (_connection != null)
            {
                _connection.Open();

                using (var command = new SQLiteCommand("SELECT * FROM tbl_printer " +
                                                        string.Format("WHERE deleteflag = '0'"), _connection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            PrinterItem item = new PrinterItem()
                            {
                                PrinterSeq = Convert.ToInt32(reader["printerseq"]),
                                PrinterName = reader["printername"].ToString(),
                                PrinterPort = reader["printerport"].ToString(),
                                BaudRate = reader["baudrate"].ToString(),
                                PrinterType = Convert.ToInt32(reader["printertype"]),
                                PrinterCommand = ((PrinterType)Convert.ToInt32(reader["printertype"])).ToString(),
                                PrintOrderSheet = CommonUtil.MakeIntStringTobool(reader["printorder"].ToString()),
                                PrintReceipt = CommonUtil.MakeIntStringTobool(reader["printreceipt"].ToString()),
                                UseFlag = CommonUtil.MakeIntStringTobool(reader["useflag"].ToString()),
                                DeleteFlag = CommonUtil.MakeIntStringTobool(reader["deleteflag"].ToString()),
                                Add_date = reader["add_date"].ToString(),
                                Mod_date = reader["mod_date"].ToString(),
                                Owner = ob
                            };

                            list.Add(item);
                        }
                    }
                }

                _connection.Close();
            }

            return list;
        }
        /// <summary>
        /// Returns all printers, soft-deleted ones included, in no guaranteed order.
        /// </summary>
        public List<Printer> GetPrinterListData()
        {
            var strQuery = "";

            strQuery = "SELECT * FROM tbl_printer ";

            return ExcuteQuerySelect(strQuery);
        }

        /// <summary>
        /// printerseq is the primary key, so the list holds at most one printer. It is null when
        /// initTable has not run.
        /// </summary>
        public List<Printer> GetUploadPrinterListData(int printerseq)
        {
            var strQuery = "";

            strQuery = "SELECT * FROM tbl_printer   ";
            strQuery += string.Format(" WHERE printerseq = '{0}' ",printerseq);

            return ExcuteQuerySelect(strQuery);
        }

        /// <summary>
        /// INSERT OR REPLACE keyed by PrinterSeq replaces the whole row, add_date included.
        /// BaudRate is a string parameter; INTEGER affinity stores numeric text such as "9600" as
        /// an integer and keeps any other text as text. Null strings are stored as empty strings.
        /// </summary>
        public void SetPrinterInfo(Printer item)
        {

            if (_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();


                var query = "INSERT OR REPLACE INTO tbl_printer (printerseq, printername, printerport, baudrate, printertype, printorder, printreceipt, useflag, deleteflag, add_date, mod_date) VALUES  ";
                query += string.Format("('{0}',@printername,@printerport,@baudrate,'{1}','{2}','{3}','{4}','{5}',@add_date,@mod_date)",
                    item.PrinterSeq,
                    item.PrinterType,
                    item.PrintOrder,
                    item.PrintReceipt,
                    item.UseFlag,
                    item.DeleteFlag);

                using (var command = new SQLiteCommand(query, newConnection))
                {
                    command.Parameters.AddWithValue("@printername", item.PrinterName ?? string.Empty);
                    command.Parameters.AddWithValue("@printerport", item.PrinterPort ?? string.Empty);
                    command.Parameters.AddWithValue("@baudrate", item.BaudRate ?? string.Empty);
                    command.Parameters.AddWithValue("@add_date", item.Add_date ?? string.Empty);
                    command.Parameters.AddWithValue("@mod_date", item.Mod_date ?? string.Empty);
                    command.ExecuteNonQuery();
                }

                newConnection.Close();
            }
        }

        /// <summary>
        /// Returns null when _connection is null, and an empty list when nothing matches. Columns
        /// are read by name, so the query must return every tbl_printer column; a NULL date reads
        /// back as an empty string.
        /// </summary>
        public List<Printer> ExcuteQuerySelect(string strQuery)
        {
            List<Printer> list = null;

            if (_connection != null)
            {
                SQLiteConnection newConnection = null;

                newConnection = new SQLiteConnection(_connection.ConnectionString);
                newConnection.Open();

                using (var command = new SQLiteCommand(strQuery, newConnection))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        list = new List<Printer>();

                        while (reader.Read())
                        {
                            Printer item = new Printer()
                            {
                                PrinterSeq = Convert.ToInt32(reader["printerseq"]),
                                PrinterName = reader["printername"].ToString(),
                                PrinterPort = reader["printerport"].ToString(),
                                BaudRate = reader["baudrate"].ToString(),
                                PrinterType = Convert.ToInt32(reader["printertype"]),
                                PrintOrder = Convert.ToInt32(reader["printorder"]),
                                PrintReceipt = Convert.ToInt32(reader["printreceipt"]),
                                UseFlag = Convert.ToInt32(reader["useflag"]),
                                DeleteFlag = Convert.ToInt32(reader["deleteflag"]),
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
    }
}
