/*
 * Holds one payment row of a receipt for display: amounts, card and approval details, sale and add
 * times, and status codes. Read-only properties turn those raw values into display text.
 * ShowConfirmNo and ShowSaleDate choose between original and current values, SetVisFlag has to be
 * called to compute VisFlag, and NeedVanActionString maps a numeric code to a label. No property
 * raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Veldevel.Common;

namespace Veldevel.ViewModel.Sales
{
    public class ReceiptPaymentModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public int Paymentseq { get; set; }
        public int Orderseq { get; set; }
        public string Ordercode { get; set; }
        public int Seq { get; set; }
        public string Type { get; set; }
        public string Rowtype { get; set; }
        public string Paymentstring { get; set; }
        public string CardName { get; set; }
        public string CardNo { get; set; }
        public int Price { get; set; }
        /// <summary>
        /// Zero is returned as 0 because the #,# pattern prints nothing for it. Other amounts get
        /// group separators.
        /// </summary>
        public string PriceText
        {
            get
            {
                if (Price != 0)
                {
                    return string.Format(string.Format("{0:#,#}", Price));
                }
                else
                {
                    return "0";
                }
            }
        }
        public int Installment { get; set; }
        public string ConfirmNo { get; set; }
        public string Saledate { get; set; }
        public int IntStatus { get; set; }
        public string Status { get; set; }
        public string OriginConfirmNo { get; set; }
        public string OriginSaledate { get; set; }
        public int OrderStatus { get; set; }

        public object Root { get; set; }
        public object Tag { get; set; }
        public int ChangePaymentType { get; set; }
        public string Payorderseq { get; set;}
        public int OriginPaymentType { get; set; }
        /// <summary>
        /// Uses OriginConfirmNo when it is non-empty and falls back to ConfirmNo. It returns an
        /// empty string when both are null or empty.
        /// </summary>
        public string ShowConfirmNo {
            get
            {
                string rtnValue = "";
                if (OriginConfirmNo != null && OriginConfirmNo != "")
                {
                    rtnValue = OriginConfirmNo;
                }
                else if (ConfirmNo != null && ConfirmNo != "")
                {
                    rtnValue = ConfirmNo;
                }
                return rtnValue;
            }
        }

        public string ShowSaleDate
        {
            get
            {
                string rtnValue = "";
                if (Saledate != null && Saledate != "")
                {
                    // A Saledate longer than eight characters is first cut to its first eight as a
                    // fallback. It is then replaced by the yyyyMMdd form if it parses as
                    // yyyy-MM-dd HH:mm:ss, so a 19-character value in that layout yields eight
                    // digits. A value that fails to parse keeps the cut text, and the error is
                    // logged.
                    if (Saledate.Length > 8)
                    {
                        rtnValue = Saledate.Substring(0, 8);
                        try
                        {
                            rtnValue = DateTime.ParseExact(Saledate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");
                        }
                        catch (Exception ex)
                        {
                            MakeLog.MakeLogString("ShowSaleDate ConvertError" + rtnValue + " " + ex.ToString());
                        }
                    }
                    else
                    {
                        // Values of eight characters or fewer are returned unchanged, without
                        // parsing.
                        rtnValue = Saledate;
                    }
                }
                else if (AddDate != null && AddDate != "")
                {
                    // With no Saledate, AddDate is converted in the same way. A parse failure is
                    // logged and leaves the result empty, so the log line carries an empty value.
                    try
                    {
                        //Add Date To YYYYMMDD
                        rtnValue = DateTime.ParseExact(AddDate, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");
                    }
                    catch (Exception ex1)
                    {
                        MakeLog.MakeLogString("ShowSaleDate ConvertError" + rtnValue + " " + ex1.ToString());
                    }
                }
                return rtnValue;
            }
        }
        public string AddDate { get; set; }
        public Visibility VisFlag { get; set; }

        /// <summary>
        /// Makes the row visible only for a 현금 payment with no card number whose IntStatus and
        /// OrderStatus are both 1; every other case collapses it. VisFlag raises no change
        /// notification, so callers must run this before binding or refresh the view themselves.
        /// </summary>
        public void SetVisFlag()
        {
            if (this.Type == "현금")        // 현금결제건 영수증 취소 선택시
            {
                if (this.CardNo == "" || this.CardNo == null)
                {
                    if (this.IntStatus == 1 && this.OrderStatus == 1)
                    {
                        this.VisFlag = Visibility.Visible;
                        return;
                    }
                }
            }
            this.VisFlag = Visibility.Collapsed;
        }
        public int NeedVanAction { get; set; }
        /// <summary>
        /// Codes 2 and 3 get their own labels. Code 1, code 0 and any other value all produce the
        /// same label as code 1.
        /// </summary>
        public string NeedVanActionString
        {
            get 
            {
                string  rtnString = "";
                switch(NeedVanAction)
                {
                    case 1:
                        rtnString = "자동처리";
                        break;
                    case 2:
                        rtnString = "처리필요";
                        break;
                    case 3:
                        rtnString = "처리완료";
                        break;
                    default:
                        rtnString = "자동처리";
                        break;
                }
                return rtnString;
            }
        }

        public ReceiptPaymentModel()
        {

        }
    }
}
