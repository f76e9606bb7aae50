/*
 * Declares the DP and PD request and response codes and the result codes as uint enums with
 * explicit values. Casting a number to one of these enums therefore lands on the member with that
 * value.
 */
namespace Veldevel.ServerAPI
{
    public static class ServerAPIEnum
    {
        // DP 타입 요청
        public enum DAPIRequestDP : uint
        {
            /// <summary>
            /// DP values run from 1 to 5 and PD values from 1 to 6. The ranges overlap, so a bare
            /// number identifies a kind only together with its enum.
            /// </summary>
            DP_SHOP_SEARCH_REQUEST      = 1,
            DP_SHOP_EDIT_REQUEST        = 2,
            DP_SHOP_STATUS_EDIT_REQUEST = 3,
            DP_ORDER_EDIT_REQUEST       = 4,
            DP_MESSAGE_SEND_REQUEST     = 5,
        }

        // PD 타입 요청
        public enum DAPIRequestPD : uint
        {
            PD_SHOP_INFO_REQUEST    = 1,
            PD_SHOP_SEARCH_REQUEST  = 2,
            PD_SHOPEDIT_REQUEST     = 3,
            PD_ORDER_PRICE_REQUEST  = 4,
            PD_ORDER_EDIT_REQUEST   = 5,
            PD_MESSAGE_SEND_REQUEST = 6,
        }

        // DP 타입 응답
        public enum DAPIResponseDP : uint
        {
            /// <summary>
            /// The member names end in REQUEST even though this is the response enum. Each value
            /// equals the request member of the same name.
            /// </summary>
            DP_SHOP_SEARCH_REQUEST      = 1,
            DP_SHOP_EDIT_REQUEST        = 2,
            DP_SHOP_STATUS_EDIT_REQUEST = 3,
            DP_ORDER_EDIT_REQUEST       = 4,
            DP_MESSAGE_SEND_REQUEST     = 5,
        }

        // PD 타입 응답
        public enum DAPIResponsePD : uint
        {
            PD_SHOP_INFO_RESPONSE    = 1,
            PD_SHOP_SEARCH_RESPONSE  = 2,
            PD_SHOPEDIT_RESPONSE     = 3,
            PD_ORDER_PRICE_RESPONSE  = 4,
            PD_ORDER_EDIT_RESPONSE   = 5,
            PD_MESSAGE_SEND_RESPONSE = 6,
        }

        // 응답 결과 코드
        public enum DAPIResultCode : uint
        {
            /// <summary>
            /// Codes 0 to 0x000D (13) are consecutive; the last two codes stand apart from that
            /// run.
            /// </summary>
            RESULT_SUCCESS                   = 0x0000,
            RESULT_DENY                      = 0x0001,
            RESULT_FORBIDDEN                 = 0x0002,
            RESULT_INVALID_FIELD             = 0x0003,
            RESULT_OVER_TIME                 = 0x0004,
            RESULT_OVER_REGION               = 0x0005,
            RESULT_DUPLICATED_STATEMENT      = 0x0006,
            RESULT_OVER_CALL                 = 0x0007,
            RESULT_OVER_DISTANCE             = 0x0008,
            RESULT_BLOCK_SHOP                = 0x0009,
            RESULT_LACK_DEPOSIT              = 0x000A,
            RESULT_REFERENCE_EXISTS          = 0x000B,
            RESULT_NO_DATA                   = 0x000C,
            RESULT_DUPLICATED_DATA           = 0x000D,
            /// <summary>
            /// 0x1015 is 4117 in decimal.
            /// </summary>
            RESULT_REGISTRATION_VERIFICATION = 0x1015,
            /// <summary>
            /// The literal is hexadecimal, so the value is 39321, not 9999. A numeric code of 9999
            /// cast to this enum does not give RESULT_ERROR.
            /// </summary>
            RESULT_ERROR                     = 0x9999
        }
    }
}
