/*
 * Takes a cash payment and issues cash receipts for an order. Each edit of the received amount
 * strips the commas and recomputes the change as received minus total. The pay button reads that
 * change back, records the payment on the OrderPage when the change is not negative, and warns
 * otherwise. Two receipt paths, one with a typed confirmation number and one without, each set up
 * a CommonRegistPopup. They attach message popups to its result events before showing it and
 * starting the approval. NumType is shared by both paths and comes from the person/company radio
 * buttons.
 */
using Veldevel.Common;
using Veldevel.Views.Popups;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCPay_Cash.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCPay_Cash : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Holds the change read at pay time. NumType is 0 for a personal receipt (also when
        /// neither radio button is checked) and 1 for a company receipt.
        /// </summary>
        private int ChangeCash = 0;
        private int NumType = 0;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public UCPay_Cash()
        {
            InitializeComponent();

            // Hooked up right after InitializeComponent, so every later edit of the received
            // amount recalculates the change.
            ucReceivedPrice.tbInput.TextChanged += ucReceivedPriceChangedEventHandler;
            try
            {
                // The personal receipt type is preselected. A failure here is logged instead of
                // stopping construction.
                Dispatcher.Invoke(() => rbperson.IsChecked = true);
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }
            ucReceivedPrice.tbInput.Focus();

        }
        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            // The click does nothing unless the DataContext is an OrderPage.
            var dc = this.DataContext as OrderPage;
            if (dc != null)
            {
                // The change is read from the formatted return box, which fnRetrunCashCal filled
                // in. A change of zero, meaning the exact amount was paid, still goes through.
                ChangeCash = CommonUtil.ChangeEmptytoZero(ucReturnPrice.InputText);
                if (ChangeCash >= 0)
                {
                    // 현금 결제 처리
                    dc.MakeOrderPayMentDefaultCash(CommonUtil.ChangeEmptytoZero(ucTotalGetPrice.InputText), ChangeCash);
                    // The payment is recorded before the page navigates back.
                    dc.BackCommand();
                } 
                else
                {
                    // The window is captured here so the warning popup can be owned by the window
                    // that hosts this panel.
                    var win = Window.GetWindow(this);
                    Dispatcher.Invoke(() =>
                    {
                        // Show is non-modal, so the user can correct the amount while the warning
                        // stays open.
                        CommonPopup popup = new CommonPopup("경고", "받은 금액은 결제 금액보다\n 크게 입력해야합니다.");
                        popup.Owner = win;
                        popup.Show();
                    });
                }

            } 

        }
        //현금영수증 소득공제
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Reset first, so that when neither radio button is checked the type falls back to 0.
            NumType = 0;
            if (rbperson.IsChecked == true)
            {
                NumType = 0;
            }
            else if (rbcompany.IsChecked == true)
            {
                NumType = 1;
            }

            var win = Window.GetWindow(this);

            // Only an exactly empty number is rejected here. Any other text goes on to the
            // approval call.
            if (ltb_ConfirmNum.InputText== "")
            {

                try
                {
                    Dispatcher.Invoke(() =>
                    {
                        CommonPopup popup = new CommonPopup("경고", "현금영수증 확인번호가\n 입력되지 않았습니다.");
                        popup.Owner = win;
                        popup.Show();
                    });
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }

            }
            else
            {

                // The popup shares this panel's DataContext and gets the total as PayPrice and the
                // displayed change as ChargePrice.
                CommonRegistPopup commonRegistPopup = new CommonRegistPopup("경고", "현금영수증 등록중..");
                commonRegistPopup.DataContext = this.DataContext;
                commonRegistPopup.Owner = win;
                commonRegistPopup.PayPrice = CommonUtil.CostTexttoPrice(ucTotalGetPrice.InputText);
                commonRegistPopup.ChargePrice = CommonUtil.ChangeEmptytoZero(ucReturnPrice.InputText);


                // Success opens a modal confirmation on the owning window.
                commonRegistPopup.FunctionSucessed +=
                    delegate (object s, EventArgs args)
                    {
                        try
                        {
                            Dispatcher.Invoke(() =>
                            {
                                CommonPopup popup = new CommonPopup("확인", "현금영수증 등록 완료되었습니다.");
                                popup.Owner = win;
                                popup.ShowDialog();
                            });
                        }
                        catch (Exception ex)
                        {
                            MakeLog.consoleLog(ex.ToString());
                        }
                    };

                // On this path, a connection failure is reported as a COM port failure.
                commonRegistPopup.FunctionConnectFail +=
                  delegate (object s, EventArgs args)
                  {
                      try
                      {
                          Dispatcher.Invoke(() =>
                          {
                              CommonPopup popup = new CommonPopup("경고", "COM PORT 연결 실패하였습니다.");
                              popup.Owner = win;
                              popup.Show();
                          });
                      }
                      catch (Exception ex)
                      {
                          MakeLog.consoleLog(ex.ToString());
                      }
                  };

                // A timeout is reported to the user as a cancellation.
                commonRegistPopup.FunctionTimeOutCall +=
                delegate (object s, EventArgs args)
                {
                    try
                    {
                        Dispatcher.Invoke(() =>
                        {
                            CommonPopup popup = new CommonPopup("경고", "취소되었습니다.");
                            popup.Owner = win;
                            popup.Show();
                        });
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                };

                // With no usable CAT terminal, the registration popup is closed first and then a
                // warning is shown.
                commonRegistPopup.FunctionCATCountZero +=
                 delegate (object s, EventArgs args)
                 {
                     try
                     {
                         Dispatcher.Invoke(() =>
                         {
                             commonRegistPopup.Close();
                             CommonPopup popup = new CommonPopup("경고", "사용가능한 CAT 단말기가 없습니다.");
                             popup.Owner = win;
                             popup.Show();
                         });
                     }
                     catch (Exception ex)
                     {
                         MakeLog.consoleLog(ex.ToString());
                     }
                 };

                // The warning text is whatever args.ToString() returns for the reported error.
                commonRegistPopup.FunctionGotError +=
                delegate (object s, EventArgs args)
                {
                    try
                    {
                        Dispatcher.Invoke(() =>
                        {
                            args.ToString();
                            CommonPopup popup = new CommonPopup("경고", args.ToString());
                            popup.Owner = win;
                            popup.ShowDialog();
                        });
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                };

                // Every handler is attached before the popup is shown and the approval starts, so
                // no result event fires without a listener.
                commonRegistPopup.Show();
                // Passes the total text, the typed confirmation number, "0", NumType, null and
                // true.
                commonRegistPopup.CashApproveCall(ucTotalGetPrice.InputText, ltb_ConfirmNum.InputText,"0", NumType, null, true);
            }
            
        }

        /// <summary>
        /// Works like btnConfirm_Click, except that no confirmation number is typed or checked. The
        /// popup's GetCashNumAndCashApproveCall obtains the number itself.
        /// </summary>
        private void btnRequest_Click(object sender, RoutedEventArgs e)
        {

            NumType = 0;
            if (rbperson.IsChecked == true)
            {
                NumType = 0;
            }
            else if (rbcompany.IsChecked == true)
            {
                NumType = 1;
            }

            CommonRegistPopup commonRegistPopup = new CommonRegistPopup("경고", "현금영수증 등록중..");
            commonRegistPopup.DataContext = this.DataContext;
            var win = Window.GetWindow(this);
            commonRegistPopup.Owner = win;
            commonRegistPopup.PayPrice = CommonUtil.CostTexttoPrice(ucTotalGetPrice.InputText);
            commonRegistPopup.ChargePrice = CommonUtil.ChangeEmptytoZero(ucReturnPrice.InputText);


            commonRegistPopup.FunctionSucessed +=
                delegate (object s, EventArgs args)
                {
                    try
                    {
                        Dispatcher.Invoke(() =>
                        {
                            CommonPopup popup = new CommonPopup("확인", "현금영수증 등록 완료되었습니다.");
                            popup.Owner = win;
                            popup.ShowDialog();
                        });
                    }
                    catch (Exception ex)
                    {
                        MakeLog.consoleLog(ex.ToString());
                    }
                };

            commonRegistPopup.FunctionConnectFail +=
              delegate (object s, EventArgs args)
              {
                  try
                  {
                      Dispatcher.Invoke(() =>
                      {
                          // On this path, a connection failure is reported as a CAT terminal
                          // failure rather than a COM port failure.
                          CommonPopup popup = new CommonPopup("경고", "CAT 단말기 연결에 실패하였습니다.");
                          popup.Owner = win;
                          popup.Show();
                      });
                  }
                  catch (Exception ex)
                  {
                      MakeLog.consoleLog(ex.ToString());
                  }
              };

            commonRegistPopup.FunctionTimeOutCall +=
            delegate (object s, EventArgs args)
            {
                try
                {
                    Dispatcher.Invoke(() =>
                    {
                        CommonPopup popup = new CommonPopup("경고", "취소되었습니다.");
                        popup.Owner = win;
                        popup.Show();
                    });
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };

            // 장비 미연결 시 창 닫힘 처리 
            commonRegistPopup.FunctionCATCountZero +=
             delegate (object s, EventArgs args)
             {
                 try
                 {
                     Dispatcher.Invoke(() =>
                     {
                         commonRegistPopup.Close();

                         CommonPopup popup = new CommonPopup("경고", "사용가능한 CAT 단말기가 없습니다.");
                         popup.Owner = win;
                         popup.Show();
                     });
                 }
                 catch (Exception ex)
                 {
                     MakeLog.consoleLog(ex.ToString());
                 }
             };

            commonRegistPopup.FunctionGotError +=
            delegate (object s, EventArgs args)
            {
                try
                {
                    Dispatcher.Invoke(() =>
                    {
                        args.ToString();
                        CommonPopup popup = new CommonPopup("경고", args.ToString());
                        popup.Owner = win;
                        popup.ShowDialog();
                    });
                }
                catch (Exception ex)
                {
                    MakeLog.consoleLog(ex.ToString());
                }
            };

            commonRegistPopup.Show();
            // Same arguments as the confirm path, minus the confirmation number.
            commonRegistPopup.GetCashNumAndCashApproveCall(ucTotalGetPrice.InputText, "0", NumType, null, true);

        }
        /// <summary>
        /// 받은금액 계산로직
        /// </summary>
        public void fnRetrunCashCal()
        {
            int ucReceivedPriceValue = 0;
            ucReceivedPriceValue = CommonUtil.ChangeEmptytoZero(ucReceivedPrice.InputText);
            int ucTotalGetPriceValue = 0;
            ucTotalGetPriceValue = CommonUtil.ChangeEmptytoZero(ucTotalGetPrice.InputText);
            // Received 50000 with a total of 32000 gives 18000, shown as "18,000". A shortfall
            // shows as, for example, "-5,000". Because "#,#" prints no zero digits, a difference
            // of exactly 0 shows as empty text.
            ucReturnPrice.InputText = string.Format("{0:#,#}", (ucReceivedPriceValue - ucTotalGetPriceValue));
            // Focus returns to the received box so typing can continue.
            ucReceivedPrice.tbInput.Focus();
        }

        private void ucReceivedPriceChangedEventHandler(object sender, TextChangedEventArgs args)
        {
            // Commas are removed so the amount can be converted to a number before the change is
            // recomputed.
            ucReceivedPrice.InputText = ucReceivedPrice.tbInput.Text.Trim().Replace(",", "");
            fnRetrunCashCal();
        }
        private void ltb_ConfirmNum_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys that IsNumericInput accepts are marked handled, which stops them from reaching
            // the confirmation box.
            if (global::EVTELIN.Common.Utility.KeyboardUtil.IsNumericInput(e))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clears and refocuses whichever of the two input boxes has focus. Clearing the received
        /// box also recalculates the change through its TextChanged handler.
        /// </summary>
        public void ClearEventCall()
        {
            if (ucReceivedPrice.tbInput.IsFocused)
            {
                ucReceivedPrice.tbInput.Text = "";
                ucReceivedPrice.tbInput.Focus();
            }

            if (ltb_ConfirmNum.tbInput.IsFocused)
            {
                ltb_ConfirmNum.tbInput.Text = "";
                ltb_ConfirmNum.tbInput.Focus();
            }
        }

        /// <summary>
        /// Returns true while either the received box or the confirmation box has keyboard focus.
        /// </summary>
        public Boolean ReturnBoolValue()
        {
            if (ucReceivedPrice.tbInput.IsFocused == true) return true;
            if (ltb_ConfirmNum.tbInput.IsFocused == true) return true;
            return false;
        }
    }
}
