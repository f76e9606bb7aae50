using System;
using Veldevel.Database.Dao;
using Veldevel.Database.Model;
using Xunit;

namespace Veldevel.Tests
{
    public class CashInOutTests
    {
        [Fact]
        public void RegisteredCashIsListedForItsSaleUntilDeleted()
        {
            using (var db = new TempDatabase())
            {
                var dao = new DaoInOutCash();
                dao.initTable(db.ConnectionString);
                int seq = dao.InsertInOutCashData(new InoutCash { Saleseq = 1, Salecode = "S1", Inouttype = 0, Inoutprice = 5000, Inoutinfo = "거스름돈", Add_Userno = "1", Add_Username = "관리자" });
                dao.InsertInOutCashData(new InoutCash { Saleseq = 2, Salecode = "S2", Inouttype = 1, Inoutprice = 700, Inoutinfo = "other sale", Add_Userno = "1", Add_Username = "관리자" });

                var rows = dao.GetInOutCashRows(1, "S1");
                Assert.Single(rows);
                Assert.Equal(5000, rows[0].Inoutprice);
                Assert.Single(dao.GetInOutCashRowsUsingSaleDate(DateTime.Now.ToString("yyyy-MM-dd")), r => r.Salecode == "S1");

                dao.DeleteInOutCashData(seq, "2", "점원");
                Assert.Empty(dao.GetInOutCashRows(1, "S1"));
                Assert.Equal(1, dao.GetInOutCashRowInoutSeq(seq)[0].Deleteflag);
            }
        }
    }
}
