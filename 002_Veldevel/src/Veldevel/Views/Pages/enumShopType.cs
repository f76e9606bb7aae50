namespace Veldevel.Enums
{
    /// <summary>
    /// 상점 타입 (tbl_system.shoptype): 0 포스매장, 1 예약테이블, 2 골프테이블
    /// </summary>
    public enum enumShopType
    {
        POS_Store = 0,
        Reserve_Table = 1,
        Golf_Table = 2
    }
}
