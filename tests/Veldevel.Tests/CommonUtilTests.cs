using Veldevel.Common;
using Xunit;

namespace Veldevel.Tests
{
    /// <summary>The price and flag conversions that every screen and Dao goes through.</summary>
    public class CommonUtilTests
    {
        [Theory]
        [InlineData("12,000원", 12000)]
        [InlineData("-5,500", -5500)]
        [InlineData(null, 0)]
        public void CostTextIsReadAsAPrice(string text, int price)
        {
            Assert.Equal(price, text.CostTexttoPrice());
            Assert.Equal(price, CommonUtil.ChangeEmptytoZero(text));
        }

        [Fact]
        public void PriceTextRoundTripsThroughWhatTheDaoStores()
        {
            Assert.Equal("1,234,500", CommonUtil.PricetoCostText(1234500));
            Assert.Equal("0", CommonUtil.PricetoCostText(0));
            // stored without separators (payamount, baud rate) and read back by Convert.ToInt32
            Assert.Equal("9600", CommonUtil.PriceStringtoText("9,600"));
            Assert.Equal("", CommonUtil.ChangeZerotoEmpty(0));
            Assert.Equal("3", CommonUtil.ChangeZerotoEmpty(3));
        }

        [Fact]
        public void RemarksMapToTheProductStatesOfTheOrderTable()
        {
            // tbl_order_product.orderproductstate: 0 취소, 1 정상, 2 할인, 3 서비스, 4 선불
            Assert.Equal(0, CommonUtil.RemarkStringToInt("취소"));
            Assert.Equal(1, CommonUtil.RemarkStringToInt(""));
            Assert.Equal(1, CommonUtil.RemarkStringToInt("옵션"));
            Assert.Equal(2, CommonUtil.RemarkStringToInt("금액DC"));
            Assert.Equal(3, CommonUtil.RemarkStringToInt("서비스"));
            Assert.Equal(4, CommonUtil.RemarkStringToInt("선결제"));
        }

        [Fact]
        public void FlagsAndSaleDatesAreReadAsStored()
        {
            Assert.True(CommonUtil.MakeIntStringTobool("1"));
            Assert.False(CommonUtil.MakeIntStringTobool("0"));
            Assert.Equal("2026-12-10", CommonUtil.MakeDateTimeString("20261210"));
        }
    }
}
