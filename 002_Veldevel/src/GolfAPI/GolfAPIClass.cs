using System.Collections.Generic;

namespace Veldevel.GolfAPI
{
    /// <summary>
    /// 골프 연동 정보. 매장유형(tbl_system.shoptype, 2: 골프)별 골프 회사 이름: MQ 토픽 "회사/매장코드/api"의 앞부분.
    /// </summary>
    public static class GolfAPIClass
    {
        public static readonly Dictionary<int, string> GolfCompanyMap = new Dictionary<int, string>
        {
            { 2, "parkgolf" }
        };
    }
}
