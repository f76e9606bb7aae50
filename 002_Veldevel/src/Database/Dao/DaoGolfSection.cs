/*
 * Manages the section table tbl_golfsection. It creates and seeds the table, reads rows into
 * SectionArea objects, adds and edits sections locally, and writes rows received from the server.
 * initTable must run first because it sets _connection. Every later call opens a fresh connection
 * from that connection string through ExcuteQuerySelect or ExcuteNonQuery and closes it again;
 * with no connection the select returns null and the non-query returns 0. Sections are flagged
 * through deleteflag rather than removed, and the read methods filter on that flag.
 */
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace Veldevel.Database.Dao
{
	public class DaoGolfSection : IDao
	{
		private SQLiteConnection _connection = null;

		public void initTable(string connStr)
		{
			try
			{
				// One script creates the table and seeds a default row coded S00001. The NOT
				// EXISTS guard means running initTable again adds no duplicate seed row.
				string sql = @"CREATE TABLE IF NOT EXISTS tbl_golfsection (
					sectionseq				INTEGER NOT NULL,			-- 순번
					sectioncode				TEXT NOT NULL,				-- 구역코드
					sectionname				TEXT NOT NULL,				-- 구역명
					maxtablecount			INTEGER NOT NULL DEFAULT 1,	-- 최대테이블개수
					deleteflag				INTEGER	NOT NULL DEFAULT 0,	-- 삭제여부
					add_date				TEXT,						-- 등록일자 yyyy-MM-dd hh:mm:ss
					mod_date				TEXT,						-- 수정일자 yyyy-MM-dd hh:mm:ss
					PRIMARY KEY(sectionseq AUTOINCREMENT)); INSERT INTO tbl_golfsection
					(sectioncode, sectionname, maxtablecount, deleteflag, add_date, mod_date)
					SELECT 'S00001', '구역명', 1, 0, DATETIME('now','localtime') , DATETIME('now','localtime')
					WHERE NOT EXISTS (
						SELECT 1 FROM tbl_golfsection
						WHERE sectioncode = 'S00001'
					);";

				this._connection = new SQLiteConnection(connStr);

				if (this._connection != null)
				{
					this._connection.Open();

					using (SQLiteCommand command = new SQLiteCommand(sql, this._connection))
					{
						command.ExecuteNonQuery();
					}

					this._connection.Close();
				}
			}
			catch (Exception ex)
			{
				// Errors are only printed, so a failed create or seed is not reported to the
				// caller.
				Console.WriteLine("An error occurred while initializing the table: " + ex.Message);
			}
		}

		public void deleteTable()
		{
			if (this._connection != null)
			{
				SQLiteConnection conn = null;
				// Uses a fresh connection built from the saved connection string, in the same way
				// as the helper methods below.
				conn = new SQLiteConnection(this._connection.ConnectionString);
				conn.Open();

				string query = "DROP TABLE tbl_golfsection;";
				using (SQLiteCommand command = new SQLiteCommand(query, conn))
				{
					command.ExecuteNonQuery();
				}

				conn.Close();
			}
		}

		// 전체 구간(섹션 == 구역) 정보 조회
		public List<SectionArea> GetAllSectionAreaInfo()
		{
			string query = "SELECT * FROM tbl_golfsection;";

			return ExcuteQuerySelect(query);
		}

		// 사용 중인 구간(섹션 == 구역) 정보 조회
		public List<SectionArea> GetEnableSectionAreaInfo()
		{
			// The text '0' is converted to an integer through the column's INTEGER affinity, so
			// this matches rows whose flag is 0.
			string query = "SELECT * FROM tbl_golfsection WHERE deleteflag ='0';";

			return ExcuteQuerySelect(query);
		}

		// 구간(섹션 == 구역) 정보 조회 By 시퀀스
		public List<SectionArea> GetSectionAreaInfoBySectionSeq(SectionAreaModel sectionArea)
		{
			// Matches only rows whose deleteflag is 1. The quoted sequence number is also compared
			// as an integer through column affinity.
			string query = string.Format($"SELECT * FROM tbl_golfsection WHERE sectionseq = '{sectionArea.SectionSeq}' AND deleteflag ='1';");
			return ExcuteQuerySelect(query);
		}

		// 구간(섹션 == 구역) 정보 조회 By 구간이름
		public List<SectionArea> GetSectionAreaInfoBySectionName(string strSectionName)
		{
			// Like the sequence lookup, this returns only rows with deleteflag 1, and the name
			// must match exactly.
			string query = $"SELECT * FROM tbl_golfsection WHERE sectionname = '{EscapeSql(strSectionName)}' AND deleteflag ='1';";
			return ExcuteQuerySelect(query);
		}

		// 구역 수정 정보 API 서버 업로드용
		public List<SectionArea> GetUploadSectionAreaInfoPart(string starttime)
		{
			// 최종 쿼리: 두 쿼리 결과를 합치며 add_date 또는 mod_date가 최근인 데이터만 포함
			string query = $"SELECT * FROM tbl_golfsection WHERE add_date >= '{EscapeSql(starttime)}' ";
			// UNION drops duplicate rows, so a row both added and modified after starttime is
			// returned once. The >= comparisons are on text, so starttime must use the same
			// yyyy-MM-dd HH:mm:ss layout to sort correctly.
			query += " UNION ";
			query += $" SELECT * FROM tbl_golfsection WHERE mod_date >= '{EscapeSql(starttime)}' ";
			return ExcuteQuerySelect(query);
		}

		// 구간 등록
		public int InsertSectionInfo(SectionAreaModel sectionModel)
		{
			// The code comes from the current highest sectionseq plus one, e.g. a highest value of
			// 7 gives S00008. The row's own sectionseq is assigned separately by AUTOINCREMENT.
			// maxtablecount is always 1 and deleteflag always 0; only SectionName is taken from
			// the model.
			string query = $@"INSERT INTO tbl_golfsection (sectioncode, sectionname, maxtablecount, deleteflag, add_date, mod_date) 
                                            VALUES ( printf('S%05d', (SELECT COALESCE(MAX(CAST(sectionseq AS INTEGER)), 0) + 1 FROM tbl_golfsection)),
                                                    '{EscapeSql(sectionModel.SectionName)}', {1}, {0}, datetime('now', 'localtime'), datetime('now', 'localtime') );";

			return ExcuteNonQuery(query);
		}

		// 구간정보 수정
		public int UdateSectionInfo(SectionAreaModel sectionModel)
		{
			// Overwrites code, name, table count and flag from the model and keeps add_date. The
			// quoted maxtablecount is stored as an integer through column affinity.
			string query = string.Format("UPDATE tbl_golfsection SET ");
			query += "sectioncode = '" + EscapeSql(sectionModel.SectionCode) + "', ";
			query += "sectionname = '" + EscapeSql(sectionModel.SectionName) + "', ";
			query += "maxtablecount = '" + sectionModel.MaxTableCount.ToString() + "', ";
			query += "deleteflag = " + sectionModel.Deleteflag.ToString() + ", ";
			query += "mod_date = datetime('now', 'localtime') ";
			query += "WHERE sectionseq = " + sectionModel.SectionSeq.ToString() + ";";

			return ExcuteNonQuery(query);
		}

		// 서버 응답 받은 구간정보 데이터 삽입
		public void SetSectionInfo(SectionArea sectionArea)
		{
			// INSERT OR REPLACE uses the sectionseq primary key: a row with the same sequence is
			// replaced by the server's values, including its dates. The affected-row count is
			// discarded.
			string query = "INSERT OR REPLACE INTO tbl_golfsection (sectionseq,  sectioncode, sectionname, maxtablecount, add_date, mod_date, deleteflag) VALUES  ";
			query += $"('{sectionArea.SectionSeq}','{EscapeSql(sectionArea.SectionCode)}','{EscapeSql(sectionArea.SectionName)}','{sectionArea.MaxTableCount}','{EscapeSql(sectionArea.Add_date)}','{EscapeSql(sectionArea.Mod_date)}','{sectionArea.Deleteflag}')";
			
			ExcuteNonQuery(query);
		}

		// 서버 응답 받은 구간정보 데이터 리스트 삽입
		public void SetSectionListInfo(List<SectionArea> sectionAreaList)
		{
			// An empty or null list returns before any SQL is built, which avoids a VALUES clause
			// with no rows.
			if (sectionAreaList == null || sectionAreaList.Count == 0)
			{
				return;
			}
			string query = "INSERT OR REPLACE INTO tbl_golfsection (sectionseq,  sectioncode, sectionname, maxtablecount, add_date, mod_date, deleteflag) VALUES  ";
			foreach(SectionArea sectionArea in sectionAreaList)
			{
				// Each server row becomes one tuple followed by a comma, so all rows go in as a
				// single statement.
				query += $"('{sectionArea.SectionSeq}','{EscapeSql(sectionArea.SectionCode)}','{EscapeSql(sectionArea.SectionName)}','{sectionArea.MaxTableCount}','{EscapeSql(sectionArea.Add_date)}','{EscapeSql(sectionArea.Mod_date)}','{sectionArea.Deleteflag}'),";
			}
			if (query.Length > 0)
			{
				// Drops the trailing comma after the last tuple, e.g. (a),(b), becomes (a),(b).
				query = query.Remove(query.Length - 1);
			}
			ExcuteNonQuery(query);
		}

		// TBL 쿼리문 전달
		public List<SectionArea> ExcuteQuerySelect(string strQuery)
		{
			// Stays null when there is no connection; otherwise it becomes a list, which is empty
			// when no rows match.
			List<SectionArea> list = null;

			if (this._connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(this._connection.ConnectionString);
				conn.Open();

				using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
				using (SQLiteDataReader reader = command.ExecuteReader())
				{
					list = new List<SectionArea>();
					while (reader.Read())
					{
						// Nullable text columns such as mod_date come back as DBNull, and ToString
						// turns that into an empty string. The integer columns are NOT NULL, so
						// Convert.ToInt32 gets a value for them.
						var item = new SectionArea
						{
							SectionSeq = Convert.ToInt32(reader["sectionseq"]),
							SectionCode = reader["sectioncode"].ToString(),
							SectionName = reader["sectionname"].ToString(),
							MaxTableCount = Convert.ToInt32(reader["maxtablecount"]),
							Add_date = reader["add_date"].ToString(),
							Mod_date = reader["mod_date"].ToString(),
							Deleteflag = Convert.ToInt32(reader["deleteflag"])
						};
						list.Add(item);
					}
				}
				conn.Close();
			}
			return list;
		}

		/// <summary>
		/// Returns the affected-row count, or 0 when initTable has not set a connection.
		/// </summary>
		public int ExcuteNonQuery(string strQuery)
		{
			int result = 0;
			if (this._connection != null)
			{
				SQLiteConnection conn = null;
				conn = new SQLiteConnection(this._connection.ConnectionString);
				conn.Open();

				using (SQLiteCommand command = new SQLiteCommand(strQuery, conn))
				{
					result = command.ExecuteNonQuery();
				}

				conn.Close();
			}

			return result;
		}

		/// <summary>
		/// Doubles single quotes so embedded text cannot end its literal; a null input stays null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value?.Replace("'", "''");
		}
	}

}
