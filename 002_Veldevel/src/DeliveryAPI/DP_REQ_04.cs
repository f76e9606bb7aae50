/*
 * Carries one delivery order: shop and order numbers, pickup and delivery contacts with addresses
 * and coordinates, and request and completion times. It also holds the amount with each fee
 * component, payment codes, staff details, status codes, prices, and the item and card-log arrays.
 * When passed to DSendCallAsync it is serialized by JsonConvert.SerializeObject, and with no
 * naming attributes, each property name is sent verbatim as a JSON key.
 */
using System;

namespace Veldevel.DeliveryAPI
{
    public class DP_REQ_04 : DAPICS
    {
        public int shopNo { get; set; }
        public int orderNo { get; set; }
        public string partnerShopCode { get; set; }
        public string saleNo { get; set; }
        /// <summary>
        /// DateTime is not nullable here, so a time left unset holds DateTime.MinValue and is still
        /// sent rather than omitted.
        /// </summary>
        public DateTime requestDt { get; set; }
        public DateTime pickupRequestDt { get; set; }
        public DateTime pickupDelayDt { get; set; }
        public DateTime pickupCompleteDt { get; set; }
        public string pickupName { get; set; }
        public string pickupTelNo { get; set; }
        public string pickupAddress { get; set; }
        public string pickupAddressBunji { get; set; }
        public string pickupAddressDetail { get; set; }
        public string pickupAddressStreet { get; set; }
        public string pickupAddressBuilding { get; set; }
        public double pickupLng { get; set; }
        public double pickupLat { get; set; }
        /// <summary>
        /// The delievery* spellings are the keys the server receives, so renaming any of these
        /// properties changes the JSON that is sent.
        /// </summary>
        public string delieveryName { get; set; }
        public string delieveryTelNo { get; set; }
        public string deliveryAnsimNo { get; set; }
        public string delieveryAddress { get; set; }
        public string delieveryAddressBunji { get; set; }
        public string delieveryAddressDetail { get; set; }
        public string delieveryAddressStreet { get; set; }
        public string delieveryAddressBuilding { get; set; }
        public double delieveryLng { get; set; }
        public double delieveryLat { get; set; }
        public DateTime deliveryRequestDt { get; set; }
        public DateTime deliveryCompleteDt { get; set; }
        public int distance { get; set; }
        /// <summary>
        /// Fees and prices are doubles, so they serialize as JSON numbers and may carry fractions.
        /// </summary>
        public double amount { get; set; }
        public double taxFree { get; set; }
        public double deliveryFee { get; set; }
        public double countFee { get; set; }
        public double amountFee { get; set; }
        public double distanceFee { get; set; }
        public double companyRegionFee { get; set; }
        public double shopRegionFee { get; set; }
        public double saturdayFee { get; set; }
        public double sundayFee { get; set; }
        public double holidayFee { get; set; }
        public double rainFee { get; set; }
        /// <summary>
        /// Unlike the other fees this one is a string, so it is sent as a JSON string or null
        /// rather than as a number.
        /// </summary>
        public string snowFee { get; set; }
        public double nightFee { get; set; }
        public double busyTimeFee { get; set; }
        public double freeTimeFee { get; set; }
        public double manualFee { get; set; }
        /// <summary>
        /// These arrays default to null and are written as JSON null unless assigned.
        /// </summary>
        public PaymentCodes[] requestPaymentCodes { get; set; }
        public PaymentCodes[] completePaymentCodes { get; set; }
        public string shopMemo { get; set; }
        public string customerMemo { get; set; }
        public int staffNo { get; set; }
        public string staffCellNo { get; set; }
        public string staffName { get; set; }
        public string processPreStatusCode { get; set; }
        public string processStatusCode { get; set; }
        public double totalPrice { get; set; }
        public double advancePrice { get; set; }
        public double cardPrice { get; set; }
        public double cashPrice { get; set; }
        public double couponPrice { get; set; }
        public OrderItems[] items { get; set; }
        public CardDatas[] cardLogs { get; set; }
    }
}
