/*
 * An order-taking and payment screen that binds to itself. On load it reads categories and
 * products from the local SQLite store into paged button grids. Chosen items collect in SalesList,
 * and every change to that list runs SaleListDataChange, which recomputes the bound totals.
 * Payment buttons first create or update a held order row, then open a payment control; the
 * MakeOrderPayMent methods store one payment, print, and end in CheckPayFinished, which compares
 * order.Ordertotalprice with PaymentTotalPrice to finish, continue, or roll back. The order, its
 * payment and receipt rows and the totals stay shared until ClearDataObjects uploads them (when
 * isnormal is set) and resets them. For table shop types the list is also copied back to the
 * matching table's TableInfo and to the wait-order store.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Enums;
using Veldevel.Globalization;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Pages.Sales;
using Veldevel.Views.Popups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// OrderPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderPage : Page, System.ComponentModel.INotifyPropertyChanged
    {
        //메뉴 카테고리, 상품 표시 컨트롤
        private bool _canScrollUp;
        /// <summary>
        /// Together with _canScrollUp, these are the backing flags for the product grid's scroll
        /// buttons. Their bound properties raise PropertyChanged on every set, even when the value
        /// is unchanged.
        /// </summary>
        private bool _canScrollDown;

        /// <summary>
        /// The five edit-button flags below are switched off together by ClearDataObjects and
        /// ClearSubDataObjects when an order is reset.
        /// </summary>
        private bool _canMinus; //할인,서비스 아닐때
        private bool _canPlus; //할인,서비스 아닐때
        private bool _canQuantity; //할인,서비스 아닐때
        private bool _canDiscount; //할인,서비스 아닐때
        private bool _canCost; //할인,서비스 아닐때
        private bool _canOptionSelectScrollUp;
        private bool _canOptionSelectScrollDown;

        /// <summary>
        /// Backing flags for the two button groups. ShowWaitOrderList saves them into
        /// _oldIsVertButtonsEnable and _oldIsHorzButtonsEnable before disabling them, and
        /// BackCommand restores them from those copies.
        /// </summary>
        private bool _isHorzButtonsEnable;
        private bool _isVertButtonsEnable;

        private bool _canOtherPayScrollUp;
        private bool _canOtherPayScrollDown;

        //결제 정보
        private int _totalQuantity;
        /// <summary>
        /// Payment summary values. SaleListDataChange recomputes all of them from SalesList and
        /// OrderPaymentitems, and several setters below derive one total from the others.
        /// </summary>
        private int _totalDiscount;
        private int _totalPrice;
        private int _totalGetPrice;
        private int _getPrice;
        private int _prePaidPrice;
        private int _remainPrice;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every bound property routes its notification through here. Change has no backing field,
        /// so bindings see a new Change value only when some setter raises its name.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        //버튼 사용 가능 체크
        public bool IsHorzButtonsEnable
        {
            get => _isHorzButtonsEnable;
            set
            {
                _isHorzButtonsEnable = value;
                OnPropertyChanged(nameof(IsHorzButtonsEnable));
            }
        }
        public bool IsVertButtonsEnable
        {
            get => _isVertButtonsEnable;
            set
            {
                _isVertButtonsEnable = value;
                OnPropertyChanged(nameof(IsVertButtonsEnable));
            }
        }

        public bool CanScrollUp
        {
            get => _canScrollUp;
            set
            {
                _canScrollUp = value;
                OnPropertyChanged(nameof(CanScrollUp));
            }
        }
        public bool CanScrollDown
        {
            get => _canScrollDown;
            set
            {
                _canScrollDown = value;
                OnPropertyChanged(nameof(CanScrollDown));
            }
        }

        public bool CanOptionSelectScrollUp
        {
            get => _canOptionSelectScrollUp;
            set
            {
                _canOptionSelectScrollUp = value;
                OnPropertyChanged(nameof(CanOptionSelectScrollUp));
            }
        }
        public bool CanOptionSelectScrollDown
        {
            get => _canOptionSelectScrollDown;
            set
            {
                _canOptionSelectScrollDown = value;
                OnPropertyChanged(nameof(CanOptionSelectScrollDown));
            }
        }

        /// <summary>
        /// This is the only setter here that compares before notifying, so assigning the same value
        /// raises nothing.
        /// </summary>
        public bool CanOtherPayScrollUp
        {
            get => _canOtherPayScrollUp;
            set
            {
                if (_canOtherPayScrollUp != value)
                {
                    _canOtherPayScrollUp = value;
                    OnPropertyChanged(nameof(CanOtherPayScrollUp));
                }
            }
        }
        public bool CanOtherPayScrollDown
        {
            get => _canOtherPayScrollDown;
            set
            {
                _canOtherPayScrollDown = value;
                OnPropertyChanged(nameof(CanOtherPayScrollDown));
            }
        }

        public bool CanMinus //할인,서비스 아닐때
        {
            get => _canMinus;
            set
            {
                _canMinus = value;
                OnPropertyChanged(nameof(CanMinus));
            }
        }
        public bool CanPlus //할인,서비스 아닐때
        {
            get => _canPlus;
            set
            {
                _canPlus = value;
                OnPropertyChanged(nameof(CanPlus));
            }
        }
        public bool CanQuantity //할인,서비스 아닐때
        {
            get => _canQuantity;
            set
            {
                _canQuantity = value;
                OnPropertyChanged(nameof(CanQuantity));
            }
        }
        public bool CanCost //할인,서비스 아닐때
        {
            get => _canCost;
            set
            {
                _canCost = value;
                OnPropertyChanged(nameof(CanCost));
            }
        }
        public bool CanDiscount //할인,서비스 아닐때
        {
            get => _canDiscount;
            set
            {
                _canDiscount = value;
                OnPropertyChanged(nameof(CanDiscount));
            }
        }
        public int TotalQuantity
        {
            get => _totalQuantity;
            set
            {
                _totalQuantity = value;
                OnPropertyChanged(nameof(TotalQuantity));
            }
        }
        /// <summary>
        /// Besides storing the discount, this recomputes TotalGetPrice from the backing fields as
        /// total minus prepaid minus discount. For example, 10000 - 0 - 1500 gives 8500, and the
        /// TotalGetPrice setter then raises Change.
        /// </summary>
        public int TotalDiscount
        {
            get => _totalDiscount;
            set
            {
                _totalDiscount = value;
                OnPropertyChanged(nameof(TotalDiscount));
                OnPropertyChanged(nameof(TotalPrice));

                TotalGetPrice = _totalPrice - _prePaidPrice - _totalDiscount;
            }
        }

        /// <summary>
        /// Setting the gross total also recomputes TotalGetPrice with the current prepaid and
        /// discount fields. TotalPrice 20000 with prepaid 5000 and discount 2000 gives 13000.
        /// </summary>
        public int TotalPrice
        {
            get => _totalPrice;
            set
            {
                _totalPrice = value;
                OnPropertyChanged(nameof(TotalPrice));

                TotalGetPrice = _totalPrice - _prePaidPrice - _totalDiscount;
            }
        }

        /// <summary>
        /// Change is derived from this value, so its notification is raised here as well.
        /// </summary>
        public int TotalGetPrice
        {
            get => _totalGetPrice;
            set
            {
                _totalGetPrice = value;
                OnPropertyChanged(nameof(TotalGetPrice));
                OnPropertyChanged(nameof(Change));
            }
        }

        /// <summary>
        /// RemainPrice is updated before the notifications go out, so bindings read a consistent
        /// remainder.
        /// </summary>
        public int GetPrice
        {
            get => _getPrice;
            set
            {
                _getPrice = value;

                // Worked example: TotalPrice 10000, GetPrice 3000 and TotalDiscount 1000 give
                // RemainPrice 6000. A negative result makes CheckPayAble refuse payment.
                RemainPrice = TotalPrice - GetPrice - TotalDiscount;
                OnPropertyChanged(nameof(GetPrice));
                OnPropertyChanged(nameof(Change));
            }
        }

        public int PrePaidPrice
        {
            get => _prePaidPrice;
            set
            {
                _prePaidPrice = value;
                OnPropertyChanged(nameof(PrePaidPrice));
            }
        }

        public int Change
        {
            get
            {
                // Change is the amount by which the money received, net of prepaid, exceeds
                // TotalGetPrice, and 0 otherwise. With TotalGetPrice 8000, GetPrice 10000 and
                // PrePaidPrice 0, the difference is -2000, so Change is 2000; with GetPrice 5000
                // the result is positive and Change is 0.
                return TotalGetPrice - (GetPrice - PrePaidPrice) < 0 ? Math.Abs(TotalGetPrice - (GetPrice - PrePaidPrice)) : 0;
            }
        }

        public int RemainPrice
        {
            get => _remainPrice;
            set
            {
                _remainPrice = value;
                OnPropertyChanged(nameof(RemainPrice));
            }
        }

        //카테고리 리스트 페이지
        public int CurrentCategoryPage { get; set; } = 1;
        /// <summary>
        /// Nine categories fit on a page because fnCategoryInit lays out a 5 x 2 grid whose tenth
        /// cell is the page navigator.
        /// </summary>
        public int nMaxPageCategoryCnt { get; set; } = 9;

        //세부 상품 리스트 페이지
        public int CurrentProductPage { get; set; } = 1;
        /// <summary>
        /// Twenty-nine product cells fit on a page. CategoryItemSelected adds a thirtieth navigator
        /// cell at column 4, row 5, which fills a grid 5 wide and 6 high.
        /// </summary>
        public int nMaxPageProductCnt { get; set; } = 29;

        // 카테고리 선택시 보여주는 상품들
        public ObservableCollection<OrderMenuModel> ProductItems
        {
            get => _productItems;
            set
            {
                _productItems = value;
                OnPropertyChanged(nameof(ProductItems));
            }
        }
        // 카테고리 보여주는 상품들
        private ObservableCollection<OrderMenuModel> _categoryItems;
        public ObservableCollection<OrderMenuModel> MenuCategoryItems
        {
            get => _categoryItems;
            set
            {
                _categoryItems = value;
                OnPropertyChanged(nameof(MenuCategoryItems));
            }
        }


        /// <summary>
        /// The payment method buttons, filled in OrderPage_Loaded. Each item's ItemClickAction
        /// points at one OnPay handler, and CheckPayAble compares against these delegates to tell
        /// card-like methods apart.
        /// </summary>
        private ObservableCollection<OrderMenuModel> _paymentItems;
        public ObservableCollection<OrderMenuModel> PaymentItems
        {
            get => _paymentItems;
            set
            {
                _paymentItems = value;
                OnPropertyChanged(nameof(PaymentItems));
            }
        }

        private ObservableCollection<OrderMenuModel> _optionItems;
        public ObservableCollection<OrderMenuModel> OptionItems
        {
            get => _optionItems;
            set
            {
                _optionItems = value;
                OnPropertyChanged(nameof(OptionItems));
            }
        }

        private ObservableCollection<ProductOptionModel> _productOptionItems;
        public ObservableCollection<ProductOptionModel> ProductOptionItems
        {
            get => _productOptionItems;
            set
            {
                _productOptionItems = value;
                OnPropertyChanged(nameof(ProductOptionItems));
            }
        }

        private ObservableCollection<OrderMenuModel> _optionCategoryItems;
        public ObservableCollection<OrderMenuModel> OptionCategoryItems
        {
            get => _optionCategoryItems;
            set
            {
                _optionCategoryItems = value;
                OnPropertyChanged(nameof(OptionCategoryItems));
            }
        }

        /// <summary>
        /// Installment choices, assigned as an ObservableCollection&lt;string&gt; in
        /// OrderPage_Loaded. The first entry is the lump-sum label, followed by 2 through 12
        /// months.
        /// </summary>
        private IEnumerable<string> _installmentItems;
        public IEnumerable<string> InstallmentItems
        {
            get => _installmentItems;
            set
            {
                _installmentItems = value;
                OnPropertyChanged(nameof(InstallmentItems));
            }
        }

        /// <summary>
        /// Payments stored for the current order. Each MakeOrderPayMent method appends one,
        /// SaleListDataChange sums their Paymentprice into GetPrice, and the print and upload calls
        /// receive this list.
        /// </summary>
        private List<OrderPayment> _orderpaymentitems;
        public List<OrderPayment> OrderPaymentitems
        {
            get => _orderpaymentitems;
            set
            {
                _orderpaymentitems = value;
                OnPropertyChanged(nameof(OrderPaymentitems));
            }
        }
        /// <summary>
        /// Receipt rows of the current order. Once this is non-null, the print-row insert methods
        /// return without writing, and BackCommand and SaleListDeleteAll treat the order as already
        /// written.
        /// </summary>
        private List<OrderPrintRow> _orderprintrowitems;
        public List<OrderPrintRow> OrderPrintRowitems
        {
            get => _orderprintrowitems;
            set
            {
                _orderprintrowitems = value;
                OnPropertyChanged(nameof(OrderPrintRowitems));
            }
        }
        /// <summary>
        /// Product rows written by MakeOrderSubDataAll or MakeSubOrderSubDataAll. When this is
        /// non-null those methods stop before inserting products again, so each order gets its
        /// product rows once.
        /// </summary>
        private List<OrderProduct> _orderproductitems;
        public List<OrderProduct> OrderProductitems
        {
            get => _orderproductitems;
            set
            {
                _orderproductitems = value;
                OnPropertyChanged(nameof(OrderProductitems));
            }
        }
        /// <summary>
        /// Option rows. Each one takes the Orderproductseq of the product row inserted just before
        /// it.
        /// </summary>
        private List<OrderOption> _orderoptionitems;
        public List<OrderOption> Orderoptionitems
        {
            get => _orderoptionitems;
            set
            {
                _orderoptionitems = value;
                OnPropertyChanged(nameof(Orderoptionitems));
            }
        }
        /// <summary>
        /// Option detail rows. Each one takes the Orderoptionseq returned for its option row.
        /// </summary>
        private List<OrderOptionDetail> _orderoptiondetailitems;
        public List<OrderOptionDetail> Orderoptiondetailitems
        {
            get => _orderoptiondetailitems;
            set
            {
                _orderoptiondetailitems = value;
                OnPropertyChanged(nameof(Orderoptiondetailitems));
            }
        }

        /// <summary>
        /// Maps an option detail ItemID to its OptionGroupName. It is filled while option receipt
        /// rows are written, keeps the first name seen for each ID, and is not cleared by
        /// ClearDataObjects.
        /// </summary>
        public Dictionary<int, String> orderoptionstring { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// The order row being paid or held, or null when none exists yet. The CallMake...Row
        /// methods create it, and the Call...Row helpers further down read order.Orderseq or
        /// order.Ordercode directly, so they need it set.
        /// </summary>
        public Order order { get; set; }
        /// <summary>
        /// Holds the order while MakeTempData clears the page, so that ReturnTempData can put it
        /// back.
        /// </summary>
        public Order temporder { get; set; }

        /// <summary>
        /// Set once an order or partial order is fully paid. The clear methods upload the collected
        /// order data only while it is true and then reset it, together with the list of orders
        /// queued for upload.
        /// </summary>
        public bool isnormal { get; set; } //소켓이슈를 위한 추가작업

        /// <summary>
        /// The amount of the most recent single payment, shown in the popup that reports a partial
        /// payment.
        /// </summary>
        public int PaidPrice { get; set; } //실제로 결제된 금액

        /// <summary>
        /// The running sum of the payments made on this order. CheckPayFinished compares it with
        /// order.Ordertotalprice, and BackCommand treats 0 as nothing paid yet.
        /// </summary>
        public int PaymentTotalPrice { get; set; } // 기결제된 총 금액 
        /// <summary>
        /// When non-zero, CallMakeTempOrderData and MakeOrderSubDataAll skip writing, and a
        /// finished payment only updates the status of that payment row.
        /// </summary>
        public int UpdatePaymentSeq { get; set; } // 결제 정보 변경 

        /// <summary>
        /// While true, BackCommand returns at once, so the page cannot be left mid-payment.
        /// ClearDataObjects resets it.
        /// </summary>
        public bool ChangePaymentFlag { get; set; } // 결제 중 인터럽트 방지

        private string strSonarTemp { get; set; } = string.Empty;

        /// <summary>
        /// These embedded controls are created on first access and then reused, so bindings always
        /// see the same instance.
        /// </summary>
        public UCDiscountSelect UCDiscountSelect => _ucDiscountSelect ?? (_ucDiscountSelect = new UCDiscountSelect());
        private UCDiscountSelect _ucDiscountSelect;

        public UCOptionSelect UCOptionSelect => _ucOptionSelect ?? (_ucOptionSelect = new UCOptionSelect());
        private UCOptionSelect _ucOptionSelect;

        public UCOrder_ProductOption UCOrderProductOption => _ucOrderProductOption ?? (_ucOrderProductOption = new UCOrder_ProductOption());
        private UCOrder_ProductOption _ucOrderProductOption;


        /// <summary>
        /// The commands below follow the same create-on-first-use pattern. Each wraps one private
        /// handler of this page in a RelayCommand2.
        /// </summary>
        public ICommand CommandBack => _backCmd ?? (_backCmd = new RelayCommand2(BackCommand)); //뒤로가기 버튼
        private ICommand _backCmd;

        public ICommand CommandCloseSmall => _closeSmallCmd ?? (_closeSmallCmd = new RelayCommand2(DiscountOne_Close)); //할인뒤로가기 버튼
        private ICommand _closeSmallCmd;

        public ICommand CommandSmallDiscountAllPer => _smallDiscountAllPerCmd ?? (_smallDiscountAllPerCmd = new RelayCommand2(DiscountAll_Per));// 전체할인 할인율 적용
        private ICommand _smallDiscountAllPerCmd;
        public ICommand CommandSmallDiscountAllWon => _smallDiscountAllWonCmd ?? (_smallDiscountAllWonCmd = new RelayCommand2(DiscountAll_Won));// 전체할인 금액 적용
        private ICommand _smallDiscountAllWonCmd;
        public ICommand CommandSmallDiscountAllCancel => _smallDiscountAllCancelCmd ?? (_smallDiscountAllCancelCmd = new RelayCommand2(DiscountAll_Cancel));// 전체할인 할인취소
        private ICommand _smallDiscountAllCancelCmd;

        public ICommand CommandSmallDiscountSelPer => _smallDiscountSelPerCmd ?? (_smallDiscountSelPerCmd = new RelayCommand2(DiscountSel_Per));// 선택할인 할인율 적용
        private ICommand _smallDiscountSelPerCmd;
        public ICommand CommandSmallDiscountSelWon => _smallDiscountSelWonCmd ?? (_smallDiscountSelWonCmd = new RelayCommand2(DiscountSel_Won));// 선택할인 금액 적용
        private ICommand _smallDiscountSelWonCmd;
        public ICommand CommandSmallDiscountSelCancel => _smallDiscountSelCancelCmd ?? (_smallDiscountSelCancelCmd = new RelayCommand2(DiscountSel_Cancel));// 선택할인 할인취소
        private ICommand _smallDiscountSelCancelCmd;

        public ICommand CommandOptionSelectConfirm => _optionSelectConfirmCmd ?? (_optionSelectConfirmCmd = new RelayCommand2(OptionSelectConfirmCommand)); //옵션 선택 확인 버튼
        private ICommand _optionSelectConfirmCmd;

        /// <summary>
        /// This is one of four panel flags (discount, sub, complex and receipt search). Handlers
        /// turn the others off before turning one on, and isNowPaying checks every flag except this
        /// one.
        /// </summary>
        private bool _isShowDiscount;
        public bool IsShowDiscount
        {
            get => _isShowDiscount;
            set
            {
                _isShowDiscount = value;
                OnPropertyChanged(nameof(IsShowDiscount));
            }
        }
        private ContentControl _discountContent;
        public ContentControl DiscountContent
        {
            get => _discountContent;
            set
            {
                _discountContent = value;
                OnPropertyChanged(nameof(DiscountContent));
            }
        }

        private ContentControl _salesSubContent;
        public ContentControl SalesSubContent
        {
            get => _salesSubContent;
            set
            {
                _salesSubContent = value;
                OnPropertyChanged(nameof(SalesSubContent));
            }
        }
        private bool _isShowSalesSub;
        public bool IsShowSalesSub
        {
            get => _isShowSalesSub;
            set
            {
                _isShowSalesSub = value;
                OnPropertyChanged(nameof(IsShowSalesSub));
            }
        }

        private ContentControl _salesComplexContent;
        public ContentControl SalesComplexContent
        {
            get => _salesComplexContent;
            set
            {
                _salesComplexContent = value;
                OnPropertyChanged(nameof(SalesComplexContent));
            }
        }
        private bool _isShowSalesComplex;
        public bool IsShowSalesComplex
        {
            get => _isShowSalesComplex;
            set
            {
                _isShowSalesComplex = value;
                OnPropertyChanged(nameof(IsShowSalesComplex));
            }
        }

        /// <summary>
        /// BackCommand treats a non-null value, together with an order and no payment, as an
        /// abandoned complex payment and deletes that order. ClearDataObjects sets it back to null.
        /// </summary>
        public UCPay_Complex ucpay_Complex { get; set; }

        private bool _isShowReceiptSearch;
        public bool IsShowReceiptSearch
        {
            get => _isShowReceiptSearch;
            set
            {
                _isShowReceiptSearch = value;
                OnPropertyChanged(nameof(IsShowReceiptSearch));
            }
        }

        private ContentControl _receiptSearchContent;
        public ContentControl ReceiptSearchContent
        {
            get => _receiptSearchContent;
            set
            {
                _receiptSearchContent = value;
                OnPropertyChanged(nameof(ReceiptSearchContent));
            }
        }

        /// <summary>
        /// Starts as an empty collection so the product grid has a source before the first category
        /// is selected.
        /// </summary>
        private ObservableCollection<OrderMenuModel> _productItems = new ObservableCollection<OrderMenuModel>();

        private ObservableCollection<OrderMenuModel> _salesList;
        /// <summary>
        /// These hold the button-group states that BackCommand restores. LoadSaleList and the
        /// constructor set them to true.
        /// </summary>
        public bool _oldIsVertButtonsEnable { get; set; }
        public bool _oldIsHorzButtonsEnable { get; set; }

        //리스트 확인 변수 
        public ObservableCollection<OrderMenuModel> SalesList
        {
            get => _salesList;
            set
            {
                // The CollectionChanged handler moves from the old list to the new one, so adding
                // or removing rows on the current list recomputes the totals. Editing a row's
                // properties raises no such event, which is why many methods call
                // SaleListDataChange themselves.
                if (_salesList != null) _salesList.CollectionChanged -= SalesList_CollectionChanged;
                _salesList = value;
                if (_salesList != null) _salesList.CollectionChanged += SalesList_CollectionChanged;
                OnPropertyChanged(nameof(SalesList));
            }
        }

        public int _shoptype { get; set; }
        /// <summary>
        /// Compared against enumShopType values. POS_Store builds its own TableInfo, while
        /// Reserve_Table and Golf_Table sync the list with the matching table page's items.
        /// </summary>
        public int Shoptype
        {
            get => _shoptype;
            set
            {
                _shoptype = value;
                OnPropertyChanged(nameof(Shoptype));
            }
        }

        /// <summary>
        /// The working table state. Payment and reprint handlers read SelectTableInfo.SalesList, so
        /// it must be set before those buttons are used; for POS_Store the Loaded handler supplies
        /// it.
        /// </summary>
        public TableInfo SelectTableInfo { get; set; }

        public OrderMenuModel _selectedCategory { get; set; }

        /// <summary>
        /// Categories that are not deleted, reloaded on every Loaded event. fnCategoryInit pages
        /// through this list.
        /// </summary>
        public List<Category> _categoryList { get; set; }
        /// <summary>
        /// The whole product catalog kept in memory. The option confirm step finds a product here
        /// by comparing its Options collection by reference with ProductOptionItems.
        /// </summary>
        public List<OrderMenuModel> _productData { get; set; }


        /// <summary>
        /// When set, the next BackCommand returns to the receipt search panel once and then clears
        /// the flag.
        /// </summary>
        public bool KeepPageNeed { get; set; }

        /// <summary>
        /// The window that HandlePopup and the telleZa methods check for null before acting, and
        /// that TelleZaWindowClose sets back to null.
        /// </summary>
        public TelleZaWindow telleZaWindow { get; set; }

        //소켓이슈를 위한 변수
        private List<Order> ChangedOrderListForUpload = new List<Order>();

        /// <summary>
        /// The page is its own DataContext, so the XAML binds straight to these properties.
        /// SalesList is assigned through its setter so the change handler is attached before any
        /// row exists.
        /// </summary>
        public OrderPage()
        {
            InitializeComponent();
            DataContext = this;

            SalesList = new ObservableCollection<OrderMenuModel>();

            _oldIsVertButtonsEnable = IsVertButtonsEnable = true;
            _oldIsHorzButtonsEnable = IsHorzButtonsEnable = true;

            // Lets the shared keypad's clear button empty whichever input is active.
            ucKeypad.ClearButtonClick += Keypad_ClearButtonClick;

            // Catalog and grid loading waits for Loaded, where the caller has already set
            // Shoptype, order and SelectTableInfo.
            Loaded += OrderPage_Loaded;
        }

        /// <summary>
        /// Runs on every Loaded event. It rebuilds the catalog, the payment buttons, category page
        /// 1 and the totals each time, so state kept only in those lists does not survive.
        /// </summary>
        private void OrderPage_Loaded(object sender, RoutedEventArgs e)
        {
            // For POS_Store a new TableInfo replaces any previous one, and it receives the current
            // SalesList only when that list has rows. Other shop types keep the TableInfo their
            // caller assigned.
            if (Shoptype == (int)enumShopType.POS_Store)
            {
                SelectTableInfo = new TableInfo(); //스크린 샷 방식으로 변경 
                if (SalesList.Count > 0)
                {
                    SelectTableInfo.SalesList = SalesList;
                }
            }
            _categoryList = SQLite.Instance().DaoCategory.GetNotDeleteAndUseCategoryInfo(); //취소되지 않은 카테고리 정보를 들고옴
            List<ProductModel> productInfos = SQLite.Instance().DaoProduct.GetAllProductOptionInfo();


            _productData = new List<OrderMenuModel>(); // 메모리 적재위해 변수 생성
            // Multimedia is left out of each menu item. SoldoutFlag 1 maps to true, and
            // ActionItemClick ignores sold-out items.
            foreach (var item in productInfos) // 전체 상품을 만들어서 메모리에 적재한다 이때 가볍게 가기위해 multimedia는 넣어주지 않는다
            {
                OrderMenuModel temp = new OrderMenuModel()
                {
                    ItemID = item.ProductSeq,
                    Category = item.CategorySeq,
                    ItemName = item.ProductName,
                    Cost = item.ProductPrice,
                    SoldoutFlag = item.SoldoutFlag == 1,
                };
                // Products that have at least one option open the option panel instead of going
                // straight into the sales list.
                if (item.Options.Count > 0)
                {
                    temp.ItemClickAction = ActionItemOptionClick;
                }
                else
                {
                    temp.ItemClickAction = ActionItemClick;
                }
                temp.ProductItem = item;
                _productData.Add(temp);
            }

            // Seven buttons are placed by column and row: three on row 0 plus one at column 3, and
            // three on row 1.
            PaymentItems = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel{ItemName="신용카드",ColumnIndex=0,RowIndex=0,IconSource="/Resources/images/ic_pay_card.png", ItemClickAction = OnPay_CardClick},
                new OrderMenuModel{ItemName="현금결제",ColumnIndex=1,RowIndex=0,IconSource="/Resources/images/ic_pay_cash.png", ItemClickAction = OnPay_CashClick},
                new OrderMenuModel{ItemName="복합결제",ColumnIndex=2,RowIndex=0,IconSource="/Resources/images/ic_pay_cash.png", ItemClickAction = OnPay_ComplexClick},
                new OrderMenuModel{ItemName="모든페이",ColumnIndex=0,RowIndex=1,IconSource="/Resources/images/ic_pay_complex.png", ItemClickAction = OnPay_TellezaClick},
                new OrderMenuModel{ItemName="부분결제",ColumnIndex=1,RowIndex=1,IconSource="/Resources/images/ic_pay_etc.png", ItemClickAction = OnPay_SubPayClick},
                new OrderMenuModel{ItemName="영수증 조회",ColumnIndex=2,RowIndex=1,IconSource="/Resources/images/ic_pay_search.png", ItemClickAction = OnPay_Receipt},
                new OrderMenuModel{ItemName="기타결제",ColumnIndex=3,RowIndex=0,IconSource="/Resources/images/ic_pay_etc.png", ItemClickAction = OnPay_OtherClick}
            };

            InstallmentItems = new ObservableCollection<string>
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

            // An order that is already attached has its stored receipt rows loaded, so
            // OrderPrintRowitems is non-null and the insert methods will not write those rows
            // again.
            if (order != null)
            {
                OrderPrintRowitems = SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(order.Ordercode);
            }

            // Category paging restarts at the first page, and fnCategoryInit also selects that
            // page's first category.
            CurrentCategoryPage = 1;
            fnCategoryInit();

            IsShowDiscount = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;
            IsShowSalesSub = false;

        

            // Called on the UI thread, Dispatcher.Invoke runs the delegate at once, so the totals
            // are correct before the handler returns.
            Dispatcher.Invoke(() =>
            {
                SaleListDataChange();
            });

        }

        //카테고리초기 셋팅
        public void fnCategoryInit()
        {
            //카테고리 셋팅
            MenuCategoryItems = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel{ItemID=1, ItemName="",ColumnIndex=0,RowIndex=0,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=2, ItemName="",ColumnIndex=1,RowIndex=0,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=3, ItemName="",ColumnIndex=2,RowIndex=0,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=4, ItemName="",ColumnIndex=3,RowIndex=0,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=5, ItemName="",ColumnIndex=4,RowIndex=0,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=6, ItemName="",ColumnIndex=0,RowIndex=1,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=7, ItemName="",ColumnIndex=1,RowIndex=1,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=8, ItemName="",ColumnIndex=2,RowIndex=1,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=9, ItemName="",ColumnIndex=3,RowIndex=1,MenuType=OrderMenuType.EmptySlot},
                new OrderMenuModel{ItemID=10, ItemName="",MenuType=OrderMenuType.Navigator, ColumnIndex = 4, RowIndex = 1,ItemClickAction= CategoryItemPage},
            };

            // Takes the slice for the current page. Page 2 with 9 per page skips 9 and takes up to
            // 9 categories, the 10th through the 18th. A page never holds more than nine, so the
            // navigator at index 9 of the ten-cell grid stays in place.
            List<Category> categoryLists = _categoryList.Skip((CurrentCategoryPage - 1) * nMaxPageCategoryCnt).Take(nMaxPageCategoryCnt).ToList();
            if (categoryLists != null)
            {
                // Cells fill left to right and wrap after 5, so idx 5 lands at column 0 of row 1.
                int colIndex = 0;
                int rowIndex = 0;
                int maxCol = 5;

                for (int idx = 0; idx < categoryLists.Count; idx++)
                {
                    var category = categoryLists[idx];
                    OrderMenuModel menu = new OrderMenuModel()
                    {
                        ItemID = category != null ? category.CategorySeq : 0,
                        ItemName = category != null ? category.CategoryName : "",
                        ColumnIndex = colIndex,
                        RowIndex = rowIndex,
                        ItemClickAction = s => CategoryItemSelected(s),
                    };

                    // Each real category replaces the empty placeholder at the same index. Cells
                    // past the last category stay empty slots.
                    MenuCategoryItems[idx] = menu;

                    colIndex++;

                    if (colIndex == maxCol)
                    {
                        colIndex = 0;
                        rowIndex++;
                    }
                }

                // The first cell is marked as the default and its products are shown. When the
                // page holds no categories, index 0 is still the placeholder with ItemID 1, so
                // products of category 1 are queried.
                MenuCategoryItems[0].DefaultCategory = true;
                CategoryItemSelected(MenuCategoryItems[0]);

            }
        }

        /// <summary>
        /// Runs on every add, remove or replace in the current SalesList and recomputes the totals
        /// on the UI thread.
        /// </summary>
        private void SalesList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                SaleListDataChange();
            });

        }

        /// <summary>
        /// 결제중 뒤로가기 방지
        /// </summary>
        public void BackCommand()
        {
            // While a payment is being changed, back is ignored entirely, and no panels or order
            // rows are touched.
            if (ChangePaymentFlag)
                return;

            //결제창 정리
            TelleZaWindowCancel();

            //좌측 하단
            IsShowDiscount = false;
            // Any pending QR payment is reset, and the discount and sub panels are closed before
            // the order cleanup below.
            IsShowSalesSub = false;

            // Receipt search either reopens once, when a caller asked to keep it, or is closed.
            if (KeepPageNeed)
            {
                IsShowReceiptSearch = true;
                KeepPageNeed = false;
            }
            else
            {
                IsShowReceiptSearch = false;
            }


            // With nothing paid yet, the order created on entering payment is undone. There are
            // three cases: an abandoned complex payment is deleted, an order with receipt rows is
            // set back to wait, and any other order is deleted as a temp order with the receipt
            // number returned.
            if (PaymentTotalPrice == 0)
            {
                IsShowSalesComplex = false;

                // This is the complex-payment path. The order row is deleted, the receipt counter
                // is decremented, and RevertOrderDataWithoutPayment removes child rows keyed by
                // the still-set order before order is cleared.
                if (ucpay_Complex != null && order != null)
                {
                    SQLite.Instance().DaoOrder.DeleteOrderData(order.Orderseq);
                    PosMain.Instance().Receiptno--;
                    RevertOrderDataWithoutPayment();
                    order = null;
                    OrderPrintRowitems = null;
                }
                else if (this.order != null && OrderPrintRowitems != null)
                {
                    // Receipt rows exist, so the order is kept in the store but its status is set
                    // to wait, and the page drops its reference to it.
                    CallUpdateOrderRowStatusWait(); //가계상태로 돌림
                    order = null;
                    OrderPrintRowitems = null;
                }
                //테이블TempOrder가 있는 경우 TempOrder 삭제-포장/픽업/배달 주문의 경우 먼저 만들어서 주문하므로 이런 경우가 존재함
                else if (order != null)
                {
                    // This is a temp order created before payment. It is removed and its receipt
                    // number is handed back, so the next order reuses it.
                    SQLite.Instance().DaoOrder.DeleteTempOrderData(order.Orderseq);
                    PosMain.Instance().Receiptno--;
                    order = null;
                    OrderPrintRowitems = null;
                }
            }
            else // 중간에 들어옴(ucComplex -> 복합결제) -> 유지
            {
                // Something was already paid. The complex panel stays open while the order total
                // is larger than the amount paid, and ChangeUI refreshes it.
                if (order != null && order.Ordertotalprice > PaymentTotalPrice)
                {
                    IsShowSalesComplex = true;
                    if (ucpay_Complex != null)
                    {
                        ucpay_Complex.ChangeUI();
                    }
                }
            }

            //우측하단
            IsVertButtonsEnable = _oldIsVertButtonsEnable;
            // The button groups return to the states saved before a sub panel disabled them.
            IsHorzButtonsEnable = _oldIsHorzButtonsEnable;
        }

        /// <summary>
        /// Forwards the keypad's clear to tbInput when it has focus, and to the cash, complex or
        /// partial payment control currently shown.
        /// </summary>
        private void Keypad_ClearButtonClick(object sender)
        {
            if (tbInput.IsFocused)
            {
                tbInput.Text = "";
            }

            // The cash control is cleared only while the sub panel is visible, and the complex or
            // partial control only while the complex panel is visible.
            if (IsShowSalesSub)
            {
                if (SalesSubContent is UCPay_Cash)
                {
                    ((UCPay_Cash)SalesSubContent).ClearEventCall();
                }
            }
            if (IsShowSalesComplex)
            {
                if (SalesComplexContent is UCPay_Complex)
                {
                    ((UCPay_Complex)SalesComplexContent).ClearEventCall();
                }
                if (SalesComplexContent is UCPay_SubPay)
                {
                    ((UCPay_SubPay)SalesComplexContent).ClearEventCall();
                }
            }

        }


        /// <summary>
        /// 현금 결제 페이지
        /// </summary>
        /// <param name="omm"></param>
        private void OnPay_CashClick(OrderMenuModel omm)
        {
            // Every payment button uses this gate. An empty list returns silently, unconfirmed
            // changes to a table order show a popup, and CheckPayAble validates the totals.
            if (SelectTableInfo.SalesList.Count == 0)
              return;
            // CheckOrderFinished fails when the order button shows the changed style, which
            // happens only for Postype 1.
            if (!CheckOrderFinished())
            {
                ShowOrderFixedErrorPopup();
                return;
            }
            // CheckPayAble shows its own popup before returning false.
            if (!CheckPayAble(omm))
                return;
            // Creates the held order row (status 2), or refreshes it, before any money is taken,
            // so each payment has an Orderseq and Ordercode to store. It does nothing while
            // UpdatePaymentSeq is set.
            CallMakeTempOrderData(); // 결제 하기 전에 데이터를 미리 만들어 넣어놓자

            // Every panel is hidden first, so only the cash control shows when the sub panel
            // opens.
            IsShowDiscount = false;
            IsShowSalesComplex = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;

            SalesSubContent = new UCPay_Cash();
            // A new cash control is created on each click, so no input from an earlier attempt
            // carries over.
            SalesSubContent.DataContext = orderMain;
           
            ((UCPay_Cash)SalesSubContent).ucTotalGetPrice.InputText = String.Format($"{RemainPrice:#,#}");
            //기본값 받을 금액의 총금액
            ((UCPay_Cash)SalesSubContent).ucReceivedPrice.InputText = String.Format($"{RemainPrice:#,#}");

            ((UCPay_Cash)SalesSubContent).fnRetrunCashCal();
            // The total due and the amount received are both pre-filled with RemainPrice, so the
            // default change is zero. The "#,#" format writes 12000 as "12,000" and 0 as an empty
            // string.
            IsShowSalesSub = true;
        }

        /// <summary>
        /// 카드결제 페이지
        /// </summary>
        /// <param name="omm"></param>
        private void OnPay_CardClick(OrderMenuModel omm)
        {
            // This uses the same gate as the cash button. After the held order is written, the
            // card control opens with RemainPrice as the amount due.
            if (SelectTableInfo.SalesList.Count == 0)
                return;
            if (!CheckOrderFinished())
            {
                ShowOrderFixedErrorPopup();
                return;
            }
            if (!CheckPayAble(omm))
                return;
            // The held order is created or refreshed before the card control opens, so the card
            // payment has a row to attach to.
            CallMakeTempOrderData(); // 결제 하기 전에 데이터를 미리 만들어 넣어놓자

            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowSalesComplex = false;

            // A new card control on each click. Only its total field is pre-filled, since no cash
            // is handed over.
            SalesSubContent = new UCPay_Card();
            SalesSubContent.DataContext = orderMain;

            ((UCPay_Card)SalesSubContent).ucTotalGetPrice.InputText = String.Format($"{RemainPrice:#,#}");
            IsShowSalesSub = true;
        }
        /// <summary>
        /// Same gate and held-order step as the card button, but opens the telleZa payment control.
        /// </summary>
        private void OnPay_TellezaClick(OrderMenuModel omm)
        {
            if (SelectTableInfo.SalesList.Count == 0)
                return;
            if (!CheckOrderFinished())
            {
                ShowOrderFixedErrorPopup();
                return;
            }
            if (!CheckPayAble(omm))
                return;

            // The held order must exist before this control's payment arrives through HandlePopup.
            CallMakeTempOrderData(); // 결제 하기 전에 데이터를 미리 만들어 넣어놓자

            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;

            SalesSubContent = new UCPay_Telleza();
            SalesSubContent.DataContext = orderMain;
            ((UCPay_Telleza)SalesSubContent).ucTotalGetPrice.InputText = String.Format($"{RemainPrice:#,#}");

            IsShowSalesSub = true;
        }

        /// <summary>
        /// 복합결제 텅 결제 페이지
        /// </summary>
        /// <param name="omm"></param>
        private void OnPay_ComplexClick(OrderMenuModel omm)
        {
            // Complex payment uses the same gate and held-order step, but its control opens in the
            // complex panel instead of the sub panel.
            if (SelectTableInfo.SalesList.Count == 0)
                return;

            if (!CheckOrderFinished())
            {
                ShowOrderFixedErrorPopup();
                return;
            }
            if (!CheckPayAble(omm))
            {
                return;
            }

            // The held order is written first, so each part payment made in the complex control
            // attaches to the same order.
            CallMakeTempOrderData(); // 결제 하기 전에 데이터를 미리 만들어 넣어놓자

            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;


            // Both fields use the "#,0" format, so an amount of 0 shows as "0" rather than blank,
            // unlike the other payment controls.
            SalesComplexContent = new UCPay_Complex();
            SalesComplexContent.DataContext = orderMain;
            ((UCPay_Complex)SalesComplexContent).ucTotalGetPrice.InputText = RemainPrice.ToString("#,0");
            ((UCPay_Complex)SalesComplexContent).ucRemainPrice.InputText = RemainPrice.ToString("#,0");
            IsShowSalesComplex = true;
        }

        /// <summary>
        /// Other payment methods use the same gate and held-order step. Only the total due is
        /// pre-filled.
        /// </summary>
        private void OnPay_OtherClick(OrderMenuModel omm)
        {
            if (SelectTableInfo.SalesList.Count == 0)
                return;
            if (!CheckOrderFinished())
            {
                ShowOrderFixedErrorPopup();
                return;
            }
            if (!CheckPayAble(omm))
                return;
            CallMakeTempOrderData(); // 결제 하기 전에 데이터를 미리 만들어 넣어놓자

            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;

            SalesSubContent = new UCPay_ETC();
            SalesSubContent.DataContext = orderMain;

            ((UCPay_ETC)SalesSubContent).ucTotalGetPrice.InputText = String.Format($"{RemainPrice:#,#}");
            IsShowSalesSub = true;
        }

        /// <summary>
        /// 부분 결제 페이지
        /// </summary>
        /// <param name="omm"></param>
        private void OnPay_SubPayClick(OrderMenuModel omm)
        {
            // Partial payment needs a selected row in the sales list, and it creates no held order
            // here, unlike the other payment buttons.
            if (SelectTableInfo.SalesList.Count == 0)
                return;

            if (!CheckOrderFinished())
            {
                ShowOrderFixedErrorPopup();
                return;
            }
            if (!CheckPayAble(omm))
                return;


            // The ?. operator turns a missing selection into null, and the row is handled as a
            // toListItem copy, so the list's own row is untouched.
            OrderMenuModel tempOrder = ((OrderMenuModel)ucOrderList.lbSales.SelectedItem)?.toListItem();
            if (tempOrder == null)
            {
                Window mwindow = Window.GetWindow(this);
                CommonPopup outputPopup = new CommonPopup("부분결제 경고", "선택된 상품이 없습니다.")
                {
                    Owner = mwindow
                };

                outputPopup.ShowDialog();
                return;
            }
            // Rows that carry any remark, such as a discount, service or prepaid mark, are
            // refused. Rows whose discount was cancelled have an empty remark and pass.
            if (!string.IsNullOrEmpty(tempOrder.Remark))
            {
                Window mwindow = Window.GetWindow(this);
                CommonPopup outputPopup = new CommonPopup("부분결제 경고", "할인 또는 선결제 상품은\n 부분결제할 수 없습니다.")
                {
                    Owner = mwindow
                };

                outputPopup.ShowDialog();
                return;
            }
            // Option rows are refused as well, so a partial payment always covers a product row.
            if (tempOrder.MenuType == OrderMenuType.Option)
            {
                Window mwindow = Window.GetWindow(this);
                CommonPopup outputPopup = new CommonPopup("부분결제 경고", "옵션은\n 부분결제할 수 없습니다.")
                {
                    Owner = mwindow
                };

                outputPopup.ShowDialog();
                return;
            }

            // All other panels are closed before the partial payment control opens in the complex
            // panel.
            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;

            // The control receives separate toListItem copies for its list and its MenuModel, and
            // its quantity and amount fields are pre-filled from the selected row.
            SalesComplexContent = new UCPay_SubPay();
            SalesComplexContent.DataContext = orderMain;
            ((UCPay_SubPay)SalesComplexContent).ChangeListData(tempOrder.toListItem());
            ((UCPay_SubPay)SalesComplexContent).MenuModel = tempOrder.toListItem();
            ((UCPay_SubPay)SalesComplexContent).ucTargetQuantity.InputText = string.Format($"{tempOrder.Quantity:#,#}");
            ((UCPay_SubPay)SalesComplexContent).ucTotalGetPrice.InputText = string.Format($"{tempOrder.TotalPrice:#,#}");
            IsShowSalesComplex = true;
        }

        /// <summary>
        /// Receipt search needs no items, so none of the payment gates apply. The shared
        /// App.UCOrder_ReceiptSearch instance is cleared and reused.
        /// </summary>
        private void OnPay_Receipt(OrderMenuModel omm)
        {
            App.UCOrder_ReceiptSearch.ClearData();

            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowSalesComplex = false;

            IsShowReceiptSearch = true;

            ReceiptSearchContent = App.UCOrder_ReceiptSearch;
        }

        /// <summary>
        /// Reopens the cash control with an amount given by the caller, skipping the gate and the
        /// held-order step. A format specifier has no effect on a string, so receiveprice is placed
        /// exactly as passed.
        /// </summary>
        public void PayCashClick(string receiveprice)
        {
            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;

            SalesSubContent = new UCPay_Cash();
            SalesSubContent.DataContext = orderMain;

            ((UCPay_Cash)SalesSubContent).ucTotalGetPrice.InputText = String.Format($"{receiveprice:#,#}");
            ((UCPay_Cash)SalesSubContent).ucReceivedPrice.InputText = String.Format($"{receiveprice:#,#}");
            ((UCPay_Cash)SalesSubContent).fnRetrunCashCal();
            IsShowSalesSub = true;
        }

        /// <summary>
        /// Card counterpart of PayCashClick. It skips validation and uses the caller's text as the
        /// total due.
        /// </summary>
        public void PayCardClick(string receiveprice)
        {
            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;

            SalesSubContent = new UCPay_Card();
            SalesSubContent.DataContext = orderMain;

            ((UCPay_Card)SalesSubContent).ucTotalGetPrice.InputText = String.Format($"{receiveprice:#,#}");
            IsShowSalesSub = true;
        }

        /// <summary>
        /// Other-payment counterpart of PayCashClick, with the same caller-supplied amount text.
        /// </summary>
        public void PayOtherClick(string receiveprice)
        {
            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;

            SalesSubContent = new UCPay_ETC();
            SalesSubContent.DataContext = orderMain;

            ((UCPay_ETC)SalesSubContent).ucTotalGetPrice.InputText = String.Format($"{receiveprice:#,#}");
            IsShowSalesSub = true;
        }

        /// <summary>
        /// telleZa counterpart of PayCashClick, with the same caller-supplied amount text.
        /// </summary>
        public void PayTelleZaClick(string receiveprice)
        {
            IsShowDiscount = false;
            IsShowSalesSub = false;
            IsShowReceiptSearch = false;
            IsShowSalesComplex = false;

            SalesSubContent = new UCPay_Telleza();
            SalesSubContent.DataContext = orderMain;

            ((UCPay_Telleza)SalesSubContent).ucTotalGetPrice.InputText = String.Format($"{receiveprice:#,#}");
            IsShowSalesSub = true;
        }

        public void ConfirmCommand(int receiveprice)
        {
        }

        /// <summary>
        /// 카테고리 선택되었을때
        /// </summary>
        /// <param name="omm"></param>
        public void CategoryItemSelected(OrderMenuModel omm, bool bNavi = false)
        {
            // The clicked cell is remembered. When the navigator calls in, the navigator cell
            // itself becomes the selection.
            _selectedCategory = omm;

            // Catalog items whose Category equals the clicked cell's ItemID. A navigator cell
            // carries the category in ItemID, so paging reaches the same products.
            List<OrderMenuModel> menus = _productData.Where(x => x.Category == omm.ItemID).ToList();
            // bNavi keeps CurrentProductPage, which ProductItemPage has just changed. A normal
            // category click starts again at page 1.
            if (bNavi == false)
            {
                CurrentProductPage = 1;
            }
            // A fresh collection replaces the old one, so the grid rebinds instead of receiving
            // many single change events.
            ProductItems = new ObservableCollection<OrderMenuModel>();
            // Empty slot i goes to column i % 5 and row i / 5. Slot 7 lands at column 2 of row 1,
            // and slot 28 at column 3 of row 5.
            for (int i = 0; i < nMaxPageProductCnt; ++i)
            {
                var menu = new OrderMenuModel()
                {
                    ItemID = i,
                    ItemName = "",
                    ColumnIndex = i % 5,
                    RowIndex = i / 5,
                    MenuType = OrderMenuType.EmptySlot,
                };
                ProductItems.Add(menu);
            }
            // The navigator takes the thirtieth position (index 29), at column 4 of row 5.
            var pageMenu = new OrderMenuModel()
            {
                ItemName = "",
                Category = 1,
                MenuType = OrderMenuType.Navigator,
                ColumnIndex = 4,
                RowIndex = 5,
                ItemClickAction = ProductItemPage,
            };
            ProductItems.Add(pageMenu);

            if (menus != null)
            {
                // Takes the current page's slice. Page 2 of 60 items skips 29 and takes items 30
                // to 58.
                var list = menus.Skip((CurrentProductPage - 1) * nMaxPageProductCnt).Take(nMaxPageProductCnt).ToList();
                int ind = 0;
                foreach (var item in list)
                {
                    // Row and column are written onto the shared catalog objects themselves, and
                    // they replace the empty slots by index.
                    item.ColumnIndex = ind % 5;
                    item.RowIndex = ind / 5;
                    ProductItems[ind] = item;
                    ind++;
                }
                // The navigator's ItemID is set to the shown category so ProductItemPage can count
                // that category. When the page is empty it keeps its default ItemID.
                if (list.Count > 0)
                {
                    ProductItems[nMaxPageProductCnt].ItemID = list[0].Category;
                }
            }
        }

        /// <summary>
        /// 상품 클릭했을 시 판매 리스트에 추가하는 함수
        /// </summary>
        /// <param name="omm"></param>
        private void ActionItemClick(OrderMenuModel omm)
        {
            // Sold-out items are ignored without any message.
            if (omm.SoldoutFlag)
            {
                return;
            }

            var salesIlist = ucOrderList.lbSales;

            // A click merges into an existing row only when ItemID, Discount and Remark match and
            // the option sets match: the same count, and every option ID of the existing row
            // present in the new one. Adding the same plain item twice therefore gives Quantity 2
            // on one row.
            var existOmm = SalesList.FirstOrDefault(x => x.ItemID == omm.ItemID && x.Discount == omm.Discount && x.Remark == omm.Remark &&
                                                         x.ToOrderMenuModel().Count == omm.ToOrderMenuModel().Count &&
                                                         x.ToOrderMenuModel().All(item => omm.ToOrderMenuModel().Any(ommItem => ommItem.ItemID == item.ItemID)));
            // The options' costs are summed separately, and the percent and service discounts use
            // this sum.
            int optiontotalprice = 0;
            foreach (OrderMenuModel ommmodel in omm.ToOrderMenuModel())
            {
                optiontotalprice += ommmodel.Cost;
            }
            // Rows with the prepaid remark are never merged into, so a new row is added beside
            // them.
            if (existOmm != null && salesIlist != null && existOmm.Remark != "선결제") // '선결제'는 체크
            {
                existOmm.ItemID = omm.ItemID;
                existOmm.ItemName = omm.ItemName;
                existOmm.Cost = omm.Cost;
                existOmm.Quantity += omm.Quantity;
                existOmm.Discount = omm.Discount;
                // The merged row's totals use the base Cost only. Two clicks on an item of Cost
                // 4000 give Quantity 2 and TotalPrice 8000, and Price is 8000 minus the row's
                // Discount.
                existOmm.TotalPrice = existOmm.Quantity * omm.Cost;
                existOmm.Price = existOmm.Quantity * omm.Cost - existOmm.Discount;
                existOmm.SelectedOptionList = omm.SelectedOptionList;
                existOmm.OptionTotalPrice = optiontotalprice;

                // A service row stays fully discounted after merging. Discount becomes Quantity
                // times Cost and Price becomes 0.
                if (existOmm.Remark == "서비스")
                {
                    existOmm.TotalPrice = existOmm.Quantity * omm.Cost;
                    existOmm.Discount = (existOmm.Quantity * existOmm.Cost);
                    existOmm.Price = 0;
                }
                // A row that carried the cancel remark becomes an ordinary row again.
                if (existOmm.Remark == "취소")
                {
                    existOmm.Remark = null;
                }
                // The row's properties changed without any CollectionChanged event, so the list
                // view is refreshed and the totals are recomputed by hand.
                salesIlist.Items.Refresh();

                SaleListDataChange();

                // The merged row is selected, so discount and partial-payment actions act on it
                // next.
                ucOrderList.lbSales.SelectedItem = existOmm;

            }
            else
            {
                // The clicked catalog object gets its totals set, and the list receives a
                // toListItem copy of it. Adding the copy raises CollectionChanged, which also
                // recomputes the totals.
                omm.OptionTotalPrice = optiontotalprice;
                omm.TotalPrice = omm.Cost * omm.Quantity;
                omm.Price = omm.Cost * omm.Quantity;
                SalesList.Add(omm.toListItem());
                SaleListDataChange();
                // The newly added row, the last in the list, becomes the selection.
                ucOrderList.lbSales.SelectedItem = SalesList[SalesList.Count - 1];
            }

            // 출발지의 데이터도 데이터 정리 (SelectTableInfo.SalesList로 변경)
            if (Shoptype == (int)enumShopType.POS_Store)
            {
                // For POS_Store the TableInfo shares the same list instance, so later edits show
                // up in both places.
                SelectTableInfo.SalesList = SalesList;
            }
            // Updates the order button's style against the table's saved list.
            CheckOrderBtnStatus();
        }

        /// <summary>
        /// 상품 클릭 시 옵션 팝업 생성
        /// </summary>
        /// <param name="omm"></param> 
        private void ActionItemOptionClick(OrderMenuModel omm)
        {
            // Sold-out products open no option panel.
            if (omm.SoldoutFlag)
            {
                return;
            }

            // The option grids are rebuilt only when HasOption is true.
            if (omm.HasOption)
            {
                // Counts the option groups of OptionType 0. CheckAvailableProduct requires at
                // least this many checked non-toggle details.
                int _necessaryCount = 0;
                foreach (var ProductOption in omm.ProductItem.Options)//각 옵션 단위
                {
                    int colIndex = 0;
                    int rowIndex = 0;
                    int maxCol = 4;
                    // Each group's OptionItems is rebuilt on every opening, so checks from an
                    // earlier opening are dropped.
                    ProductOption.OptionItems = null;
                    int index = 0;
                    bool firstSelected = false;
                    bool firstSelectChange = false;

                    // Groups of OptionType 0 add to the required count; any other type becomes
                    // toggle buttons.
                    if (ProductOption.OptionType == 0)
                    {
                        _necessaryCount = _necessaryCount + 1;
                    }

                    foreach (var item in ProductOption.OptionDetails) //각 옵션내 세부옵션 단위
                    {
                        colIndex = index % maxCol;
                        rowIndex = index / maxCol;

                        OrderMenuModel optionmenu = null;
                        // In a type 0 group the first detail that is not sold out starts checked.
                        // firstSelectChange blocks later details, and firstSelected is reset after
                        // each detail, so only one is pre-checked.
                        if (ProductOption.OptionType == 0 && firstSelectChange == false && item.OptiondetailSoldoutFlag == 0)
                        {
                            firstSelected = true;
                            firstSelectChange = true;
                        }

                        if (ProductOption.OptionType == 0)
                        {
                            // Details in a type 0 group share the group's OptionSeq as
                            // OptionGroupName, and the default selection comes from firstSelected.
                            optionmenu = new OrderMenuModel()
                            {
                                ItemID = item.OptionDetailSeq,
                                ItemName = item.OptionDetailName,
                                Cost = item.OptionDetailPrice,
                                ColumnIndex = colIndex,
                                RowIndex = rowIndex,
                                SoldoutFlag = item.OptiondetailSoldoutFlag == 1,
                                OptionGroupName = item.OptionSeq.ToString(),
                                IsOptionChecked = firstSelected,   // Set the default selected item
                                ItemClickAction = OptionClick
                            };
                        }
                        else
                        {
                            // In other group types each detail is a Toggle that starts unchecked.
                            optionmenu = new OrderMenuModel()
                            {
                                ItemID = item.OptionDetailSeq,
                                ItemName = item.OptionDetailName,
                                Cost = item.OptionDetailPrice,
                                ColumnIndex = colIndex,
                                RowIndex = rowIndex,
                                SoldoutFlag = item.OptiondetailSoldoutFlag == 1,
                                MenuType = OrderMenuType.Toggle,
                                ItemClickAction = OptionClick
                            };
                        }
                        // The collection is created on the first detail, so a group with no
                        // details keeps null until the padding step below.
                        if (ProductOption.OptionItems == null)
                        {
                            ProductOption.OptionItems = new ObservableCollection<OrderMenuModel>();
                        }
                        ProductOption.OptionItems.Add(optionmenu);

                        // Four details per row: index 5 goes to column 1 of row 1.
                        index++;
                        firstSelected = false;
                    }

                    // Fill empty slots
                    if (ProductOption.OptionItems == null)
                    {
                        ProductOption.OptionItems = new ObservableCollection<OrderMenuModel>();
                    }
                    // Pads the last row to four cells. With 6 details the last colIndex is 1, so
                    // columns 2 and 3 of row 1 get empty slots. With no details colIndex stays 0,
                    // so columns 1 to 3 of row 0 are padded.
                    for (int i = colIndex + 1; i < maxCol; i++)
                    {
                        var emptyMenu = new OrderMenuModel()
                        {
                            ItemName = "",
                            ColumnIndex = i,
                            RowIndex = rowIndex,
                            MenuType = OrderMenuType.EmptySlot,
                        };
                        ProductOption.OptionItems.Add(emptyMenu);
                    }
                }

                // Assigning null first makes bindings see the collection cleared and then set
                // again, even when this is the same Options instance as before.
                ProductOptionItems = null;
                ProductOptionItems = omm.ProductItem.Options;
                // Stored on the catalog item, where CheckAvailableProduct reads it after finding
                // the product through its Options reference.
                omm.NecessaryCount = _necessaryCount;
               
                
                // The product option control reuses one lazy instance and is shown in the sub
                // panel.
                SalesSubContent = UCOrderProductOption;
                IsShowSalesSub = true;
            }
        }

        /// <summary>
        /// 옵션 클릭
        /// </summary>
        /// <param name="opt"></param>
        private void OptionClick(OrderMenuModel opt)
        {
        }

        /// <summary>
        /// 카테고리 하단 페이지 전환부분
        /// </summary>
        /// <param name="omm"></param>
        private void CategoryItemPage(OrderMenuModel omm)
        {
            // IsPageNavi chooses direction: true moves forward, otherwise back. A refresh happens
            // only when the page actually changes.
            bool bRefresh = false;
            if (omm.IsPageNavi)
            {
                // Forward is allowed while (count - 1) / 9 is greater than page - 1. With 20
                // categories that is 19 / 9 = 2, so pages 1 and 2 can advance and page 3 is the
                // last.
                if ((_categoryList.Count - 1) / nMaxPageCategoryCnt > CurrentCategoryPage - 1)//다음 페이지 카테고리 존재
                {
                    CurrentCategoryPage++;
                    bRefresh = true;
                }
            }
            else
            {
                // Going back stops at page 1.
                if (CurrentCategoryPage > 1)
                {
                    CurrentCategoryPage--;
                    bRefresh = true;
                }
            }
            if (bRefresh)
            {
                // Rebuilds the category grid for the new page, and this also selects its first
                // category.
                fnCategoryInit();
            }
        }

        /// <summary>
        /// 상품 NAV 페이지 처리.
        /// </summary>
        /// <param name="omm"></param>
        private void ProductItemPage(OrderMenuModel omm)
        {
            // Uses the same paging rule as the categories with 29 per page. The category comes
            // from the navigator's ItemID, which CategoryItemSelected set.
            bool bRefresh = false;
            if (omm.IsPageNavi)
            {
                // 60 products give 59 / 29 = 2, so there are three pages. With exactly 29
                // products, 28 / 29 = 0 and page 1 cannot advance.
                if ((_productData.Where(x => x.Category == omm.ItemID).ToList().Count - 1) / nMaxPageProductCnt > CurrentProductPage - 1)//다음 페이지 카테고리 존재
                {
                    CurrentProductPage++;
                    bRefresh = true;
                }
            }
            else
            {
                if (CurrentProductPage > 1)
                {
                    CurrentProductPage--;
                    bRefresh = true;
                }
            }

            if (bRefresh)
            {
                // Redraws the products, keeping the page just chosen.
                CategoryItemSelected(omm, bNavi: true);
            }
        }

        /// <summary>
        /// Closes the discount and sub panels and recomputes the totals, so changes made by the
        /// discount commands show up.
        /// </summary>
        private void DiscountOne_Close()
        {
            IsShowDiscount = false;
            IsShowSalesSub = false;
            SaleListDataChange();
        }

        /// <summary>
        /// Applies one percentage to every ordinary row. Text that does not parse gives 0, which is
        /// then rejected by the empty-input check.
        /// </summary>
        private void DiscountAll_Per() //전체할인 할인율 적용
        {
            double per;
            double.TryParse(tbInput.Text, out per);
            // The range check runs before the zero check, so -5 and 150 both show the 0-100 popup.
            if (per < 0 || per > 100)
            {
                ShowDiscountPerErrorPopup();
                return;
            }
            // Exactly 0 is treated as missing input.
            if (Math.Abs(per) < double.Epsilon)
            {
                showDiscountPerInputErrorPopup();
                return;
            }
            // Cleared here and rebuilt from the row discounts when the totals are recomputed
            // below.
            TotalDiscount = 0;

            foreach (var itemModel in SalesList)
            {
                // Whole-order discount rows and prepaid rows keep their values.
                if (itemModel.MenuType == OrderMenuType.Discount)
                {
                }
                else if (itemModel.MenuType == OrderMenuType.PrePaid)
                {
                }
                else
                {
                    // The stored percent is truncated to an int, while the discount itself uses
                    // the full double.
                    itemModel.DiscountPer = (int)per;
                    // Options are included in the discount base. Cost 4500, OptionTotalPrice 500,
                    // Quantity 3 and 10% give (5000 * 3) * 0.1 = 1500, truncated toward zero.
                    itemModel.Discount = (int)((itemModel.Cost + itemModel.OptionTotalPrice) * itemModel.Quantity * (per / 100.0));
                    // Price is taken from Cost times Quantity minus that discount. Continuing the
                    // example, 13500 - 1500 = 12000.
                    itemModel.Price = itemModel.Cost * itemModel.Quantity - itemModel.Discount;
                    // The remark shows the typed value, so 12.5 writes "12.5%DC" while DiscountPer
                    // holds 12.
                    if (per > 0)
                        itemModel.Remark = per + "%DC";
                    else
                        itemModel.Remark = "";
                }
            }
            // Row edits raise no CollectionChanged, so the totals are recomputed here and the
            // input is cleared for the next entry.
            SaleListDataChange();
            tbInput.Text = "";
            tbInput.Focus();
        }

        private void DiscountAll_Won() // 전체할인 금액적용
        {
            double amount;
            double.TryParse(tbInput.Text, out amount);
            // The input is cleared and refocused before validating, so every exit leaves an empty
            // box.
            tbInput.Text = "";
            tbInput.Focus();
            // A zero amount, or text that does not parse, asks for an amount.
            if (Math.Abs(amount) < double.Epsilon)
            {
                showDiscountPriceInputErrorPopup();
                return;
            }
            // Refuses when the new amount plus the existing discount exceeds RemainPrice.
            // RemainPrice 10000, TotalDiscount 2000 and amount 9000 give 10000 < 11000, so it is
            // refused.
            if (RemainPrice < amount + TotalDiscount)
            {
                Window mwindow = Window.GetWindow(this);
                CommonPopup outputPopup = new CommonPopup("전체 할인 경고", "할인하려는 금액이\n 받을 금액보다 큽니다.")
                {
                    Owner = mwindow
                };

                outputPopup.ShowDialog();
                tbInput.Text = "";
                tbInput.Focus();
                return;
            }

            // Counts rows that can carry a whole-order discount: those without the service, cancel
            // or prepaid remark.
            int itemModelCount = 0;

            foreach (var itemModel in SalesList)
            {
                if (itemModel.Remark != "서비스" && itemModel.Remark != "취소" && itemModel.Remark != "선결제")
                {
                    itemModelCount++;
                }
            }
            // Without an eligible row a popup is shown and no discount row is made.
            if (itemModelCount == 0)
            {
                ShowDiscountAllErrorPopup();
            }
            else
            {
                // There is only one whole-order discount row, and later amounts are added into it.
                // Amounts of 1000 and then 500 give Discount 1500 and Price -1500.
                var existOmm = SalesList.FirstOrDefault(x => x.MenuType == OrderMenuType.Discount);
                if (existOmm != null)
                {
                    existOmm.Discount += (int)amount;
                    existOmm.Price = existOmm.Discount * -1;
                }
                else
                {
                    // The discount row has TotalPrice 0 and a negative Price, so it adds to
                    // TotalDiscount and lowers the summed price without changing TotalPrice.
                    var newItemModel = new OrderMenuModel
                    {
                        MenuType = OrderMenuType.Discount,
                        ItemID = 0,
                        ItemName = "전체금액할인",
                        TotalPrice = 0,
                        Price = (int)amount * -1,
                        Quantity = 1,
                        Cost = 0,
                        Discount = (int)amount,
                        Category = 0,
                        Remark = "금액DC"
                    };
                    // Adding the row raises CollectionChanged, which already recomputes the totals
                    // once.
                    SalesList.Add(newItemModel);
                }
            }
            // Recomputes again, which is needed when the existing discount row was only edited.
            SaleListDataChange();
        }
        private void DiscountAll_Cancel() //전체할인적용 할인취소
        {
            // Discount rows are collected first and removed after the loop, because removing from
            // SalesList while enumerating it would throw.
            ObservableCollection<OrderMenuModel> removeList = new ObservableCollection<OrderMenuModel>();

            foreach (var itemModel in SalesList)
            {
                // Whole-order discount rows are removed, prepaid rows are untouched, and every
                // other row loses its discount.
                if (itemModel.MenuType == OrderMenuType.Discount)
                {
                    removeList.Add(itemModel);
                }
                else if (itemModel.MenuType == OrderMenuType.PrePaid)
                {
                }
                else
                {
                    // Each ordinary row's Price becomes Cost times Quantity and its remark becomes
                    // empty, which also removes a service remark.
                    itemModel.DiscountPer = 0;
                    itemModel.Discount = 0;
                    itemModel.Price = itemModel.Cost * itemModel.Quantity;
                    itemModel.Remark = "";
                }
            }

            // Each Remove raises CollectionChanged and recomputes the totals.
            foreach (var itemModel in removeList)
            {
                SalesList.Remove(itemModel);
            }
            SaleListDataChange();
            tbInput.Text = "";
            tbInput.Focus();
        }

        /// <summary>
        /// The percent discount for the selected row only, validated in the same way as the
        /// whole-order percent.
        /// </summary>
        private void DiscountSel_Per() //선택할인적용 할인율 적용
        {

            double per;
            double.TryParse(tbInput.Text, out per);
            if (per < 0 || per > 100)
            {
                ShowDiscountPerErrorPopup();
                return;
            }
            if (Math.Abs(per) < double.Epsilon)
            {
                showDiscountPerInputErrorPopup();
                return;
            }
            // The total discount is cleared before the row changes, and the recompute rebuilds it.
            TotalDiscount = 0;

            tbInput.Text = "";
            tbInput.Focus();

            // Acts on the row selected in the order list. With no selection, nothing changes.
            OrderMenuModel salectedItem = (OrderMenuModel)ucOrderList.lbSales.SelectedItem;

            if (salectedItem != null)
            {
                // Whole-order discount rows and prepaid rows cannot take a per-row discount.
                if (salectedItem.MenuType == OrderMenuType.Discount)
                {
                    ShowSelectedItemDiscountedPopup();
                    return;
                }
                else if (salectedItem.MenuType == OrderMenuType.PrePaid)
                {
                    ShowSelectedItemPrePaidPopup();
                    return;
                }
                // Same formula as the whole-order percent: the discount base includes the options,
                // while Price uses Cost times Quantity.
                salectedItem.DiscountPer = (int)per;
                salectedItem.Discount = (int)((salectedItem.Cost + salectedItem.OptionTotalPrice) * salectedItem.Quantity * (per / 100.0));
                salectedItem.Price = salectedItem.Cost * salectedItem.Quantity - salectedItem.Discount;
                if (per > 0)
                    salectedItem.Remark = per + "%DC";
                else
                    salectedItem.Remark = "";
                SaleListDataChange();
            }
        }

        /// <summary>
        /// Amount discount for the selected row. The amount replaces any earlier discount on that
        /// row instead of adding to it.
        /// </summary>
        private void DiscountSel_Won() //선택할인적용 금액적용
        {
            int amount = 0;
            // Parsed as an int, so a decimal such as "1000.5" fails and counts as 0.
            int.TryParse(tbInput.Text, out amount);
            tbInput.Text = "";
            tbInput.Focus();

            // Zero or text that does not parse asks for an amount.
            if (amount == 0)
            {
                showDiscountPriceInputErrorPopup();
                return;
            }

            OrderMenuModel salectedItem = (OrderMenuModel)ucOrderList.lbSales.SelectedItem;

            if (salectedItem != null)
            {
                if (salectedItem.MenuType == OrderMenuType.Discount)
                {
                    ShowSelectedItemDiscountedPopup();
                    return;
                }
                else if (salectedItem.MenuType == OrderMenuType.PrePaid)
                {
                    ShowSelectedItemPrePaidPopup();
                    return;
                }
                // Refused when the amount is larger than the row's TotalPrice or the order's
                // TotalGetPrice. A row of 8000 cannot take a 9000 discount.
                if (salectedItem.TotalPrice < amount || TotalGetPrice < amount)
                {
                    Window mwindow = Window.GetWindow(this);
                    CommonPopup outputPopup = new CommonPopup("선택 할인 경고", "할인하려는 금액이\n 받을 금액보다 큽니다")
                    {
                        Owner = mwindow
                    };

                    outputPopup.ShowDialog();
                }
                else
                {
                    // The percent is reset because the discount is now a fixed amount.
                    salectedItem.DiscountPer = 0;
                    salectedItem.Discount = amount;
                    salectedItem.Price = salectedItem.Cost * salectedItem.Quantity - salectedItem.Discount;
                    if (amount > 0)
                        salectedItem.Remark = "금액DC";
                    else
                        salectedItem.Remark = "";
                }
                // The totals are recomputed on both branches, including after the refusal popup.
                SaleListDataChange();
            }
        }

        /// <summary>
        /// Removes the discount from the selected row. A whole-order discount row is removed
        /// outright, and prepaid rows are refused.
        /// </summary>
        private void DiscountSel_Cancel() //선택할인 할인취소
        {
            OrderMenuModel salectedItem = (OrderMenuModel)ucOrderList.lbSales.SelectedItem;
            if (salectedItem != null)
            {
                // Removing the row raises CollectionChanged, and the totals are recomputed again
                // below.
                if (salectedItem.MenuType == OrderMenuType.Discount)
                {
                    SalesList.Remove(salectedItem);
                }
                else if (salectedItem.MenuType == OrderMenuType.PrePaid)
                {
                    ShowSelectedItemPrePaidPopup();
                    return;
                }
                else
                {
                    // An ordinary row is restored to its full price with no discount and no
                    // remark.
                    salectedItem.DiscountPer = 0;
                    salectedItem.Discount = 0;
                    salectedItem.Price = salectedItem.Cost * salectedItem.Quantity;
                    salectedItem.Remark = "";
                }
            }
            // Recomputes even when nothing was selected, then clears and refocuses the input.
            SaleListDataChange();
            tbInput.Text = "";
            tbInput.Focus();

        }


        /// <summary>
        /// 옵션팝업 확인버튼
        /// </summary>
        private void OptionSelectConfirmCommand()
        {
            // Adds the configured product. Any exception is logged and swallowed, so the panel
            // stays open on failure.
            try
            {
                // Finds the catalog product whose Options collection is the same instance as
                // ProductOptionItems, which ActionItemOptionClick set from that product.
                OrderMenuModel existOmm = _productData.FirstOrDefault(om => om.ProductItem != null && om.ProductItem.Options == ProductOptionItems);//동일물건 찾기

                // Stops here with a popup when fewer required options are checked than
                // NecessaryCount.
                if (!CheckAvailableProduct()) return;

                // Collects every checked detail from all groups of that product, toggles included,
                // in group order.
                var selectedOptions = new ObservableCollection<OrderMenuModel>(
                _productData
                    .Where(om => om.ProductItem != null && om.ProductItem.Options == ProductOptionItems)
                    .SelectMany(om => om.ProductItem.Options.SelectMany(pom => pom.OptionItems))
                    .Where(omm => omm != null && omm.IsOptionChecked)
                    .ToList()); // 동일한 제품에서 옵션들 수집

                // Serialize the collected options
                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    ContractResolver = new CustomContractResolver()
                };
                // The selection is stored on the catalog item as JSON produced with
                // CustomContractResolver. ActionItemClick compares the options of rows through
                // ToOrderMenuModel.
                var serializedOptions = Newtonsoft.Json.JsonConvert.SerializeObject(selectedOptions, settings);
                existOmm.SelectedOptionList = serializedOptions;

                // The catalog item goes through the normal click path, so an identical
                // configuration merges into an existing row.
                ActionItemClick(existOmm);
                // Closes the panel. With an order attached and nothing paid, BackCommand also runs
                // its order cleanup.
                BackCommand();
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller is not told that nothing was added.
                MakeLog.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// 옵션 필수입력 안되었는지 체크
        /// </summary>
        /// <returns></returns>
        private bool CheckAvailableProduct() //
        {
            // Finds the same product by Options reference as the confirm step does.
            OrderMenuModel existOmm = _productData.FirstOrDefault(om => om.ProductItem != null && om.ProductItem.Options == ProductOptionItems);//동일물건 찾기
            // Counts checked details that are not toggles, which means only details from type 0
            // groups.
            var selectedOptions = new ObservableCollection<OrderMenuModel>(
            _productData
                .Where(om => om.ProductItem != null && om.ProductItem.Options == ProductOptionItems)
                .SelectMany(om => om.ProductItem.Options.SelectMany(pom => pom.OptionItems))//모든요소를1차원으로 평탄, 그리고 변환
                .Where(omm => omm != null && omm.IsOptionChecked && omm.MenuType != OrderMenuType.Toggle)
                .ToList()); // 동일한 제품에서 옵션들 수집

            // NecessaryCount 2 with one group fully unchecked gives 2 > 1, so a popup is shown and
            // the method returns false. Type 0 groups start with a default pick, so this mostly
            // happens when a group has no detail that is not sold out.
            if (existOmm.NecessaryCount > selectedOptions.Count)
            {
                Window mwindow = Window.GetWindow(this);
                CommonPopup outputPopup = new CommonPopup("영수증출력", "필수옵션 중\n 선택되지 않은 옵션이 있습니다.")
                {
                    Owner = mwindow
                };

                outputPopup.ShowDialog();
                return false;
            }
            else return true;
        }

        /// <summary>
        /// 결제가 완료된 상태에서 유지하고 있는 정보들을 삭제해야한다
        /// </summary>
        public void SaleListDeleteAll()
        {
            // Applies only to an order that already has receipt rows. The order is set back to
            // wait status, and then the page state is cleared and uploaded.
            if (order != null && OrderPrintRowitems != null) // 결제 완료 상태의 order, orderprintrow
            {
                CallUpdateOrderRowStatusWait();
                ClearDataObjects();
            }
        }

        /// <summary>
        /// 리스트에 담긴 모든 주문을 대기상태로 변경 - Lock 상태 해제
        /// </summary>
        public void MakeTempWaitOrderDataAll() //보류중
        {
            // Needs rows and an order. The order is marked wait, and MakeTempData then parks it.
            if (SalesList.Count == 0 || order == null) return;
            // MakeTempData marks the order wait again after updating it, so its final status is
            // wait either way.
            CallUpdateOrderRowStatusWait();
            MakeTempData();
        }

        /// <summary>
        /// 리스트에 담긴 주문을 임시주문으로 등록
        /// </summary>
        public void MakeTempData()
        {
            // Parks the current order. It is updated as final, marked wait, remembered in
            // temporder and on the TableInfo, and then the page is cleared.
            if (order == null) return;
            // order is non-null at this point, so this takes the update branch and writes Status 1
            // before the wait status is set next.
            CallMakeOrderData();
            CallUpdateOrderRowStatusWait();
            //좌측에 들고 있는 정보를 리셋 시켜달라고 호출 
            temporder = order;
            // The TableInfo keeps the parked order and the same SalesList instance, so
            // ReturnTempData can restore both.
            if (SelectTableInfo != null)
            {
                SelectTableInfo.order = temporder;
                SelectTableInfo.SalesList = SalesList;
                SaleListDataChange();
            }
            // ClearDataObjects sets order to null and replaces SalesList, which is why temporder
            // and the TableInfo were filled first.
            ClearDataObjects();
        }

        /// <summary>
        /// Brings a parked order back to payment state. When a TableInfo exists, its order takes
        /// precedence over temporder.
        /// </summary>
        public void ReturnTempData() // 결제상태 데이터로 돌리기
        {
            // Nothing is parked, so there is nothing to restore.
            if (temporder == null) return;
            order = temporder;
            // The receipt rows are reloaded, so the insert methods will not write them again.
            OrderPrintRowitems = SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(order.Ordercode);

            if (SelectTableInfo != null)
            {
                order = SelectTableInfo.order;
                SalesList = SelectTableInfo.SalesList;
                SaleListDataChange();
            }

            temporder = null;
            // The visible list is finally rebuilt from the stored receipt rows of the order,
            // replacing the TableInfo list assigned just above.
            SalesList = ChangeToSaleList(order.Ordercode);
            SaleListDataChange();
        }

        public void MakePrePaidWaitOrderDataAll() //선결제 보류중
        {
            // Refused while a payment or receipt search panel is open.
            if (isNowPaying()) return;
            if (SalesList.Count == 0) return;
            // A new TableInfo carries only the current list. fnSaveWaitList updates an existing
            // wait row only for a non-zero TableSeq, and otherwise inserts a new one.
            TableInfo prepaidtableinfo = new TableInfo();
            prepaidtableinfo.SalesList = SalesList;
            fnSaveWaitList(prepaidtableinfo);
            // The page is reset after the list is saved as waiting.
            ClearDataObjects();
        }

        public void MakePostPayWaitOrderDataAll() //후결제 보류중
        {
            // Refused while paying. Otherwise the list is saved to its table, and then the page is
            // cleared.
            if (isNowPaying()) return;
            SaveSaleList();
            ClearDataObjects();
        }

        /// <summary>
        /// 테이블에 저장하는 부분
        /// </summary>
        public void SaveSaleList()
        {
            // Copies the current list back to the table it came from and returns to the previous
            // page. Only the two table shop types find an original TableInfo.
            if (SelectTableInfo != null)
            {
                TableInfo originselectTableInfo = null;
                // The table's original TableInfo is looked up by TableSeq in the items of the
                // matching table page.
                if (Shoptype == (int)enumShopType.Reserve_Table)
                {
                    originselectTableInfo = App.OrderDeferPage.Items.FirstOrDefault(x => x.TableSeq == SelectTableInfo.TableSeq);
                }
                else if (Shoptype == (int)enumShopType.Golf_Table)
                {
                    originselectTableInfo = App.GolfTablePage.Items.FirstOrDefault(x => x.TableSeq == SelectTableInfo.TableSeq);
                }

                // With no matching table, the method only navigates back.
                if (originselectTableInfo != null)
                {
                    // The table's summary of products is rebuilt from scratch from the current
                    // rows.
                    originselectTableInfo.Orders = new ObservableCollection<Product>();
                    // A non-empty list updates the table and saves it as waiting. An empty list
                    // clears the table instead.
                    if (SalesList.Count > 0)
                    {
                        bool kitchenPrintFlag;

                        var addList = new ObservableCollection<OrderMenuModel>();
                        // Each row adds a name, quantity and cost entry to the table's Orders
                        // summary.
                        foreach (var item in SalesList)
                        {
                            //주문들어간 갯수
                            originselectTableInfo.Orders.Add(new Product
                            {
                                ProductName = item.ItemName,
                                Quantity = item.Quantity,
                                Cost = item.Cost
                            });

                            // 새로 들어와서 존재 여부 체크
                            var existItem = originselectTableInfo.SalesList.FirstOrDefault(x => x.ItemID == item.ItemID && x.Discount == item.Discount && x.Remark == item.Remark &&
                                                         x.ToOrderMenuModel().Count == item.ToOrderMenuModel().Count &&
                                                         x.ToOrderMenuModel().All(optionItem => item.ToOrderMenuModel().Any(ommItem => ommItem.ItemID == optionItem.ItemID)));
                            //주문들어간 갯수 체크
                            if (existItem != null)
                            {
                                // When the row now has more than the table had, a copy holding
                                // only the extra quantity is built. Saved 2 and current 3 give a
                                // copy of quantity 1.
                                if (existItem.Quantity < item.Quantity)
                                {
                                    OrderMenuModel newItem = item.toListItem();

                                    // Update quantity for printing
                                    newItem.Quantity = item.Quantity - existItem.Quantity;
                                    addList.Add(newItem);
                                }
                            }
                            else if (item.MenuType != OrderMenuType.Discount)
                            {
                                // avoid TableInfo_Order modification by updating quantity on printing also alter reference bug
                                addList.Add(item.toListItem());
                            }
                        }

                        // Prints a kitchen ticket for the differences between the table's saved
                        // list and the current list. It must run before the saved list is replaced
                        // on the next line.
                        kitchenPrintFlag = CheckOrderSheetPrintNeed(originselectTableInfo);

                        // Add or update in SalesList
                        originselectTableInfo.SalesList = new ObservableCollection<OrderMenuModel>(SalesList);
                        // The table keeps a reference to the current order, or null when none was
                        // created.
                        originselectTableInfo.order = order;
                        if (Shoptype == (int)enumShopType.Reserve_Table)
                        {
                            // The occupied time is stamped when the table was empty or when the
                            // print flag is set. The single | evaluates both sides but gives the
                            // same result as ||.
                            if (originselectTableInfo.TableType == TableType.Empty | kitchenPrintFlag) // Check timestamp in
                            {
                                originselectTableInfo.OccuTime = DateTime.Now.ToString("HH:mm");
                            }
                            // The table is marked as ordered whether or not the time was stamped.
                            originselectTableInfo.TableType = TableType.Order;
                        }
                        else if (Shoptype == (int)enumShopType.Golf_Table)
                        {
                            // A golf room with new orders is marked unpaid and its status is
                            // stored.
                            originselectTableInfo.GameInfo.isPaid = 0;
                            SQLite.Instance().DaoGolfTable.UpdateRoomStatus(originselectTableInfo);
                        }
                        // Raised on the table so its displayed total refreshes.
                        originselectTableInfo.OnPropertyChanged(nameof(TableInfo.TotalPrice));
                        // Saves the table's updated list as its wait entry.
                        fnSaveWaitList(originselectTableInfo);
                    }
                    else
                    {
                        // The table keeps an empty list and the current order reference.
                        originselectTableInfo.SalesList = new ObservableCollection<OrderMenuModel>(SalesList);
                        originselectTableInfo.order = order;

                        if (Shoptype == (int)enumShopType.Reserve_Table)
                        {
                            // A reservation table with no rows becomes empty again.
                            originselectTableInfo.TableType = TableType.Empty;
                        }
                        originselectTableInfo.OnPropertyChanged(nameof(TableInfo.TotalPrice));

                        // 다른 보류리스트가 있는지 찾음
                        if (SQLite.Instance().DaoOrderWait.GetWaitSalesListByTableSeq(originselectTableInfo).Count > 0)
                        {
                            // An existing wait entry is updated with status "1" and an empty list.
                            SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(originselectTableInfo, "1", "");
                        }
                        else
                        {
                            // Without a wait entry the status is updated by TableSeq instead,
                            // which only has an effect for a positive TableSeq.
                            CallUpdateStatusWaitOrderRow(SelectTableInfo.TableSeq, "1", "", 0);
                        }
                    }
                }

                // Navigation runs for every shop type, even when no original table was found.
                try
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Returns to the previous page, and a golf table page also rebuilds its
                        // sections.
                        NavigationService.GoBack();
                        if (Shoptype == (int)enumShopType.Golf_Table)
                        {
                            App.GolfTablePage.SectionReSetting();
                        }
                    }));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
        }

        /// <summary>
        /// Groups both lists by ItemID, SelectedOptionList and MenuType and sums the quantities,
        /// then prints each group of the current list whose total differs from the table's. Saved 2
        /// and current 3 print 1, a new item prints its full quantity, and saved 2 with current 1
        /// prints -1.
        /// </summary>
        public bool CheckOrderSheetPrintNeed(TableInfo ti)   //주방관련 프린트 분리
        {
            bool kitchenPrintFlag = false;
            // Anonymous-type keys compare by value, so rows with the same item, option JSON and
            // type share one group.
            var visibleItems = ti.SalesList.GroupBy(p => new { p.ItemID, p.SelectedOptionList, p.MenuType }).ToDictionary(
                g => g.Key, g => new { Quantity = g.Sum(p => p.Quantity), First = g.First().ItemID, Name = g.First().ItemName, MenuType = g.First().MenuType, OptionList = g.Key.SelectedOptionList });

            var originalItems = SalesList.GroupBy(p => new { p.ItemID, p.SelectedOptionList, p.MenuType }).ToDictionary(
                g => g.Key, g => new { Quantity = g.Sum(p => p.Quantity), First = g.First().ItemID, Name = g.First().ItemName, MenuType = g.First().MenuType, OptionList = g.Key.SelectedOptionList });

            var itemsToPrint = new ObservableCollection<OrderMenuModel>();

            foreach (var item in originalItems.Keys)
            {
                // A group missing from the table's list leaves visibleItem null, which counts as
                // quantity 0.
                visibleItems.TryGetValue(item, out var visibleItem);
                var originalItem = originalItems[item];
                var visibleQuantity = visibleItem?.Quantity ?? 0;

                // Groups that exist only in the table's list are never visited, because the loop
                // runs over the current list's keys.
                int changeAmount = originalItem.Quantity - visibleQuantity;
                // Whole-order discount rows never print.
                if (changeAmount != 0 && originalItem.MenuType != OrderMenuType.Discount)
                {
                    itemsToPrint.Add(new OrderMenuModel
                    {
                        ItemID = originalItem.First,
                        ItemName = originalItem.Name,
                        Quantity = changeAmount,
                        SelectedOptionList = originalItem.OptionList,
                    });
                }
            }
            // The printer is called only when some quantity changed.
            if (itemsToPrint.Count > 0) CallOrderSheetPrint(itemsToPrint);
            return kitchenPrintFlag;
        }

        public void fnSaveWaitList(TableInfo ti) //리스트에 들어온 정보들 보류중인 정보로 저장
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                ContractResolver = new CustomContractResolver()
            };
            // The table's rows are serialized with the custom contract resolver.
            var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(ti.SalesList, settings);
            // The JSON passes through PosMain.getAESEncString before it is stored.
            string saleliststring = PosMain.getAESEncString(jsonData);
            // An existing wait entry is updated only for a non-zero TableSeq. A TableSeq of 0
            // always inserts a new wait entry.
            if (SQLite.Instance().DaoOrderWait.GetWaitSalesListByTableSeq(ti).Count > 0 && ti.TableSeq != 0)
            {
                SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(ti, "0", saleliststring);
            }
            else
            {
                SQLite.Instance().DaoOrderWait.InsertOrderWaitInfo(ti, saleliststring);
            }
        }

        /// <summary>
        /// 주문 정보를 Datagrid로 변환
        /// </summary>
        /// <param name="ordercode"></param>
        /// <returns></returns>
        public ObservableCollection<OrderMenuModel> ChangeToSaleList(string ordercode)
        {
            // Rebuilds list rows from stored receipt rows. Every stored row becomes one list row,
            // whatever its Typeflag.
            ObservableCollection<OrderMenuModel> _saleList = new ObservableCollection<OrderMenuModel>();

            // Rows are read by order code. A null result gives an empty list.
            List<OrderPrintRow> orderprintrows = SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(ordercode);
            if (orderprintrows != null)
            {
                foreach (var item in orderprintrows)
                {
                    // The discount is derived as cost times count minus price. Rowcost 3000,
                    // Rowcount 2 and Rowprice 5000 give Discount 1000 and TotalPrice 6000. ItemID
                    // comes from Rowseq, and Category is 0.
                    OrderMenuModel menu = new OrderMenuModel()
                    {
                        PrintRowSeq = item.Printrowseq,
                        ItemID = item.Rowseq,
                        ItemName = item.Rowname,
                        TotalPrice = item.Rowcost * item.Rowcount,
                        Price = item.Rowprice,
                        Quantity = item.Rowcount, //풀어서 옵션부터
                        Cost = item.Rowcost,
                        Discount = item.Rowcost * item.Rowcount - item.Rowprice,
                        Category = 0,
                    };
                    // MakeRemark fills the remark from the row's values.
                    menu.MakeRemark();
                    _saleList.Add(menu);
                }
            }
            return _saleList;
        }

        /// <summary>
        /// 화면 그리드에 주문정보 셋팅
        /// </summary>
        public void LoadSaleList()
        {
            // With a TableInfo, the list and the order come from it. Otherwise order must already
            // be set, because the list is rebuilt from its stored rows.
            if (SelectTableInfo != null)
            {
                SalesList = SelectTableInfo.SalesList;
                order = SelectTableInfo.order;
            }
            else
            {
                SalesList = ChangeToSaleList(order.Ordercode);
            }
            // A loaded order is set to normal status, and CallUpdateOrderRowStatusWait sets it
            // back when the order is set aside.
            if (order != null)
                CallUpdateOrderRowStatusNormal();
            SaleListDataChange();
            // Both button groups and their saved copies are re-enabled.
            _oldIsVertButtonsEnable = IsVertButtonsEnable = true;
            _oldIsHorzButtonsEnable = IsHorzButtonsEnable = true;
        }

        public void SaleListDataChange() // 리스트에 들어오는 정보들
        {
            try
            {
                // Sums the payments already stored for this order. GetPrice below adds the prepaid
                // rows to this.
                int nowgetprice = 0;
                if (OrderPaymentitems != null)
                {
                    foreach (OrderPayment data in OrderPaymentitems)
                    {
                        nowgetprice += data.Paymentprice;
                    }
                }
                Dispatcher.Invoke(new Action(() => //dispatcher.Invoke 는 UI스레드 메시지큐에 넣고, 메인스레드에서 작업처리시 까지 기다림
                                                   //BeginInvoke는 UI스레드에서 temp메시지 큐에 작업을 넣고, 보낸스레드는 끝냄.
                                                   //메인스레드는 큐에들어온 Task를 처리할 수 있을때 처리
                                                   //새로고침은 invoke사용
                {
                    // The sums run over every row, including whole-order discount rows (TotalPrice
                    // 0, negative Price) and prepaid rows.
                    TotalQuantity = SalesList.Sum(x => x.Quantity);
                    TotalDiscount = SalesList.Sum(x => x.Discount);
                    TotalPrice = SalesList.Sum(x => x.TotalPrice);
                    TotalGetPrice = SalesList.Sum(x => x.Price);

                    // Prepaid rows count both as prepaid and as already received.
                    PrePaidPrice = SalesList.Where(x => x.MenuType == OrderMenuType.PrePaid).Sum(x => x.Price);
                    // GetPrice's setter recomputes RemainPrice, and the last line sets it again
                    // with the same formula.
                    GetPrice = nowgetprice + SalesList.Where(x => x.MenuType == OrderMenuType.PrePaid).Sum(x => x.Price);

                    // Worked example: TotalPrice 20000, TotalDiscount 2000, prepaid 5000 and
                    // stored payments 3000 give TotalGetPrice 13000, GetPrice 8000 and RemainPrice
                    // 10000.
                    TotalGetPrice = TotalPrice - PrePaidPrice - TotalDiscount;
                    RemainPrice = TotalPrice - GetPrice - TotalDiscount;
                }));
                // Runs after the totals, outside the dispatcher block.
                CheckOrderBtnStatus(); // 보류중 버튼
            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex.ToString());
            }
        }

        /// <summary>
        /// 테이블 선택시 새로운 데이터를 불러올때.
        /// </summary>
        public void MakeExceptionOrderData()
        {
            // Sets the order back to wait status and writes its detail rows: for the partial list
            // when the partial payment control is open, and for the whole list otherwise.
            CallUpdateOrderRowStatusWait();
            // With no complex content, the whole list is written.
            if (SalesComplexContent != null)
            {
                if (SalesComplexContent is UCPay_SubPay)
                {
                    IsShowSalesComplex = false;
                    MakeSubOrderSubDataAll();
                }
                else
                {
                    MakeOrderSubDataAll();
                }
            }
            else 
            {
                MakeOrderSubDataAll();
            }
        }

        public void CallInsertOrUpdateOrderPrintRowList()
        {
            // Writes a receipt row for each product, option and request. It does nothing for an
            // empty list or when rows are already held.
            if (SalesList.Count == 0) return;
            // Non-null rows mean this order was already written or loaded, so nothing is inserted
            // twice.
            if (OrderPrintRowitems != null) return;
            // Numbering runs across product and option rows in list order. Request rows always use
            // 0.
            int receiptrowindex = 0;
            foreach (OrderMenuModel omm in this.SalesList)
            {
                // Prepaid rows are written only when OrderType is 1. Orders created on this page
                // use OrderType 0.
                if (order.OrderType == 1 || omm.MenuType != OrderMenuType.PrePaid)
                {
                    // Product rows use Typeflag 1 and carry count and price. The row code is the
                    // ItemID as text.
                    OrderPrintRow orderPrintRow = new OrderPrintRow()
                    {
                        Printrowseq = omm.PrintRowSeq,
                        Orderseq = order.Orderseq,
                        Ordercode = order.Ordercode,
                        Receiptrowno = receiptrowindex++,
                        Typeflag = 1,
                        Rowseq = omm.ItemID,
                        Rowcode = omm.ItemID.ToString(),
                        Rowname = omm.ItemName,
                        Rowcost = omm.Cost,
                        Rowcount = omm.Quantity,
                        Rowprice = omm.Price,
                        Status = 1
                    };

                    // The list is created on first use, so it is non-null after the first row.
                    if (this.OrderPrintRowitems == null)
                        this.OrderPrintRowitems = new List<OrderPrintRow>();

                    // The insert returns the new row's sequence, which replaces the one taken from
                    // the menu row.
                    orderPrintRow.Printrowseq = SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(
                        orderPrintRow.Orderseq,
                        orderPrintRow.Ordercode,
                        orderPrintRow.Receiptrowno,
                        orderPrintRow.Typeflag,
                        orderPrintRow.Rowseq,
                        orderPrintRow.Rowcode,
                        orderPrintRow.Rowname,
                        orderPrintRow.Rowcost,
                        orderPrintRow.Rowcount,
                        orderPrintRow.Rowprice,
                        orderPrintRow.Status);

                    this.OrderPrintRowitems.Add(orderPrintRow);
                    // Option rows use Typeflag 0 with count and price 0. The option cost is kept
                    // only in Rowcost.
                    foreach (OrderMenuModel omm2 in omm.ToOrderMenuModel())
                    {
                        if (order.OrderType == 1 || omm2.MenuType != OrderMenuType.PrePaid)//타입 1 이거나 타입 2일때 선결제가 거짓이면.
                        {
                            OrderPrintRow orderPrintRowoption = new OrderPrintRow()
                            {
                                Printrowseq = omm2.PrintRowSeq,
                                Orderseq = order.Orderseq,
                                Ordercode = order.Ordercode,
                                Receiptrowno = receiptrowindex++,
                                Typeflag = 0,
                                Rowseq = omm2.ItemID,
                                Rowname = omm2.ItemName,
                                Rowcost = omm2.Cost,
                                Rowcount = 0,
                                Rowprice = 0,
                                Status = 1
                            };

                            // The first OptionGroupName seen for each option ID is kept.
                            if (!orderoptionstring.ContainsKey(omm2.ItemID)) // 같은 옵션이 있는지. 
                            {
                                orderoptionstring.Add(omm2.ItemID, omm2.OptionGroupName);
                            }

                            orderPrintRowoption.Printrowseq = SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(
                                orderPrintRowoption.Orderseq,
                                orderPrintRowoption.Ordercode,
                                orderPrintRowoption.Receiptrowno,
                                orderPrintRowoption.Typeflag,
                                orderPrintRowoption.Rowseq,
                                orderPrintRowoption.Rowcode,
                                orderPrintRowoption.Rowname,
                                orderPrintRowoption.Rowcost,
                                orderPrintRowoption.Rowcount,
                                orderPrintRowoption.Rowprice,
                                orderPrintRowoption.Status);

                            this.OrderPrintRowitems.Add(orderPrintRowoption);

                        }
                    }

                    // A product with a request text gets a Typeflag 2, Status 3 row whose name is
                    // the request text after a fixed prefix.
                    if (omm.MenuRequest != null && omm.MenuRequest != "")
                    {
                        OrderPrintRow orderPrintRowrequest = new OrderPrintRow()
                        {
                            Printrowseq = -1,
                            Orderseq = order.Orderseq,
                            Ordercode = order.Ordercode,
                            Receiptrowno = 0,
                            Typeflag = 2,
                            Rowseq = -1,
                            Rowcode = "",
                            Rowname = "*요청 : " + omm.MenuRequest,
                            Rowcost = 0,
                            Rowcount = 0,
                            Rowprice = 0,
                            Status = 3
                        };
                        orderPrintRowrequest.Printrowseq = SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(
                            orderPrintRowrequest.Orderseq,
                            orderPrintRowrequest.Ordercode,
                            orderPrintRowrequest.Receiptrowno,
                            orderPrintRowrequest.Typeflag,
                            orderPrintRowrequest.Rowseq,
                            orderPrintRowrequest.Rowcode,
                            orderPrintRowrequest.Rowname,
                            orderPrintRowrequest.Rowcost,
                            orderPrintRowrequest.Rowcount,
                            orderPrintRowrequest.Rowprice,
                            orderPrintRowrequest.Status);

                        this.OrderPrintRowitems.Add(orderPrintRowrequest);
                    }
                }
            }
        }

        /// <summary>
        /// 부분결제 추가
        /// </summary>
        public void CallInsertOrUpdateSubOrderPrintRowList()
        {
            // Same row layout as the full-list method, but written for the partial payment
            // control's list. Any other complex content makes it return.
            if (SalesComplexContent != null)
            {
                if (!(SalesComplexContent is UCPay_SubPay))
                {
                    return;
                }
            }
            // The partial control's list holds the one row being paid.
            var salesList = ((UCPay_SubPay)SalesComplexContent).SalesList;
            if (salesList.Count == 0) return;
            // Rows already held means nothing is written.
            if (OrderPrintRowitems != null) return;
            int receiptrowindex = 0;
            // Row numbering and the prepaid rule are the same as for the full list.
            foreach (OrderMenuModel omm in salesList)
            {
                if (order.OrderType == 1 || omm.MenuType != OrderMenuType.PrePaid)
                {
                    OrderPrintRow orderPrintRow = new OrderPrintRow()
                    {
                        Printrowseq = omm.PrintRowSeq,
                        Orderseq = order.Orderseq,
                        Ordercode = order.Ordercode,
                        Receiptrowno = receiptrowindex++,
                        Typeflag = 1,
                        Rowseq = omm.ItemID,
                        Rowcode = omm.ItemID.ToString(),
                        Rowname = omm.ItemName,
                        Rowcost = omm.Cost,
                        Rowcount = omm.Quantity,
                        Rowprice = omm.Price,
                        Status = 1
                    };
                    if (this.OrderPrintRowitems == null)
                        this.OrderPrintRowitems = new List<OrderPrintRow>();

                    orderPrintRow.Printrowseq = SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(
                        orderPrintRow.Orderseq,
                        orderPrintRow.Ordercode,
                        orderPrintRow.Receiptrowno,
                        orderPrintRow.Typeflag,
                        orderPrintRow.Rowseq,
                        orderPrintRow.Rowcode,
                        orderPrintRow.Rowname,
                        orderPrintRow.Rowcost,
                        orderPrintRow.Rowcount,
                        orderPrintRow.Rowprice,
                        orderPrintRow.Status);

                    this.OrderPrintRowitems.Add(orderPrintRow);
                    foreach (OrderMenuModel omm2 in omm.ToOrderMenuModel())
                    {
                        if (order.OrderType == 1 || omm2.MenuType != OrderMenuType.PrePaid)
                        {
                            OrderPrintRow orderPrintRowoption = new OrderPrintRow()
                            {
                                Printrowseq = omm2.PrintRowSeq,
                                Orderseq = order.Orderseq,
                                Ordercode = order.Ordercode,
                                Receiptrowno = receiptrowindex++,
                                Typeflag = 0,
                                Rowseq = omm2.ItemID,
                                Rowname = omm2.ItemName,
                                Rowcost = omm2.Cost,
                                Rowcount = 0,
                                Rowprice = 0,
                                Status = 1
                            };

                            if (!orderoptionstring.ContainsKey(omm2.ItemID))
                            {
                                orderoptionstring.Add(omm2.ItemID, omm2.OptionGroupName);
                            }

                            orderPrintRowoption.Printrowseq = SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(
                                orderPrintRowoption.Orderseq,
                                orderPrintRowoption.Ordercode,
                                orderPrintRowoption.Receiptrowno,
                                orderPrintRowoption.Typeflag,
                                orderPrintRowoption.Rowseq,
                                orderPrintRowoption.Rowcode,
                                orderPrintRowoption.Rowname,
                                orderPrintRowoption.Rowcost,
                                orderPrintRowoption.Rowcount,
                                orderPrintRowoption.Rowprice,
                                orderPrintRowoption.Status);

                            this.OrderPrintRowitems.Add(orderPrintRowoption);

                        }
                    }
                    if (omm.MenuRequest != null && omm.MenuRequest != "")
                    {
                        OrderPrintRow orderPrintRowrequest = new OrderPrintRow()
                        {
                            Printrowseq = -1,
                            Orderseq = order.Orderseq,
                            Ordercode = order.Ordercode,
                            Receiptrowno = 0,
                            Typeflag = 2,
                            Rowseq = -1,
                            Rowcode = "",
                            Rowname = "*요청 : " + omm.MenuRequest,
                            Rowcost = 0,
                            Rowcount = 0,
                            Rowprice = 0,
                            Status = 3
                        };
                        orderPrintRowrequest.Printrowseq = SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(
                            orderPrintRowrequest.Orderseq,
                            orderPrintRowrequest.Ordercode,
                            orderPrintRowrequest.Receiptrowno,
                            orderPrintRowrequest.Typeflag,
                            orderPrintRowrequest.Rowseq,
                            orderPrintRowrequest.Rowcode,
                            orderPrintRowrequest.Rowname,
                            orderPrintRowrequest.Rowcost,
                            orderPrintRowrequest.Rowcount,
                            orderPrintRowrequest.Rowprice,
                            orderPrintRowrequest.Status);

                        this.OrderPrintRowitems.Add(orderPrintRowrequest);
                    }
                }
            }
        }

        public void MakeOrderSubDataAll()
        {
            // Writes product, option and option detail rows for the whole list, after its receipt
            // rows.
            if (this.SalesList == null || this.SalesList.Count == 0) return;
            // A payment change writes no new order details.
            if (this.UpdatePaymentSeq != 0) return;
            // Receipt rows come first. They are skipped when they already exist.
            CallInsertOrUpdateOrderPrintRowList();
            // Product rows are written only once per order.
            if (OrderProductitems != null) return;

            foreach (var omm in this.SalesList)
            {
                // Rows without ProductItem, such as discount rows or rows rebuilt from receipt
                // rows, fall back to empty codes, the row name and tax status 0.
                OrderProduct orderProduct = new OrderProduct()
                {
                    Orderseq = order.Orderseq,
                    Ordercode = order.Ordercode,
                    Productcode = omm.ProductItem?.ProductCode ?? "",
                    Productname = omm.ProductItem?.ProductName ?? omm.ItemName,
                    Categorycode = omm.ProductItem?.CategoryCode ?? "",
                    Orderproductprice = omm.Cost,
                    Orderproductcount = omm.Quantity,
                    Orderproducttotalprice = omm.Price,
                    Orderproductdiscountprice = omm.Discount,
                    Orderproductstate = CommonUtil.RemarkStringToInt(omm.Remark),
                    Taxstatus = omm.ProductItem?.TaxStatus ?? 0,
                    Menurequest = omm.MenuRequest,
                };
                // The returned sequence links the option rows below to this product row.
                orderProduct.Orderproductseq = CallMakeOrderProductRow(orderProduct);
                if (OrderProductitems == null) OrderProductitems = new List<OrderProduct>();
                if (orderProduct != null)
                    OrderProductitems.Add(orderProduct);

                foreach (var oommOption in omm.ToOrderMenuModel())
                {
                    // Looks up the option that contains the chosen detail. Only the first result
                    // and that option's first detail are stored.
                    var selectedOption = SQLite.Instance().DaoOption.GetSelectedOptionInfo(oommOption.ItemID);
                    if (selectedOption == null || selectedOption.Count == 0) continue;
                    {
                        // Only this first option of the lookup is written.
                        var option = selectedOption[0];

                        if (option != null)
                        {
                            OrderOption orderOption = new OrderOption()
                            {
                                Orderproductseq = orderProduct.Orderproductseq,
                                Optioncode = option.OptionCode,
                                Optionname = option.OptionName,
                                Optiontype = option.OptionType
                            };

                            if (Orderoptionitems == null) Orderoptionitems = new List<OrderOption>();
                            // The option must be inserted before its detail, because the detail
                            // row needs Orderoptionseq.
                            orderOption.Orderoptionseq = CallMakeOrderOptionRow(orderOption);
                            Orderoptionitems.Add(orderOption);

                            // The detail fields come from OptionDetails[0] of the lookup.
                            OrderOptionDetail orderOptionDetail = new OrderOptionDetail()
                            {
                                Orderoptionseq = orderOption.Orderoptionseq,
                                Optiondetailcode = option.OptionDetails[0].OptionDetailCode,
                                Optiondetailname = option.OptionDetails[0].OptionDetailName,
                                Orderoptiondetailprice = option.OptionDetails[0].OptionDetailPrice
                            };

                            if (Orderoptiondetailitems == null) Orderoptiondetailitems = new List<OrderOptionDetail>();
                            // The sequence is written onto the object by the helper, and the same
                            // object is added to the list.
                            CallMakeOrderOptionDetailRow(orderOptionDetail);
                            Orderoptiondetailitems.Add(orderOptionDetail);
                        }
                    }
                }
            }
        }

        public void MakeSubOrderSubDataAll()
        {
            // The partial payment counterpart. It writes the details of the partial list and
            // returns when other complex content is shown.
            if (SalesComplexContent != null)
            {
                if (!(SalesComplexContent is UCPay_SubPay))
                {
                    return;
                }
            }
            // Every row in this list must carry ProductItem, because its fields are read without
            // fallbacks.
            var salesList = ((UCPay_SubPay)SalesComplexContent).SalesList;
            if (salesList == null || salesList.Count == 0) return;
            CallInsertOrUpdateSubOrderPrintRowList();
            // Product rows are written once per order, as in the full version.
            if (OrderProductitems != null) return;
            foreach (var omm in salesList)
            {
                // Amounts come from the partial row, so the count and price are those of the part
                // being paid.
                OrderProduct orderProduct = new OrderProduct()
                {
                    Orderseq = order.Orderseq,
                    Ordercode = order.Ordercode,
                    Productcode = omm.ProductItem.ProductCode,
                    Productname = omm.ProductItem.ProductName,
                    Categorycode = omm.ProductItem.CategoryCode,
                    Orderproductprice = omm.Cost,
                    Orderproductcount = omm.Quantity,
                    Orderproducttotalprice = omm.Price,
                    Orderproductdiscountprice = omm.Discount,
                    Orderproductstate = CommonUtil.RemarkStringToInt(omm.Remark),
                    Taxstatus = omm.ProductItem.TaxStatus,
                    Menurequest = omm.MenuRequest,
                };
                orderProduct.Orderproductseq = CallMakeOrderProductRow(orderProduct);
                if (OrderProductitems == null) OrderProductitems = new List<OrderProduct>();
                if (orderProduct != null)
                    OrderProductitems.Add(orderProduct);
                foreach (var oommOption in omm.ToOrderMenuModel())
                {
                    var selectedOption = SQLite.Instance().DaoOption.GetSelectedOptionInfo(oommOption.ItemID);
                    if (selectedOption == null || selectedOption.Count == 0) continue;
                    {
                        var option = selectedOption[0];

                        if (option != null)
                        {
                            OrderOption orderOption = new OrderOption()
                            {
                                Orderproductseq = orderProduct.Orderproductseq,
                                Optioncode = option.OptionCode,
                                Optionname = option.OptionName,
                                Optiontype = option.OptionType
                            };

                            if (Orderoptionitems == null) Orderoptionitems = new List<OrderOption>();
                            orderOption.Orderoptionseq = CallMakeOrderOptionRow(orderOption);
                            Orderoptionitems.Add(orderOption);

                            OrderOptionDetail orderOptionDetail = new OrderOptionDetail()
                            {
                                Orderoptionseq = orderOption.Orderoptionseq,
                                Optiondetailcode = option.OptionDetails[0].OptionDetailCode,
                                Optiondetailname = option.OptionDetails[0].OptionDetailName,
                                Orderoptiondetailprice = option.OptionDetails[0].OptionDetailPrice
                            };

                            if (Orderoptiondetailitems == null) Orderoptiondetailitems = new List<OrderOptionDetail>();
                            CallMakeOrderOptionDetailRow(orderOptionDetail);
                            Orderoptiondetailitems.Add(orderOptionDetail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 영수증 재출력
        /// </summary>
        public void CallOrderSheetRePrint()
        {
            // Reprints the order sheet for the current order, table and rows.
            PosMain.Instance().receiptPrintHandler.SettingPrintData(order, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, null);
            PosMain.Instance().receiptPrintHandler.CallMakeOrderSheetPrint(rePrint: true);
        }

        /// <summary>
        /// 주방프린트 출력
        /// </summary>
        /// <param name="item"></param>
        public void CallOrderSheetPrint(ObservableCollection<OrderMenuModel> item)
        {
            // 선택 주문 대표
            var salectPrintedOrder = item;

            // Assign the saleslist to tableinfo
            var print_tableInfo = SelectTableInfo.Clone();
            // A clone of the table receives only the rows to print, so the real table's list is
            // untouched.
            print_tableInfo.SalesList = salectPrintedOrder;

            // The print handler is given the clone. The payment and receipt rows are those of the
            // current order.
            PosMain.Instance().receiptPrintHandler.SettingPrintData(order, print_tableInfo, OrderPaymentitems, OrderPrintRowitems, null);
            PosMain.Instance().receiptPrintHandler.CallMakeOrderSheetPrint(rePrint: false); // Kitchen print 여기서 옵션 영수증 체크
        }

        /// <summary>
        /// 영수증 티켓 출력
        /// </summary>
        public void CallTempOrderReceiptPrint()
        {
            // Prints a receipt with print type 0, marked as a reprint.
            PosMain.Instance().receiptPrintHandler.SettingPrintData(order, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, null);
            // rePrint = true, printType = 0
            PosMain.Instance().receiptPrintHandler.CallMakeRePrintReceipt(0, rePrint: true);
        }

        public void CallCustomerPrintFuction(OrderPayment orderPayment)
        {
            // Writes the order details before printing, with the partial list when the partial
            // control is open and the whole list otherwise.
            if (SalesComplexContent != null)
            {
                if (SalesComplexContent is UCPay_SubPay)
                {
                    IsShowSalesSub = false;
                    IsShowSalesComplex = false;
                    MakeSubOrderSubDataAll();
                }
                else
                {
                    MakeOrderSubDataAll();
                }
            }
            else
            {
                MakeOrderSubDataAll();
            }
            
            
            // The receipt decision and printing run on the UI thread. Exceptions are logged and do
            // not stop payment handling.
            try
            {
                Dispatcher.Invoke(() =>
                {
                    bool IsReceiptNeed = false;
                    // No printer list means no customer receipt, although the payment print call
                    // still runs with false.
                    if (PosMain.Instance().PrinterList != null)
                    {
                        if (PosMain.Instance().PrinterList.Any(p => p.UseFlag))
                        {
                            // When any printer is in use, a non-zero Fontsize in entry 6 of
                            // PrintformList prints the customer receipt without asking. A Fontsize
                            // of 0 asks the cashier.
                            if (PosMain.Instance().PrintformList[6].Fontsize != 0)
                            {
                                IsReceiptNeed = true;
                            }
                            else
                            {
                                Window mwindow = Window.GetWindow(this);
                                CommonPopup outputPopup = new CommonPopup("영수증출력", "고객영수증을 출력하시겠습니까?", MessageBoxButton.YesNo)
                                {
                                    Owner = mwindow
                                };

                                outputPopup.ShowDialog();
                                // Either an OK or a Yes answer counts as a request for the
                                // receipt.
                                if (outputPopup.Result == MessageBoxResult.OK || outputPopup.Result == MessageBoxResult.Yes)
                                {
                                    IsReceiptNeed = true;
                                }
                            }
                        }
                    }

                    // The handler gets the current order state right before printing the payment.
                    PosMain.Instance().receiptPrintHandler.SettingPrintData(order, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, null);
                    PosMain.Instance().receiptPrintHandler.CallMakeReceiptPrintOne(orderPayment, IsReceiptNeed);
                });
            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex);
            }
        }

        public void CallEndPrint()
        {
            // Prints the closing receipt. ClearDataObjects then uploads, if isnormal is set, and
            // resets everything.
            PosMain.Instance().receiptPrintHandler.SettingPrintData(order, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, null);
            PosMain.Instance().receiptPrintHandler.CallEndPrint();
            // After this, order is null, so callers read any table state they need from
            // SelectTableInfo.
            ClearDataObjects();
        }

        /// <summary>
        /// 영수증 복사출력
        /// </summary>
        /// <param name="orderPayment"></param>
        public void MakeReceiptRePrint(OrderPayment orderPayment)
        {
            // Copy printing needs an order with receipt rows.
            if (order == null || OrderPrintRowitems == null) return;
            try
            {
                Dispatcher.Invoke(() =>
                {
                    // With a Fontsize of 0 in entry 6 the cashier chooses. Otherwise a customer
                    // copy is printed.
                    if (PosMain.Instance().PrintformList[6].Fontsize == 0)
                    {
                        Window mwindow = Window.GetWindow(this);
                        CommonPopup outputPopup = new CommonPopup("영수증출력", "고객영수증을 출력하시겠습니까?", MessageBoxButton.YesNo)
                        {
                            Owner = mwindow
                        };

                        outputPopup.ShowDialog();
                        if (outputPopup.Result == MessageBoxResult.OK || outputPopup.Result == MessageBoxResult.Yes)
                        {
                            //바로 프린터 출력
                            PosMain.Instance().receiptPrintHandler.SettingPrintData(order, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, null);
                            PosMain.Instance().receiptPrintHandler.CallMakeReceiptPrintOne(orderPayment, true);
                            ClearDataObjects();
                        }
                        else
                        {
                            PosMain.Instance().receiptPrintHandler.SettingPrintData(order, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, null);
                            PosMain.Instance().receiptPrintHandler.CallMakeReceiptPrintOne(orderPayment, false);
                        }
                    }
                    else
                    {
                        PosMain.Instance().receiptPrintHandler.SettingPrintData(order, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, null);
                        PosMain.Instance().receiptPrintHandler.CallMakeReceiptPrintOne(orderPayment, true);
                    }
                });
            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex);
            }

            // The page is cleared after the copy whatever was chosen, so order is null when this
            // returns.
            ClearDataObjects();
        }
        
        public void CheckPayFinished()
        {
            try
            {
                // The sub panel closes before the payment state is checked.
                IsShowSalesSub = false;
                // Without an order there is nothing to finish.
                if (order == null)
                {
                    return;
                }
                // Partial payments are finished by SubPayFinished instead.
                if (SalesComplexContent is UCPay_SubPay)
                {//SubPay 경우
                    IsShowSalesComplex = false;
                    SubPayFinished();
                    return;
                }
                // Fully paid: the payments exactly match the order total. Paying more than the
                // total falls into the error branch further down.
                if (order.Ordertotalprice == PaymentTotalPrice) // 다 결제함
                {
                    // A payment change only updates that payment row's status, queues the order
                    // for upload and clears the page.
                    if (UpdatePaymentSeq != 0)
                    {
                        CallUpdateStatusOrderPayMentRow(UpdatePaymentSeq);
                        // Mark order as added for server upload
                        isnormal = true;
                        // Queued orders are uploaded by ClearDataObjects while isnormal is true.
                        ChangedOrderListForUpload.Add(order);
                        ClearDataObjects();
                    }
                    else
                    {
                        // The order row is rewritten as final with the current TotalGetPrice.
                        CallUpdateOrderRow(); // 주문데이터를 업데이트(끝났으니까)
                        //Mark order as added for server upload
                        isnormal = true;
                        ChangedOrderListForUpload.Add(order);
                        // CallEndPrint prints, uploads and clears, so order is null from here on.
                        CallEndPrint();
                        // For a reservation table the wait entry is closed, the table is cleared
                        // and marked empty, and the table page redraws.
                        if (Shoptype == (int)enumShopType.Reserve_Table)
                        {
                            SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(SelectTableInfo, "1", "");
                            ClearTableInfo();
                            // ClearTableInfo has already navigated back, and the table object
                            // itself is still updated.
                            SelectTableInfo.TableType = TableType.Empty;
                            try
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    App.OrderDeferPage.SectionReSetting();
                                }));
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.ToString());
                            }
                        }
                        // For a golf room the wait entry is closed and the table is cleared, then
                        // the paid state is set from roomStatus.
                        if (Shoptype == (int)enumShopType.Golf_Table)
                        {
                            SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(SelectTableInfo, "1", "");
                            ClearTableInfo();
                            // A roomStatus of 0 locks the room and leaves it unpaid. Any other
                            // status marks it paid.
                            if ((int)SelectTableInfo.GameInfo.roomStatus == 0)
                            {
                                SelectTableInfo.Lockflag = 1;
                                SelectTableInfo.GameInfo.isPaid = 0;
                            }
                            else
                            {
                                SelectTableInfo.GameInfo.isPaid = 1; //선택 영수증을 비운다.
                            }
                            SQLite.Instance().DaoGolfTable.UpdateRoomStatus(SelectTableInfo);
                            // The room's game list is also marked paid by TableSeq.
                            SQLite.Instance().DaoGolfGameList.SetGameListPaidStatusByTableSeq(SelectTableInfo.TableSeq);
                            try
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    Window mwindow = Window.GetWindow(this);
                                    CommonPopup outputPopup = new CommonPopup("확인", Message.MESSAGE_PAYMENTDONE)
                                    {
                                        Owner = mwindow
                                    };

                                    outputPopup.ShowDialog();
                                    App.GolfTablePage.SectionReSetting();
                                }));
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.ToString());
                            }
                        }



                    }
                }
                else if (order.Ordertotalprice > PaymentTotalPrice) //다 결제 안됨
                {
                    // Part paid: the complex panel stays open and a popup reports PaidPrice.
                    IsShowSalesComplex = true;
                    Window mwindow = Window.GetWindow(this);
                    CommonPopup outputPopup = new CommonPopup("확인", string.Format(Message.MESSAGE_PAYMENTCOMPLETE, PaidPrice))
                    {
                        Owner = mwindow
                    };

                    outputPopup.ShowDialog();
                    // The complex control, when one is held, refreshes its remaining amount.
                    if (ucpay_Complex != null)
                    {
                        ucpay_Complex.ChangeUI();
                    }
                }
                else
                {
                    // Payments exceed the order total. The order and its payments are deleted, the
                    // page and table are cleared, and the receipt number is handed back.
                    CallDeleteOrderRow(); // 결제가 비정상적으로 진행된 경우 주문 레코드 삭제
                    CallDeletePayMentItemsList();
                    ClearDataObjects();
                    ClearTableInfo(); // 테이블 정보 지우기.
                    // The next order reuses this receipt number.
                    PosMain.Instance().Receiptno--; // 영수증 생성 번호 하나 감소시킴
                    Window mwindow = Window.GetWindow(this);

                    CommonPopup outputPopup = new CommonPopup("경고", "에러 발생. 관련 정보를 삭제합니다.")
                    {
                        Owner = mwindow
                    };

                    outputPopup.ShowDialog();
                }
            }
            catch (Exception e)
            {
                Common.MakeLog.consoleLog(e.ToString());
            }
        }

        public void SubPayFinished()
        {
            try
            {
                // Only the partial payment control can finish a partial payment.
                if (!(SalesComplexContent is UCPay_SubPay))
                {
                    return;
                }
                var ucComplex = (UCPay_SubPay)SalesComplexContent;
                var curprice = ucComplex.TotalGetPrice;
                curprice.ToString();
                IsShowSalesSub = false;
                // The partial order's total must equal the payments made on it. Any other result
                // rolls the partial order back.
                if (order.Ordertotalprice == PaymentTotalPrice) // 다 결제함
                {
                    isnormal = true;
                    // Queues the partial order for upload and prints its closing receipt.
                    ChangedOrderListForUpload.Add(order);
                    PosMain.Instance().receiptPrintHandler.SettingPrintData(order, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, null);
                    PosMain.Instance().receiptPrintHandler.CallEndPrint();

                    // The first row of the partial list is the part that was paid.
                    var orderslist = ucComplex.SalesList[0];

                    // The option costs of the paid part become the remaining row's
                    // OptionTotalPrice.
                    int optiontotalprice = 0;
                    foreach (OrderMenuModel ommmodel in orderslist.ToOrderMenuModel())
                    {
                        optiontotalprice += ommmodel.Cost;
                    }
                    // The paid part is matched to a list row by ItemID, Discount, Remark and
                    // options, without the option-count check that ActionItemClick uses.
                    var existOmm = SalesList.FirstOrDefault(x => x.ItemID == orderslist.ItemID && x.Discount == orderslist.Discount && x.Remark == orderslist.Remark &&
                                                         x.ToOrderMenuModel().All(item => orderslist.ToOrderMenuModel().Any(ommItem => ommItem.ItemID == item.ItemID)));

                    if (existOmm != null)
                    {
                        // Subtracts the paid part. A row with Quantity 5 and Cost 2000, paid 2,
                        // keeps Quantity 3, TotalPrice 6000, and its discount minus the paid
                        // discount.
                        if (existOmm.Quantity > orderslist.Quantity)
                        {
                            existOmm.ItemID = orderslist.ItemID;
                            existOmm.ItemName = orderslist.ItemName;
                            existOmm.Cost = orderslist.Cost;
                            existOmm.Quantity -= orderslist.Quantity;
                            existOmm.Discount -= orderslist.Discount;
                            existOmm.TotalPrice = existOmm.Quantity * orderslist.Cost;
                            existOmm.Price = existOmm.Quantity * orderslist.Cost - existOmm.Discount;
                            existOmm.SelectedOptionList = orderslist.SelectedOptionList;
                            existOmm.OptionTotalPrice = optiontotalprice;

                            ucOrderList.lbSales.SelectedItem = existOmm;
                        }
                        else if (existOmm.Quantity == orderslist.Quantity)
                        {
                            // When everything on the row was paid, the row is removed and the
                            // first remaining row is selected.
                            SalesList.Remove(existOmm);

                            if (SalesList.Count > 0)
                                ucOrderList.lbSales.SelectedItem = SalesList[0];
                        }
                    }
                    // The table's list is the same instance as the page list.
                    SelectTableInfo.SalesList = SalesList;
                    // An empty list closes the wait entry and clears the table. Otherwise the
                    // remaining rows are saved as waiting.
                    if (SalesList.Count == 0)
                    {
                        SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(SelectTableInfo, "1", "");
                        ClearTableInfo();
                    }
                    else
                    {
                        // The remaining rows are stored through fnSaveWaitList.
                        fnSaveWaitList(SelectTableInfo);
                    }
                    Window mwindow = Window.GetWindow(this);
                    CommonPopup outputPopup = new CommonPopup("확인", string.Format(Message.MESSAGE_PAYMENTCOMPLETE, PaidPrice))
                    {
                        Owner = mwindow
                    };

                    outputPopup.ShowDialog();
                    // Only the partial state is cleared. SalesList keeps the remaining rows for
                    // further payment.
                    ClearSubDataObjects();
                    try
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SaleListDataChange();
                        }));
                        // The golf table page is redrawn on this path for every shop type.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            App.GolfTablePage.SectionReSetting();
                        }));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
                else 
                {
                    // The rollback deletes the partial order and its payments but keeps the table
                    // information.
                    CallDeleteOrderRow(); // 결제가 비정상적으로 진행된 경우 주문 레코드 삭제
                    CallDeletePayMentItemsList();
                    ClearDataObjects();
                    PosMain.Instance().Receiptno--; // 영수증 생성 번호 하나 감소시킴
                    Window mwindow = Window.GetWindow(this);

                    CommonPopup outputPopup = new CommonPopup("경고", "에러 발생. 관련 정보를 삭제합니다.")
                    {
                        Owner = mwindow
                    };

                    outputPopup.ShowDialog();
                }
            }
            catch (Exception e)
            {
                Common.MakeLog.consoleLog(e.ToString());
            }
        }
        public void CallMakeTempOrderData()
        {
            // Writes the held order row: it creates one when none exists, otherwise updates it. A
            // payment change skips this.
            if (UpdatePaymentSeq != 0) return;
            // A new held order takes the next receipt number, and BackCommand gives it back if
            // nothing is paid.
            if (order == null)
            {
                CallMakeTempOrderRow();
            }
            else
            {
                CallUpdateTempOrderRow();
            }
        }

        public void CallMakeOrderData()
        {
            // Writes the order as final: inserts it when none exists, otherwise updates it with
            // Status 1.
            if (order == null) // DB 데이터 생성
            {
                CallMakeOrderRow();
            }
            else
            {
                CallUpdateOrderRow();
            }
        }
        //부분결제 추가
        public void CallMakeSubOrderData(string getprice)
        {
            // Like CallMakeOrderData, but the total comes from the partial amount text.
            if (order == null) // DB 데이터 생성
            {
                CallMakeSubOrderRow(getprice);
            }
            else
            {
                CallUpdateSubOrderRow(getprice);
            }
        }


        // NOTE: creating order.
        public void CallMakeOrderRow()
        {
            // Inserts a final order row. The receipt counter is raised first, so the new number is
            // reserved even if the insert fails.
            var currentpossaleseq = PosMain.Instance()._currentPosSale.SaleSeq;
            var currentpossalecode = PosMain.Instance()._currentPosSale.SaleCode;
            var currentusercode = PosMain.Instance()._currentUserInfo.Userno;
            var currentusername = PosMain.Instance()._currentUserInfo.Name;
            // The order code is Saledate, then "-01-", then the five-digit receipt number, so
            // receipt 7 ends in "-01-00007".
            var receiptordercode = PosMain.Instance().Receiptno + 1;
            PosMain.Instance().Receiptno = receiptordercode;
            var orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string sectioncode = "", sectionname = "", tablecode = "", tablename = "";
            if (SelectTableInfo != null)
            {
                sectioncode = SelectTableInfo.SectionCode;
                sectionname = SelectTableInfo.SectionName;
                tablecode = SelectTableInfo.TableCode;
                tablename = SelectTableInfo.TableName;
            }
            // The total is TotalGetPrice at this moment. The order is internal (OrderType 0) and
            // has Status 1.
            order = new Order()
            {
                Saleseq = currentpossaleseq,
                Salecode = currentpossalecode,
                Ordersort = receiptordercode,
                Ordercode = PosMain.Instance().Saledate + "-01-" + string.Format("{0:D5}", receiptordercode),
                Orderdate = orderdate,
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = TotalGetPrice,
                Userno = currentusercode,
                Username = currentusername,
                Status = 1,
                OrderType = 0, // 내부 주문
                ExternalType = 0,
                Payorderseq = "", // 모든 페이 시 후 업데이트.
                Originorderseq = 0,
                Deliveryrequest = ""
            };
            // The insert returns the new Orderseq, which every payment and detail row uses.
            order.Orderseq = SQLite.Instance().DaoOrder.InsertOrderData(
                order.Saleseq,
                order.Salecode,
                order.Ordersort,
                order.Ordercode,
                order.Orderdate,
                order.Sectioncode,
                order.Sectionname,
                order.Tablecode,
                order.Tablename,
                order.Ordertotalprice,
                order.Userno,
                order.Username,
                order.Status, // 1 결제 완료 2 보류 3 정상 결제 취소 4 주문 부분 취소
                order.OrderType,
                order.Payorderseq,
                order.ExternalType,
                order.Originorderseq,
                order.Deliveryrequest);
        }
        //부분결제추가
        public void CallMakeSubOrderRow(string getprice)
        {
            // Same as CallMakeOrderRow except that the total is parsed from getprice, where empty
            // text counts as 0.
            var currentpossaleseq = PosMain.Instance()._currentPosSale.SaleSeq;
            var currentpossalecode = PosMain.Instance()._currentPosSale.SaleCode;
            var currentusercode = PosMain.Instance()._currentUserInfo.Userno;
            var currentusername = PosMain.Instance()._currentUserInfo.Name;
            var receiptordercode = PosMain.Instance().Receiptno + 1;
            PosMain.Instance().Receiptno = receiptordercode;
            var orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string sectioncode = "", sectionname = "", tablecode = "", tablename = "";
            if (SelectTableInfo != null)
            {
                sectioncode = SelectTableInfo.SectionCode;
                sectionname = SelectTableInfo.SectionName;
                tablecode = SelectTableInfo.TableCode;
                tablename = SelectTableInfo.TableName;
            }
            // The partial order gets its own receipt number and code.
            order = new Order()
            {
                Saleseq = currentpossaleseq,
                Salecode = currentpossalecode,
                Ordersort = receiptordercode,
                Ordercode = PosMain.Instance().Saledate + "-01-" + string.Format("{0:D5}", receiptordercode),
                Orderdate = orderdate,
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = CommonUtil.ChangeEmptytoZero(getprice),
                Userno = currentusercode,
                Username = currentusername,
                Status = 1,
                OrderType = 0, // 내부 주문
                ExternalType = 0,
                Payorderseq = "", // 모든 페이 시 후 업데이트.
                Originorderseq = 0,
                Deliveryrequest = ""
            };
            order.Orderseq = SQLite.Instance().DaoOrder.InsertOrderData(
                order.Saleseq,
                order.Salecode,
                order.Ordersort,
                order.Ordercode,
                order.Orderdate,
                order.Sectioncode,
                order.Sectionname,
                order.Tablecode,
                order.Tablename,
                order.Ordertotalprice,
                order.Userno,
                order.Username,
                order.Status, // 1 결제 완료 2 보류 3 정상 결제 취소 4 주문 부분 취소
                order.OrderType,
                order.Payorderseq,
                order.ExternalType,
                order.Originorderseq,
                order.Deliveryrequest);
        }
        /// <summary>
        /// Stores each given payment. A null list is ignored.
        /// </summary>
        public void MakeOrderPaymentRow(List<OrderPayment> orderPayments)
        {
            if (orderPayments != null)
            {
                foreach (OrderPayment orderPayment in orderPayments)
                {
                    CallMakeOrderPayMentRow(orderPayment);
                }
            }
        }
        public void CallUpdateOrderRow()
        {
            // Rewrites the existing order with the current table, user, time and TotalGetPrice,
            // and sets Status to 1.
            string sectioncode = "", sectionname = "", tablecode = "", tablename = "";
            if (SelectTableInfo != null)
            {
                sectioncode = SelectTableInfo.SectionCode;
                sectionname = SelectTableInfo.SectionName;
                tablecode = SelectTableInfo.TableCode;
                tablename = SelectTableInfo.TableName;
            }
            var currentusercode = PosMain.Instance()._currentUserInfo.Userno;
            var currentusername = PosMain.Instance()._currentUserInfo.Name;

            // Identity fields and external data are copied from the existing order, and a new
            // object replaces it.
            Order updateData = new Order() // 생성한 데이터를 여기 한곳에서 다 업데이트 해줌
            {
                Orderseq = order.Orderseq,
                Saleseq = order.Saleseq,
                Salecode = order.Salecode,
                Ordersort = order.Ordersort,
                Ordercode = order.Ordercode,
                Orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = TotalGetPrice,
                Userno = currentusercode,
                Username = currentusername,
                Status = 1, // 결제 완료했으니까.
                OrderType = order.OrderType,
                ExternalType = order.ExternalType,
                Payorderseq = order.Payorderseq,
                Originorderseq = order.Originorderseq,
                Deliveryrequest = order.Deliveryrequest
            };

            // Only the listed columns are updated. OrderType, ExternalType, Payorderseq and
            // Deliveryrequest are kept in memory only.
            SQLite.Instance().DaoOrder.UpdateOrderData(
                updateData.Orderseq,
                updateData.Saleseq,
                updateData.Salecode,
                updateData.Ordersort,
                updateData.Ordercode,
                updateData.Orderdate,
                updateData.Sectioncode,
                updateData.Sectionname,
                updateData.Tablecode,
                updateData.Tablename,
                updateData.Ordertotalprice,
                updateData.Userno,
                updateData.Username,
                updateData.Originorderseq,
                updateData.Status);
            // The page now holds the updated copy.
            order = updateData;
        }

        //NOTE: creating order
        // 부분결제용 주문 업데이트 추가
        public void CallUpdateSubOrderRow(string getprice)
        {
            // The partial version takes its total from getprice instead of TotalGetPrice.
            string sectioncode = "", sectionname = "", tablecode = "", tablename = "";
            if (SelectTableInfo != null)
            {
                sectioncode = SelectTableInfo.SectionCode;
                sectionname = SelectTableInfo.SectionName;
                tablecode = SelectTableInfo.TableCode;
                tablename = SelectTableInfo.TableName;
            }
            var currentusercode = PosMain.Instance()._currentUserInfo.Userno;
            var currentusername = PosMain.Instance()._currentUserInfo.Name;

            Order updateData = new Order() // 생성한 데이터를 여기 한곳에서 다 업데이트 해줌
            {
                Orderseq = order.Orderseq,
                Saleseq = order.Saleseq,
                Salecode = order.Salecode,
                Ordersort = order.Ordersort,
                Ordercode = order.Ordercode,
                Orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = CommonUtil.ChangeEmptytoZero(getprice),
                Userno = currentusercode,
                Username = currentusername,
                Status = 1, // 결제 완료했으니까.
                OrderType = order.OrderType,
                ExternalType = order.ExternalType,
                Payorderseq = order.Payorderseq,
                Originorderseq = order.Originorderseq,
                Deliveryrequest = order.Deliveryrequest
            };

            SQLite.Instance().DaoOrder.UpdateOrderData(
                updateData.Orderseq,
                updateData.Saleseq,
                updateData.Salecode,
                updateData.Ordersort,
                updateData.Ordercode,
                updateData.Orderdate,
                updateData.Sectioncode,
                updateData.Sectionname,
                updateData.Tablecode,
                updateData.Tablename,
                updateData.Ordertotalprice,
                updateData.Userno,
                updateData.Username,
                updateData.Originorderseq,
                updateData.Status);
            order = updateData;
        }

        // delay order
        public void CallMakeTempOrderRow()
        {
            // Inserts a held order (Status 2) with the next receipt number. BackCommand deletes it
            // and hands the number back when nothing is paid.
            var currentpossaleseq = PosMain.Instance()._currentPosSale.SaleSeq;
            var currentpossalecode = PosMain.Instance()._currentPosSale.SaleCode;
            var currentusercode = PosMain.Instance()._currentUserInfo.Userno;
            var currentusername = PosMain.Instance()._currentUserInfo.Name;
            var receiptordercode = PosMain.Instance().Receiptno + 1; // 영수증번호 하나 증가 시켜준다
            PosMain.Instance().Receiptno = receiptordercode;
            var orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string sectioncode = "", sectionname = "", tablecode = "", tablename = "";
            if (SelectTableInfo != null)
            {
                sectioncode = SelectTableInfo.SectionCode;
                sectionname = SelectTableInfo.SectionName;
                tablecode = SelectTableInfo.TableCode;
                tablename = SelectTableInfo.TableName;
            }

            // The held order already has its final order code, so its payments and receipt rows
            // keep that code.
            order = new Order()
            {
                Saleseq = currentpossaleseq,
                Salecode = currentpossalecode,
                Ordersort = receiptordercode,
                Ordercode = PosMain.Instance().Saledate + "-01-" + string.Format("{0:D5}", receiptordercode), //NOTE: 진짜 주문번호
                Orderdate = orderdate,
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = TotalGetPrice,
                Userno = currentusercode,
                Username = currentusername,
                Status = 2, // 보류 상태
                OrderType = 0, // 내부 주문
                Payorderseq = "", // 모든 페이 시 후 업데이트.
                Originorderseq = 0,
                Deliveryrequest = ""
            };

            order.Orderseq = SQLite.Instance().DaoOrder.InsertOrderData(
                order.Saleseq,
                order.Salecode,
                order.Ordersort,
                order.Ordercode,
                order.Orderdate,
                order.Sectioncode,
                order.Sectionname,
                order.Tablecode,
                order.Tablename,
                order.Ordertotalprice,
                order.Userno,
                order.Username,
                order.Status, // 1 결제 완료 2 보류 3 정상 결제 취소 4 주문 부분 취소
                order.OrderType,
                order.Payorderseq,
                order.ExternalType,
                order.Originorderseq,
                order.Deliveryrequest);
        }

        /// <summary>
        /// Refreshes the held order with the current total, table and user, and keeps Status at 2.
        /// </summary>
        public void CallUpdateTempOrderRow()
        {
            string sectioncode = "", sectionname = "", tablecode = "", tablename = "";
            if (SelectTableInfo != null)
            {
                sectioncode = SelectTableInfo.SectionCode;
                sectionname = SelectTableInfo.SectionName;
                tablecode = SelectTableInfo.TableCode;
                tablename = SelectTableInfo.TableName;
            }
            var currentusercode = PosMain.Instance()._currentUserInfo.Userno;
            var currentusername = PosMain.Instance()._currentUserInfo.Name;

            Order updateData = new Order() // 생성한 데이터를 여기 한곳에서 다 업데이트 해줌
            {
                Orderseq = order.Orderseq,
                Saleseq = order.Saleseq,
                Salecode = order.Salecode,
                Ordersort = order.Ordersort,
                Ordercode = order.Ordercode,
                Orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = TotalGetPrice,
                Userno = currentusercode,
                Username = currentusername,
                Status = 2, // 보류 상태
                OrderType = order.OrderType,
                ExternalType = order.ExternalType,
                Payorderseq = order.Payorderseq,
                Originorderseq = order.Originorderseq,
                Deliveryrequest = order.Deliveryrequest
            };

            SQLite.Instance().DaoOrder.UpdateOrderData(
                updateData.Orderseq,
                updateData.Saleseq,
                updateData.Salecode,
                updateData.Ordersort,
                updateData.Ordercode,
                updateData.Orderdate,
                updateData.Sectioncode,
                updateData.Sectionname,
                updateData.Tablecode,
                updateData.Tablename,
                updateData.Ordertotalprice,
                updateData.Userno,
                updateData.Username,
                updateData.Originorderseq,
                updateData.Status);
            order = updateData;
        }

        /// <summary>
        /// Stores a plain cash payment, updates the running totals, opens the drawer, prints, and
        /// finishes or continues the order.
        /// </summary>
        public void MakeOrderPayMentDefaultCash(int paymentprice, int changeprice)
        {
            var confirmUserno = PosMain.Instance()._currentUserInfo.Userno;
            var confirmUserName = PosMain.Instance()._currentUserInfo.Name;
            // Getprice records the money handed over: a payment of 8000 with change of 2000 gives
            // 10000.
            OrderPayment makeOrderPayment = new OrderPayment()
            {
                Orderseq = order.Orderseq,
                Ordercode = order.Ordercode,
                Paymenttype = (int)PayType.Cash,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = 0,
                Paymentconfirmno = "",
                Getprice = paymentprice + changeprice,
                Confirmuserno = confirmUserno,
                Confirmusername = confirmUserName,
                Cardname = "",
                Cardno = "",
                Catid = "",
                Status = 1,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            // The payment list is created on the first payment.
            if (OrderPaymentitems == null)
                OrderPaymentitems = new List<OrderPayment>();
            makeOrderPayment.Paymentseq = CallMakeOrderPayMentRow(makeOrderPayment);
            OrderPaymentitems.Add(makeOrderPayment);

            // GetPrice's setter recomputes RemainPrice, and PaidPrice holds just this payment for
            // the popup.
            PaymentTotalPrice += paymentprice;
            GetPrice += paymentprice;
            PaidPrice = paymentprice;

            // Here the drawer opens before printing. The cash method with approval data prints
            // first.
            OpenCashDarwer();
            CallCustomerPrintFuction(makeOrderPayment);
            // Runs last because it may clear the whole page state.
            CheckPayFinished(); // 결제 완료 처리 및 주문정보 업데이트
        }

        /// <summary>
        /// A cash payment that also stores card number, approval number and date, terminal id and
        /// acquirer code. Otherwise it matches the default cash path.
        /// </summary>
        public void MakeOrderPayMentCash(int paymentprice, int changeprice, string cardno, string paymentconfirmno, string paymentconfirmdate, string catid, string acquirecode)
        {
            var confirmUserno = PosMain.Instance()._currentUserInfo.Userno;
            var confirmUserName = PosMain.Instance()._currentUserInfo.Name;
            OrderPayment makeOrderPayment = new OrderPayment()
            {
                Orderseq = order.Orderseq,
                Ordercode = order.Ordercode,
                Paymenttype = (int)PayType.Cash,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = 0,
                Paymentconfirmdate = paymentconfirmdate,
                Paymentconfirmno = paymentconfirmno,
                Getprice = paymentprice + changeprice,
                Originconfirmno = "",
                Originconfirmdate = "",
                Confirmuserno = confirmUserno,
                Confirmusername = confirmUserName,
                Catid = catid,
                Cardname = "",
                Cardno = cardno,
                Acquirecode = acquirecode,
                Status = 1,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            if (OrderPaymentitems == null)
                OrderPaymentitems = new List<OrderPayment>();
            makeOrderPayment.Paymentseq = CallMakeOrderPayMentRow(makeOrderPayment);
            OrderPaymentitems.Add(makeOrderPayment);
            PaymentTotalPrice += paymentprice;
            GetPrice += paymentprice;
            PaidPrice = paymentprice;
            // Printing comes before the drawer here, and the finish check comes last.
            CallCustomerPrintFuction(makeOrderPayment);
            OpenCashDarwer();
            CheckPayFinished();
        }

        /// <summary>
        /// A card payment stores installments and sign data. Getprice stays 0 because no cash is
        /// handed over.
        /// </summary>
        public void MakeOrderPayMentCard(int paymentprice, string cardno, string cardname, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, string catid, string acquirecode, string signdata)
        {
            var confirmUserno = PosMain.Instance()._currentUserInfo.Userno;
            var confirmUserName = PosMain.Instance()._currentUserInfo.Name;
            OrderPayment makeOrderPayment = new OrderPayment()
            {
                Orderseq = order.Orderseq,
                Ordercode = order.Ordercode,
                Paymenttype = (int)PayType.Card,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = paymentinstallment,
                Paymentconfirmdate = paymentconfirmdate,
                Paymentconfirmno = paymentconfirmno,
                Getprice = 0,
                Originconfirmno = "",
                Originconfirmdate = "",
                Confirmuserno = confirmUserno,
                Confirmusername = confirmUserName,
                Cardname = cardname,
                Cardno = cardno,
                Catid = catid,
                Acquirecode = acquirecode,
                Status = 1,
                SignData = signdata,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") 
            };
            // The payment is stored and counted before printing, and the finish check runs last.
            if (OrderPaymentitems == null)
                OrderPaymentitems = new List<OrderPayment>();
            makeOrderPayment.Paymentseq = CallMakeOrderPayMentRow(makeOrderPayment);
            OrderPaymentitems.Add(makeOrderPayment);

            PaymentTotalPrice += paymentprice;
            GetPrice += paymentprice;
            PaidPrice = paymentprice;
            CallCustomerPrintFuction(makeOrderPayment);
            CheckPayFinished();
        }

        /// <summary>
        /// Same as the card method but records PayType.ICCard.
        /// </summary>
        public void MakeOrderPayMentICCard(int paymentprice, string cardno, string cardname, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, string catid, string acquirecode, string signdata)
        {
            var confirmUserno = PosMain.Instance()._currentUserInfo.Userno;
            var confirmUserName = PosMain.Instance()._currentUserInfo.Name;
            OrderPayment makeOrderPayment = new OrderPayment()
            {
                Orderseq = order.Orderseq,
                Ordercode = order.Ordercode,
                Paymenttype = (int)PayType.ICCard,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = paymentinstallment,
                Paymentconfirmdate = paymentconfirmdate,
                Paymentconfirmno = paymentconfirmno,
                Getprice = 0,
                Originconfirmno = "",
                Originconfirmdate = "",
                Confirmuserno = confirmUserno,
                Confirmusername = confirmUserName,
                Cardname = cardname,
                Cardno = cardno,
                Acquirecode = acquirecode,
                Status = 1,
                Catid = catid,
                SignData = signdata,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            if (OrderPaymentitems == null)
                OrderPaymentitems = new List<OrderPayment>();
            makeOrderPayment.Paymentseq = CallMakeOrderPayMentRow(makeOrderPayment);
            OrderPaymentitems.Add(makeOrderPayment);

            PaymentTotalPrice += paymentprice;
            GetPrice += paymentprice;
            PaidPrice = paymentprice;
            CallCustomerPrintFuction(makeOrderPayment);
            CheckPayFinished();
        }

        /// <summary>
        /// A card payment recorded without card number or terminal id, typed as ForcedCard.
        /// </summary>
        public void MakeOrderPayMentCardForced(int paymentprice, string cardname, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate)
        {
            var confirmUserno = PosMain.Instance()._currentUserInfo.Userno;
            var confirmUserName = PosMain.Instance()._currentUserInfo.Name;
            OrderPayment makeOrderPayment = new OrderPayment()
            {
                Orderseq = order.Orderseq,
                Ordercode = order.Ordercode,
                Paymenttype = (int)PayType.ForcedCard,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = paymentinstallment,
                Paymentconfirmdate = paymentconfirmdate,
                Paymentconfirmno = paymentconfirmno,
                Getprice = 0,
                Originconfirmno = "",
                Originconfirmdate = "",
                Confirmuserno = confirmUserno,
                Confirmusername = confirmUserName,
                Cardname = cardname,
                Cardno = "",
                Catid = "",
                Status = 1,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            if (OrderPaymentitems == null)
                OrderPaymentitems = new List<OrderPayment>();
            makeOrderPayment.Paymentseq = CallMakeOrderPayMentRow(makeOrderPayment);
            OrderPaymentitems.Add(makeOrderPayment);

            PaymentTotalPrice += paymentprice;
            GetPrice += paymentprice;
            PaidPrice = paymentprice;
            CallCustomerPrintFuction(makeOrderPayment);
            CheckPayFinished();
        }

        /// <summary>
        /// An other-method payment whose kind is given as free text in Paymentstring.
        /// </summary>
        public void MakeOrderPayMentOther(int paymentprice, string paymentstring)
        {
            var confirmUserno = PosMain.Instance()._currentUserInfo.Userno;
            var confirmUserName = PosMain.Instance()._currentUserInfo.Name;
            OrderPayment makeOrderPayment = new OrderPayment()
            {
                Orderseq = order.Orderseq,
                Ordercode = order.Ordercode,
                Paymenttype = (int)PayType.Other,
                Paymentstring = paymentstring,
                Paymentprice = paymentprice,
                Paymentinstallment = 0,
                Paymentconfirmno = "",
                Getprice = 0,
                Originconfirmno = "",
                Originconfirmdate = "",
                Confirmuserno = confirmUserno,
                Confirmusername = confirmUserName,
                Cardname = "",
                Cardno = "",
                Catid = "",
                Status = 1,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            if (OrderPaymentitems == null)
                OrderPaymentitems = new List<OrderPayment>();
            makeOrderPayment.Paymentseq = CallMakeOrderPayMentRow(makeOrderPayment);
            OrderPaymentitems.Add(makeOrderPayment);

            PaymentTotalPrice += paymentprice;
            GetPrice += paymentprice;
            PaidPrice = paymentprice;
            CallCustomerPrintFuction(makeOrderPayment);
            CheckPayFinished();
        }

        /// <summary>
        /// Finalizes the order row first, which updates the held order to Status 1, or inserts one
        /// when none exists.
        /// </summary>
        public void MakeOrderPayMentTelleZa(int paymentprice, string cardname, string cardno, int paymentinstallment, string paymentconfirmno, string paymentconfirmdate, string payorderseq)
        {
            // This also guarantees an Orderseq for the payment row below.
            CallMakeOrderData();
            var confirmUserno = PosMain.Instance()._currentUserInfo.Userno;
            var confirmUserName = PosMain.Instance()._currentUserInfo.Name;
            OrderPayment makeOrderPayment = new OrderPayment()
            {
                Orderseq = order.Orderseq,
                Ordercode = order.Ordercode,
                Paymenttype = (int)PayType.TelleZa,
                Paymentstring = "",
                Paymentprice = paymentprice,
                Paymentinstallment = paymentinstallment,
                Paymentconfirmno = paymentconfirmno,
                Paymentconfirmdate = paymentconfirmdate,
                Getprice = 0,
                Originconfirmno = "",
                Originconfirmdate = "",
                Confirmuserno = confirmUserno,
                Confirmusername = confirmUserName,
                Cardname = cardname,
                Cardno = "",
                Catid = "",
                Status = 1,
                Payorderseq = payorderseq,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            if (OrderPaymentitems == null)
                OrderPaymentitems = new List<OrderPayment>();
            makeOrderPayment.Paymentseq = CallMakeOrderPayMentRow(makeOrderPayment);
            OrderPaymentitems.Add(makeOrderPayment);

            PaymentTotalPrice += paymentprice;
            GetPrice += paymentprice;
            PaidPrice = paymentprice;
            // The telleZa window closes before printing and the finish check.
            TelleZaWindowClose();
            CallCustomerPrintFuction(makeOrderPayment);
            CheckPayFinished();
        }

        public void ClearDataObjects() // 모든 데이터를 해제
        {
            // Upload happens only after a completed payment. Failures are logged and reported
            // without rethrowing, so the reset below always runs.
            if (isnormal)
            {
                try
                {
                    ServerAPIHandler.UploadPOSOrderPart(ChangedOrderListForUpload, OrderProductitems, Orderoptionitems, Orderoptiondetailitems, OrderPaymentitems, OrderPrintRowitems);
                }
                catch (Exception e)
                {
                    global::EVTELIN.Common.Utility.Util.consoleLog(e.ToString());
                    App.CallSentryMessageSend(this, e.ToString());
                }
            }

            // Drops the order and every related list, so the next payment starts a new order.
            order = null;
            ucpay_Complex = null;
            OrderPaymentitems = null;
            OrderPrintRowitems = null;
            OrderProductitems = null;
            Orderoptionitems = null;
            Orderoptiondetailitems = null;
            // A new list goes through the setter, which moves the change handler. The totals are
            // zeroed below instead of being recomputed.
            SalesList = new ObservableCollection<OrderMenuModel>();
            // The edit buttons are disabled until rows are selected again.
            CanDiscount = CanCost = CanQuantity = CanPlus = CanMinus = false;
            TotalPrice = 0;
            TotalGetPrice = 0;
            GetPrice = 0;
            PaymentTotalPrice = 0;
            PrePaidPrice = 0;
            RemainPrice = 0;
            PaidPrice = 0;
            UpdatePaymentSeq = 0;
            ChangePaymentFlag = false;


            // The upload flag and queue are reset for the next order.
            isnormal = false;
            ChangedOrderListForUpload = new List<Order>();
        }
        /// <summary>
        /// 부분 결제만 자료 clear
        /// </summary>
        public void ClearSubDataObjects()
        {
            // Same upload rule as ClearDataObjects, but used after a partial payment.
            if (isnormal)
            {
                try
                {
                    ServerAPIHandler.UploadPOSOrderPart(ChangedOrderListForUpload, OrderProductitems, Orderoptionitems, Orderoptiondetailitems, OrderPaymentitems, OrderPrintRowitems);
                }
                catch (Exception e)
                {
                    global::EVTELIN.Common.Utility.Util.consoleLog(e.ToString());
                    App.CallSentryMessageSend(this, e.ToString());
                }
            }
            // SalesList and ucpay_Complex are kept, so the remaining rows stay for further
            // payment.
            order = null;

            // The partial payment control is dropped from the complex panel.
            SalesComplexContent = null;
            OrderPaymentitems = null;
            OrderPrintRowitems = null;
            OrderProductitems = null;
            Orderoptionitems = null;
            Orderoptiondetailitems = null;
            CanDiscount = CanCost = CanQuantity = CanPlus = CanMinus = false;
            TotalPrice = 0;
            TotalGetPrice = 0;
            GetPrice = 0;
            PaymentTotalPrice = 0;
            PrePaidPrice = 0;
            RemainPrice = 0;
            PaidPrice = 0;
            UpdatePaymentSeq = 0;
            isnormal = false;
            ChangedOrderListForUpload = new List<Order>();
        }

        public void ClearTableInfo() // 좌측 변수(보류중, 상세보기)
        {
            // Empties the table's order, list and summary, and navigates back to the previous
            // page.
            if (SelectTableInfo != null)
            {
                SelectTableInfo.order = null;
                SelectTableInfo.SalesList = null;
                SelectTableInfo.Orders = null;

                try
                {
                    // Navigation runs through the dispatcher, so this may be called off the UI
                    // thread.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        NavigationService.GoBack();
                    }));
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
        }

        public void HandleException()
        {
            // With an order, the order is set to wait, its detail rows are written and its
            // payments are deleted before the page is cleared.
            if (order != null)
            {
                MakeExceptionOrderData();
                CallDeletePayMentItemsList();
            }
            ClearDataObjects();
        }

        /// <summary>
        /// 영수증 정보등록전 소켓 끊어짐 확인.
        /// </summary>
        public void RevertOrderDataWithoutPayment()
        {
            // Deletes the order's child rows and then the order itself, keyed by Orderseq or
            // Ordercode, so order must still be set.
            CallDeleteOrderPrintRowList();
            CallDeleteOrderOptionDetailList();
            CallDeleteOrderProductList();
            CallDeleteOrderOptionList();
            CallDeleteOrderRow();
        }

        public void CallGetOrderOrdercode(string ordercode)
        {
            // Replaces the current order with the row found by order code.
            order = SQLite.Instance().DaoOrder.GetOrderInfo(ordercode);
        }

        public void ConvertToOrderPageTable() // 보류중에서 선택시 이걸 먼저처리해줬다.
        {
        }

        #region [ O R D E R ]

        public void CallDeleteOrderPrintRowList()
        {
            // The helpers below act on the current order and need it set.
            SQLite.Instance().DaoOrderPrintRow.DeleteOrderPrintRowData(order.Orderseq);
        }

        public void CallDeleteOrderProductList()
        {
            SQLite.Instance().DaoOrderProduct.DeleteOrderProductData(order.Ordercode);
        }

        public void CallDeleteOrderOptionList()
        {
            SQLite.Instance().DaoOrderOption.DeleteOrderOptionData(order.Ordercode);
        }

        public void CallDeleteOrderOptionDetailList()
        {
            SQLite.Instance().DaoOrderOptionDetail.DeleteOrderOptionDetailData(order.Ordercode);
        }

        public void CallUpdateOrderRowStatusCanceled(int orderseq)
        {
            strSonarTemp = string.Empty;
            // Marks the given order, not necessarily the current one, as cancelled.
            SQLite.Instance().DaoOrder.UpdateStatusOrderData(orderseq, (int)OrderStatus.Cancelled);
        }

        public void CallUpdateOrderRowStatusWait()
        {
            // The wait status is used when an order is set aside and later reopened.
            SQLite.Instance().DaoOrder.UpdateStatusOrderData(order.Orderseq, (int)OrderStatus.Wait);
        }

        public void CallUpdateOrderRowStatusNormal()
        {
            SQLite.Instance().DaoOrder.UpdateStatusOrderData(order.Orderseq, (int)OrderStatus.Normal);
        }

        public void CallUpdateOrderRowStatusPartCanceled(int orderseq)
        {
            SQLite.Instance().DaoOrder.UpdateStatusOrderData(orderseq, (int)OrderStatus.PartCancelled);
        }

        public int CallMakeOrderProductRow(OrderProduct orderProduct)
        {
            strSonarTemp = string.Empty;
            // Inserts the product row and writes the new sequence onto the object as well as
            // returning it.
            return orderProduct.Orderproductseq = SQLite.Instance().DaoOrderProduct.InsertOrderProductData(
                orderProduct.Orderseq,
                orderProduct.Ordercode,
                orderProduct.Categorycode,
                orderProduct.Productcode,
                orderProduct.Productname,
                orderProduct.Orderproductprice,
                orderProduct.Orderproductcount,
                orderProduct.Orderproducttotalprice,
                orderProduct.Orderproductdiscountprice,
                orderProduct.Orderproductstate,
                orderProduct.Menurequest,
                orderProduct.Taxstatus);
        }

        public int CallMakeOrderOptionRow(OrderOption orderoption)
        {
            strSonarTemp = string.Empty;
            // Inserts the option row under its product row and returns the new sequence.
            return orderoption.Orderoptionseq = SQLite.Instance().DaoOrderOption.InsertOrderOptionData(
                 orderoption.Orderproductseq,
                 orderoption.Optioncode,
                 orderoption.Optionname,
                 orderoption.Optiontype
            );
        }

        public int CallMakeOrderOptionDetailRow(OrderOptionDetail orderoptiondetail)
        {
            strSonarTemp = string.Empty;
            // Inserts the detail row under its option row and stores the sequence on the object.
            return orderoptiondetail.Orderoptiondetailseq = SQLite.Instance().DaoOrderOptionDetail.InsertOrderOptionDetailData(
                orderoptiondetail.Orderoptionseq,
                orderoptiondetail.Optiondetailcode,
                orderoptiondetail.Optiondetailname,
                orderoptiondetail.Orderoptiondetailprice
                );
        }

        public int CallMakeOrderPayMentRow(OrderPayment item)
        {
            strSonarTemp = string.Empty;
            // Inserts the payment row and stores the new Paymentseq on the payment object.
            return item.Paymentseq = SQLite.Instance().DaoOrderPayment.InsertOrderPaymentData(
                item.Orderseq,
                item.Ordercode,
                item.Paymenttype,
                item.Paymentstring,
                item.Paymentprice,
                item.Paymentinstallment,
                item.Paymentconfirmno,
                item.Paymentconfirmdate,
                item.Getprice,
                item.Originconfirmno,
                item.Originconfirmdate,
                item.Confirmuserno,
                item.Confirmusername,
                item.Cardname,
                item.Cardno,
                item.Status,
                item.Payorderseq,
                item.Catid,
                item.Acquirecode, 
                item.Add_date
            );
        }

        public void CallUpdateStatusOrderPayMentRow(int paymentseq)
        {
            strSonarTemp = string.Empty;
            // Updates the status of one payment row by its sequence.
            SQLite.Instance().DaoOrderPayment.UpdateStautsOrderPaymentData(paymentseq);
        }

        public void CallUpdateStatusWaitOrderRow(int tableseq, string status, string saleliststring, int price)
        {
            strSonarTemp = string.Empty;
            // Only a positive table sequence updates the wait entry, so 0 and negative values do
            // nothing.
            if (tableseq > 0)
            {
                SQLite.Instance().DaoOrderWait.UpdateOrderWaitStatusByOrderWaitSeq(tableseq, status, saleliststring, price);
            }
        }

        public void CallDeleteOrderRow()
        {
            // Deletes the current order row by Orderseq.
            SQLite.Instance().DaoOrder.DeleteOrderData(order.Orderseq);
        }

        public void CallDeletePayMentItemsList() // 결제가 문제 생긴경우 결제 정보 지우기
        {
            // Deletes every payment of the current order by Orderseq.
            SQLite.Instance().DaoOrderPayment.DeleteOrderPaymentData(order.Orderseq);
        }

        public void UpdateDiscountSaleListRow()
        {

        }

        #endregion

        #region [ ONCLICK EVENT ]

        public void ShowUCDiscountSelect() //선택할인적용
        {
            // Opens the per-row discount panel for the selected row. It is refused while paying,
            // with no selection, or for prepaid rows.
            if (isNowPaying()) return;

            OrderMenuModel om = (OrderMenuModel)ucOrderList.lbSales.SelectedItem; // 리스트에서 선택된 아이템

            if (om == null)
            {
                ShowSelectedItemNullPopup();
                return;
            }
            // Whole-order discount rows are not refused here. The discount commands reject them
            // instead.
            if (om.MenuType == OrderMenuType.PrePaid)
            {
                ShowSelectedItemPrePaidPopup();
                return;
            }
            IsShowSalesSub = false;
            IsShowSalesComplex = false;
            IsShowDiscount = true;
            IsShowReceiptSearch = false;

            // A new discount control shows in the discount panel, and the other panels close.
            DiscountContent = new UCDiscountSelect();
            DiscountContent.DataContext = orderMain;

            // The discount commands read their value from tbInput, so focus goes there.
            tbInput.Focus();
        }

        public void ShowUCSoldoutSelect() //셋팅화면에서 품절처리
        {
            // Opens the sold-out selection in the sub panel. It is refused while paying.
            if (isNowPaying()) return;

            IsShowSalesSub = true;
            IsShowSalesComplex = false;
            IsShowDiscount = false;
            IsShowReceiptSearch = false;

            SalesSubContent = new UCSoldoutSelect();
            SalesSubContent.DataContext = orderMain;
        }


        public void OpenCashDarwer()
        {
            strSonarTemp = string.Empty;
            // Opens the cash drawer only when the system setting Cashdrawerflag is 1.
            if (PosMain.Instance().system.Cashdrawerflag == 1)
                PosMain.Instance().receiptPrintHandler.CallCashDrawerKick(false, true);
        }

        public void UpdateServiceSaleListRow() // 서비스
        {
            // Makes the selected row free. It is refused while paying, with no selection, for
            // whole-order discount rows, for prepaid rows, or when the totals would go negative.
            if (isNowPaying()) return;

            OrderMenuModel selectOm = (OrderMenuModel)ucOrderList.lbSales.SelectedItem;
            if (selectOm == null)
            {
                ShowSelectedItemNullPopup();
                return;
            }
            if (selectOm.MenuType == OrderMenuType.Discount)
            {
                ShowSelectedItemDiscountedPopup();
                return;
            }
            if (selectOm.MenuType == OrderMenuType.PrePaid)
            {
                ShowSelectedItemPrePaidPopup();
                return;
            }
            // Checks that dropping the row's price to 0 keeps both TotalGetPrice and RemainPrice
            // at 0 or more.
            if (CancelAbleCheck(selectOm, 0) == false) //0 이면 -
            {
                ShowChangeAbleErrorPopup();
                return;
            }
            selectOm.DiscountPer = 0;
            // The whole row, options included, becomes discount. Cost 3000, options 500 and
            // Quantity 2 give Discount 7000.
            selectOm.Discount = (selectOm.Cost + selectOm.OptionTotalPrice) * selectOm.Quantity;
            selectOm.Price = selectOm.Cost * selectOm.Quantity - selectOm.Discount;
            // The service remark makes later merges keep the row fully discounted.
            selectOm.Remark = "서비스";
            SaleListDataChange();
        }

        public void ShowReprintPopup()
        {
            if (isNowPaying()) return;

            // A reprint needs table rows, so an empty or missing list shows a warning.
            if (SelectTableInfo.SalesList == null || SelectTableInfo.SalesList.Count <= 0)
            {
                Window mwindow = Window.GetWindow(this);
                CommonPopup outputPopup = new CommonPopup("경고", "주문이 되어 있지 않습니다.\n 영수증 재출력 할 수 없습니다.")
                {
                    Owner = mwindow
                };
                outputPopup.ShowDialog();
                return;
            }
            // The reprint control is hosted in a ControlPopup, and its cancel event closes that
            // popup through the dispatcher.
            var ucReceiptPopup = new UCOrder_ReceiptRePrintPopup();
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(ucReceiptPopup);
            ucReceiptPopup.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    cup.Close();
                }));
            };
            cup.ShowDialog();
        }

        public void ShowChangeAbleErrorPopup()
        {
            // The warning popups below are owned by this page's window and shown modally. Several
            // also clear and refocus tbInput.
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "변경시 결제금액이\n 0보다 작아집니다.\n 변경할 수 없습니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
            tbInput.Text = "";
            tbInput.Focus();
        }

        public void ShowCancelAbleErrorPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "취소시 결제금액이\n 0보다 작아집니다.\n 취소할 수 없습니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
            tbInput.Text = "";
            tbInput.Focus();
        }

        public void ShowDiscountPerErrorPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "할인율이 0~100 이 아닙니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
            tbInput.Text = "";
            tbInput.Focus();
        }

        public void showDiscountPriceInputErrorPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "할인하려는 금액을 입력해주세요.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
            tbInput.Text = "";
            tbInput.Focus();
        }

        public void showDiscountPerInputErrorPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "할인하려는 %를 입력해주세요.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
            tbInput.Text = "";
            tbInput.Focus();
        }

        public void ShowDiscountAllErrorPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "할인 가능한 대상이 없습니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
        }

        public void ShowPayAbleErrorPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "상품이 없거나\n 받을 금액이 0보다 작습니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
        }

        public void ShowOnlyPrepaidErrorPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "선결제된 상품들 입니다.\n결제할 이력이 없습니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
        }

        public void ShowOrderFixedErrorPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "주문정보가 변경되었습니다.\n 주문 확정 후 결제 가능합니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
        }

        public void ShowSelectedItemNullPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "선택된 상품이 없습니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
        }

        public void ShowSelectedItemPrePaidPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "선결제 상품입니다.\n 진행이 불가능 합니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
        }

        public void ShowSelectedItemDiscountedPopup()
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", "전체할인 상품입니다.\n 진행이 불가능 합니다.")
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
        }

        public bool RemarkCheck(OrderMenuModel om)
        {
            // Returns false only for rows with the prepaid remark.
            strSonarTemp = string.Empty;
            if (om.Remark == "선결제")
            {
                return false;
            }
            return true;
        }

        public bool CancelAbleCheck(OrderMenuModel om, int price)
        {
            // Simulates replacing om.Price with price. TotalGetPrice 5000, a row Price of 6000 and
            // a new price of 0 give -1000, so the change is refused.
            if (this.TotalGetPrice - om.Price + price < 0)
            {
                return false;
            }
            else if (this.RemainPrice - om.Price + price < 0)
            {
                return false;
            }
            return true;
        }

        public bool CheckPayAble(OrderMenuModel omm)
        {
            // An empty list cannot be paid.
            if (this.SalesList.Count == 0)
            {
                ShowPayAbleErrorPopup();
                return false;
            }
            // A zero or negative amount due blocks only the card and telleZa buttons. Cash and
            // other methods may continue.
            if (this.TotalGetPrice <= 0)
            {
                // Delegate equality compares target and method, so a new delegate to the same
                // handler on this page equals the one stored on the button.
                if (omm.ItemClickAction == new Action<OrderMenuModel>(OnPay_CardClick) || omm.ItemClickAction == new Action<OrderMenuModel>(OnPay_TellezaClick))
                {
                    ShowPayAbleErrorPopup();
                    return false;
                }
            }
            // A negative remainder blocks every method.
            if (this.RemainPrice < 0)
            {
                ShowPayAbleErrorPopup();
                return false;
            }
            // A list that is all prepaid, with no discount and nothing due, has nothing left to
            // pay.
            if (this.TotalDiscount == 0 && this.TotalGetPrice == 0 && this.PrePaidPrice > 0)
            {
                ShowOnlyPrepaidErrorPopup();
                return false;
            }
            return true;
        }


        public void ShowWaitOrderList() //보류중 테이블보기
        {
            // Opens the held-order list in the sub panel and disables both button groups after
            // saving their states for BackCommand.
            if (isNowPaying()) return;

            IsShowSalesSub = true;
            IsShowSalesComplex = false;
            IsShowDiscount = false;
            IsShowReceiptSearch = false;

            SalesSubContent = new UCOrder_KeepOrder();
            SalesSubContent.DataContext = orderMain;

            // The current states are saved so BackCommand restores exactly what was shown.
            _oldIsVertButtonsEnable = IsVertButtonsEnable;
            IsVertButtonsEnable = false;
            _oldIsHorzButtonsEnable = IsHorzButtonsEnable;
            IsHorzButtonsEnable = false;
        }

        #endregion

        //주문에서 -> 보류중으로 넘어가기위함.
        public void SetOrderPrintRowSetting()
        {
            // Reloads the current order's receipt rows by order code, so order must be set.
            OrderPrintRowitems = SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(order.Ordercode);
        }

        public void HandlePopup(global::EVTELIN.Common.DllApi.MqMessage mq)
        {
            try
            {
                // A payment message is handled only while the telleZa window is open.
                if (telleZaWindow == null) return;
                // Amount and installment text are converted to numbers, and the payment is stored
                // and finished like any other.
                MakeOrderPayMentTelleZa(CommonUtil.CostTexttoPrice(mq.amount), mq.finName, mq.maskedCardNo, CommonUtil.CostTexttoPrice(mq.installment), mq.approvalNo, mq.approvalDate, mq.orderSeq);
                // The success step runs on App.OrderPage, which closes the window and goes back.
                App.OrderPage.CallSuccess();

            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex.ToString());
            }
        }

        public void CheckOrderBtnStatus()
        {
            // Compares the current list with the table's saved list and styles the order button
            // grey when they match, or pink when they differ.
            if (SelectTableInfo != null)
            {
                TableInfo originselectTableInfo = null;

                // The original table is looked up in the items of the matching table page. A
                // missing items list stops the check.
                if (Shoptype == (int)enumShopType.Reserve_Table)
                {
                    if (App.OrderDeferPage.Items == null) return;
                    originselectTableInfo = App.OrderDeferPage.Items.FirstOrDefault(x => x.TableSeq == SelectTableInfo.TableSeq);
                }
                else if (Shoptype == (int)enumShopType.Golf_Table)
                {
                    if (App.GolfTablePage.Items == null) return;
                    originselectTableInfo = App.GolfTablePage.Items.FirstOrDefault(x => x.TableSeq == SelectTableInfo.TableSeq);
                }
                if (originselectTableInfo != null)
                {
                    // Rows are compared pairwise in order by ID, name, cost, quantity, discount
                    // and price, so a reordered list counts as changed.
                    if ((SalesList.Count == originselectTableInfo.SalesList.Count) &&
                            SalesList.Zip(originselectTableInfo.SalesList, (x, y) => new { x, y })
                            .All(pair => (pair.x.ItemID == pair.y.ItemID) &&
                                        (pair.x.ItemName == pair.y.ItemName) &&
                                        (pair.x.Cost == pair.y.Cost) &&
                                        (pair.x.Quantity == pair.y.Quantity) &&
                                        (pair.x.Discount == pair.y.Discount) &&
                                        (pair.x.Price == pair.y.Price)))
                    {
                        // Grey means the table already holds this list.
                        ucPaidFunc.btnSetOrder.Style = (Style)FindResource("LightGrayButtonStyle");
                    }
                    else
                    {
                        // Pink means unsaved changes, and CheckOrderFinished then blocks payment.
                        ucPaidFunc.btnSetOrder.Style = (Style)FindResource("PinkButtonStyle");
                    }
                }
            }
        }

        public bool CheckOrderFinished()
        {
            // Only Postype 1 requires the order to be confirmed before payment. Other types always
            // pass.
            if (PosMain.Instance()._currentPosSale.Postype == 1)
            {
                // FindResource returns the same style object, so comparing references detects the
                // pink state.
                if (ucPaidFunc.btnSetOrder.Style == (Style)FindResource("PinkButtonStyle"))
                {
                    return false;
                }
                return true;
            }
            return true;
        }

        public void ShowErrorMessagePopup(string message)
        {
            Window mwindow = Window.GetWindow(this);
            CommonPopup outputPopup = new CommonPopup("경고", message)
            {
                Owner = mwindow
            };

            outputPopup.ShowDialog();
            tbInput.Text = "";
            tbInput.Focus();
        }

        public void TellezaWindowShow(string qrString = "")
        {
            try
            {
                // Creates and shows the window on the UI thread with the given QR text.
                Dispatcher.Invoke(new Action(() =>
                {
                    telleZaWindow = new TelleZaWindow(qrString);
                    telleZaWindow.Show();
                }));
            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex.ToString());
            }
        }

        public void TelleZaWindowClose()
        {
            try
            {
                // Closes and forgets the window. Calling it again afterwards does nothing.
                if (telleZaWindow != null)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        telleZaWindow.Close();
                        if (telleZaWindow != null)
                        {
                            telleZaWindow = null;
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex.ToString());
            }
        }

        public void TelleZaWindowCancel()
        {
            try
            {
                if (telleZaWindow != null)
                {
                    // 초기화
                    string resMessage;
                    string resCode;
                    string sendMessage;

                    // Resets the waiting transactions. A non-zero result code leaves the window
                    // open.
                    int resultCode = global::EVTELIN.Common.DllApi.DllHandler.Instance.ResetAllWaitingOrders(out resCode, out resMessage, out sendMessage);
                    if (resultCode != 0)
                    {
                        Console.WriteLine("거래초기화 DLL 오류");
                        return;
                    }
                    Console.WriteLine("거래초기화 완료");
                    TelleZaWindowClose();
                }
            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex.ToString());
            }
        }

        public void CallSuccess()
        {
            try
            {
                // Closes the window, then runs BackCommand on the UI thread to close the panels
                // and clean up.
                TelleZaWindowClose();
                Dispatcher.Invoke(new Action(() =>
                {
                    BackCommand();
                }));
            }
            catch (Exception ex)
            {
                global::EVTELIN.Common.Utility.Util.consoleLog(ex.ToString());
            }
        }

        public void ComplexPriceChange(OrderMenuModel data)
        {
            // While the complex panel is shown, the given row's TotalPrice becomes the complex
            // control's target amount.
            if (IsShowSalesComplex)
            {
                if (ucpay_Complex != null)
                {
                    ucpay_Complex.ucTargetPrice.InputText = data.TotalPrice.ToString();
                }
            }
        }

        #region EXTERNAL ORDER LIST
        // 중복 주문 체크 ( 주문 시간 , 외부 주문번호 변수 초기화 )
        public bool IsDuplicatedExternOrder(string ordertime, string ordernumber)
        {
            // Blocks the calling thread for 100 ms and then checks the store for an order with the
            // same time and number.
            System.Threading.Thread.Sleep(100);
            bool value = false;
            List<Database.Model.ExternOrder> orderList = SQLite.Instance().DaoExternOrder.CheckDuplicate(ordertime, ordernumber);
            if (orderList != null && orderList.Count > 0)
            {
                value = true;
            }
            return value;
        }

        // 로컬 DB에 인서트
        public void InsertExternOrderData(int ordertype, string ordertime, string callnum, string address, string requestmemo, string payamount, string products, string deliveryamount, string ordernumber, string deliverynumber, string companyname)
        {
            // The external order code is Saledate followed by the five-digit counter. The counter
            // is raised before use, so the first order of a fresh counter gets 00001.
            Database.Model.ExternOrder orderdata = new Database.Model.ExternOrder()
            {
                Exorderseq = 0,
                Exordercode = PosMain.Instance().Saledate + string.Format("{0:D5}", ++PosMain.Instance().ExternReceiptno),
                Saleseq = PosMain.Instance()._currentPosSale.SaleSeq,
                Ordertype = ordertype,
                Ordertime = ordertime,
                Callnum = callnum,
                Address = address,
                Requestmemo = requestmemo,
                Payamount = CommonUtil.PriceStringtoText(payamount),
                Products = products,
                Deliveryamount = CommonUtil.PriceStringtoText(deliveryamount),
                Comname = companyname,
                Ordernumber = ordernumber,
                Deliverynumber = deliverynumber,
                Status = 0,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Mod_date = "",
            };
            Database.Model.ExternOrder externOrder = orderdata;
            externOrder.Exorderseq = SQLite.Instance().DaoExternOrder.InsertExternOrderData(
                externOrder.Exordercode,
                externOrder.Saleseq,
                externOrder.Ordertype,
                externOrder.Ordertime,
                externOrder.Callnum,
                externOrder.Address,
                externOrder.Requestmemo,
                externOrder.Payamount,
                externOrder.Products,
                externOrder.Deliveryamount,
                externOrder.Comname,
                externOrder.Ordernumber,
                externOrder.Deliverynumber,
                externOrder.Status);

            // Data upload to central server
            ServerAPIHandler.UploadPOSExternOrder(new List<Database.Model.ExternOrder>() { externOrder });

            //현재 페이지가 외부주문리스트면 현재페이지 Refresh, 일일매출페이지면 외부주문탭만 새로고침
            if (App.MainViewModel.CurrentPage is ExternOrderListPage)
            {
                // When the external order list is showing, it adds and redraws the new order.
                try
                {
                    (App.MainViewModel.CurrentPage as ExternOrderListPage).AddAndRefresh();
                }
                catch (Exception ex)
                {
                    Common.MakeLog.MakeLogString("externOrderListPage.AddAndRefresh Error" + ex.ToString());
                }
            }
            else if (App.MainViewModel.CurrentPage is SalesCondition)
            {
                try
                {
                    var salesCondition = (App.MainViewModel.CurrentPage as SalesCondition);
                    salesCondition.ReSetTab();
                    // On the sales page, the external flag is set only when the external summary
                    // tab is not selected.
                    if (!(salesCondition.rbExternalOrderSummary.IsSelected))
                    {
                        PosMain.Instance().ExternOrderBoolSetting(true);
                    }
                }
                catch (Exception ex)
                {
                    Common.MakeLog.MakeLogString(" externOrderListPage.ReSetTab Error" + ex.ToString());
                }
            }
            else
            {
                // On any other page, only the flag is set.
                PosMain.Instance().ExternOrderBoolSetting(true);
            }
        }

        // 상태값 변경
        public void UpdateExternOrderStatus(int exorderseq, string companyname, int status)
        {

            // Updates the status by sequence and company, then refreshes the list if it is
            // showing.
            SQLite.Instance().DaoExternOrder.UdateExternOrderStatus(exorderseq, companyname, status);
            if (App.MainViewModel.CurrentPage is ExternOrderListPage)
            {
                try
                {
                    (App.MainViewModel.CurrentPage as ExternOrderListPage).GetExternOrderList();
                }
                catch (Exception ex)
                {
                    Common.MakeLog.MakeLogString("externOrderListPage.AddAndRefresh Error" + ex.ToString());
                }
            }
        }

        public void UpadateExternOrderDataByOrderCode(string exordercode, int status) // 주문번호
        {
            // Updates the status by external order code, then refreshes the list if it is showing.
            SQLite.Instance().DaoExternOrder.UdateExternOrderStatusByOrderCode(exordercode, status);
            if (App.MainViewModel.CurrentPage is ExternOrderListPage)
            {
                try
                {
                    (App.MainViewModel.CurrentPage as ExternOrderListPage).GetExternOrderList();
                }
                catch (Exception ex)
                {
                    Common.MakeLog.MakeLogString("externOrderListPage.AddAndRefresh Error" + ex.ToString());
                }
            }
        }

        public void UpadateExternOrderDataByDeliveryNum(string deliverynum, int status) // 배달건 번호 
        {
            // Updates the status by delivery number, then refreshes the list if it is showing.
            SQLite.Instance().DaoExternOrder.UdateExternOrderStatusByDeliveryNum(deliverynum, status);
            if (App.MainViewModel.CurrentPage is ExternOrderListPage)
            {
                try
                {
                    (App.MainViewModel.CurrentPage as ExternOrderListPage).GetExternOrderList();
                }
                catch (Exception ex)
                {
                    Common.MakeLog.MakeLogString("externOrderListPage.AddAndRefresh Error" + ex.ToString());
                }
            }
        }


        #endregion

        #region Barcode handling



        public bool CheckTextFocused()
        {
            // True when tbInput has focus, or when the visible cash, complex or partial payment
            // control reports its own input as active.
            if (tbInput.IsFocused)
            {
                return true;
            }
            // Only the control in the currently shown panel is asked.
            if (IsShowSalesSub && SalesSubContent is UCPay_Cash)
            {
                if (((UCPay_Cash)SalesSubContent).ReturnBoolValue())
                    return true;
            }
            else if (IsShowSalesComplex && SalesComplexContent is UCPay_Complex)
            {
                if (((UCPay_Complex)SalesComplexContent).ReturnBoolValue())
                    return true;
            }
            else if (IsShowSalesComplex && SalesComplexContent is UCPay_SubPay)
            {
                if (((UCPay_SubPay)SalesComplexContent).ReturnBoolValue())
                    return true;
            }

            return false;
        }
        #endregion


        public bool isNowPaying()
        {
            // Any of the sub, complex or receipt search panels counts as paying. The discount
            // panel does not.
            if (this.IsShowSalesSub || this.IsShowSalesComplex || this.IsShowReceiptSearch)
            {
                return true;
            }
            return false;
        }
    }
}
