/*
 * Lets the cashier pay for part of one order line. The quantity typed into ucTargetQuantity is
 * checked against MenuModel.Quantity, turned into a price-scaled copy of that line, and shown as
 * the only row of SalesList. Each accepted edit goes from the preview key and text handlers
 * through CreateQuantityMenuModel and ChangeListData to SaleListDataChange, which recomputes the
 * bound totals. The total properties raise notifications for each other, so TotalGetPrice,
 * RemainPrice and Change follow from the list sums. MenuModel must be set before the user types,
 * because every handler reads it, and the pay buttons pass TotalGetPrice to App.OrderPage once
 * CheckPayAble succeeds.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Veldevel.Common;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;

using EVTELIN.Common.Utility;

using System.Collections.ObjectModel;
using EVTELIN.Common;
using System;
using Veldevel.Views.Popups;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCPay_SubPay.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_SubPay : UserControl, INotifyPropertyChanged
    {
        #region Field
        private int _totalQuantity;
        private int _totalDiscount;
        private int _totalPrice;
        private int _totalGetPrice;
        private int _getPrice;
        private int _prePaidPrice;
        private int _remainPrice;
        private ObservableCollection<OrderMenuModel> _salesList;

        public List<OrderMenuModel> Products;
        /// <summary>
        /// Order line being split. Its Quantity is the upper limit for the typed quantity, and its
        /// Price divided by that Quantity gives the unit price.
        /// </summary>
        public OrderMenuModel MenuModel;
        #endregion

        #region Property
        public event PropertyChangedEventHandler PropertyChanged;

        public int TotalQuantity
        {
            get { return _totalQuantity; }
            set
            {
                _totalQuantity = value;
                OnPropertyChanged("TotalQuantity");
            }
        }

        public int TotalDiscount
        {
            get { return _totalDiscount; }
            set
            {
                _totalDiscount = value;
                
                OnPropertyChanged("TotalDiscount");
                OnPropertyChanged("TotalPrice");
                // _totalPrice may still hold its old value here when SaleListDataChange sets the
                // discount before the price. The TotalPrice assignment that follows recomputes
                // this amount.
                TotalGetPrice = _totalPrice - _prePaidPrice - _totalDiscount;
            }
        }

        public int TotalPrice
        {
            get { return _totalPrice; }
            set
            {
                _totalPrice = value;
                OnPropertyChanged("TotalPrice");
                // Amount to collect is the total minus prepaid minus discount, e.g. 10000 - 0 -
                // 1000 = 9000.
                TotalGetPrice = _totalPrice - _prePaidPrice - TotalDiscount;
            }
        }

        public int TotalGetPrice //받을돈
        {
            get { return _totalGetPrice; }
            set
            {
                _totalGetPrice = value;
                OnPropertyChanged("TotalGetPrice");
                // Change has no backing field, so every setter it depends on must raise its
                // notification.
                OnPropertyChanged("Change"); //거스름돈
            }
        }


        public int GetPrice // 실제계산된 돈 - 선결제금액
        {
            get { return _getPrice; }
            set
            {
                _getPrice = value;
                // Uses the current TotalPrice and TotalDiscount, so those should be assigned
                // before GetPrice, as SaleListDataChange does.
                RemainPrice = TotalPrice - _getPrice - TotalDiscount;
                OnPropertyChanged("GetPrice");
                OnPropertyChanged("Change");  //거스름돈 
            }
        }

        public int PrePaidPrice // 선결제금액 
        {
            get { return _prePaidPrice; }
            set
            {
                _prePaidPrice = value;
                OnPropertyChanged("PrePaidPrice");
            }
        }

        public int Change
        {
            get
            {
                // Nonzero only when the money received, net of prepaid, exceeds what is due.
                // TotalGetPrice 9000 with GetPrice 10000 and PrePaidPrice 0 gives -1000, so Change
                // is 1000; an exact or short amount gives 0.
                if ((TotalGetPrice - (GetPrice - PrePaidPrice)) >= 0)
                {
                    return 0;
                }
                else
                {
                    return System.Math.Abs(TotalGetPrice - (GetPrice - PrePaidPrice));
                }
            }
        }

        public int RemainPrice // 남은금액 
        {
            get { return _remainPrice; }
            set
            {
                _remainPrice = value;
                OnPropertyChanged("RemainPrice");
            }
        }

        public ObservableCollection<OrderMenuModel> SalesList
        {
            get { return _salesList; }
            set
            {
                _salesList = value;
                OnPropertyChanged("SalesList");
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        public UCPay_SubPay()
        {
            InitializeComponent();

            // Handlers sit on the inner text box so each keystroke is checked before it reaches
            // the text.
            ucTargetQuantity.tbInput.PreviewKeyDown += TbInput_PreviewKeyDown;
            ucTargetQuantity.tbInput.PreviewTextInput += TbInput_PreviewTextInput;

            ucTargetQuantity.tbInput.Focus();
        }

        private void TbInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Arrow and Tab keys pass unchecked. Back and Delete pass too, but only after the text
            // they would leave is validated.
            if ((e.Key == Key.Back) || (e.Key == Key.Delete) || (e.Key == Key.Left) || (e.Key == Key.Right) || (e.Key == Key.Tab))
            {
                if ((e.Key == Key.Back) || (e.Key == Key.Delete))
                {
                    TextBox textbox = sender as TextBox;
                    // Rebuilds the text the box will hold after the key. A selection is removed
                    // whole, Back removes the character before the caret and Delete the one after.
                    // For example, "12" with the caret at the end plus Back gives "1".
                    string text = textbox.Text;
                    if (textbox.SelectionLength > 0)
                        text = text.Remove(textbox.SelectionStart, textbox.SelectionLength);
                    else if ((e.Key == Key.Back) && (textbox.SelectionStart > 0))
                        text = text.Remove(textbox.SelectionStart - 1, 1);
                    else if ((e.Key == Key.Delete) && (textbox.SelectionStart < text.Length))
                        text = text.Remove(textbox.SelectionStart, 1);

                    int newQty = CommonUtil.ChangeEmptytoZero(text);
                    // A result above MenuModel.Quantity swallows the key, so the text stays
                    // unchanged.
                    if ((newQty < 0) || (newQty > MenuModel.Quantity))
                    {
                        e.Handled = true;
                        return;
                    }
                    // SalesList is rebuilt before the key is applied, so the list and the box show
                    // the same quantity.
                    ChangeListData(CreateQuantityMenuModel(newQty));
                }
                e.Handled = false;
                return;
            }
            else
            {
                // Top-row and numpad digits pass here and are range-checked in
                // TbInput_PreviewTextInput. Every other key is swallowed.
                if (((int)e.Key >= (int)Key.D0 && (int)e.Key <= (int)Key.D9) || ((int)e.Key >= (int)Key.NumPad0 && (int)e.Key <= (int)Key.NumPad9))
                {
                    //OK
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        private void TbInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textbox = sender as TextBox;

            if (!char.IsDigit(e.Text, 0))
            {
                e.Handled = true;
                return;
            }

            // Predicts the text after input: the selection is replaced by the typed character at
            // the caret. "1" with the caret at the end plus "5" gives "15", which is rejected when
            // MenuModel.Quantity is 10.
            int newQty = CommonUtil.ChangeEmptytoZero(textbox.Text.Remove(textbox.SelectionStart, textbox.SelectionLength).Insert(textbox.SelectionStart, e.Text));
            int oldPrice = MenuModel.OptionTotalPrice;
            // Zero is accepted so the box may hold 0; CheckPayAble then blocks payment.
            if ((newQty >= 0) && (newQty <= MenuModel.Quantity))
            {
                OrderMenuModel menuModel = CreateQuantityMenuModel(newQty);

                ChangeListData(menuModel);
            }
            else
                e.Handled = true;
        }

        /// <summary>
        /// Copies the original line with the quantity replaced and both Price and TotalPrice scaled
        /// by an integer unit price. Price 9000 over Quantity 3 gives 3000, so newQty 2 yields
        /// 6000. Integer division drops the remainder, so 10000 over 3 gives 3333 per unit.
        /// Discount and OptionTotalPrice are copied unscaled.
        /// </summary>
        private OrderMenuModel CreateQuantityMenuModel(int newQty)
        {
            return new OrderMenuModel
                {
                    PrintRowSeq = MenuModel.PrintRowSeq,
                    ItemID = MenuModel.ItemID,
                    ItemName = MenuModel.ItemName,
                    Cost = MenuModel.Cost,
                    Price = ((MenuModel.Price / MenuModel.Quantity) * newQty),
                    Quantity = newQty,
                    TotalPrice = ((MenuModel.Price / MenuModel.Quantity) * newQty),
                    Discount = MenuModel.Discount,
                    Category = MenuModel.Category,
                    SelectedOptionList = MenuModel.SelectedOptionList, //새로 넣어줄 필요 없음
                    OptionTotalPrice = MenuModel.OptionTotalPrice,
                    ProductItem = MenuModel.ProductItem, //새로 넣어줄 필요 없음
                    Remark = MenuModel.Remark, //새로 넣어줄 필요 없음	
                    DiscountPer = MenuModel.DiscountPer,
                    MenuType = MenuModel.MenuType,
                    Payorderseq = MenuModel.Payorderseq,
                    MenuRequest = MenuModel.MenuRequest
                };
        }

        private void PayCash_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckPayAble(sender))
                return;

            // Sub-order data is built from TotalGetPrice before the payment flow opens. The three
            // pay handlers differ only in the OrderPage method they call.
            App.OrderPage.CallMakeSubOrderData(TotalGetPrice.ToString());
            App.OrderPage.PayCashClick(CommonUtil.PricetoCostText(TotalGetPrice));
        }
        private void PayCard_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckPayAble(sender))
                return;

            App.OrderPage.CallMakeSubOrderData(TotalGetPrice.ToString());
            App.OrderPage.PayCardClick(CommonUtil.PricetoCostText(TotalGetPrice));
        }
        private void PayETC_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckPayAble(sender))
                return;

            App.OrderPage.CallMakeSubOrderData(TotalGetPrice.ToString());
            App.OrderPage.PayOtherClick(CommonUtil.PricetoCostText(TotalGetPrice));
        }
        public void ShowQuantityErrorPopup()
        {
            Window parentWindow = Window.GetWindow(this);
            // Modal popup owned by the hosting window; ShowDialog blocks until it is closed.
            var pop = new CommonPopup("경고", "결제상품 수량이 0개입니다.\n 1개 이상 설정해주세요.") { Owner = parentWindow };
            pop.ShowDialog();

        }
        public void ShowAmountErrorPopup()
        {
            Window parentWindow = Window.GetWindow(this);
            var pop = new CommonPopup("경고", "결제대상 금액이 0원입니다.\n 결제를 진행할 수 없습니다.") { Owner = parentWindow };
            pop.ShowDialog();

        }

        public void MakePosInfoInstance()
        {
            Util.init();
        }
        public string isRetryCancel = "N";
        /// <summary>
        /// Replaces SalesList with a one-row list for the given line, rebuilding option buttons
        /// first when the line has options. It then writes the line total into ucTotalGetPrice and
        /// recomputes the totals.
        /// </summary>
        public void ChangeListData(OrderMenuModel menuModel)
        {
            ObservableCollection<OrderMenuModel> salesList = new ObservableCollection<OrderMenuModel>();

            if (menuModel.HasOption)
            {
                int optionCnt = 0;
                foreach (ProductOptionModel option in menuModel.ProductItem.Options)
                {
                    int index = 0;
                    int columnIndex = 0;
                    int rowIndex = 0;

                    // OptionItems is rebuilt from scratch, so repeated calls do not append
                    // duplicate buttons.
                    option.OptionItems = null;
                    bool selected = false;
                    bool firstValue = false;

                    if (option.OptionType == 0)
                        optionCnt++;

                    foreach (ProductOptionDetailModel optionDetail in option.OptionDetails)
                    {
                        // Lays the details out in a four-column grid; index 5 lands in column 1,
                        // row 1.
                        columnIndex = index % 4;
                        rowIndex = index / 4;

                        OrderMenuModel itemModel = null;

                        if (option.OptionType == 0)     //단일선택 옵션
                        {
                            // In a single-select option, the first detail that is not sold out
                            // starts checked. Resetting selected at the end of each pass keeps it
                            // to that one, and if every detail is sold out none is checked.
                            if (!firstValue && optionDetail.OptiondetailSoldoutFlag == 0)
                            {
                                selected = true;
                                firstValue = true;
                            }

                            itemModel = new OrderMenuModel
                            {
                                ItemID = optionDetail.OptionDetailSeq,
                                ItemName = optionDetail.OptionDetailName,
                                Cost = optionDetail.OptionDetailPrice,
                                ColumnIndex = columnIndex,
                                RowIndex = rowIndex,
                                SoldoutFlag = optionDetail.OptiondetailSoldoutFlag == 1 ? true : false,
                                OptionGroupName = optionDetail.OptionSeq.ToString(),
                                IsOptionChecked = selected
                            };
                        }
                        else    //다중선택 옵션
                        {
                            // Multi-select details become Toggle items, none of them pre-checked.
                            itemModel = new OrderMenuModel
                            {
                                ItemID = optionDetail.OptionDetailSeq,
                                ItemName = optionDetail.OptionDetailName,
                                Cost = optionDetail.OptionDetailPrice,
                                ColumnIndex = columnIndex,
                                RowIndex = rowIndex,
                                SoldoutFlag = optionDetail.OptiondetailSoldoutFlag == 1 ? true : false,
                                MenuType = OrderMenuType.Toggle,
                            };
                        }


                        if (option.OptionItems == null)
                            option.OptionItems = new ObservableCollection<OrderMenuModel>();

                        option.OptionItems.Add(itemModel);
                        index++;

                        selected = false;
                    }


                    // An option with no details still gets an empty collection.
                    if (option.OptionItems == null)
                        option.OptionItems = new ObservableCollection<OrderMenuModel>();

                    int emptyIndex = 0;

                    // Pads the rest of the last row with EmptySlot items. Six details end at
                    // column 1, so columns 2 and 3 are padded; eight end at column 3 and nothing
                    // is added. With no details, columnIndex stays 0 and columns 1 to 3 of row 0
                    // are padded.
                    emptyIndex = columnIndex + 1;
                    while (emptyIndex < 4)
                    {
                        OrderMenuModel itemModel = new OrderMenuModel
                        {
                            ItemName = "",
                            ColumnIndex = emptyIndex,
                            RowIndex = rowIndex,
                            MenuType = OrderMenuType.EmptySlot,
                        };

                        option.OptionItems.Add(itemModel);
                        emptyIndex++;
                    }
                }

                // Both branches add the same row; the option branch differs only by rebuilding the
                // option grid first.
                salesList.Add(menuModel.toListItem());
            }
            else
                salesList.Add(menuModel.toListItem());

            SalesList = salesList;

            // Shows the scaled line total before discount and prepaid amounts are taken off.
            ucTotalGetPrice.tbInput.Text = CommonUtil.PricetoCostText(menuModel.TotalPrice);

            // Dispatcher.Invoke runs synchronously, so the totals are updated before this method
            // returns.
            this.Dispatcher.Invoke(() =>
            {
                SaleListDataChange();
            });
        }

        public void ClearEventCall()
        {
            // Clears only a focused box. Setting Text in code raises neither PreviewKeyDown nor
            // PreviewTextInput, so SalesList and the totals keep the last accepted quantity.
            if (ucTargetQuantity.tbInput.IsFocused == true)
            {
                ucTargetQuantity.tbInput.Text = "";
                ucTargetQuantity.tbInput.Focus();
            }
        }

        public bool ReturnBoolValue()
        {
            if (ucTargetQuantity.tbInput.IsFocused == true)
            { return true; }
            else
                return false;

        }
        public bool CheckPayAble(object sender)
        {
            // An empty or zero quantity blocks every payment type.
            if (CommonUtil.ChangeEmptytoZero(ucTargetQuantity.tbInput.Text) == 0)
            {
                ShowQuantityErrorPopup();
                return false;
            }

            var btn = sender as Button;
            if (btn != null)
            {
                // A non-positive amount blocks only the button whose TextBlock label is "신용카드";
                // cash and other payments still proceed. A sender that is not a Button, or whose
                // content is not a TextBlock, skips this check.
                if (TotalGetPrice <= 0)
                {
                    TextBlock tb = btn.Content as TextBlock;
                    if (tb != null)
                    {
                        if (tb.Text == "신용카드")
                        {
                            ShowAmountErrorPopup();
                            return false;
                        }
                    }
                }
            }
            return true;
        }


        public void SaleListDataChange()
        {
            // nowgetprice stays 0, so GetPrice ends equal to PrePaidPrice and Change is nonzero
            // only when TotalGetPrice is negative.
            int nowgetprice = 0;
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Discount is assigned before price, and the TotalGetPrice set from the sum of
                    // Price is only an interim value.
                    TotalQuantity = SalesList.Sum(x => x.Quantity);
                    TotalDiscount = SalesList.Sum(x => x.Discount);
                    TotalPrice = SalesList.Sum(x => x.TotalPrice);
                    TotalGetPrice = SalesList.Sum(x => x.Price);  //normal
                    PrePaidPrice = SalesList.Where(x => x.MenuType == OrderMenuType.PrePaid).Sum(x => x.Price);
                    GetPrice = nowgetprice + SalesList.Where(x => x.MenuType == OrderMenuType.PrePaid).Sum(x => x.Price);
                    // Final amounts once all inputs are set: TotalPrice 6000, PrePaidPrice 0 and
                    // TotalDiscount 500 give TotalGetPrice and RemainPrice of 5500.
                    TotalGetPrice = TotalPrice - PrePaidPrice - TotalDiscount;
                    RemainPrice = TotalPrice - GetPrice - TotalDiscount;

                });
            }
            catch (Exception e)
            {
                // Exceptions, such as Sum throwing on a null SalesList, are logged and swallowed.
                // Totals assigned before the failure keep their new values and the rest keep their
                // old ones.
                Util.consoleLog(e.ToString());
            }
        }
    }
}
