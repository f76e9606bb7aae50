using System;
using Veldevel.Database.Dao;
using Veldevel.Database.Model;
using Xunit;

namespace Veldevel.Tests
{
    public class CashTests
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

        [Fact]
        public void SavingTheDepositAgainReplacesTheSalesCount()
        {
            using (var db = new TempDatabase())
            {
                var dao = new DaoDeposit();
                dao.initTable(db.ConnectionString);
                dao.InsertOrUpdateDepositData(1, "S1", 0, 0, 0, 0, 3, 0, 2, 0, 0, 23000);
                dao.InsertOrUpdateDepositData(1, "S1", 0, 0, 0, 0, 4, 0, 2, 0, 0, 24000);
                dao.InsertOrUpdateDepositData(2, "S2", 0, 0, 0, 0, 0, 1, 0, 0, 0, 5000);

                Assert.Equal(2, dao.GetDepositDataAll().Count);
                Deposit deposit = dao.GetDepositData(1, "S1");
                Assert.Equal(4, deposit.Deposit1000);
                Assert.Equal(24000, deposit.Deposittemp);
            }
        }
    }
}
