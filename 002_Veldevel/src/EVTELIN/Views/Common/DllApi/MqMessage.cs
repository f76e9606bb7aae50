/*
 * Message types for queued notifications about orders and about golf room status, plus the
 * purchase detail an order message can carry. MqMessage exposes raw text fields and a few derived
 * checks. The numeric messageType string is mapped to MqMessageType, the amount is cut at its
 * decimal point, and the nullable acceptance flag drives the smart-order checks.
 */
using System;
using System.Collections.Generic;

namespace EVTELIN.Common.DllApi
{
    public class MqMessage
    {

        public string messageType { get; set; }
        public string orderSeq { get; set; }
        public string orderType { get; set; }
        public string deliveryPurchaseMethod { get; set; }

        public string approvalDate { get; set; }
        string _amount;
        /// <summary>
        /// Returns only the text before the first '.', so "15000.0" reads "15000"; null is returned
        /// as null. needEnterAmountToPay works on this trimmed value.
        /// </summary>
        public string amount { get {
                if (_amount == null)
                    return _amount;
                return _amount.Split('.')[0];
            } set
            {
                _amount = value;
            }
        
        }
        public string approvalNo { get; set; }
        public string isAppCustMap { get; set; }
        public int custSeq { get; set; }
        public string appUserSeq { get; set; }
        public string finName { get; set; }
        public string affSeq { get; set; }
        public string installment { get; set; }
        public string resultCode { get; set; }
        public string maskedCardNo { get; set; }
        public string finCode { get; set; }
        public OrderDetailInfo orderDetailInfo { get; set; }

        public int? orderAcceptFlag { get; set; }

        public int? smartOrderState { get; set; }
        public int? deliveryState { get; set; }

        public int? waitingOrderCount { get; set; }

        public MqMessageType type
        {
            get
            {
                // Compares each enum member's integer value, written in decimal, with messageType.
                // "3" picks the member whose value is 3, while "03", null or an unknown number
                // fall through to NONE.
                foreach (MqMessageType type in Enum.GetValues(typeof(MqMessageType)))
                {
                    if (((int)type).ToString().Equals(messageType))
                        return type;
                }
                return MqMessageType.NONE;
            }
        }

        public bool isOuyiPayment
        {
            get
            {
                // True only for the three listed finCode values; null or any other value gives
                // false.
                return "901" == finCode || "902" == finCode || "903" == finCode;
            }
        }

        public bool needEnterAmountToPay()
        {
            // Uses the trimmed amount, so "0.00" becomes "0" and also counts as needing an amount.
            return String.IsNullOrEmpty(amount) || "0" == amount;
        }

        public bool isTelleZaSmartOrder()
        {
            // Any value of orderAcceptFlag, even 0, makes this true; only an absent flag gives
            // false.
            return orderAcceptFlag != null;
        }

        public bool IsDirectReceiption
        {
            get
            {
                // Null is treated as 0, so only an explicit 1 gives true.
                return orderAcceptFlag.GetValueOrDefault() == 1;
            }
        }
    }

        public class GolfMqMessage
    {
        public string storeCode { get; set; }
        public int storeRoomNo { get; set; }
        public string gameDate { get; set; }
        public int roomStatus { get; set; }
        public string statusMessage { get; set; }
        public int holeNumber { get; set; }

        public int userCount { get; set; }

        public string courseName { get; set; }
    }

    public class OrderDetailInfo {
        public string mcnt_no { get; set; }

        public List<PurchaseInfo> purchase_info { get; set; }
    }

    /// <summary>
    /// Quantities and amounts are 64-bit integers, unlike the text amount in MqMessage.
    /// </summary>
    public class PurchaseInfo
    {
        public string goods_cd { get; set; }
        public string store_cd { get; set; }
        public long purchase_qnt { get; set; }
        public long sale_prc { get; set; }
        public long purchase_amt { get; set; }
        public long purchase_vmt { get; set; }
        public long actual_sales { get; set; }
    }
}
