namespace Veldevel.DeliveryAPI
{
    /// <summary>
    /// 배달대행 API 전문의 공통 바탕 (DP_REQ_xx가 상속, DSendCallAsync가 받는다).
    /// </summary>
    public class DAPICS
    {
    }

    /// <summary>배달 요청/완료 결제수단 (DP_REQ_04)</summary>
    public class PaymentCodes
    {
    }

    /// <summary>배달 주문 상품 (DP_REQ_04)</summary>
    public class OrderItems
    {
    }

    /// <summary>배달 카드 결제 기록 (DP_REQ_04)</summary>
    public class CardDatas
    {
    }
}
