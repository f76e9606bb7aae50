namespace Veldevel.ViewModel.Sales
{
    /// <summary>
    /// 결제 수단 (tbl_order_payment.paymenttype): 현금 0, 신용카드 1, IC카드 2, 임의등록 카드 3, 기타결제 5, 모든페이 6
    /// </summary>
    public enum PayType
    {
        Cash = 0,
        Card = 1,
        ICCard = 2,
        ForcedCard = 3,
        Other = 5,
        TelleZa = 6
    }

    /// <summary>
    /// 주문 상태 (tbl_order.status): 정상 1, 보류 2, 취소된 원주문 3, 부분취소 4
    /// </summary>
    public enum OrderStatus
    {
        Normal = 1,
        Wait = 2,
        Cancelled = 3,
        PartCancelled = 4
    }
}
