/*
 * Handles the cash count when a sale is closed. It compares the cash counted in the drawer with
 * the cash the sale should hold. On load, when a CloseSaleViewModel is the DataContext and the app
 * is loaded, it redraws the view model and fills the screen with any saved count, the cash in/out
 * totals and the cash and card payment totals. ChangeDepositTotal is the central recalculation: it
 * adds the received-money field to each denomination total to get ucDepositTotal. CalculateCashSum
 * then subtracts the expected cash to give the difference shown in ucCashSum. Saving writes a
 * Deposit through the view model and moves to the next view; when the difference text is not "0",
 * the user must confirm first. In auto-close mode the load handler balances the difference and
 * saves without user input.
 */
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using Veldevel.Views.UserControls;
using EVTELIN.Common.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Keypad = Veldevel.Views.UserControls.Keypad;
using Veldevel.Common;
using Veldevel.Views.Popups;
using System.Windows.Markup;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Veldevel.Views.Pages.SalesConditions
{
		[SuppressMessage("ReSharper", "ArrangeThisQualifier")]
		public partial class UCSaleCloseDeposit : UserControl, INotifyPropertyChanged
		{

				/// <summary>
				/// Read again from DataContext at the start of most methods rather than kept from
				/// load.
				/// </summary>
				private CloseSaleViewModel viewModel;

				/// <summary>
				/// Reset to zero and summed again on each GetInoutCashData call.
				/// </summary>
				public int intcashin = 0;
				public int intcashout = 0;

				/// <summary>
				/// Cash and card figures, reset to zero and summed again on each GetPaymentData
				/// call.
				/// </summary>
				public int intcashsale = 0;
				public int intcashrefund = 0;

				public int intcardapprovalprice = 0;
				public int intcardapprovalcount = 0;
				public int intcardapprovalcancelprice = 0;
				public int intcardapprovalcancelcount = 0;
				
				/// <summary>
				/// Saved deposit from the view model; null when nothing was saved, in which case
				/// the fields stay as they are.
				/// </summary>
				private Deposit depositclass;

				public event PropertyChangedEventHandler PropertyChanged;
				private void OnPropertyChanged(string propertyName)
				{
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
				}
				public UCSaleCloseDeposit()
				{
						InitializeComponent();

						this.Loaded += UCSaleCloseDeposit_Loaded;

						uckeypad.ClearButtonClick += new Keypad.ClearButtonClickHandler(uckeypad_ClearButtonClick);
				}

				private void UCSaleCloseDeposit_Loaded(object sender, RoutedEventArgs e)
				{
						// With no DataContext the control does nothing on load.
						if (this.DataContext != null)
						{
								viewModel = this.DataContext as CloseSaleViewModel;
									// Default for the received money; GetDepositData replaces it
									// when a saved deposit exists.
									ucReceivedMoney.InputText = "0";

								if (App.isLoaded)
								{
									viewModel.MakeNewPainting();
									MakeSaleCloseDeposit();

									if(PosMain.Instance()._autoSaleClose)
									{
										ucDepositCount100000.Count = "";
										ucDepositCount50000.Count = "";
										ucDepositCount10000.Count = "";
										ucDepositCount5000.Count = "";
										ucDepositCount1000.Count = "";
										ucDepositCount500.Count = "";
										ucDepositCount100.Count = "";
										ucDepositCount50.Count = "";
										ucDepositCount10.Count = "";
										ucReceivedMoney.InputText = "";

										// Auto-close: the denomination counts are blanked and the
										// received money is changed so that the difference becomes
										// zero.
										int nDiff = 0;
										ucReceivedMoney.InputText = ucReceivedMoney.tbInput.Text;

										ChangeDepositTotal();

										// E.g. a difference of -2,000 gives nDiff -2000, so the
										// received money rises by 2,000. The recomputed total then
										// equals the expected cash.
										nDiff = CommonUtil.CostTexttoPrice(ucCashSum.InputText);

										if(nDiff != 0)
										{
											ucReceivedMoney.InputText = ((nDiff * -1) + CommonUtil.CostTexttoPrice(ucReceivedMoney.InputText)).ToString();
											ChangeDepositTotal();
										}
										// Called with null arguments to run the same
										// save-and-advance path as the button.
										SaveButton_Click(null, null);
									}

									// Runs again after MakeSaleCloseDeposit so the difference
									// includes the cash sale and refund figures that
									// GetPaymentData fills last.
									ChangeDepositTotal();
								}
						}
				}
				private void ucReceivedMoney_PreviewKeyUp(object sender, KeyEventArgs e)
				{
						// For a non-numeric key, InputText is synced back from the inner text box.
						// The total is recomputed after every key release.
						if (!KeyboardUtil.IsNumericInput(e))
						{
								ucReceivedMoney.InputText = ucReceivedMoney.tbInput.Text;
						}

						ChangeDepositTotal();
				}

				private void ucTextChanged(object sender, TextChangedEventArgs e)
				{
						// Skipped until a DataContext exists, so text changes made during setup do
						// not trigger recalculation.
						if (this.DataContext != null)
						{
								ChangeDepositTotal();
						}
				}

				///<summary>
				///마감정산 저장
				///</summary>
				public void SaveDepositData()
				{
						// Blank counts are saved as zero through ChangeEmptytoZero. The received
						// money is parsed back from its formatted text.
						var saveData = new Deposit
						{
								Saleseq = PosMain.Instance()._currentPosSale.SaleSeq,
								Salecode = PosMain.Instance()._currentPosSale.SaleCode,

								Deposittemp = CommonUtil.CostTexttoPrice(ucReceivedMoney.InputText),

								Deposit100000 = CommonUtil.ChangeEmptytoZero(ucDepositCount100000.Count),
								Deposit50000 = CommonUtil.ChangeEmptytoZero(ucDepositCount50000.Count),
								Deposit10000 = CommonUtil.ChangeEmptytoZero(ucDepositCount10000.Count),
								Deposit5000 = CommonUtil.ChangeEmptytoZero(ucDepositCount5000.Count),
								Deposit1000 = CommonUtil.ChangeEmptytoZero(ucDepositCount1000.Count),
								Deposit500 = CommonUtil.ChangeEmptytoZero(ucDepositCount500.Count),
								Deposit100 = CommonUtil.ChangeEmptytoZero(ucDepositCount100.Count),
								Deposit50 = CommonUtil.ChangeEmptytoZero(ucDepositCount50.Count),
								Deposit10 = CommonUtil.ChangeEmptytoZero(ucDepositCount10.Count)
						};

						viewModel = this.DataContext as CloseSaleViewModel;
						viewModel.SaveDaoDeposit(saveData);
				}
				/// <summary>
				/// 마감정산 불러오기
				/// </summary>
				public void MakeSaleCloseDeposit()
				{
						viewModel = this.DataContext as CloseSaleViewModel;

						// Order: the saved deposit first, then initial cash and in/out totals,
						// then a recalculation, then payment totals.
						GetDepositData();
						GetInoutCashData();
						ChangeDepositTotal();
						GetPaymentData();
				}
				/// <summary>
				/// [담기] [입/출금] [현금판매] [카드승인] 후 합계금액을 재계산
				/// </summary>
				public void ChangeDepositTotal()
				{
						// Sums the received money and all nine denomination totals; each text is
						// parsed to a number first.
						var intDepositTotal = 0;

						intDepositTotal += CommonUtil.CostTexttoPrice(ucReceivedMoney.InputText);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount100000.Total);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount50000.Total);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount10000.Total);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount5000.Total);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount1000.Total);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount500.Total);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount100.Total);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount50.Total);
						intDepositTotal += CommonUtil.CostTexttoPrice(ucDepositCount10.Total);

						ucDepositTotal.InputText = CommonUtil.PricetoCostText(intDepositTotal);

						CalculateCashSum(intDepositTotal);
				}

				public void CalculateCashSum(int sumvalue)
				{
						// Expected cash = initial cash + cash sale + cash in − cash out − the
						// refund field. E.g. 100,000 + 30,000 + 0 − 10,000 − 0 gives 120,000; a
						// counted 118,000 then shows -2,000.
						var initialcash = CommonUtil.CostTexttoPrice(ucInitialCash.InputText);
						initialcash += CommonUtil.CostTexttoPrice(ucCashSale.InputText);
						initialcash += CommonUtil.CostTexttoPrice(ucCashIn.InputText);
						initialcash -= CommonUtil.CostTexttoPrice(ucCashOut.InputText);
						initialcash -= CommonUtil.CostTexttoPrice(ucCashRefund.InputText);

						// Positive means more cash was counted than expected; negative means less.
						ucCashSum.InputText = CommonUtil.PricetoCostText(sumvalue - initialcash);
				}

				///<summary>
				/// 저장된 마감정산 데이터가 있는 경우 불러오기
				///</summary>
				public void GetDepositData()
				{
						viewModel = this.DataContext as CloseSaleViewModel;
						depositclass = viewModel.DepositClass;

						if (depositclass != null)
						{
								ucReceivedMoney.InputText = CommonUtil.PricetoCostText(depositclass.Deposittemp);

								// Zero counts are shown as blank fields.
								ucDepositCount100000.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit100000);
								ucDepositCount50000.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit50000);
								ucDepositCount10000.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit10000);
								ucDepositCount5000.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit5000);
								ucDepositCount1000.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit1000);
								ucDepositCount500.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit500);
								ucDepositCount100.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit100);
								ucDepositCount50.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit50);
								ucDepositCount10.Count = CommonUtil.ChangeZerotoEmpty(depositclass.Deposit10);
						}

						ChangeDepositTotal();
				}

				public void GetInoutCashData()
				{
						intcashin = 0;
						intcashout = 0;

						viewModel = this.DataContext as CloseSaleViewModel;

						if (viewModel.InOutCashList != null)
						{
								foreach (var item in viewModel.InOutCashList)
								{
										// Inouttype 0 counts as cash in; any other value counts as
										// cash out.
										if (item.Inouttype == 0)
										{
												intcashin += item.Inoutprice;
										}
										else
										{
												intcashout += item.Inoutprice;
										}
								}
						}

						// Initial cash comes from the current sale, not from the view model.
						ucInitialCash.InputText = CommonUtil.PricetoCostText(PosMain.Instance()._currentPosSale.InitialCash);
						ucCashIn.InputText = CommonUtil.PricetoCostText(intcashin);
						ucCashOut.InputText = CommonUtil.PricetoCostText(intcashout);
				}
				private void uckeypad_ClearButtonClick(object sender)
				{
						ucReceivedMoney.InputText = "0";
						ucReceivedMoney.Focus();
						ChangeDepositTotal();
				}

				private void SaveButton_Click(object sender, RoutedEventArgs e)
				{
						viewModel = this.DataContext as CloseSaleViewModel;

						// The formatted difference text is compared with "0"; any other text asks
						// for confirmation before saving.
						if (ucCashSum.InputText != "0")
						{
								var win = Window.GetWindow(this);
								var popIns = new CommonPopup("마감정산", "시재가 맞지 않습니다.\n 계속 진행하시겠습니까?",
									MessageBoxButton.YesNo)
									{ Owner = win };
								popIns.ShowDialog();
								if (popIns.Result == MessageBoxResult.No)
								{
									return;
								}

								SaveDepositData();
								viewModel.SendNextView();
						}
						else
						{
								SaveDepositData();
								viewModel.SendNextView();
						}
				}

				/// <summary>
				/// 결제 (승인,취소)
				/// </summary>
				public void GetPaymentData()
				{
						intcashsale = 0;
						intcashrefund = 0;

						intcardapprovalprice = 0;
						intcardapprovalcount = 0;
						intcardapprovalcancelprice = 0;
						intcardapprovalcancelcount = 0;

						viewModel = this.DataContext as CloseSaleViewModel;

						// When the list is null the counters are still reset, but the displayed
						// fields are left unchanged.
						if (viewModel.OrderPaymentsSaleCode != null)
						{
								foreach (var item in viewModel.OrderPaymentsSaleCode)
								{
										// Payment type 0 is cash, and types 1 and 3 are card;
										// other types are ignored. Statuses 1 and 3 count as
										// sales, 0 and 2 as refunds or cancels, and any other
										// status is skipped.
										switch (item.Paymenttype)
										{
												case 0:
														if (item.Status == 1 || item.Status == 3)
														{
																intcashsale += item.Paymentprice;
														}
														else if (item.Status == 0 || item.Status == 2)
														{
																intcashrefund += item.Paymentprice;
														}
														break;

												case 1:
												case 3:
														if (item.Status == 1 || item.Status == 3)
														{
																intcardapprovalprice += item.Paymentprice;
																intcardapprovalcount++;
														}
														else if (item.Status == 0 || item.Status == 2)
														{
																intcardapprovalcancelprice += item.Paymentprice;
																intcardapprovalcancelcount++;
														}
														break;
										}
								}

								ucCashSale.InputText = CommonUtil.PricetoCostText(intcashsale);
								// Refunds and card cancels are shown negated, but the card total
								// adds both raw sums.
								ucCashRefund.InputText = CommonUtil.PricetoCostText(intcashrefund * -1);

								ucCardApproval.Count = CommonUtil.ChangeZerotoEmpty(intcardapprovalcount);
								ucCardApproval.Total = CommonUtil.PricetoCostText(intcardapprovalprice);
								ucCardApprovalCancel.Count = CommonUtil.ChangeZerotoEmpty(intcardapprovalcancelcount);
								ucCardApprovalCancel.Total = CommonUtil.PricetoCostText(intcardapprovalcancelprice * -1);
								ucCardTotal.InputText = CommonUtil.PricetoCostText(intcardapprovalprice + intcardapprovalcancelprice);
						}
				}

				private void ucReceivedMoney_GotFocus(object sender, RoutedEventArgs e)
				{
				}

				private void ucReceivedMoney_LostFocus(object sender, RoutedEventArgs e)
				{
						// Reformats the received money when focus leaves by parsing it and
						// formatting it again.
						var nPrice = CommonUtil.CostTexttoPrice(ucReceivedMoney.InputText);
						ucReceivedMoney.InputText = CommonUtil.PricetoCostText(nPrice);
				}
		}
}
