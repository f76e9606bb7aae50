/*
 * Response wrapping one full menu order together with its list of payment records.
 */
using EVTELIN.Dto;
using System.Collections.Generic;

namespace EVTELIN.ApiModel.Res
{
    public class GetMenuOrder_Res : Common_Res
    {
        public EVTELIN.Dto.MenuOrder menuOrder { get; set; }
        public List<PaymentInfo> paymentInfoList { get; set; }
    }
}
