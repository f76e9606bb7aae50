/*
 * Response returning the customer sequence and isPsblMmbs, both as text.
 */
namespace EVTELIN.ApiModel.Res
{
    public class RegCust_Res : Common_Res
    {
        public string custSeq { get; set; }
        public string isPsblMmbs { get; set; }
    }
}
