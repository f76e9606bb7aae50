using Newtonsoft.Json;
using System.Collections.Generic;
using EVTELIN.ApiModel.Req;

namespace EVTELIN.Dto
{
    /// <summary>
    /// 주문정보
    /// </summary>
    public class MenuOrder
    {
        #region Properties

        /// <summary>
        /// 주문번호
        /// </summary>
        public string OrderSeq { get; set; }

        /// <summary>
        /// 주문시간(날짜 포함)
        /// </summary>
        public string OrderTime { get; set; }
        /// <summary>
        /// 주문타입(16~22 실시간결제 주문 중 QR,PAYCO,TRANVAN 만 리턴. 11~15는 결과값 있음)
        /// 11 결제1
        /// 12 결제2
        /// 13 결제3
        /// 14 결제4
        /// 15 결제5
        /// 16 QR 11~16 합쳐서 8개까지 가능
        /// 17 KAKAO
        /// 18 NAVER
        /// 19 APPLE
        /// 20 SAMSUNG
        /// 21 PAYCO(16~22까지 주문)
        /// 22 캐시비
        /// 23 티머니
        /// 24 TRANVAN
        /// 25 ZERO
        /// 1 : 포장
        /// 2 : 배달
        /// </summary>
        public int OrderType { get; set; }
        /// <summary>
        /// Only 1 and 2 have their own labels. Every other OrderType, including 0 and the payment
        /// codes 11–25, gets the default dine-in label.
        /// </summary>
        public string OrderTypeStr
        {
            get
            {
                switch (OrderType)
                {
                    case 1:
                        return "(포장)";
                    case 2:
                        return "(배달)";
                    default:
                        return "(매장)";

                }
            }
        }

        /// <summary>
        /// 주문가격
        /// </summary>
        public int OrderPrice { get; set; }

        /// <summary>
        /// 사용량(사용포인트/스탬프)
        /// </summary>
        public int UsePoint { get; set; }

        /// <summary>
        /// 주문접수여부(1: 자동, 0: 수동)
        /// </summary>
        public int OrderAcceptFlag { get; set; }

        /// <summary>
        /// 승인카드사
        /// </summary>
        public string ApprovalName { get; set; }

        /// <summary>
        /// 승인번호
        /// </summary>
        public string ApprovalNo { get; set; }

        /// <summary>
        /// 할부
        /// </summary>
        private string _Installment;
        /// <summary>
        /// The getter always returns display text, never the stored value: "0" reads back as "일시불"
        /// and "3" as "3개월". A null value reads back as the suffix alone. Serializing this object
        /// therefore writes the display text rather than the raw value.
        /// </summary>
        public string Installment
        {
            get
            {
                return _Installment == "0" ? "일시불" : _Installment + "개월";
            }
            set
            {
                _Installment = value;
            }
        }

        /// <summary>
        /// 승인일자
        /// </summary>
        public string ApprovalDate { get; set; }

        /// <summary>
        /// 픽업번호(첫 번째 메뉴의 픽업번호, 없으면 "-")
        /// </summary>
        public string PickupNumber
        {
            // Only the first menu is consulted. A pickup number of "0" or empty on that menu gives
            // "-", while a null or empty menu list gives "". Callers see two different
            // placeholders.
            get
            {
                if (Menus != null && Menus.Count > 0)
                    return Menus[0].PickupNo == "0" || string.IsNullOrEmpty(Menus[0].PickupNo) ? "-" : Menus[0].PickupNo;
                return "";
            }
        }

        /// <summary>
        /// 테이블번호
        /// </summary>
        public string TableNo { get; set; }

        /// <summary>
        /// 총주문금액
        /// </summary>
        public int ToTalPrice { get; set; }

        /// <summary>
        /// 주문자명
        /// </summary>
        public string ToOwner { get; set; }

        /// <summary>
        /// 배달정보(주문타입이 1)
        /// </summary>
        public DeliveryInfo Rider { get; set; }

        /// <summary>
        /// 채널구분코드(KIOSK, QR, 티머니)같이 3글자까지만
        /// </summary>
        public string channelType { get; set; } = "001";
        /// <summary>
        /// Defaults to empty rather than null, so the reflection helpers in Extensions, which skip
        /// null properties, still emit it.
        /// </summary>
        public string address { get; set; } = string.Empty;
        /// <summary>
        /// 주문 메뉴
        /// </summary>
        public List<Menu> Menus { get; set; }

        /// <summary>
        /// 결제정보(설정 안하면 orderPaymentInfo(PDA만 받는 결제정보)에 대입해서 PaymentInfo 클래스로 변환해서 보냄)
        /// </summary>
        public List<PaymentInfo> paymentInfoList { get; set; }

        /// <summary>
        /// 결제정보리스트(PDA는 orderPaymentInfo 로 보냄)
        /// </summary>
        public List<OrderPaymentInfo> orderPayments { get; set; }

        /// <summary>
        /// 매장별 추가 수수료
        /// </summary>
        public int storeExtraFee { get; set; }

        /// <summary>
        /// 주문코드(외부 api호출시 리턴으로 받은 orderCode)
        /// </summary>
        public string OrderCode { get; set; }

        /// <summary>
        /// 주문자 핸드폰번호
        /// </summary>
        public string phone { get; set; }

        /// <summary>
        /// 콜센터통화여부
        /// </summary>
        public string IsSoundNeed { get; set; }

        /// <summary>
        /// 응답결제정보가 OrderPaymentInfo로 설정 되었을때 결제정보 (결제정보는 payMethodInfoVo 클래스 참고)
        /// </summary>
        public string amount
        {
            // Keeps only the text before the first '.', with no rounding. For example, "15000.00"
            // and "15000.9" both read back as "15000". Null is returned unchanged, and a value
            // with no '.' is returned whole.
            get
            {
                if (_amount == null)
                    return _amount;

                return _amount.Split('.')[0];
            }
            set
            {
                _amount = value;
            }
        }
        private string _amount;

        /// <summary>
        /// 응답결제정보가 OrderPaymentInfo로 설정 되었을때 결제정보 (결제정보는 payMethodInfoVo 클래스 참고)
        /// </summary>
        public string finName { get; set; }

        /// <summary>
        /// 응답결제정보가 OrderPaymentInfo로 설정 되었을때 결제정보 (결제정보는 payMethodInfoVo 클래스 참고)
        /// </summary>
        public string maskedCardNo { get; set; }

        /// <summary>
        /// 응답결제정보가 OrderPaymentInfo로 설정 되었을때 결제정보 (결제정보는 payMethodInfoVo 클래스 참고)
        /// </summary>
        public string finCode { get; set; }

        /// <summary>
        /// True only when OrderAcceptFlag is exactly 1. Every other value is treated as manual
        /// acceptance.
        /// </summary>
        public bool IsDirectReceiption
        {
            get
            {
                return this.OrderAcceptFlag == 1;
            }
        }

        /// <summary>
        /// Only OrderType 2 counts as delivery here.
        /// </summary>
        public bool IsDelivery
        {
            get
            {
                return this.OrderType == 2;
            }
        }

        #endregion
    }

    /// <summary>
    /// 배달정보
    /// </summary>
    public class DeliveryInfo
    {
        #region Properties

        /// <summary>
        /// 주소
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 전화번호
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// 라이더에게 보내는 메세지
        /// </summary>
        public string ToRider { get; set; }
        /// <summary>
        /// 라이더에게 줄 팁
        /// </summary>
        public int RiderFee { get; set; }
        /// <summary>
        /// 일회용 수저 유무
        /// </summary>
        public int SpoonFlag { get; set; }

        #endregion
    }

    /// <summary>
    /// 결제정보
    /// </summary>
    public class PaymentInfo
    {
        #region Properties

        /// <summary>
        /// 승인일자
        /// </summary>
        public string papprovalDate { get; set; }
        /// <summary>
        /// 승인금액
        /// </summary>
        [JsonProperty("pamount")]
        public double PAmountValue { get; set; }

        /// <summary>
        /// Without JsonIgnore, this property and PAmountValue would both map to the JSON name
        /// "pamount" and collide. With it, the incoming number binds only to the double.
        /// </summary>
        [JsonIgnore]
        public string pamount
        {
            // The cast truncates toward zero: 1234.9 gives "1234" and -1.5 gives "-1".
            get { return ((int)PAmountValue).ToString(); }
        }

        /// <summary>
        /// 승인번호
        /// </summary>
        public string papprovalNo { get; set; }
        /// <summary>
        /// 승인카드사
        /// </summary>
        public string pfinName { get; set; }
        /// <summary>
        /// 할부
        /// </summary>
        public string pinstallment { get; set; }
        /// <summary>
        /// Uses the same display rule as MenuOrder.Installment. The setter stores its argument raw
        /// into pinstallment, so assigning "일시불" stores that text, not "0".
        /// </summary>
        public string InstallmentText
        {
            get
            {
                return pinstallment == "0" ? "일시불" : pinstallment + "개월";
            }
            set
            {
                pinstallment = value;
            }
        }
        /// <summary>
        /// 마스킹된 카드번호
        /// </summary>
        public string pmaskedCardNo { get; set; }
        /// <summary>
        /// 카드사 코드
        /// </summary>
        public string pfinCode { get; set; }

        #endregion
    }

    /// <summary>
    /// 결제정보(orderPaymentInfo)
    /// </summary>
    public class OrderPaymentInfo
    {
        /// <summary>
        /// 결제 일련번호
        /// </summary>
        public int orderPaymentId { get; set; }
        /// <summary>
        /// 승인번호
        /// </summary>
        public string approvalCode { get; set; }
        /// <summary>
        /// 승인일자(20190220112232)
        /// </summary>
        public string approvalDate { get; set; }
        /// <summary>
        /// 승인카드사 코드
        /// </summary>
        public string approvalName { get; set; }
        /// <summary>
        /// 승인금액
        /// </summary>
        public int amount { get; set; }
    }

    /// <summary>
    /// 주문메뉴정보
    /// </summary>
    public sealed class Menu
    {
        #region Properties

        /// <summary>
        /// 매장코드
        /// </summary>
        public string PlaceCode { get; set; }

        /// <summary>
        /// 매장명
        /// </summary>
        public string PlaceName { get; set; }

        /// <summary>
        /// 픽업번호
        /// </summary>
        [JsonProperty("pickNo")]
        public string PickupNo { get; set; }

        /// <summary>
        /// 메뉴코드
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 메뉴명
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 단가
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// 수량
        /// </summary>
        public int Count { get; set; }        

        /// <summary>
        /// 사용금액
        /// </summary>
        public int Amount { get; set; }

        /// <summary>
        /// 메뉴설명
        /// </summary>
        [JsonProperty("desc")]
        public string Description { get; set; }

        /// <summary>
        /// 옵션
        /// </summary>
        public List<Option> Options { get; set; } = new List<Option>();

        #endregion
    }

    /// <summary>
    /// 선택된 옵션 정보
    /// </summary>
    public sealed class Option
    {
        #region Properties

        /// <summary>
        /// menuDetailOptionCode와 동일한 형식이며, 최종 오른쪽 이름을 제외한 왼쪽 코드를 잘라서 보내야 함
        /// </summary>
        [JsonProperty("menuDetailOptionCode")]
        public string Code { get; set; }

        /// <summary>
        /// 옵션명
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 단가
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// 세부옵션 정보
        /// </summary>
        public MenuOptionDetail Details { get; set; }

        /// <summary>
        /// Always 1. There is no setter, so a count in incoming JSON is never applied to this
        /// property.
        /// </summary>
        public int Count { get; } = 1;

        #endregion
    }

    /// <summary>
    /// 세부옵션 정보
    /// </summary>
    public sealed class MenuOptionDetail
    {
        #region Properties

        /// <summary>
        /// 세부옵션코드
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 세부옵션명
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 단가
        /// </summary>
        public int Price { get; set; }

        #endregion
    }
}
