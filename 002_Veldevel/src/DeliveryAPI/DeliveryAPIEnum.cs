namespace Veldevel.DeliveryAPI
{
    /// <summary>
    /// Every enum here is backed by uint. The same names and values are declared again in
    /// ServerAPIEnum, and changing one set does not change the other. Request and response enums
    /// start at 1, so the default value 0 is not a named member. DP responses reuse the request
    /// names and numbers. PD requests and responses follow the same order, so each request's number
    /// equals its response's number. In DAPIResultCode, 0 is success and 0x0001 to 0x000D are
    /// contiguous. 0x1015 and 0x9999 sit outside that range. 0x9999 is hexadecimal, which is 39321
    /// in decimal, so it does not equal a decimal 9999.
    /// </summary>
    public static class DeliveryAPIEnum
    {
        /// <summary>
        /// DP Agency 타입의 요청 이벤트입니다.(post)
        /// </summary>
        public enum DAPIRequestDP: uint
        {
            /// <summary>
            /// 가맹점 조회 요청
            /// </summary>
            DP_SHOP_SEARCH_REQUEST  = 1,

            /// <summary>
            /// 가맹점 정보 수정
            /// </summary>
            DP_SHOP_EDIT_REQUEST    = 2,
            
            /// <summary>
            /// 가맹점 서비스 수정
            /// </summary>
            DP_SHOP_STATUS_EDIT_REQUEST = 3,

            /// <summary>
            /// 주문 수정
            /// </summary>
            DP_ORDER_EDIT_REQUEST   = 4,

            /// <summary>
            /// 메시지 발송
            /// </summary>
            DP_MESSAGE_SEND_REQUEST = 5,
        }

        /// <summary>
        /// PD Agency 타입의 요청 이벤트입니다. (get)
        /// </summary>
        public enum DAPIRequestPD : uint
        {
            /// <summary>
            /// 가맹점 정보 조회
            /// </summary>
            PD_SHOP_INFO_REQUEST    = 1,
            
            /// <summary>
            /// 가맹점 조회
            /// </summary>
            PD_SHOP_SEARCH_REQUEST  = 2,
            
            /// <summary>
            /// 가맹점 정보 수정
            /// </summary>
            PD_SHOPEDIT_REQUEST     = 3,
            
            /// <summary>
            /// 주문 가격 정보 조회
            /// </summary>
            PD_ORDER_PRICE_REQUEST  = 4,
            
            /// <summary>
            /// 주문 정보 수정
            /// </summary>
            PD_ORDER_EDIT_REQUEST   = 5,

            /// <summary>
            /// 메시지 발송
            /// </summary>
            PD_MESSAGE_SEND_REQUEST = 6,
        }

        /// <summary>
        /// DP Agency 타입의 응답 이벤트입니다.(post response)
        /// </summary>
        public enum DAPIResponseDP : uint
        {
            /// <summary>
            /// 가맹점 조회 요청
            /// </summary>
            DP_SHOP_SEARCH_REQUEST  = 1,
            
            /// <summary>
            /// 가맹점 정보 수정
            /// </summary>
            DP_SHOP_EDIT_REQUEST    = 2,
            
            /// <summary>
            /// 가맹점 서비스 수정
            /// </summary>
            DP_SHOP_STATUS_EDIT_REQUEST = 3,
            
            /// <summary>
            /// 주문 수정
            /// </summary>
            DP_ORDER_EDIT_REQUEST   = 4,
            
            /// <summary>
            /// 메시지 발송
            /// </summary>
            DP_MESSAGE_SEND_REQUEST = 5
        };

        /// <summary>
        /// PD Agency 타입의 응답 이벤트입니다.(get response)
        /// </summary>
        public enum DAPIResponsePD : uint
        {
            /// <summary>
            /// 가맹점 정보 조회
            /// </summary>
            PD_SHOP_INFO_RESPONSE   = 1,
            
            /// <summary>
            /// 가맹점 조회
            /// </summary>
            PD_SHOP_SEARCH_RESPONSE = 2,
            
            /// <summary>
            /// 가맹점 정보 수정
            /// </summary>
            PD_SHOPEDIT_RESPONSE    = 3,
            
            /// <summary>
            /// 주문 가격 정보 조회
            /// </summary>
            PD_ORDER_PRICE_RESPONSE = 4,
            
            /// <summary>
            /// 주문 정보 수정
            /// </summary>
            PD_ORDER_EDIT_RESPONSE  = 5,
            
            /// <summary>
            /// 메시지 발송
            /// </summary>
            PD_MESSAGE_SEND_RESPONSE    = 6
        }

        /// <summary>
        /// 응답 결과 코드 값입니다.
        /// </summary>
        public enum DAPIResultCode : uint
        {
            /// <summary>
            /// 요청 처리에 대한 성공입니다.
            /// </summary>
            RESULT_SUCCESS              = 0x0000,
            
            /// <summary>
            /// 요청 처리에 대한 거부가 발생하였을 경우입니다.
            /// </summary>
            RESULT_DENY                 = 0x0001,
            
            /// <summary>
            /// 요청 처리에 대한 오류가 발생하였으나, 해당 값들은 노출하지 않을 경우입니다.
            /// </summary>
            RESULT_FORBIDDEN            = 0x0002,
            
            /// <summary>
            /// 요청 처리에 필드 값 오류가 발생하였을 경우입니다.
            /// </summary>
            RESULT_INVALID_FIELD        = 0x0003,
            
            /// <summary>
            /// 요청 처리에 요청 시도 시간에 대한 초과가 발생하였을 경우입니다.
            /// </summary>
            RESULT_OVER_TIME            = 0x0004,
            
            /// <summary>
            /// 요청 처리에 요청 범위에 대한 초과가 발생하였을 경우입니다.
            /// </summary>
            RESULT_OVER_REGION          = 0x0005,
            
            /// <summary>
            /// 요청 처리에 요청 중복 선언 문제가 발생하였을 경우입니다.
            /// </summary>
            RESULT_DUPLICATED_STATEMENT = 0x0006,
            
            /// <summary>
            /// 요청 처리에 같은 가맹점을 대상으로 한 요청 5건을 호출한 경우입니다. 해당 가맹점과는 긴급 연락 처리가 사용합니다.
            /// </summary>
            RESULT_OVER_CALL            = 0x0007,
            
            /// <summary>
            /// 요청 처리에 가맹점 당사자와의 라이더 거리가 매장 주소 10mm 이상일 경우입니다.
            /// </summary>
            RESULT_OVER_DISTANCE        = 0x0008,
            
            /// <summary>
            /// 요청 처리에 가맹점 요청을 차단하였을 경우입니다.
            /// </summary>
            RESULT_BLOCK_SHOP           = 0x0009,
            
            /// <summary>
            /// 요청 처리에 예치금 잔액 부족으로 처리 불가하였을 경우입니다.
            /// </summary>
            RESULT_LACK_DEPOSIT         = 0x000A,
            
            /// <summary>
            /// 요청 처리에 관련 주문, 가맹점, 라이더에 대한 존재 여부를 확인합니다.
            /// </summary>
            RESULT_REFERENCE_EXISTS     = 0x000B,
            
            /// <summary>
            /// 요청 처리에 대한 결과 값이 없는 경우입니다.
            /// </summary>
            RESULT_NO_DATA              = 0x000C,
            
            /// <summary>
            /// 요청 처리에 대한 결과 값이 중복된 경우입니다.
            /// </summary>
            RESULT_DUPLICATED_DATA      = 0x000D,
            
            /// <summary>
            /// 연동사 등록에 대한 검증을 진행 중입니다.
            /// </summary>
            RESULT_REGISTRATION_VERIFICATION = 0x1015,
            
            /// <summary>
            /// 에러 처리 넘어올 경우입니다.
            /// </summary>
            RESULT_ERROR                = 0x9999
        }
    }
}
