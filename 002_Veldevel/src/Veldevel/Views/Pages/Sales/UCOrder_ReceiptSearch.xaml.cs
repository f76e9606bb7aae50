/*
 * Drives the receipt lookup screen and the return flow that starts from it. The three bound lists
 * are always replaced with new collections, and each setter raises PropertyChanged so the view
 * picks up the replacement. Selecting a receipt loads its print rows and payments. The return
 * button checks that the order is a normal original with a normal payment, loads its rows,
 * products, options and payments into minusData, and opens the cancel popup. As payments are
 * cancelled, the public MakeMinusOrderPayMent methods add negative payments to minusData;
 * MakeMinusAll or MakePartMinusData then finish the return, and DeleteMinusDataAll removes the
 * negative order created for it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// 영수증 조회 (주문 화면의 "영수증 조회"): 현재 영업일의 영수증 목록과 영수증번호·승인번호 검색, 선택한 영수증의 품목과 결제,
    /// 그리고 반품(UCOrder_ReceiptCancelPopup), 결제수단 변경, 재출력(UCOrder_ReceiptRePrintSelectPopup)을 연다.
    /// 반품 데이터(- 주문과 - 결제)는 OrderDataHandleModel의 취소용 데이터로 만든다.
    /// </summary>
    public partial class UCOrder_ReceiptSearch : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private ObservableCollection<ReceiptSummaryModel> _receiptSummaryList = new ObservableCollection<ReceiptSummaryModel>();
        /// <summary>
        /// The setters replace the whole collection and notify, so callers assign new lists rather
        /// than clearing the existing one.
        /// </summary>
        public ObservableCollection<ReceiptSummaryModel> ReceiptSummaryList
        {
            get { return _receiptSummaryList; }
            set { _receiptSummaryList = value; OnPropertyChanged(nameof(ReceiptSummaryList)); }
        }

        private ObservableCollection<ReceiptPrintRowModel> _receiptProductList = new ObservableCollection<ReceiptPrintRowModel>();
        public ObservableCollection<ReceiptPrintRowModel> ReceiptProductList
        {
            get { return _receiptProductList; }
            set { _receiptProductList = value; OnPropertyChanged(nameof(ReceiptProductList)); }
        }

        private ObservableCollection<ReceiptPaymentModel> _receiptPaymentList = new ObservableCollection<ReceiptPaymentModel>();
        public ObservableCollection<ReceiptPaymentModel> ReceiptPaymentList
        {
            get { return _receiptPaymentList; }
            set { _receiptPaymentList = value; OnPropertyChanged(nameof(ReceiptPaymentList)); }
        }

        // 재출력할 때 품목까지 찍을지 (재출력 선택 팝업이 읽는다)
        private bool _showProductFlag = true;
        public bool ShowProductFlag
        {
            get { return _showProductFlag; }
            set { _showProductFlag = value; OnPropertyChanged(nameof(ShowProductFlag)); }
        }

        // 반품 중인 원주문과 그 - 주문 데이터
        private OrderDataHandleModel minusData = new OrderDataHandleModel();

        /// <summary>이번 반품에서 만든 - 결제 (없으면 null)</summary>
        public List<OrderPayment> OrderMinusPaymentitems
        {
            // Returns whatever list minusData holds; it is null after DeleteMinusDataAll until the
            // next negative payment is added.
            get { return minusData.OrderMinusPaymentitems; }
        }

        /// <summary>
        /// Holds the popup that is currently open; ShowPopup overwrites it and ClosePopup closes
        /// and clears it, so only one popup is tracked at a time.
        /// </summary>
        private ControlPopup cup;

        public UCOrder_ReceiptSearch()
        {
            InitializeComponent();
        }

        /// <summary>조회 화면을 처음 상태로: 검색어를 비우고 목록을 다시 읽는다</summary>
        public void ClearData()
        {
            tbSearch.Text = string.Empty;
            // Replacing minusData drops any return that was in progress on this screen.
            minusData = new OrderDataHandleModel();
            MakeDefaultUI();
        }

        /// <summary>현재 영업일의 영수증 목록을 다시 읽고 선택을 푼다</summary>
        public void MakeDefaultUI()
        {
            // Dispatcher.Invoke lets callers on other threads refresh the list, and the query
            // always uses PosMain's current sale date.
            Dispatcher.Invoke(() =>
            {
                ShowReceiptList(SQLite.Instance().DaoOrder.GetReceiptSummaryList(PosMain.Instance().Saledate));
            });
        }

        public bool CheckTextFocused()
        {
            return tbSearch.IsFocused;
        }

        /// <summary>
        /// Merges per-method payment totals into each receipt by order code, sets its status text,
        /// and empties the product and payment panes because the old selection no longer applies
        /// once the list is replaced.
        /// </summary>
        private void ShowReceiptList(List<ReceiptSummaryModel> receipts)
        {
            // 영수증별 결제수단 합계 (vw_receiptsummary)
            Dictionary<string, ReceiptSummary> sums = new Dictionary<string, ReceiptSummary>();
            foreach (ReceiptSummary sum in SQLite.Instance().DaoReceiptSummary.GetReceiptSummarylist(PosMain.Instance().Saledate))
            {
                // Indexer assignment keeps the last row when a code appears twice, where Add would
                // throw.
                sums[sum.Ordercode] = sum;
            }

            ObservableCollection<ReceiptSummaryModel> list = new ObservableCollection<ReceiptSummaryModel>();
            // A null result is treated as an empty list; receipts with no summary row keep the
            // amounts they already had.
            foreach (ReceiptSummaryModel receipt in receipts ?? new List<ReceiptSummaryModel>())
            {
                if (sums.TryGetValue(receipt.ReceiptNo, out ReceiptSummary sum))
                {
                    receipt.Cash = sum.Cashsale;
                    receipt.Card = sum.Cardsale;
                    receipt.Other = sum.OtherEtcsale;
                    receipt.TelleZa = sum.Tellezasale;
                    receipt.ETCOther = sum.Etcsale;
                }
                receipt.Status = OrderStatusText(receipt.IntStatus);
                list.Add(receipt);
            }

            ReceiptSummaryList = list;
            ReceiptProductList = new ObservableCollection<ReceiptPrintRowModel>();
            ReceiptPaymentList = new ObservableCollection<ReceiptPaymentModel>();
        }

        /// <summary>
        /// Turns the order status number into label text; 1 and any unlisted value give empty text,
        /// so only non-normal receipts carry a label.
        /// </summary>
        private static string OrderStatusText(int status)
        {
            switch (status)
            {
                case 0: return "반품";
                case 1: return "";
                case 2: return "보류";
                case 3: return "취소";
                case 4: return "부분취소";
                default: return "";
            }
        }

        private void btnSearchReceiptNo_Click(object sender, RoutedEventArgs e)
        {
            // A blank search box falls back to the full list for the sale date instead of
            // searching for an empty value.
            if (tbSearch.Text.Trim() == "")
            {
                MakeDefaultUI();
                return;
            }
            // Only the trimmed text is passed here, while the approval number search below also
            // passes the sale date.
            ShowReceiptList(SQLite.Instance().DaoOrder.GetReceiptSummaryOrderCode(tbSearch.Text.Trim()));
        }

        private void btnSearchApproveNo_Click(object sender, RoutedEventArgs e)
        {
            if (tbSearch.Text.Trim() == "")
            {
                MakeDefaultUI();
                return;
            }
            ShowReceiptList(SQLite.Instance().DaoOrder.GetReceiptSummaryApprovenum(PosMain.Instance().Saledate, tbSearch.Text.Trim()));
        }

        private void btnSearchAll_Click(object sender, RoutedEventArgs e)
        {
            tbSearch.Text = string.Empty;
            MakeDefaultUI();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            App.OrderPage.BackCommand();
        }

        private void lbReceiptSummary_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selection, both detail panes are emptied rather than left showing the
            // previous receipt.
            ReceiptSummaryModel receipt = lbReceiptSummary.SelectedItem as ReceiptSummaryModel;
            if (receipt == null)
            {
                ReceiptProductList = new ObservableCollection<ReceiptPrintRowModel>();
                ReceiptPaymentList = new ObservableCollection<ReceiptPaymentModel>();
                return;
            }

            // 품목
            ObservableCollection<ReceiptPrintRowModel> products = new ObservableCollection<ReceiptPrintRowModel>();
            // seq counts only rows with Typeflag 1; rows with Typeflag 0 get Seq 0 and a "└ "
            // prefix. For example, flags 1, 0, 0, 1 give Seq 1, 0, 0, 2.
            int seq = 1;
            foreach (OrderPrintRow row in SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(receipt.ReceiptNo) ?? new List<OrderPrintRow>())
            {
                products.Add(new ReceiptPrintRowModel
                {
                    OrderCode = row.Ordercode,
                    Seq = row.Typeflag == 1 ? seq++ : 0,
                    PrintRowName = row.Typeflag == 0 ? "└ " + row.Rowname : row.Rowname,
                    Cost = row.Rowcost,
                    Quantity = row.Rowcount,
                    Price = row.Rowprice,
                    IntStatus = row.Status
                });
            }
            ReceiptProductList = products;

            // 결제 (원주문과 그 반품 주문의 결제)
            ObservableCollection<ReceiptPaymentModel> payments = new ObservableCollection<ReceiptPaymentModel>();
            seq = 1;
            // This pane uses GetOrderPaymentAllListOrdercode, while the return and payment-change
            // buttons use GetOrderPaymentListOrdercode. Every row gets the receipt's order status
            // and is numbered from 1 in the order the rows are returned.
            foreach (OrderPayment payment in SQLite.Instance().DaoOrderPayment.GetOrderPaymentAllListOrdercode(receipt.ReceiptNo) ?? new List<OrderPayment>())
            {
                payments.Add(ToReceiptPaymentModel(payment, seq++, receipt.IntStatus));
            }
            ReceiptPaymentList = payments;
        }

        private static ReceiptPaymentModel ToReceiptPaymentModel(OrderPayment payment, int seq, int orderstatus)
        {
            // ChangePaymentType starts at 9 for every row, and the original type is kept
            // separately in OriginPaymentType.
            ReceiptPaymentModel model = new ReceiptPaymentModel
            {
                Paymentseq = payment.Paymentseq,
                Orderseq = payment.Orderseq,
                Ordercode = payment.Ordercode,
                Seq = seq,
                Rowtype = payment.Rowtype,
                Paymentstring = payment.Paymentstring,
                CardNo = payment.Cardno,
                CardName = payment.Cardname,
                Price = payment.Paymentprice,
                Installment = payment.Paymentinstallment,
                ConfirmNo = payment.Paymentconfirmno,
                Saledate = payment.Paymentconfirmdate,
                OriginConfirmNo = payment.Originconfirmno,
                OriginSaledate = payment.Originconfirmdate,
                IntStatus = payment.Status,
                OriginPaymentType = payment.Paymenttype,
                ChangePaymentType = 9,
                OrderStatus = orderstatus,
                Payorderseq = payment.Payorderseq,
                AddDate = payment.Add_date
            };

            // Types 1 to 4 all display as credit card and 6 has its own label; 0 is cash, and any
            // other type counts as other sales.
            switch (payment.Paymenttype)
            {
                case 0: model.Type = "현금"; break;
                case 1:
                case 2:
                case 3:
                case 4: model.Type = "신용카드"; break;
                case 6: model.Type = "모든페이"; break;
                default: model.Type = "기타매출"; break;
            }

            // Status 1 and any unlisted value display as normal.
            switch (payment.Status)
            {
                case 0: model.Status = "반품"; break;
                case 2: model.Status = "결제취소"; break;
                case 3: model.Status = "취소된결제"; break;
                default: model.Status = "정상"; break;
            }

            model.SetVisFlag();
            return model;
        }

        // 선택한 영수증의 원주문 (없거나 반품 영수증이면 null과 경고)
        private Order GetSelectedOrder()
        {
            ReceiptSummaryModel receipt = lbReceiptSummary.SelectedItem as ReceiptSummaryModel;
            if (receipt == null)
            {
                ShowWarning("영수증을 선택해주세요.");
                return null;
            }
            // Only a missing selection produces a warning; if GetOrderInfo finds nothing, the null
            // is returned with no message and callers just stop. Return-receipt checks are left to
            // the callers.
            return SQLite.Instance().DaoOrder.GetOrderInfo(receipt.ReceiptNo);
        }

        private void ShowWarning(string message)
        {
            // Owner is the hosting window, so the modal warning stays in front of it.
            CommonPopup popup = new CommonPopup("경고", message) { Owner = Window.GetWindow(this) };
            popup.ShowDialog();
        }

        private void ShowPopup(UserControl content)
        {
            // ShowDialog blocks until the popup closes; the handlers wired before this call run
            // while it is open and close it through ClosePopup.
            cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(content);
            cup.ShowDialog();
        }

        private void ClosePopup()
        {
            // Dispatcher.Invoke allows the close to be requested from any thread, and clearing cup
            // turns a second call into a no-op.
            Dispatcher.Invoke(() =>
            {
                if (cup != null)
                {
                    cup.Close();
                    cup = null;
                }
            });
        }

        /// <summary>반품: 원주문의 결제를 보여주고 결제별 취소(카드·현금영수증·모든페이)와 - 주문 만들기</summary>
        private void btnReceiptCancel_Click(object sender, RoutedEventArgs e)
        {
            Order order = GetSelectedOrder();
            if (order == null) return;

            // Payments are read once and shared by the check below, minusData and the popup.
            List<OrderPayment> payments = SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(order.Ordercode) ?? new List<OrderPayment>();
            // 정상(1) 원주문만: 반품 영수증, 취소·부분취소·보류된 주문은 안 된다
            if (order.Originorderseq != 0 || order.Status != 1 || !payments.Any(p => p.Status == 1))
            {
                ShowWarning("반품할 수 없는 영수증입니다.");
                return;
            }

            // Each return gets a new OrderDataHandleModel holding the original order and its print
            // rows, products, options and payments, which the minus methods below work from.
            minusData = new OrderDataHandleModel { originorder = order };
            minusData.orderPrintRowOrdercode = minusData.GetPrintRowitems(order.Ordercode);
            minusData.orderProductsOrdercode = minusData.GetProductitems(order.Ordercode);
            minusData.orderOptionOrdercode = minusData.GetOptionitems(order.Ordercode);
            minusData.orderOptionDetailOrdercode = minusData.GetOptionDetailitems(order.Ordercode);
            minusData.orderPaymentsOrdercode = payments;

            UCOrder_ReceiptCancelPopup popup = new UCOrder_ReceiptCancelPopup { OrderPaymentsOrdercode = payments };
            popup.lb_saledate.InputText = order.Orderdate;
            popup.lb_ordercode.InputText = order.Ordercode;
            // On success the list is reloaded so the receipt shows any new status.
            popup.SuccessClicked += (s, args) =>
            {
                ClosePopup();
                MakeDefaultUI();
            };
            popup.CancelClicked += (s, args) =>
            {
                // 카드 등 취소할 결제가 남지 않았으면(현금·기타만) 여기서 - 주문을 만든다
                if (popup.CheckCancelFinish())
                {
                    MakeMinusAll();
                }
                ClosePopup();
                MakeDefaultUI();
            };
            ShowPopup(popup);
        }

        /// <summary>결제수단 변경</summary>
        private void btnChangePayment_Click(object sender, RoutedEventArgs e)
        {
            Order order = GetSelectedOrder();
            if (order == null) return;

            // Unlike a return, a payment method change does not require a normal payment to
            // remain.
            if (order.Originorderseq != 0 || order.Status != 1)
            {
                ShowWarning("결제수단을 변경할 수 없는 영수증입니다.");
                return;
            }

            List<ReceiptPaymentModel> payments = new List<ReceiptPaymentModel>();
            int seq = 1;
            foreach (OrderPayment payment in SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(order.Ordercode) ?? new List<OrderPayment>())
            {
                // The rows are built with the same converter as the detail pane, passing the
                // order's status.
                payments.Add(ToReceiptPaymentModel(payment, seq++, order.Status));
            }

            UCOrder_ReceiptChangePaymentPopup popup = new UCOrder_ReceiptChangePaymentPopup();
            popup.lb_saledate.InputText = order.Orderdate;
            popup.lb_ordercode.InputText = order.Ordercode;
            popup.lbReceiptPaymentList.ItemsSource = payments;
            // Success only closes the popup; cancel closes it and also reloads the list.
            popup.SuccessClicked += (s, args) => ClosePopup();
            popup.CancelClicked += (s, args) =>
            {
                ClosePopup();
                MakeDefaultUI();
            };
            ShowPopup(popup);
        }

        /// <summary>재출력: 선택한 영수증을 출력 데이터로 두고 주문서/고객용/VAN사본/보관용을 고르게 한다</summary>
        private void btnRePrint_Click(object sender, RoutedEventArgs e)
        {
            Order order = GetSelectedOrder();
            if (order == null) return;

            List<OrderPayment> payments = SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(order.Ordercode);
            List<OrderPrintRow> rows = SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(order.Ordercode);
            // The print handler holds this order as its print data while the modal popup is open,
            // and ClearPrintData runs once ShowPopup returns, that is, after the popup closes.
            PosMain.Instance().receiptPrintHandler.SettingPrintData(order, null, payments, rows, null);

            UCOrder_ReceiptRePrintSelectPopup popup = new UCOrder_ReceiptRePrintSelectPopup
            {
                // 카드 결제가 있으면 VAN사본·보관용도 고를 수 있다
                PayType = payments != null && payments.Any(p => p.Paymenttype >= 1 && p.Paymenttype <= 4)
            };
            popup.CancelClicked += (s, args) => ClosePopup();
            ShowPopup(popup);

            PosMain.Instance().receiptPrintHandler.ClearPrintData();
        }

        // VAN 취소가 끝난 원결제(paymentseq)의 - 결제를 - 주문에 더한다. 저장은 반품 영수증을 출력할 때(CallMakeEvdanorOrderPrintReceiptWithDataSave) 한다.
        private void AddMinusPayment(OrderPayment minus, int paymentseq)
        {
            // With no original order there is no return in progress, so the cancelled payment is
            // dropped.
            if (minusData.originorder == null) return;

            // minusorder is read right after CallMakeMinusOrderRow, which this method calls for
            // every payment it adds.
            minusData.CallMakeMinusOrderRow();
            minus.Orderseq = minusData.minusorder.Orderseq;
            minus.Ordercode = minusData.minusorder.Ordercode;
            // The amount is forced negative whatever sign the caller passed: 15000 and -15000 both
            // become -15000.
            minus.Paymentprice = -Math.Abs(minus.Paymentprice);
            minus.Confirmuserno = PosMain.Instance()._currentUserInfo.Userno;
            minus.Confirmusername = PosMain.Instance()._currentUserInfo.Name;
            // Status 0 is the value the payment pane labels as a return.
            minus.Status = 0;
            minus.Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            if (minusData.OrderMinusPaymentitems == null)
            {
                minusData.OrderMinusPaymentitems = new List<OrderPayment>();
            }
            minusData.OrderMinusPaymentitems.Add(minus);
            // ChangeOriginOrderPayMentStatus receives the original paymentseq after the negative
            // copy is in the list.
            minusData.ChangeOriginOrderPayMentStatus(paymentseq);
        }

        private OrderPayment GetOriginPayment(int paymentseq)
        {
            // Falls back to an empty OrderPayment so callers can read fields without a null check;
            // they still apply ?? to each string they copy.
            return minusData.orderPaymentsOrdercode?.FirstOrDefault(p => p.Paymentseq == paymentseq) ?? new OrderPayment();
        }

        /// <summary>신용카드 취소 승인 후 - 결제</summary>
        public void MakeMinusOrderPayMentCard(int paymentprice, string cardno, string cardname, int paymentinstallment, string originconfirmdate, string paymentconfirmno, string paymentconfirmdate, int paymentseq, string catid, string acquirecode, string signdata = "")
        {
            // The three terminal wrappers differ only in the payment type they pass: 1 here, 2 for
            // IC cards and 0 for cash receipts.
            AddMinusCardPayment(1, paymentprice, cardno, cardname, paymentinstallment, originconfirmdate, paymentconfirmno, paymentconfirmdate, paymentseq, catid, acquirecode, signdata);
        }

        /// <summary>IC카드 취소 승인 후 - 결제</summary>
        public void MakeMinusOrderPayMentICCard(int paymentprice, string cardno, string cardname, int paymentinstallment, string originconfirmdate, string paymentconfirmno, string paymentconfirmdate, int paymentseq, string catid, string acquirecode, string signdata = "")
        {
            AddMinusCardPayment(2, paymentprice, cardno, cardname, paymentinstallment, originconfirmdate, paymentconfirmno, paymentconfirmdate, paymentseq, catid, acquirecode, signdata);
        }

        /// <summary>현금영수증 취소 승인 후 - 결제</summary>
        public void MakeMinusOrderPayMentCash(int paymentprice, string cardno, string originconfirmdate, string paymentconfirmno, string paymentconfirmdate, int paymentseq, string catid, string acquirecode)
        {
            // A cash receipt cancellation has no card name, installment or signature, so empty and
            // zero values are passed.
            AddMinusCardPayment(0, paymentprice, cardno, "", 0, originconfirmdate, paymentconfirmno, paymentconfirmdate, paymentseq, catid, acquirecode, "");
        }

        private void AddMinusCardPayment(int paymenttype, int paymentprice, string cardno, string cardname, int paymentinstallment, string originconfirmdate, string paymentconfirmno, string paymentconfirmdate, int paymentseq, string catid, string acquirecode, string signdata)
        {
            // Originconfirmno is set from the new confirm number while the date comes from the
            // original argument; Payorderseq is copied from the stored original payment, or empty
            // if none matches.
            AddMinusPayment(new OrderPayment
            {
                Paymenttype = paymenttype,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = paymentinstallment,
                Paymentconfirmno = paymentconfirmno,
                Paymentconfirmdate = paymentconfirmdate,
                Getprice = 0,
                Originconfirmno = paymentconfirmno,
                Originconfirmdate = originconfirmdate,
                Cardname = cardname,
                Cardno = cardno,
                Catid = catid,
                Acquirecode = acquirecode,
                SignData = signdata,
                Payorderseq = GetOriginPayment(paymentseq).Payorderseq ?? ""
            }, paymentseq);
        }

        /// <summary>단말기 밖에서 취소한 카드 결제의 강제 취소 등록</summary>
        public void MakeMinusOrderPayMentCardForced(int paymentprice, string cardname, string cardno, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, int paymentseq)
        {
            OrderPayment origin = GetOriginPayment(paymentseq);
            // Forced cancellations use type 3 and take the original confirm number and date,
            // terminal id and acquirer code from the stored original payment, since the caller
            // does not pass them.
            AddMinusPayment(new OrderPayment
            {
                Paymenttype = 3,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = paymentinstallment,
                Paymentconfirmno = paymentconfirmno,
                Paymentconfirmdate = paymentconfirmdate,
                Getprice = 0,
                Originconfirmno = origin.Paymentconfirmno ?? "",
                Originconfirmdate = origin.Paymentconfirmdate ?? "",
                Cardname = cardname,
                Cardno = cardno,
                Catid = origin.Catid ?? "",
                Acquirecode = origin.Acquirecode ?? "",
                Payorderseq = origin.Payorderseq ?? ""
            }, paymentseq);
        }

        /// <summary>모든페이 결제 취소 후 - 결제</summary>
        public void MakeMinusOrderPayMentMondpay(int paymentprice, string cardname, string cardno, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, string payorderseq, int paymentseq)
        {
            OrderPayment origin = GetOriginPayment(paymentseq);
            // Type 6 with the caller's payorderseq; only the terminal id and acquirer code come
            // from the stored original.
            AddMinusPayment(new OrderPayment
            {
                Paymenttype = 6,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = paymentinstallment,
                Paymentconfirmno = paymentconfirmno,
                Paymentconfirmdate = paymentconfirmdate,
                Getprice = 0,
                Originconfirmno = paymentconfirmno,
                Originconfirmdate = paymentconfirmdate,
                Cardname = cardname,
                Cardno = cardno,
                Catid = origin.Catid ?? "",
                Acquirecode = origin.Acquirecode ?? "",
                Payorderseq = payorderseq
            }, paymentseq);
        }

        /// <summary>
        /// 전체 반품: 아직 정상인 결제(현금·기타처럼 VAN 취소가 없는 결제)의 - 결제를 더하고, 품목·옵션을 - 로 복사하고,
        /// 원주문을 취소로 바꾼 뒤 반품 영수증을 출력·저장·업로드한다.
        /// </summary>
        public void MakeMinusAll()
        {
            // Returns without a message if the return button has not set an original order.
            if (minusData.originorder == null) return;

            try
            {
                minusData.CallMakeMinusOrderRow();

                bool iscash = false;
                // Payments are read fresh from the database rather than from minusData, and only
                // those still at status 1 get a negative copy.
                foreach (OrderPayment payment in SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(minusData.originorder.Ordercode) ?? new List<OrderPayment>())
                {
                    if (payment.Status != 1) continue;

                    AddMinusPayment(new OrderPayment
                    {
                        Paymenttype = payment.Paymenttype,
                        Paymentstring = payment.Paymentstring,
                        Paymentprice = payment.Paymentprice,
                        Paymentinstallment = payment.Paymentinstallment,
                        Paymentconfirmno = payment.Paymentconfirmno,
                        Paymentconfirmdate = payment.Paymentconfirmdate,
                        Getprice = 0,
                        Originconfirmno = payment.Paymentconfirmno,
                        Originconfirmdate = payment.Paymentconfirmdate,
                        Cardname = payment.Cardname,
                        Cardno = payment.Cardno,
                        Catid = payment.Catid,
                        Acquirecode = payment.Acquirecode,
                        Payorderseq = payment.Payorderseq
                    }, payment.Paymentseq);

                    // Any cash payment among them opens the cash drawer once, after all the copies
                    // are made.
                    if (payment.Paymenttype == 0) iscash = true;
                }

                minusData.MakeMisnuOrderSubDataAll();
                minusData.ChangeOriginOrderDataStatus();
                if (iscash)
                {
                    App.OrderPage.OpenCashDarwer();
                }
                minusData.MakeMinusPrint();
            }
            catch (Exception ex)
            {
                // Failures are logged, sent to Sentry and not rethrown, so the popup handler still
                // closes the popup and reloads the list.
                MakeLog.consoleLog(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }
        }

        /// <summary>
        /// 부분 반품: 지금까지 취소한 결제만큼의 - 주문으로 끝낸다 (품목은 나눌 수 없어 합계와 취소한 결제만 출력),
        /// 원주문은 부분취소 상태로.
        /// </summary>
        public void MakePartMinusData()
        {
            // Needs an original, a negative order and at least one negative payment; otherwise it
            // returns before the list reload at the end.
            if (minusData.originorder == null || minusData.minusorder == null || minusData.OrderMinusPaymentitems == null) return;

            try
            {
                Order minusorder = minusData.minusorder;
                // The total is the sum of the negative payments, so it is itself negative:
                // cancelling 10000 and 5000 gives -15000.
                minusorder.Ordertotalprice = minusData.OrderMinusPaymentitems.Sum(p => p.Paymentprice);
                SQLite.Instance().DaoOrder.UpdateToPartOrderData(minusorder.Orderseq, minusorder.Ordertotalprice, minusorder.Status);

                App.OrderPage.CallUpdateOrderRowStatusPartCanceled(minusData.originorder.Orderseq);
                // The original is read again after the status update, so the copy queued for
                // upload is the stored state after that call.
                minusData.originorder = SQLite.Instance().DaoOrder.GetOrderInfo(minusData.originorder.Ordercode);

                PosMain.Instance().receiptPrintHandler.SettingPrintData(minusorder, null, minusData.OrderMinusPaymentitems, null, null);
                PosMain.Instance().receiptPrintHandler.CallMakeEvdanorOrderPrintReceiptWithDataSave();

                minusData.isnormal = true;
                minusData.ChangedOrderListForUpload.Add(minusData.originorder);
                minusData.ChangedOrderListForUpload.Add(minusorder);
                // Both orders are queued for upload before ClearMinusDataObjects empties the
                // return data.
                minusData.ClearMinusDataObjects();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }
            // The list reloads even when a step above threw.
            MakeDefaultUI();
        }

        /// <summary>
        /// 이번 반품에서 만든 - 주문 데이터를 지운다 (외부 모든페이 주문은 서버의 주문 정보로 - 주문을 다시 만들기 때문, PosMain.SetMinusOrderData)
        /// </summary>
        public void DeleteMinusDataAll()
        {
            // Child rows are deleted before the order row: option details, options and products by
            // order code, then print rows, payments and the order by order seq.
            Order minusorder = minusData.minusorder;
            if (minusorder != null)
            {
                SQLite.Instance().DaoOrderOptionDetail.DeleteOrderOptionDetailData(minusorder.Ordercode);
                SQLite.Instance().DaoOrderOption.DeleteOrderOptionData(minusorder.Ordercode);
                SQLite.Instance().DaoOrderProduct.DeleteOrderProductData(minusorder.Ordercode);
                SQLite.Instance().DaoOrderPrintRow.DeleteOrderPrintRowData(minusorder.Orderseq);
                SQLite.Instance().DaoOrderPayment.DeleteOrderPaymentData(minusorder.Orderseq);
                SQLite.Instance().DaoOrder.DeleteOrderData(minusorder.Orderseq);
                // Receiptno is decremented only when it equals this order's Ordersort; Receiptno
                // 57 with Ordersort 57 becomes 56, while Ordersort 55 leaves it at 57.
                if (PosMain.Instance().Receiptno == minusorder.Ordersort)
                {
                    PosMain.Instance().Receiptno--;
                }
            }

            // The fields are cleared even when there was no negative order, but originorder is
            // kept, so AddMinusPayment and MakeMinusAll still act on the same original afterwards.
            minusData.minusorder = null;
            minusData.OrderMinusPaymentitems = null;
            minusData.OrderMinusPrintRowitems = null;
            minusData.OrderMinusProductitems = null;
            minusData.OrderMinusOptionitems = null;
            minusData.OrderMinusOptiondetailitems = null;
        }
    }
}
