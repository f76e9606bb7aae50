/*
 * Checks the cash in/out entries of a fresh database through its DAO. An entry is listed under its
 * own sale and under the day it was added. A soft delete hides the entry from both lists, but it
 * can still be read for upload with its delete flag set.
 */
using System;
using Veldevel.Database.Model;
using Xunit;

namespace Veldevel.Tests
{
    /// <summary>
    /// 입출금 (UCInOutCash): 등록(InsertInOutCashData), 조회일자별 목록(GetInOutCashRowsUsingSaleDate), 삭제(soft),
    /// 업로드할 한 건(GetInOutCashRowInoutSeq), 마감정산이 읽는 그 영업의 입출금(GetInOutCashRows).
    /// </summary>
    public class CashTests
    {
        [Fact]
        public void RegisteredCashIsListedForItsSaleAndDateUntilDeleted()
        {
            var db = PosDatabase.Fresh();
            var dao = db.DaoInOutCash;
            int seq = dao.InsertInOutCashData(new InoutCash { Saleseq = 1, Salecode = "S1", Inouttype = 0, Inoutprice = 5000, Inoutinfo = "거스름돈", Add_Userno = "00001", Add_Username = "점원" });
            dao.InsertInOutCashData(new InoutCash { Saleseq = 2, Salecode = "S2", Inouttype = 1, Inoutprice = 700, Inoutinfo = "다른 영업", Add_Userno = "00001", Add_Username = "점원" });

            // Only the first entry matches sale 1 with code S1, so exactly one row of 5000 comes
            // back.
            var rows = dao.GetInOutCashRows(1, "S1");
            Assert.Equal(5000, Assert.Single(rows).Inoutprice);
            // The date list ignores the sale, so both entries added today count; yesterday has
            // none.
            Assert.Equal(2, dao.GetInOutCashRowsUsingSaleDate(DateTime.Now.ToString("yyyy-MM-dd")).Count);
            Assert.Empty(dao.GetInOutCashRowsUsingSaleDate(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));

            // Afterwards the sale list is empty and today's list keeps only the entry of sale 2.
            dao.DeleteInOutCashData(seq, "00002", "점장");
            Assert.Empty(dao.GetInOutCashRows(1, "S1"));
            Assert.Single(dao.GetInOutCashRowsUsingSaleDate(DateTime.Now.ToString("yyyy-MM-dd")));
            // 삭제도 업로드된다: 지운 행은 deleteflag 1로 남는다
            Assert.Equal(1, Assert.Single(dao.GetInOutCashRowInoutSeq(seq)).Deleteflag);
        }
    }
}
