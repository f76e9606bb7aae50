/*
 * Lets the user pick an installment plan and sends it, together with the entered amount, through
 * DllHandler.SendOrderInfo. When the send succeeds, Payable turns false and a new TelleZaWindow is
 * shown without blocking. CallSuccess closes that window on the UI thread and raises
 * SuccessClicked. The cancel button closes it, sets Payable back to true and raises CancelClicked.
 * Because the control is its own DataContext, InstallmentItems and Payable bind to it directly.
 */
using Veldevel.Common;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// UCPay_TelleZaPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_TelleZaPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Window opened after a successful send; every success replaces it with a new instance.
        /// </summary>
        public TelleZaWindow telleZaWindow { get; set; }
        public event EventHandler SuccessClicked;
        public event EventHandler CancelClicked;
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private ObservableCollection<string> _installmentItems;
        public ObservableCollection<string> InstallmentItems
        {
            get { return _installmentItems; }
            set { _installmentItems = value; OnPropertyChanged("InstallmentItems"); }
        }
        /// <summary>
        /// 0 means a single payment, otherwise it holds the number of months, from 2 to 12.
        /// </summary>
        public int PaymentInstallment { get; set; }
        private bool _payable = true;
        /// <summary>
        /// Turns false once SendOrderInfo succeeds, and the cancel button sets it back to true.
        /// </summary>
        public bool Payable
        {
            get { return _payable; }
            set { _payable = value; OnPropertyChanged("Payable"); }
        }

        public UCPay_TelleZaPopup()
        {
            InitializeComponent();

            DataContext = this;
            Loaded += UCPay_TelleZaApprovePopup_Loaded;
        }

        private void UCPay_TelleZaApprovePopup_Loaded(object sender, RoutedEventArgs e)
        {
            // The order of these entries must match the index mapping in btnTelleZaApprove_Click.
            InstallmentItems = new ObservableCollection<string>()
            {
                "일시불",
                 "2 개월",
                "3 개월",
                "4 개월",
                "5 개월",
                "6 개월",
                "7 개월",
                "8 개월",
                "9 개월",
                "10 개월",
                "11 개월",
                "12 개월"
            };
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Payable = true;
            if (telleZaWindow != null)
                telleZaWindow.Close();
            CancelClicked?.Invoke(this, System.EventArgs.Empty);
        }

        private void btnTelleZaApprove_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 maps to 0 and index n maps to n + 1, e.g. index 4 ("5 개월") gives 5; with
            // nothing selected (index -1), the previous value, 0 by default, is kept.
            switch (lcb_installment.cbInput.SelectedIndex)
            {
                case 0: PaymentInstallment = 0; break;
                case 1: PaymentInstallment = 2; break;
                case 2: PaymentInstallment = 3; break;
                case 3: PaymentInstallment = 4; break;
                case 4: PaymentInstallment = 5; break;
                case 5: PaymentInstallment = 6; break;
                case 6: PaymentInstallment = 7; break;
                case 7: PaymentInstallment = 8; break;
                case 8: PaymentInstallment = 9; break;
                case 9: PaymentInstallment = 10; break;
                case 10: PaymentInstallment = 11; break;
                case 11: PaymentInstallment = 12; break;
            }

            // The window opens only when the send succeeds.
            if(sendPrice())
            {
                TellezaWindowShow();
            }
        }

        public void TellezaWindowShow()
        {
            telleZaWindow = new TelleZaWindow();
            telleZaWindow.Show();
        }

        public void CallTellezaSendPay()
        {
        }
        public void CallSuccess()
        {
            try
            {
                if (telleZaWindow != null)
                {
                    // Closed through the dispatcher so that a call from a non-UI thread still
                    // works.
                    Dispatcher.Invoke(() =>
                    {
                        telleZaWindow.Close();
                    });
                }

            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex.ToString());
            }
            // SuccessClicked fires even if closing the window threw.
            SuccessClicked?.Invoke(this, System.EventArgs.Empty);
        }

        private bool sendPrice()
        {
            string payType = string.Empty;
            // The payment type is sent empty, and the amount text is converted with
            // ChangeEmptytoZero before sending.
            int errorCode = global::EVTELIN.Common.DllApi.DllHandler.Instance.SendOrderInfo(PaymentInstallment.ToString(), CommonUtil.ChangeEmptytoZero(ucTotalGetPrice.InputText).ToString(), payType,
                                                                out string escrowYN, out string branchCode, out string storeCode,
                                                                out string resultCode, out string resultMsg);
            // Both a zero errorCode and the success result code are required; otherwise the error
            // popup is shown and the method returns false.
            if (global::EVTELIN.Common.Extensions.GetCode(global::EVTELIN.Common.RCNAME.SUCCESS).Equals(resultCode) && errorCode == 0)
            {
                Payable = false;
                return true;
            }
            
            (Application.Current.MainWindow as PosMain).showErrorPopup(resultMsg, resultCode);

            return false;
        }

    }
}
