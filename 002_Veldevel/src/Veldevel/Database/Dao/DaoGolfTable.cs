/*
 * Keeps the rows of tbl_golftable in a SQLite database, one per room or table, and maps them to
 * GolfTable objects. Each row holds a section link, a layout position and size, flags and live
 * game state. initTable must run first: it creates the table and stores a connection, and every
 * other method reuses that connection's string to open, use and close a fresh connection per call.
 * Reads go through ExcuteQuerySelect and writes through ExcuteNonQuery, and both accept SQLite
 * parameters built by CreateParameter. UdateTableInfo inserts or updates one room from a
 * TableInfo, UpdateRoomStatus stores its game state, and SetTableListInfo writes a whole list in
 * one statement.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
	public class DaoGolfTable : IDao
	{

		/// <summary>
		/// Assigned only in initTable and afterwards read only for its ConnectionString; while it
		/// is null, every query returns null and every write returns 0 without touching the
		/// database.
		/// </summary>
		private SQLiteConnection _connection;

		/// <summary>
		/// Creates tbl_golftable if it is absent and keeps the connection for later calls; any
		/// exception is written to the console and swallowed, so callers get no error from this
		/// method.
		/// </summary>
		public void initTable(string connStr)
		{
			// tableseq is the AUTOINCREMENT key, location and size are stored as text, and the
			// flag, status and count columns have defaults so an INSERT may leave them out.
			string qur = @"CREATE TABLE IF NOT EXISTS tbl_golftable (
					tableseq		INTEGER NOT NULL,				-- 순번
					sectionseq		INTEGER NOT NULL,				-- 구역순번
					sectioncode		TEXT NOT NULL,					-- 구역코드
					tablecode		TEXT NOT NULL,					-- 테이블코드
					tablename		TEXT NOT NULL,					-- 테이블명
					tablesort		INTEGER NOT NULL,				-- 테이블순번
					locationx		TEXT NOT NULL,					-- 테이블x좌표
					locationy		TEXT NOT NULL,					-- 테이블y좌표
					width   		TEXT NOT NULL,					-- 테이블가로길이
					height  		TEXT NOT NULL,					-- 테이블세로길이
					useflag			INTEGER	NOT NULL DEFAULT 1,		-- 사용여부
					lockflag	    INTEGER	NOT NULL DEFAULT 1,		-- 잠김여부
					ispaid			INTEGER	NOT NULL DEFAULT 0,		-- 결제여부
					roomstatus		INTEGER NOT NULL DEFAULT 0,		-- 룸상태
					statusmessage	TEXT,							-- 룸메시지
					coursename		TEXT,							-- 코스명
					holenumber		INTEGER NOT NULL DEFAULT 0,		-- 홀번호
					usercount		INTEGER NOT NULL DEFAULT 0,		-- 이용인원
					practicetime	INTEGER NOT NULL DEFAULT 0,		-- 연습시간
					add_date		TEXT,							-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date		TEXT,							-- 수정일자 yyyy-MM-dd hh:mm:ss
					FOREIGN KEY(sectionseq) REFERENCES tbl_golfsection(sectionseq),
					PRIMARY KEY(tableseq AUTOINCREMENT)); ";
			try
			{
				_connection = new SQLiteConnection(connStr);
				if (_connection != null)
				{
					_connection.Open();
					using (SQLiteCommand cmd = new SQLiteCommand(qur, _connection))
					{
						cmd.ExecuteNonQuery();
					}
					// 닫기
					_connection.Close();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
			}
		}

		/// <summary>
		/// Drops the table outright; SQLite raises an error if the table does not exist, and
		/// nothing here catches it.
		/// </summary>
		public void deleteTable()
		{
			if (_connection != null)
			{
				SQLiteConnection sqlite_connection = null;
				sqlite_connection = new SQLiteConnection(_connection.ConnectionString);
				// 열기
				sqlite_connection.Open();
				using (SQLiteCommand cmd = new SQLiteCommand("DROP TABLE tbl_golftable;", sqlite_connection))
				{
					cmd.ExecuteNonQuery();
				}
				sqlite_connection.Close();
			}
		}

		public List<GolfTable> GetAllTableInfo()
		{
			string qur = @"SELECT * FROM tbl_golftable;";
			return ExcuteQuerySelect(qur);
		}

		public List<GolfTable> GetTableInfoByTableSeq(int tableSeq)
		{
			// Returns a list although tableseq is the key, so the list holds at most one row.
			string qur = string.Format(@"SELECT * FROM tbl_golftable WHERE tableseq = '{0}';", tableSeq);
			return ExcuteQuerySelect(qur);
		}

		/// <summary>
		/// Soft disable: the row stays and only useflag becomes 0, which hides it from the "Used"
		/// and by-name queries. Returns the number of rows changed.
		/// </summary>
		public int SetTableDisable(int tableSeq)
		{
			string qur = string.Format(@"UPDATE tbl_golftable SET useflag = 0 WHERE tableseq = {0};", tableSeq);
			return ExcuteNonQuery(qur);
		}

		/// <summary>
		/// Renumbers a room's primary key and returns 1 if the old number existed, 0 otherwise; if
		/// newTableSeq is already taken, the key constraint makes the update fail.
		/// </summary>
		public int SetTableSeq(int tableSeq, int newTableSeq)
		{
			string qur = string.Format(@"UPDATE tbl_golftable SET tableseq = {1} WHERE tableseq = {0};", tableSeq, newTableSeq);
			return ExcuteNonQuery(qur);
		}

		/// <summary>
		/// The join with tbl_golfsection keeps only rooms whose section has deleteflag '0';
		/// disabled rooms are still returned.
		/// </summary>
		public List<GolfTable> GetTableInfoBySectionSeq(string strSectionSeq)
		{
			string qur = @"SELECT A.* FROM tbl_golftable A, tbl_golfsection B WHERE A.sectionseq = B.sectionseq " +
				" AND A.sectionseq = @sectionseq AND B.deleteflag = '0';";
			return ExcuteQuerySelect(qur, CreateParameter("@sectionseq", strSectionSeq));
		}

		/// <summary>
		/// Same as GetTableInfoBySectionSeq, but it also keeps only rooms with useflag 1.
		/// </summary>
		public List<GolfTable> GetTableInfoBySectionSeqUsed(string strSectionSeq)
		{
			string qur = @"SELECT A.* FROM tbl_golftable A, tbl_golfsection B WHERE A.sectionseq = B.sectionseq " +
				" AND A.sectionseq = @sectionseq AND A.useflag ='1' AND B.deleteflag = '0';";
			return ExcuteQuerySelect(qur, CreateParameter("@sectionseq", strSectionSeq));
		}

		/// <summary>
		/// Finds enabled rooms with exactly this name in sections that are not deleted; an empty
		/// sectionName searches every section. Unlike ExcuteQuerySelect it also reads sectionname
		/// from the join, and it leaves the game-state fields unset.
		/// </summary>
		public List<GolfTable> GetTablesByTableName(string tableName, string sectionName)
		{
			List<GolfTable> sectionList = null;
			if (_connection != null)
			{
				SQLiteConnection sqlite_connection = null;
				sqlite_connection = new SQLiteConnection(_connection.ConnectionString);
				// 열기
				sqlite_connection.Open();

				string strQuery = @"SELECT * FROM tbl_golftable A, tbl_golfsection B";
				strQuery += @" WHERE A.sectionseq = B.sectionseq AND B.deleteflag = '0' ";

				strQuery += @" AND A.useflag = '1' AND A.tablename = @tablename";

				// The clause and its parameter are added under the same test, so they stay in
				// step.
				if (sectionName != "")
				{
					strQuery += @" AND B.sectionname = @sectionname";
				}

				using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlite_connection))
				{
					cmd.Parameters.Add(CreateParameter("@tablename", tableName));
					if (sectionName != "")
					{
						cmd.Parameters.Add(CreateParameter("@sectionname", sectionName));
					}

					using (SQLiteDataReader reader = cmd.ExecuteReader())
					{
						sectionList = new List<GolfTable>();
						while (reader.Read())
						{
							GolfTable _section = new GolfTable()
							{
								TableSeq = Convert.ToInt32(reader["tableseq"]),
								SectionSeq = Convert.ToInt32(reader["sectionseq"])
								,
								SectionCode = reader["sectioncode"].ToString(),
								SectionName = reader["sectionname"].ToString(),
								TableCode = reader["tablecode"].ToString(),
								TableName = reader["tablename"].ToString(),
								TableSort = Convert.ToInt32(reader["tablesort"]),
								LocationX = reader["locationx"].ToString(),
								LocationY = reader["locationy"].ToString(),
								Width = reader["width"].ToString(),
								Height = reader["height"].ToString(),
								Add_date = reader["add_date"].ToString(),
								Mod_date = reader["mod_date"].ToString(),
								Useflag = Convert.ToInt32(reader["useflag"]),
								Lockflag = Convert.ToInt32(reader["lockflag"])
							};
							sectionList.Add(_section);
						}
					}
				}
				sqlite_connection.Close();
			}
			return sectionList;
		}

		/// <summary>
		/// Returns the highest tableseq, or 0 for an empty table because of COALESCE.
		/// </summary>
		public long GetMaxTableSeq()
		{
			string query = string.Format("SELECT COALESCE(MAX(CAST(tableseq AS INTEGER)), 0) FROM tbl_golftable");
			return SQLite.Instance().ExecuteScalar(query, _connection);
		}

		/// <summary>
		/// A TableSeq of 0 means a new room and takes the INSERT branch; any other value updates
		/// that row. Returns the affected row count.
		/// </summary>
		public int UdateTableInfo(TableInfo TableModel)
		{
			string qur = string.Empty;
			SQLiteParameter[] parameters;
			if (TableModel.TableSeq == 0)
			{
				// The new room's number is max+1. With a max of 7, @tableseq is 8, so tablecode
				// becomes 'G00008' and tablename becomes 8, while tableseq itself is left to
				// AUTOINCREMENT; TableModel.TableName is not used on insert.
				long tableSeq = GetMaxTableSeq();
				qur = @"INSERT INTO tbl_golftable
			                            (sectionseq, sectioncode, tablecode, tablename, tablesort, locationx, locationy, useflag, width, height, add_date, mod_date)
			                            VALUES( @sectionseq, @sectioncode, printf('G%05d', @tableseq)
			                            , @tableseq, @tablesort, @locationx, @locationy, @useflag, @width, @height, datetime('now', 'localtime'), datetime('now', 'localtime'));";
				parameters = new SQLiteParameter[]
				{
					CreateParameter("@sectionseq", TableModel.SectionSeq),
					CreateParameter("@sectioncode", TableModel.SectionCode),
					CreateParameter("@tableseq", tableSeq + 1),
					CreateParameter("@tablesort", TableModel.TableSort),
					CreateParameter("@locationx", TableModel.LocationX),
					CreateParameter("@locationy", TableModel.LocationY),
					CreateParameter("@useflag", TableModel.Useflag),
					CreateParameter("@width", TableModel.Width),
					CreateParameter("@height", TableModel.Height)
				};
			}
			//UPDATE
			else
			{
				// mod_date is refreshed on every update, while add_date keeps its earlier value.
				qur = @"UPDATE tbl_golftable
			                            SET sectionseq = @sectionseq, sectioncode = @sectioncode, tablecode = @tablecode, tablename = @tablename, tablesort = @tablesort
			                            , locationx = @locationx, locationy = @locationy, useflag = @useflag, width = @width, height = @height, mod_date = datetime('now', 'localtime') WHERE tableseq = @tableseq;";
				parameters = new SQLiteParameter[]
				{
					CreateParameter("@sectionseq", TableModel.SectionSeq),
					CreateParameter("@sectioncode", TableModel.SectionCode),
					CreateParameter("@tablecode", TableModel.TableCode),
					CreateParameter("@tablename", TableModel.TableName),
					CreateParameter("@tablesort", TableModel.TableSort),
					CreateParameter("@locationx", TableModel.LocationX),
					CreateParameter("@locationy", TableModel.LocationY),
					CreateParameter("@useflag", TableModel.Useflag),
					CreateParameter("@width", TableModel.Width),
					CreateParameter("@height", TableModel.Height),
					CreateParameter("@tableseq", TableModel.TableSeq)
				};
			}
			int result = ExcuteNonQuery(qur, parameters);
			if (TableModel.TableSeq == 0)
			{
				// 새 룸은 매겨진 순번·코드·이름(번호)을 남겨, 다음 저장(끌어 옮기기·저장)이 다시 넣지 않고 고치게 한다
				GolfTable added = ExcuteQuerySelect("SELECT * FROM tbl_golftable ORDER BY tableseq DESC LIMIT 1")[0];
				TableModel.TableSeq = added.TableSeq;
				TableModel.TableCode = added.TableCode;
				TableModel.TableName = added.TableName;
			}
			return result;
		}

		/// <summary>
		/// Sets lockflag and overwrites add_date with the caller's string; GetUploadTableInfoPart
		/// compares add_date as text, so adddate must use the same layout as
		/// datetime('now','localtime') to sort correctly.
		/// </summary>
		public int UdateTablelockStatus(int tableseq, string adddate, int lockstatus)
		{
			string qur = @"UPDATE tbl_golftable
			SET lockflag = @lockflag, add_date = @adddate WHERE tableseq = @tableseq; ";
			return ExcuteNonQuery(qur,
				CreateParameter("@tableseq", tableseq),
				CreateParameter("@adddate", adddate),
				CreateParameter("@lockflag", lockstatus));
		}

		/// <summary>
		/// Writes the room's lock flag, add_date and live game state. Nullable GameInfo numbers
		/// fall back to 0 and null strings become empty through CreateParameter; mod_date is set to
		/// now, so GetUploadTableInfoPart picks the row up.
		/// </summary>
		public void UpdateRoomStatus(TableInfo tableInfo)
		{
			string qur = @"UPDATE tbl_golftable
				SET lockflag = @lockflag, add_date = @adddate, mod_date = datetime('now', 'localtime'),
				ispaid = @ispaid, roomstatus = @roomstatus, statusmessage = @statusmessage, coursename = @coursename, holenumber = @holenumber, usercount = @usercount, practicetime = @practicetime
				WHERE tableseq = @tableseq; ";
			ExcuteNonQuery(qur,
				CreateParameter("@tableseq", tableInfo.TableSeq),
				CreateParameter("@lockflag", tableInfo.Lockflag),
				CreateParameter("@adddate", tableInfo.AddDate),
				CreateParameter("@ispaid", tableInfo.GameInfo.isPaid ?? 0),
				CreateParameter("@roomstatus", (int)tableInfo.GameInfo.roomStatus),
				CreateParameter("@statusmessage", tableInfo.GameInfo.statusMessage),
				CreateParameter("@coursename", tableInfo.GameInfo.courseName),
				CreateParameter("@holenumber", tableInfo.GameInfo.holeNumber ?? 0),
				CreateParameter("@usercount", tableInfo.GameInfo.userCount ?? 0),
				CreateParameter("@practicetime", tableInfo.GameInfo.practiceTime ?? 0));
		}

		/// <summary>
		/// Returns the rows added or changed at or after starttime, comparing dates as text, which
		/// orders correctly for the 'yyyy-MM-dd HH:mm:ss' form. UNION drops the duplicate when both
		/// dates qualify, so each row appears once.
		/// </summary>
		public List<GolfTable> GetUploadTableInfoPart(string starttime)
		{
			string qur = @"SELECT * FROM tbl_golftable WHERE add_date >= @starttime";
			qur += " UNION ";
			qur += " SELECT * FROM tbl_golftable WHERE mod_date >= @starttime";
			return ExcuteQuerySelect(qur, CreateParameter("@starttime", starttime));
		}

		/// <summary>
		/// Writes the whole list in one INSERT OR REPLACE statement: a row whose tableseq already
		/// exists is replaced, and the others are added.
		/// </summary>
		public void SetTableListInfo(List<GolfTable> tableList)
		{
			string qur = @"INSERT OR REPLACE INTO tbl_golftable (tableseq, sectionseq, sectioncode, tablecode, tablename, tablesort, locationx, locationy, width, height, useflag,
							lockflag, ispaid, roomstatus, statusmessage, coursename, holenumber, usercount, practicetime, add_date, mod_date) VALUES  ";

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(qur);
			List<SQLiteParameter> parameters = new List<SQLiteParameter>();
			int row = 0;
			foreach (GolfTable item in tableList)
			{
				// The order of these 21 values must match the column list above.
				object[] values = new object[]
				{
					item.TableSeq, item.SectionSeq, item.SectionCode, item.TableCode, item.TableName, item.TableSort,
					item.LocationX, item.LocationY, item.Width, item.Height, item.Useflag, item.Lockflag,
					item.IsPaid, item.RoomStatus, item.StatusMessage, item.CourseName, item.HoleNumber,
					item.UserCount, item.PracticeTime, item.Add_date, item.Mod_date
				};
				sb.Append("(");
				for (int i = 0; i < values.Length; i++)
				{
					// Each name is unique per row and column, e.g. row 1, column 3 is @p1_3, so
					// two rows yield "(@p0_0,...,@p0_20),(@p1_0,...,@p1_20),".
					string name = "@p" + row + "_" + i;
					if (i > 0)
					{
						sb.Append(",");
					}
					sb.Append(name);
					parameters.Add(CreateParameter(name, values[i]));
				}
				sb.Append("),");
				row++;
			}
			string str = sb.ToString();
			if (str.Length > 0)
			{
				// Strips the comma left after the last row tuple.
				str = str.Remove(str.Length - 1);
			}
			ExcuteNonQuery(str, parameters.ToArray());
		}

		public List<GolfTable> ExcuteQuerySelect(string strQuery)
		{
			return ExcuteQuerySelect(strQuery, new SQLiteParameter[0]);
		}

		/// <summary>
		/// Opens a fresh connection per call and maps every column to a GolfTable; returns null
		/// without a connection and an empty list when nothing matches. Convert.ToInt32 throws on a
		/// NULL column, so the integer columns rely on their NOT NULL defaults.
		/// </summary>
		private List<GolfTable> ExcuteQuerySelect(string strQuery, params SQLiteParameter[] parameters)
		{
			List<GolfTable> sectionList = null;
			if (_connection != null)
			{
				SQLiteConnection sqlite_connection = null;
				sqlite_connection = new SQLiteConnection(_connection.ConnectionString);
				// 열기
				sqlite_connection.Open();
				using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlite_connection))
				{
					cmd.Parameters.AddRange(parameters);
					using (SQLiteDataReader reader = cmd.ExecuteReader())
					{
						sectionList = new List<GolfTable>();
						while (reader.Read())
						{
							GolfTable _section = new GolfTable()
							{
								TableSeq = Convert.ToInt32(reader["tableseq"]),
								SectionSeq = Convert.ToInt32(reader["sectionseq"]),
								SectionCode = reader["sectioncode"].ToString(),
								TableCode = reader["tablecode"].ToString(),
								TableName = reader["tablename"].ToString(),
								TableSort = Convert.ToInt32(reader["tablesort"]),
								LocationX = reader["locationx"].ToString(),
								LocationY = reader["locationy"].ToString(),
								Width = reader["width"].ToString(),
								Height = reader["height"].ToString(),
								Add_date = reader["add_date"].ToString(),
								Mod_date = reader["mod_date"].ToString(),
								Useflag = Convert.ToInt32(reader["useflag"]),
								Lockflag = Convert.ToInt32(reader["lockflag"]),
								IsPaid = Convert.ToInt32(reader["ispaid"]),
								RoomStatus = Convert.ToInt32(reader["roomstatus"]),
								StatusMessage = reader["statusmessage"].ToString(),
								CourseName = reader["coursename"].ToString(),
								HoleNumber = Convert.ToInt32(reader["holenumber"]),
								UserCount = Convert.ToInt32(reader["usercount"]),
								PracticeTime = Convert.ToInt32(reader["practicetime"])
							};
							sectionList.Add(_section);
						}
					}
				}
				sqlite_connection.Close();
			}
			return sectionList;
		}

		public int ExcuteNonQuery(string strQuery)
		{
			return ExcuteNonQuery(strQuery, new SQLiteParameter[0]);
		}

		/// <summary>
		/// Returns the count reported by ExecuteNonQuery, or 0 when there is no connection.
		/// </summary>
		private int ExcuteNonQuery(string strQuery, params SQLiteParameter[] parameters)
		{
			int userSeq = 0;

			if (_connection != null)
			{
				SQLiteConnection sqlite_connection = null;
				sqlite_connection = new SQLiteConnection(_connection.ConnectionString);
				// 열기
				sqlite_connection.Open();
				using (SQLiteCommand cmd = new SQLiteCommand(strQuery, sqlite_connection))
				{
					cmd.Parameters.AddRange(parameters);
					userSeq = cmd.ExecuteNonQuery();
				}
				sqlite_connection.Close();
			}
			return userSeq;
		}

		/// <summary>
		/// Null values are sent as empty strings, so nullable text columns receive '' rather than
		/// NULL.
		/// </summary>
		private static SQLiteParameter CreateParameter(string name, object value)
		{
			return new SQLiteParameter(name, value ?? string.Empty);
		}
	}
}
