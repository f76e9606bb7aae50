/*
 * Carries shop, staff and message fields; when sent through DSendCallAsync, each property name
 * becomes a JSON key.
 */
namespace Veldevel.DeliveryAPI
{
    public class DP_REQ_06 : DAPICS
    {
        public int shopNo { get; set; }
        public string partnerShopCode { get; set; }
        public int staffNo { get; set; }
        public string staffCellNo { get; set; }
        public string staffName { get; set; }
        public string message { get; set; }
    }
}
