using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace EVTELIN.Common.DllApi
{
    /// <summary>
    /// The values are implicit: STORE is 0, PICKUP 1, DELIVERY 2. Reordering the members changes
    /// them.
    /// </summary>
    public enum MqDeliveryPurchaseMethod
    {
        STORE,
        PICKUP,
        DELIVERY
    }

    public enum MqMessageType
    {
        /// <summary>
        /// The numbers are explicit and 2 is unused. These values are exchanged between client and
        /// server, so a new member needs an unused number.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// 큐알스캔 상태변화
        /// </summary>
        QRSCAN = 1,

		/// <summary>
		/// 상품정보요청 (Client => Server)
		/// </summary>
		REQUESTPRODINFO = 3,
		
        /// <summary>
		/// 외부VAN요청 (Client => Server)
		/// </summary>
		REQUESTEXTVAN = 4,

		/// <summary>
		/// 결제요청 (Client => Server)
		/// </summary>
		REQUESTPAY = 5,

		/// <summary>
		/// 고객결제완료 (Server => Client)
		/// </summary>
		PAYMENTDONEBYCUST = 6,

		/// <summary>
		/// 요구주문정보요청 (Client => Client)
		/// </summary>
		REQUESTREQORDERINFO = 7,

        // 중복로그인(Client -> Client)
        DUPLICATELOGIN = 8,

        // 스마트오더 상태변경(Client -> Client)
        SMARTORDERSTATECHANGED = 9,

        // 스마트오더 재조회
        RELOADORDER = 10,
        

        // 라이더의 배달상태가 변경된 경우(외부 서버 -> EVTELIN 서버)
        DELIVERYSTATECHANGED = 11,

        // 외부VAN Agency에서 주문 취소요청이 온 경우(외부 서버 -> EVTELIN 서버)
        DELIVERYAGENCYCANCEL = 12, 
    }

    public delegate void DuplicateLoginHandler(MqMessage mq);

    public delegate void SmartOrderStateChangedHandler(MqMessage mq);
    public delegate void DeliveryStateChangedHandler(MqMessage mq);
    public delegate void DeliveryAgencyCancelHandler(MqMessage mq);

    public delegate void ReloadOrderHandler(MqMessage mq);

    public delegate void RequestPayHandler(MqMessage mq);

    public delegate void RequestReqOrderInfoHandler(MqMessage mq);

    public delegate void PaymentDoneByCustomerHandler(MqMessage mq);

    public delegate void killProgHandler();

    public delegate void GolfGameStatusHandler(GolfMqMessage mq);
    public delegate void GolfRoomStatusHandler(GolfMqMessage mq);


    /// <summary>
    /// The native side calls this with cdecl, and strings arrive as UTF-16. The delegate instance
    /// must stay referenced for as long as native code holds the pointer, or the GC may collect it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DllMessageHandler(
       [MarshalAs(UnmanagedType.LPWStr)] string topic,
       [MarshalAs(UnmanagedType.LPWStr)] string payload,
       int lenTemp);
}
