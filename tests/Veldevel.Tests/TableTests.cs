using System.Linq;
using Veldevel.Common;
using Veldevel.Database.Dao;
using Veldevel.Database.Model;
using Xunit;

namespace Veldevel.Tests
{
    public class TableTests
    {
        // 외부주문 배달 요청: ExternOrderListPage가 주문 주소를 주소·번지·상세주소로 나눈다
        [Fact]
        public void DeliveryAddressIsSplitIntoAddressNumberAndDetail()
        {
            var splitter = new AddressSplitter();

            var (addr, number, detail) = splitter.SplitAddress("서울특별시 강남구 테헤란로 123, 5층 501호");
            Assert.Equal("서울특별시 강남구 테헤란로", addr);
            Assert.Equal("123", number);
            Assert.Equal("5층 501호", detail);

            (addr, number, detail) = splitter.SplitAddress("경기도 양평군 양서면 산 12-3 농가");
            Assert.Equal("경기도 양평군 양서면", addr);
            Assert.Equal("산12-3", number);
            Assert.Equal("농가", detail);

            (addr, number, detail) = splitter.SplitAddress("서울 마포구 서교동 395-12번지");
            Assert.Equal("서울 마포구 서교동", addr);
            Assert.Equal("395-12번지", number);
            Assert.Equal("", detail);
        }

        [Fact]
        public void AddressWithoutNumberHasNoNumberSoTheDeliveryRequestIsRefused()
        {
            var (addr, number, detail) = new AddressSplitter().SplitAddress("서울 강남구 역삼동 어딘가");
            Assert.Equal("서울 강남구 역삼동 어딘가", addr);
            Assert.Equal("", number);
            Assert.Equal("", detail);
            Assert.Equal("", new AddressSplitter().SplitAddress(null).Item1);
        }

        // 후불(테이블) 매장: OrderDeferPage의 구역 탭은 삭제되지 않은 구역만 보인다
        [Fact]
        public void DeferPageListsOnlySectionsNotDeleted()
        {
            using (var db = new TempDatabase())
            {
                var dao = new DaoSection();
                dao.initTable(db.ConnectionString);
                dao.SetSectionInfo(new SectionArea { SectionSeq = 2, SectionCode = "S00002", SectionName = "별관", MaxTableCount = 4, Deleteflag = 0, Add_date = "2024-01-01 10:00:00", Mod_date = "2024-01-01 10:00:00" });
                dao.SetSectionInfo(new SectionArea { SectionSeq = 3, SectionCode = "S00003", SectionName = "폐쇄", MaxTableCount = 4, Deleteflag = 1, Add_date = "2024-01-01 10:00:00", Mod_date = "2024-01-01 10:00:00" });

                var names = dao.GetEnableSectionAreaInfo().Select(s => s.SectionName).ToList();
                Assert.Equal(new[] { "구역명", "별관" }, names);
                Assert.Equal(3, dao.GetAllSectionAreaInfo().Count);
            }
        }
    }
}
