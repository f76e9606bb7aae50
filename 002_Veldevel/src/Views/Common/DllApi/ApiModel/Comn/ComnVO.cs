namespace EVTELIN.ApiModel.Comn
{
    /// <summary>
    /// 요청 전문의 공통 항목. APICaller가 앱키와 기기ID를 채워 보낸다.
    /// </summary>
    public class ComnVO
    {
        public string appKeyID { get; set; }
        public string deviceID { get; set; }
    }
}
