/*
 * Response adding one field, usableAmt, kept as text.
 */
namespace EVTELIN.ApiModel.Res
{
    class SaveUseMmbs_Res : Common_Res
    {
        /// <summary>
        /// 사용가능잔여금액
        /// </summary>
        public string usableAmt
        {
            get;set;
        }
    }
}
