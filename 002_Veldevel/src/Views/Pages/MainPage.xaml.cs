/*
 * Code-behind for two WPF pages that share state through the PosMain singleton and Util.PosInfo.
 * The login page checks the employee number and password against the local SQLite user table by
 * SHA-512 hash, then calls the server login API. When that call succeeds, it copies the response
 * into Util.PosInfo, loads sale and receipt state into PosMain and only then builds a MainPage.
 * The main page's constructor reads that state to set the user and store labels and the order
 * buttons. It also starts DispatcherTimers that redraw the clock, the autofinish countdown and the
 * blinking order buttons from PosMain on every tick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Globalization;
using Veldevel.ServerAPI;
using static Veldevel.ServerAPI.ServerAPIClass;
using Veldevel.ViewModel.Pages;
using Veldevel.Views.Popups;
using EVTELIN.ApiModel.Res;
using EVTELIN.Common.Utility;

namespace Veldevel.Views.Pages;

public partial class MainPage : Page, INotifyPropertyChanged
{
	/// <summary>
	/// Starts at 10 ms so the first tick draws the clock almost at once; Timer_Tick then switches
	/// it to 1 s.
	/// </summary>
	private DispatcherTimer CurrentDatetimer;

	/// <summary>
	/// Created only when the merchant is a smart-order merchant at construction time; otherwise it
	/// stays null.
	/// </summary>
	private DispatcherTimer SmartOrderCountTimer;

	private DispatcherTimer ExternOrderCountTimer;

	/// <summary>
	/// True by default and set back to true on every Loaded.
	/// </summary>
	private bool _monthSaleVisibility = true;

	/// <summary>
	/// Null if DataContext holds anything other than a MainPageViewModel.
	/// </summary>
	private MainPageViewModel VM => base.DataContext as MainPageViewModel;

	public event PropertyChangedEventHandler PropertyChanged;

	private void OnPropertyChanged(string propertyName)
	{
		this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>
	/// Raises PropertyChanged on every set, so XAML bindings update even when the value does not
	/// change.
	/// </summary>
	public bool MonthSaleVisibility
	{
		get
		{
			return this._monthSaleVisibility;
		}
		set
		{
			this._monthSaleVisibility = value;
			this.OnPropertyChanged("MonthSaleVisibility");
		}
	}

	/// <summary>
	/// This constructor starts no timers and sets up no labels or buttons; only the Loaded handler
	/// runs.
	/// </summary>
	public MainPage()
	{
		this.InitializeComponent();
		base.DataContext = new MainPageViewModel();
		base.Loaded += MainPage_Loaded;
	}

	private void Timer_Tick(object sender, EventArgs e)
	{
		// Only the constructor sets the 10 ms interval, so this comparison is true on the first
		// tick alone and moves the timer to its steady 1 s rate.
		if (this.CurrentDatetimer.Interval == TimeSpan.FromMilliseconds(10.0))
		{
			this.CurrentDatetimer.Interval = TimeSpan.FromSeconds(1.0);
		}
		this.tbCurDate.Text = DateTime.Now.ToString("yyyy.MM.dd(ddd)");
		this.tbCurTime.Text = DateTime.Now.ToString("HH:mm");
		// Any non-empty countdown text shows the grid and flips the highlight on each 1 s tick.
		// White becomes the highlight colour (255, 243, 135) and anything else becomes white, so a
		// full blink cycle takes 2 s.
		if (PosMain.Instance()._remainingAutofinish != string.Empty)
		{
			this.AutofinishtimeGrid.Visibility = Visibility.Visible;
			this.tbAutofinishtime.Text = PosMain.Instance()._remainingAutofinish;
			SolidColorBrush obj = this.AutofinishtimeSub1.Background as SolidColorBrush;
			if (obj != null && obj.Color == Colors.White)
			{
				this.AutofinishtimeSub1.Background = new SolidColorBrush(Color.FromRgb(byte.MaxValue, 243, 135));
				this.AutofinishtimeSub2.Stroke = new SolidColorBrush(Color.FromRgb(byte.MaxValue, 243, 135));
				this.AutofinishtimeSub2.Fill = new SolidColorBrush(Color.FromRgb(byte.MaxValue, 243, 135));
			}
			else
			{
				this.AutofinishtimeSub1.Background = new SolidColorBrush(Colors.White);
				this.AutofinishtimeSub2.Stroke = new SolidColorBrush(Colors.White);
				this.AutofinishtimeSub2.Fill = new SolidColorBrush(Colors.White);
			}
		}
		else
		{
			// The hidden grid is left in the highlight colour, so the first tick after the
			// countdown reappears turns it white.
			this.AutofinishtimeGrid.Visibility = Visibility.Hidden;
			this.AutofinishtimeSub1.Background = new SolidColorBrush(Color.FromRgb(byte.MaxValue, 243, 135));
			this.AutofinishtimeSub2.Stroke = new SolidColorBrush(Color.FromRgb(byte.MaxValue, 243, 135));
			this.AutofinishtimeSub2.Fill = new SolidColorBrush(Color.FromRgb(byte.MaxValue, 243, 135));
		}
	}

	private void SmartOrderCountTimer_Tick(object sender, EventArgs e)
	{
		// At 500 ms per tick, the border completes a blink cycle every second, but only while
		// orders are waiting and the button is shown; otherwise it stays white.
		if (PosMain.Instance()._smartOrderCount != 0 && this.btnSmartOrder.Visibility == Visibility.Visible)
		{
			SolidColorBrush obj = this.SmartOrderBorder.Background as SolidColorBrush;
			if (obj != null && obj.Color == Colors.White)
			{
				this.SmartOrderBorder.Background = new SolidColorBrush(Color.FromRgb(byte.MaxValue, 243, 135));
			}
			else
			{
				this.SmartOrderBorder.Background = new SolidColorBrush(Colors.White);
			}
		}
		else
		{
			this.SmartOrderBorder.Background = new SolidColorBrush(Colors.White);
		}
		// The waiting-order count is refreshed on every tick, whether or not the border blinks.
		this.tbWaitOrderCount.Text = PosMain.Instance()._smartOrderCount.ToString();
	}

	private void ExternOrderCountTimer_Tick(object sender, EventArgs e)
	{
		// Same blink logic as the smart-order border, but driven by the ExternOrderTimerUse flag
		// instead of a count.
		if (PosMain.Instance().ExternOrderTimerUse && this.btnExternalOrder.Visibility == Visibility.Visible)
		{
			SolidColorBrush obj = this.ExternalOrderBorder.Background as SolidColorBrush;
			if (obj != null && obj.Color == Colors.White)
			{
				this.ExternalOrderBorder.Background = new SolidColorBrush(Color.FromRgb(byte.MaxValue, 243, 135));
			}
			else
			{
				this.ExternalOrderBorder.Background = new SolidColorBrush(Colors.White);
			}
		}
		else
		{
			this.ExternalOrderBorder.Background = new SolidColorBrush(Colors.White);
		}
	}

	/// <summary>
	/// Used after login, once PosMain holds the user, sale and system data that this constructor
	/// reads.
	/// </summary>
	public MainPage(Window parent)
	{
		this.InitializeComponent();
		base.DataContext = new MainPageViewModel(parent, this);
		// This visibility is provisional: ChangeStoreOpenData, called at the end of the
		// constructor, sets it again from the sale state.
		if (Util.PosInfo.IsSmartOrderMerchant)
		{
			this.btnSmartOrder.Visibility = Visibility.Visible;
		}
		else
		{
			this.btnSmartOrder.Visibility = Visibility.Hidden;
		}
		this.CurrentDatetimer = new DispatcherTimer();
		this.CurrentDatetimer.Interval = TimeSpan.FromMilliseconds(10.0);
		this.CurrentDatetimer.Tick += Timer_Tick;
		this.CurrentDatetimer.Start();
		if (Util.PosInfo.IsSmartOrderMerchant)
		{
			this.SmartOrderCountTimer = new DispatcherTimer();
			this.SmartOrderCountTimer.Interval = TimeSpan.FromMilliseconds(500.0);
			this.SmartOrderCountTimer.Tick += SmartOrderCountTimer_Tick;
			this.SmartOrderCountTimer.Start();
		}
		this.ExternOrderCountTimer = new DispatcherTimer();
		this.ExternOrderCountTimer.Interval = TimeSpan.FromMilliseconds(500.0);
		this.ExternOrderCountTimer.Tick += ExternOrderCountTimer_Tick;
		this.ExternOrderCountTimer.Start();
		// The label reads "name(userno)", for example "name(00012)" for user number 00012.
		if (PosMain.Instance()._currentUserInfo != null)
		{
			this.spnlCurUser.Visibility = Visibility.Visible;
			this.tbCurUser.Text = $"{PosMain.Instance()._currentUserInfo.Name}({PosMain.Instance()._currentUserInfo.Userno})";
		}
		else
		{
			this.spnlCurUser.Visibility = Visibility.Hidden;
			this.tbCurUser.Text = string.Empty;
		}
		this.ChangeStoreOpenData();
		base.Loaded += MainPage_Loaded;
	}

	/// <summary>
	/// Runs each time the page is shown. It registers the page as current, refreshes the working
	/// flag and the store-open state, hides the browser, reloads the printer list and copies the
	/// shop type into the view model.
	/// </summary>
	private void MainPage_Loaded(object sender, RoutedEventArgs e)
	{
		App.MainViewModel.CurrentPage = this;
		this.ChangeStoreWorkingFlag();
		this.ChangeStoreOpenData();
		this.MonthSaleVisibility = true;
		PosMain.Instance().Browser1.Visibility = Visibility.Hidden;
		PosMain.Instance().PrinterList = SQLite.Instance().DaoPrinter.GetPrinterListData(null);
		this.VM.ShopType = PosMain.Instance().system.Shoptype;
	}

	public void ChangeStoreWorkingFlag()
	{
		// Does nothing when DataContext is not a MainPageViewModel.
		MainPageViewModel mainPageViewModel = base.DataContext as MainPageViewModel;
		if (mainPageViewModel != null)
		{
			mainPageViewModel.SettingStoreWorkingFlag();
		}
	}

	public void ChangeStoreOpenData()
	{
		// A sale counts as open only when SaleCode is non-empty and SaleSeq is non-zero; otherwise
		// every store-specific control is hidden.
		if (PosMain.Instance()._currentPosSale.SaleCode != "" && PosMain.Instance()._currentPosSale.SaleSeq != 0)
		{
			// Only shop types 0 and 1 get the order buttons; any other shop type hides both
			// buttons while still showing the business name.
			if (PosMain.Instance().system.Shoptype == 0 || PosMain.Instance().system.Shoptype == 1)
			{
				if (Util.PosInfo.IsSmartOrderMerchant)
				{
					this.btnSmartOrder.Visibility = Visibility.Visible;
				}
				else
				{
					this.btnSmartOrder.Visibility = Visibility.Hidden;
				}
				this.btnExternalOrder.Visibility = Visibility.Visible;
			}
			else
			{
				this.btnSmartOrder.Visibility = Visibility.Hidden;
				this.btnExternalOrder.Visibility = Visibility.Hidden;
			}
			this.spnlCurPosName.Visibility = Visibility.Visible;
			this.tbCurPosName.Text = PosMain.Instance().system.Businessnamestring;
		}
		else
		{
			this.btnSmartOrder.Visibility = Visibility.Hidden;
			this.btnExternalOrder.Visibility = Visibility.Hidden;
			this.spnlCurPosName.Visibility = Visibility.Hidden;
			this.tbCurPosName.Text = string.Empty;
		}
	}

	private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
	{
		// With UseShellExecute set, the URL opens in the system's default handler; without it,
		// Process.Start would try to run the URL as an executable.
		Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri)
		{
			UseShellExecute = true
		});
		// Marking the event handled stops the hyperlink from also navigating the hosting frame.
		e.Handled = true;
	}

	private void TimeButton_Click(object sender, RoutedEventArgs e)
	{
		PosMain.Instance().fnAutofinishtimeAdd();
	}
}
public partial class LoginPage : Page
{
	/// <summary>
	/// Set once in init; it falls back to Application.Current.MainWindow when no parent is given.
	/// </summary>
	private Window _parent;

	/// <summary>
	/// Assigned from outside; Page_Loaded_1 closes it once the page loads.
	/// </summary>
	public SplashPage SplashPage { get; set; }

	public LoginPage()
	{
		this.InitializeComponent();
		this.init(null);
	}

	public LoginPage(Window parent)
	{
		this.InitializeComponent();
		this.init(parent);
	}

	/// <summary>
	/// Both constructors come here, so the view model, the initial focus, the parse-log clearing
	/// and the keypad handlers are set up the same way.
	/// </summary>
	private void init(Window parent)
	{
		if (parent == null)
		{
			this._parent = Application.Current.MainWindow;
		}
		else
		{
			this._parent = parent;
		}
		base.DataContext = new LoginPageViewModel(this._parent, this);
		this.pwdNumber.tbInput.Focus();
		LoginPage.ClearParseLogFile();
		this.ucKeypad.ExtraButtonClick += Keypad_ExtraButtonClick;
		this.ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;
	}

	/// <summary>
	/// Runs the login for both the keypad's extra button and Enter in the password box. It
	/// validates locally first and contacts the server only when the number and password match a
	/// local user.
	/// </summary>
	private void Keypad_ExtraButtonClick(object sender)
	{
		string text = string.Empty;
		string text2 = string.Empty;
		if (!Util.PosInfo.IsRegistered)
		{
			this.pwdNumber.SecureText = "";
			this.pwdNumber.tbInput.Text = "";
			this.pwdNumber.tbInput.Focus();
			((PosMain)Application.Current.MainWindow).showErrorPopup(Message.ERROR_NOTBEOPENED);
		}
		else
		{
			// A false result from the reset check ends the login silently, with no popup.
			if (!PosMain.PasswordReset(Util.PosInfo.FixedCode))
			{
				return;
			}
			// The number is left-padded to five digits, so "12" becomes "00012". Owner mode
			// replaces it with "00000", and the emptiness check looks at the raw InputText, not
			// the padded value.
			text = this.sawonNumber.InputText.PadLeft(5, '0');
			text2 = this.pwdNumber.SecureText;
			if (this.Owner.IsChecked.GetValueOrDefault())
			{
				text = "00000";
			}
			else if (string.IsNullOrEmpty(this.sawonNumber.InputText))
			{
				this.sawonNumber.tbInput.Focus();
				((PosMain)Application.Current.MainWindow).showErrorPopup("점원번호가 공란입니다.\n" + "확인해 주세요.");
				return;
			}
			// Only the first matching user is checked, and that same entry becomes the logged-in
			// user after the server replies.
			List<User> userList = SQLite.Instance().DaoUser.GetEnableUserInfoByUserNO(text);
			Common_Res common_Res = new Common_Res
			{
				resultCode = "",
				resultMsg = ""
			};
			if (userList.Count > 0)
			{
				// The stored password is compared as a SHA-512 hash of the entered text.
				if (userList[0].Password != EncUtill.getSha512(text2))
				{
					this.pwdNumber.SecureText = "";
					this.pwdNumber.tbInput.Text = "";
					this.pwdNumber.tbInput.Focus();
					common_Res.resultMsg = Message.MESSAGE_VALID_password + "를 다시 확인해 주세요.";
				}
			}
			else
			{
				this.sawonNumber.tbInput.Text = "";
				this.sawonNumber.tbInput.Focus();
				common_Res.resultMsg = Message.MESSAGE_VALID_userId + "를 다시 확인해 주세요.";
			}
			// Either error clears the password and shows a popup; resultCode stays empty because
			// the failure is local.
			if (common_Res.resultMsg != "")
			{
				this.pwdNumber.tbInput.Text = "";
				this.pwdNumber.SecureText = "";
				this.pwdNumber.tbInput.Focus();
				((PosMain)Application.Current.MainWindow).showErrorPopup(common_Res.resultMsg, common_Res.resultCode);
			}
			else
			{
				Login_Req client = new Login_Req
				{
					fixedCode = Util.PosInfo.FixedCode,
					loginType = "L",
					deviceOS = "3"
				};
				// Only a success result code leads to any action in this callback.
				ServerAPIHandler.ServerSendCallAsync(ServerAPIHandler.SERVERAPIName.API_LOGIN, client, delegate(Login_Res res)
				{
					if (ServerAPIHandler.isSuccess(res.resultCode))
					{
						if (Util.PosInfo != null)
						{
							// The app key is replaced and saved to config only when the response
							// carries a non-null value that differs from the current one.
							if (ServerAPIHandler.APPKEYID != res.appKeyID && res.appKeyID != null)
							{
								ServerAPIHandler.APPKEYID = res.appKeyID;
								ConfigUtil.SaveConfig(CONFIG_KEY.appKeyID, res.appKeyID);
							}
							Util.PosInfo.MmbsType = res.mmbsType;
							Util.PosInfo.TotalPosCnt = res.totalPosCnt;
							Util.PosInfo.TotalAppPosCnt = res.totalAppPosCnt;
							Util.PosInfo.SessionID = res.sessionID;
							Util.PosInfo.EncKey = res.encKey;
							Util.PosInfo.LatestVersion = res.latestAppVersion;
							Util.PosInfo.affName = res.affName;
							Util.PosInfo.affAddr = res.affAddr;
							Util.PosInfo.Bizno = res.affNum;
							Util.PosInfo.AffNo = res.affNo;
							Util.PosInfo.affTelNo = res.affTelNo;
							Util.PosInfo.affOwName = res.affOwName;
							Util.PosInfo.affSeq = res.affSeq;
							Util.PosInfo.isNotice = res.isNotice;
							Util.PosInfo.noticeSeq = res.noticeSeq;
							Util.PosInfo.popContent = res.popContent;
							Util.PosInfo.qrString = res.qrString;
							Util.PosInfo.payType = res.payType;
							// Only the exact string "Y" enables smart ordering; null or any other
							// value disables it.
							Util.PosInfo.IsSmartOrderMerchant = "Y" == res.isSmartOrderMerchant;
							// Point members ("P") and stamp members ("S") get their own settings.
							// A value that fails to parse is stored as 0, because TryParse leaves
							// its out variable at its default.
							if ("P".Equals(res.mmbsType))
							{
								double.TryParse(res.pointSaveRate, out var result);
								Util.PosInfo.PointSaveRate = result;
								int.TryParse(res.minUsePoint, out var result2);
								Util.PosInfo.MinUsePoint = result2;
								int.TryParse(res.pointExpDay, out var result3);
								Util.PosInfo.PointExpDay = result3;
							}
							else if ("S".Equals(res.mmbsType))
							{
								Util.PosInfo.StampSaveType = res.stampSaveType;
								Util.PosInfo.StampIssueType = res.couponIssueType;
								int.TryParse(res.stampSaveConValue, out var result4);
								Util.PosInfo.StampSaveConValue = result4;
								int.TryParse(res.stampCompCnt, out var result5);
								Util.PosInfo.StampCompCnt = result5;
							}
							// System info is reloaded from SQLite after PosInfo is updated.
							PosMain.Instance().system = SQLite.Instance().DaoSystem.GetPOSSystemInfo();
						}
						else
						{
							((PosMain)Application.Current.MainWindow).showErrorPopup(Message.CAPTION_ERROR_COMMON);
							return;
						}
						// This PosMain state must be set before the MainPage below is built,
						// because its constructor reads the user, the sale and the system info.
						PosMain.Instance()._currentUserInfo = userList[0];
						PosMain.Instance().GolfStoreCode = SQLite.Instance().DaoGolfStore.GetGolfStoreInfo().FirstOrDefault()?.StoreCode;
						// When no sale has been started, a blank PosSale is used so the rest of
						// the code never sees null.
						PosMain.Instance()._currentPosSale = SQLite.Instance().DaoPosSale.GetStartedPosSaleInfo()?.FirstOrDefault() ?? new PosSale();
						PosMain.Instance().Saledate = PosMain.Instance()._currentPosSale.SaleDate;
						// Both receipt counters are looked up by the current sale date.
						PosMain.Instance().Receiptno = SQLite.Instance().DaoOrder.ReceiptnoOrderData(PosMain.Instance().Saledate);
						PosMain.Instance().ExternReceiptno = SQLite.Instance().DaoExternOrder.GetLastOrderReceiptNo(PosMain.Instance().Saledate);
						PosMain.Instance().ParsePatterns = SQLite.Instance().DaoParsePattern.GetAllUseParseInfo();
						App.MainViewModel.CurrentPage = new MainPage(this._parent);
						// IsSmartOrderMerchant now reflects the server response that was just
						// received.
						if (Util.PosInfo.IsSmartOrderMerchant)
						{
							((PosMain)Application.Current.MainWindow).Browser1.menuOrderUrl = MenuOrderUtil.GetMenuOrderUiUrl();
							((PosMain)Application.Current.MainWindow).Browser1.Visibility = base.Visibility;
							((PosMain)Application.Current.MainWindow).Browser1.UpdateLayout();
						}
						ServerAPIHandler.CallTellezaAction();
						// Sales status 1 is reported when a sale date exists, and 0 when it is
						// null or empty.
						if (PosMain.Instance().Saledate != null && PosMain.Instance().Saledate != "")
						{
							ServerAPIHandler.ChangeSalesStatus(1);
						}
						else
						{
							ServerAPIHandler.ChangeSalesStatus(0);
						}
					}
				});
			}
		}
	}

	/// <summary>
	/// Both fields are checked on their own, and whichever one has keyboard focus is cleared.
	/// </summary>
	private void Keypad_ClearButtonClick(object sender)
	{
		if (this.sawonNumber.tbInput.IsFocused)
		{
			this.sawonNumber.tbInput.Text = "";
			this.sawonNumber.Focus();
		}
		if (this.pwdNumber.tbInput.IsFocused)
		{
			this.pwdNumber.tbInput.Text = "";
			this.pwdNumber.Focus();
		}
	}

	private void Page_Loaded(object sender, RoutedEventArgs e)
	{
		// The confirmation popup is shown through the application dispatcher, owned by _parent.
		Application.Current.Dispatcher.Invoke(delegate
		{
			CommonPopup.Show("설정이 변경되었습니다.\n" + "적용하시겠습니까?", this._parent);
		});
	}

	private void RadioButton_Checked(object sender, RoutedEventArgs e)
	{
		// Checked can fire while InitializeComponent is still building the page, before
		// sawonNumber is assigned, so the handler returns early in that case.
		if (!(sender is RadioButton radioButton) || this.sawonNumber == null)
		{
			return;
		}
		// Owner mode clears and hides the employee number, and the login then uses "00000".
		if (radioButton.Name == "Owner")
		{
			this.pwdNumber.SecureText = "";
			this.pwdNumber.tbInput.Text = "";
			this.pwdNumber.tbInput.Focus();
			this.sawonNumber.tbInput.Text = "";
			this.sawonNumber.Visibility = Visibility.Hidden;
			return;
		}
		this.pwdNumber.SecureText = "";
		this.pwdNumber.tbInput.Text = "";
		this.pwdNumber.tbInput.Focus();
		this.sawonNumber.Visibility = Visibility.Visible;
		this.sawonNumber.tbInput.Focus();
	}

	private void pwdNumber_KeyDown(object sender, KeyEventArgs e)
	{
		// Enter runs the same login path as the keypad button and is marked handled so it goes no
		// further.
		if (e.Key == Key.Return)
		{
			e.Handled = true;
			this.Keypad_ExtraButtonClick(null);
		}
	}

	private void Page_KeyDown(object sender, KeyEventArgs e)
	{
		// Swallowing Backspace at page level keeps it from reaching the hosting frame's back
		// navigation.
		if (e.Key == Key.Back)
		{
			e.Handled = true;
		}
		base.Title = "LoginPage";
	}

	private void pwdNumber_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		// Only keys that CommonUtil.isNumber accepts, plus Backspace and Enter, reach the password
		// box; every other key is blocked here.
		bool num = CommonUtil.isNumber(e.Key);
		bool flag = e.Key == Key.Back || e.Key == Key.Return;
		if (!num && !flag)
		{
			e.Handled = true;
		}
		base.Tag = "";
	}

	private void Page_Loaded_1(object sender, RoutedEventArgs e)
	{
		// Closes the splash page, if one was set, with an empty completion callback.
		this.SplashPage?.closePage(delegate
		{
		});
	}

	public static void ClearParseLogFile()
	{
		MakeLog.ClearParseLog();
	}
}
