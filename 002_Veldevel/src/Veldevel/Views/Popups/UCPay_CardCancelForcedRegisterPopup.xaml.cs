/*
 * Records a forced card cancellation for a receipt payment, with the card company, card number,
 * approval number and amount entered by hand. The caller must set receiptPaymentModel and
 * paymentinstallment before the control loads. Loaded reads the card name to preselect the
 * company, and the add button passes the payment sequence on. Adding first checks the approval
 * number, then asks the receipt search view to create a negative card payment. If Tag holds a
 * receipt cancel popup, its MakeCancelRow is called for the payment before SuccessClicked is
 * raised. Cancel only raises CancelClicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Veldevel.Common;
using Veldevel.Database.Model;
using Veldevel.ViewModel.Sales;
using EVTELIN.Common.Utility;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// UCPay_CardCancelForcedRegisterPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_CardCancelForcedRegisterPopup : UserControl, INotifyPropertyChanged
    {
        public event EventHandler SuccessClicked;
        public event EventHandler CancelClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ReceiptPaymentModel receiptPaymentModel { get; set; }

        public int paymentinstallment { get; set; }


        //출력정보 TO VIEW
        private ObservableCollection<CardCpname> _cardCpnamelist;
        /// <summary>
        /// CardNo, ConfirmNo and ReceivedPrice are bindable, but the add handler reads the input
        /// controls' text directly.
        /// </summary>
        private int _cardNo;
        private int _confirmNo;
        private int _receivedprice;

        public ObservableCollection<CardCpname> CardCpNameList
        {
            get { return _cardCpnamelist; }
            set { _cardCpnamelist = value; OnPropertyChanged("CardCpNameList"); }
        }

        public int CardNo
        {
            get { return _cardNo; }
            set { _cardNo = value; OnPropertyChanged("CardNo"); }
        }

        public int ConfirmNo
        {
            get { return _confirmNo; }
            set { _confirmNo = value; OnPropertyChanged("ConfirmNo"); }
        }
        public int ReceivedPrice
        {
            get { return _receivedprice; }
            set { _receivedprice = value; OnPropertyChanged("ReceivedPrice"); }
        }

        public UCPay_CardCancelForcedRegisterPopup()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Loaded += UCPay_CardCancelForcedRegisterPopup_Loaded;
        }

        private void UCPay_CardCancelForcedRegisterPopup_Loaded(object sender, RoutedEventArgs e)
        {
            ucConfirmNo.tbInput.Focus(); //바코드 인식 입력에 따른 포커스 및 키보드 셋팅
            int CardCpNameindex = 0;
            int CardCpNameSelectedIndex = CardCpNameindex;

            List<CardCpname> l = PosMain.Instance().CardcpnameList;

            if (CardCpNameList == null) CardCpNameList = new ObservableCollection<CardCpname>();
            else CardCpNameList.Clear();
            // The index counts up before each add, so index minus one is the item's 0-based
            // position. Example: for items A, B, C and card name B, the index is 2 at B, so 1 is
            // selected. With several matches the last one wins; with none, the first item stays
            // selected.
            foreach (CardCpname dr in l)
            {
                CardCpNameindex++;
                CardCpNameList.Add(dr);
                if (receiptPaymentModel.CardName == dr.Cardcpname)
                {
                    CardCpNameSelectedIndex = CardCpNameindex - 1;
                }
            }

            dlcb_cardcpname.Items = CardCpNameList;
            dlcb_cardcpname.SelectedIndex = CardCpNameSelectedIndex;
            // InputText is set to the payment's card name even when no list item matched it.
            dlcb_cardcpname.InputText = receiptPaymentModel.CardName;
        }

        private void btnCardCancelForcedAdd_Click(object sender, RoutedEventArgs e)
        {
            // The approval number must be exactly 8 characters long; otherwise a modal error is
            // shown and nothing is recorded.
            if(ucConfirmNo.InputText.Length != 8)
            {
                ShowErrorPopup();
                return;
            }
            CardCpname selectedCardCpname = (CardCpname)dlcb_cardcpname.cbInput.SelectedItem;
            // The amount is negated to record a minus payment, so text parsed to 15000 is sent as
            // -15000. The selected company, card number, installment, approval number, sale date
            // and original payment sequence go with it.
            App.UCOrder_ReceiptSearch.MakeMinusOrderPayMentCardForced(
                CommonUtil.CostTexttoPrice(ucReceivedPrice.InputText) * -1,
                selectedCardCpname.Cardcpname,
                ucCardNo.InputText,
                this.paymentinstallment,
                ucConfirmNo.InputText,
                PosMain.Instance().Saledate,
                this.receiptPaymentModel.Paymentseq);

            // Tag links back to the cancel popup that opened this control; any other Tag is
            // ignored.
            if (Tag != null && Tag is UCOrder_ReceiptCancelPopup)
            {
                ((UCOrder_ReceiptCancelPopup)Tag).MakeCancelRow(this.receiptPaymentModel.Paymentseq);
            }
            SuccessClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void ucConfirmNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key event is marked handled whenever KeyboardUtil.IsNumericInput returns true
            // for it, so the approval-number input does not receive that key.
            if (KeyboardUtil.IsNumericInput(e))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shown modally over this control's window, and the caller returns right after it closes.
        /// </summary>
        public void ShowErrorPopup()
        {
            var owner = Window.GetWindow(this);
            CommonPopup popup = new CommonPopup("경고", "승인번호가 올바르지 않습니다.\n"
                + " 카드취소 강제등록을 진행할 수 없습니다.");
            popup.Owner = owner;
            popup.ShowDialog();
        }
    }
}
