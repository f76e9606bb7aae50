namespace EVTELIN.Common.CAT
{
    /// <summary>
    /// 결제 DLL 호출 결과 코드: 0 이면 정상 처리
    /// </summary>
    public enum EN_ERRORCODE
    {
        /// <summary>
        /// Only the success value is named; any nonzero result has no member here.
        /// </summary>
        SUCCESS = 0
    }
}
