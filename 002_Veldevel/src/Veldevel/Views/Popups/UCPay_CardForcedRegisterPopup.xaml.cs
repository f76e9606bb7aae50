/*
 * A popup that records a card payment by hand from an approval number, a card company and an
 * amount. On load it copies the card company list from PosMain into a bindable collection for the
 * drop-down. The add button checks the approval number's length and the chosen company. It then
 * asks the OrderPage in DataContext to record the payment and go back, and raises CancelClicked to
 * close. The save and cancel buttons only raise their events for the host to act on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Veldevel.Common;
using Veldevel.Database.Model;
using Veldevel.Views.Pages;
using EVTELIN.Common.Utility;

namespace Veldevel.Views.Popups
{
    public partial class UCPay_CardForcedRegisterPopup : UserControl, INotifyPropertyChanged
    {

        public event EventHandler SuccesssClicked;
        public event EventHandler CancelClicked;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private ObservableCollection<CardCpname> _cardCpnamelist;
        public ObservableCollection<CardCpname> CardCpNameList
        {
            get => _cardCpnamelist;
            set
            {
                _cardCpnamelist = value;
                OnPropertyChanged("CardCpNameList");
            }
        }

        private int _confirmNo;
        public int ConfirmNo
        {
            get => _confirmNo;
            set
            {
                _confirmNo = value;
                OnPropertyChanged("ConfirmNo");
            }
        }
        private int _receivedprice;
        public int ReceivedPrice
        {
            get => _receivedprice;
            set
            {
                _receivedprice = value;
                OnPropertyChanged("ReceivedPrice");
            }
        }
        /// <summary>
        /// Passed unchanged as the installment value to MakeOrderPayMentCardForced.
        /// </summary>
        public int _paymentinstallment { get; set; }

        public UCPay_CardForcedRegisterPopup()
        {
            InitializeComponent();
            DataContext = this;
            Loaded += UCPay_CardForcedRegisterPopup_Loaded;
        }

        /// <summary>
        /// Focus goes to the approval number box first. The company list is rebuilt from PosMain on
        /// every load, so the drop-down shows its current contents.
        /// </summary>
        private void UCPay_CardForcedRegisterPopup_Loaded(object sender, RoutedEventArgs e)
        {
            ucConfirmNo.tbInput.Focus();

            List<CardCpname> cardcpnamelist = PosMain.Instance().CardcpnameList;
            if (CardCpNameList == null)
            {
                CardCpNameList = new ObservableCollection<CardCpname>();
            }
            else
            {
                // The collection is cleared rather than replaced on a second load, so existing
                // bindings to it stay valid and no entries are duplicated.
                CardCpNameList.Clear();
            }
            foreach (CardCpname dtos in cardcpnamelist)
            {
                CardCpNameList.Add(dtos);
            }
            dlcb_cardcpname.Items = CardCpNameList;
        }

        private void btnCardForcedAdd_Click(object sender, RoutedEventArgs e)
        {
            // The approval number must be exactly 8 characters. For example, "1234567" (7) shows
            // the error popup and nothing is recorded.
            if (ucConfirmNo.InputText.Length != 8)
            {
                ShowErrorPopup();
                return;
            }

            // Recording happens only when DataContext is an OrderPage. The constructor sets
            // DataContext to this control, so an OrderPage must be assigned from outside for the
            // payment to be made.
            if (DataContext is OrderPage orderpage)
            {
                CardCpname tempcardcpnameitem = (CardCpname)dlcb_cardcpname.cbInput.SelectedItem;
                if (tempcardcpnameitem == null)
                {
                    CommonPopup selectPopup = new CommonPopup("경고", "카드사를 선택해 주세요.");
                    selectPopup.Owner = Window.GetWindow(this);
                    selectPopup.ShowDialog();
                    return;
                }
                // The received price text is turned into a number by CostTexttoPrice, and the sale
                // date comes from PosMain.
                orderpage.MakeOrderPayMentCardForced(CommonUtil.CostTexttoPrice(ucReceivedPrice.InputText), tempcardcpnameitem.Cardcpname, _paymentinstallment,ucConfirmNo.InputText,PosMain.Instance().Saledate);
            }

            (DataContext as OrderPage)?.BackCommand();
            // Raised even when no payment was recorded, so the host closes the popup after every
            // successful validation.
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }


        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            SuccesssClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void ucConfirmNo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (KeyboardUtil.IsNumericInput(e))
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Shown as a modal dialog owned by the popup's window, so input to the window is blocked
        /// until it is dismissed.
        /// </summary>
        public void ShowErrorPopup()
        {
            Window parentWindow = Window.GetWindow(this);
            CommonPopup popup = new CommonPopup("경고", "승인번호가 올바르지 않습니다.\n 카드취소 강제등록을 진행할 수 없습니다.");
            popup.Owner = parentWindow;
            popup.ShowDialog();
        }
    }
}
