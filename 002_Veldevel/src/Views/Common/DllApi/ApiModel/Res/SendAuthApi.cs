/*
 * Response adding one field, authNum, kept as text.
 */
namespace EVTELIN.ApiModel.Res
{
    class SendAuth_Res : Common_Res
    {
        public string authNum { get; set; }
    }
}
