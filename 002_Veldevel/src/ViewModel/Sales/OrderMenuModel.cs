/*
 * Models one menu button and one order line for a WPF sales screen, carrying item identity, price,
 * quantity, discount and remark data, grid placement and lazily built commands. Every command
 * handler ends in ItemClickAction, a callback the owning screen supplies, which receives either
 * this instance or the command parameter. Scroll buttons record their direction in IsPageNavi
 * before calling it. Price and TotalPrice add OptionTotalPrice times Quantity when assigned, so
 * those two must be set first for options to count. Chosen options are kept as JSON text in
 * SelectedOptionList, which ToOrderMenuModel parses back into models.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Veldevel.Common;
using Veldevel.Views.Pages;
using Newtonsoft.Json;


namespace Veldevel.ViewModel.Sales
{
    public class OrderMenuModel : INotifyPropertyChanged
    {
        private OrderMenuType _menuType;
        private SalesRemark _productType;
        private int _itemId;
        private string _itemName;
        private string _itemNameTemp;
        private int _price;
        private int _totalprice;
        private int _Optiontotalprice;
        /// <summary>
        /// Starts at 1 so a new line counts once, and the Price and TotalPrice setters multiply
        /// option prices by 1 until Quantity is changed.
        /// </summary>
        private int _quantity = 1;
        private int _cost;
        private int _discount;
        private int _discountper;
        private string _remark;
        private string _menurequest;
        private int _necessarycount;
        private int _category;
        private int _rowIndex;
        private int _columnIndex;
        /// <summary>
        /// Column and row spans default to 1, so an item that is never placed occupies a single
        /// grid cell.
        /// </summary>
        private int _columnSpan = 1;
        private int _rowSpan = 1;
        /// <summary>
        /// Used as the group name when none is assigned. ToString prints it as the option field.
        /// </summary>
        private string _optionGroupName = "defaultGroup";
        private ICommand _optionCheckedCmd;
        private ICommand _paymentCmd;
        private ICommand _categoryCmd;
        private ICommand _leftScrollCmd;
        private ICommand _rightScrollCmd;
        private ICommand _mouseDownCmd;
        private ICommand _mouseUpCmd;
        private ICommand _clickCancelCmd;
        private bool _isMouseDown = false;
        private bool _isPageNavi = false;
        /// <summary>
        /// These are public fields, so code that writes them directly skips the Payorderseq
        /// setter's notification. PrintRowSeq never notifies either way.
        /// </summary>
        public string _payorderseq = "";
        public int _printRowSeq = 0;
        /// <summary>
        /// Looked up through Application.Current at construction, so every instance, copies and
        /// deserialized ones included, needs a running WPF application that defines this resource
        /// key. FindResource throws when the key is missing.
        /// </summary>
        private System.Windows.Style _paymentButtonStyle = (System.Windows.Style)Application.Current.FindResource("DarkGrayButtonStyle");
        private string _iconSource;
        private bool _defaultCategory;
        private ProductModel _productItem;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the null check keeps an unbound
        /// instance from throwing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public OrderMenuModel()
        {
        }

        /// <summary>
        /// Copies the order-line data from another instance. ProductItem is shared by reference, so
        /// edits to its options show in both instances. ItemNameTemp, grid placement, IconSource,
        /// IsOptionChecked, SoldoutFlag, ItemClickAction and the cached commands are not copied and
        /// keep their defaults.
        /// </summary>
        public OrderMenuModel(OrderMenuModel smm)
        {
            PrintRowSeq = smm.PrintRowSeq;
            ItemID = smm.ItemID;
            ItemName = smm.ItemName;
            Price = smm.Price;
            Quantity = smm.Quantity;
            Cost = smm.Cost;
            TotalPrice = smm.TotalPrice;
            Discount = smm.Discount;
            Category = smm.Category;
            SelectedOptionList = smm.SelectedOptionList;
            // Must stay after the Price and TotalPrice assignments. While OptionTotalPrice is
            // still 0 those setters add nothing, so a source Price of 4000 arrives as 4000. Moving
            // this line earlier would add the option total to the copied prices a second time.
            OptionTotalPrice = smm.OptionTotalPrice;
            ProductItem = smm.ProductItem;
            Remark = smm.Remark;
            DiscountPer = smm.DiscountPer;
            MenuType = smm.MenuType;
            Payorderseq = smm.Payorderseq;
            MenuRequest = smm.MenuRequest;
        }

        /// <summary>
        /// Returns a fresh copy through the copy constructor, so a list entry keeps its own price,
        /// quantity and remark when this instance changes later, while still sharing ProductItem.
        /// </summary>
        public OrderMenuModel toListItem()
        {
            return new OrderMenuModel(this);
        }
        /// <summary>
        /// Builds a single comma-separated line of key fields. Amounts appear unformatted, and null
        /// strings appear as empty text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("itemId: {0}", _itemId));
            builder.Append(", itemName: " + _itemName);
            builder.Append(string.Format(", cost: {0}", _cost));
            builder.Append(string.Format(", discount: {0}", _discount));
            builder.Append(", remark: " + _remark);
            builder.Append(", option: " + OptionGroupName);
            builder.Append(string.Format(", category: {0}", _category));
            builder.Append(string.Format(", checked: {0}", IsOptionChecked));
            builder.Append(string.Format(", soldoutflag: {0}", SoldoutFlag));
            builder.Append(", payorderseq: " + _payorderseq);
            builder.Append(", menurequest: " + _menurequest);

            return builder.ToString();
        }

        /// <summary>
        /// Plain auto-properties: changing them raises no PropertyChanged, so bound controls see a
        /// new value only when they read it again.
        /// </summary>
        public bool IsOptionChecked { get; set; }
        public bool SoldoutFlag { get; set; }

        public OrderMenuType MenuType
        {
            get { return _menuType; }
            set
            {
                _menuType = value;
                OnPropertyChanged("MenuType");
            }
        }
        public SalesRemark ProductType
        {
            get { return _productType; }
            set
            {
                _productType = value;
                OnPropertyChanged("ProductType");
            }
        }
        /// <summary>
        /// Unlike most setters here, ItemID raises no change notification.
        /// </summary>
        public int ItemID
        {
            get { return _itemId; }
            set
            {
                _itemId = value;
            }
        }
        public string ItemName
        {
            get { return _itemName; }
            set
            {
                _itemName = value;
                OnPropertyChanged("ItemName");
            }
        }
        public string ItemNameTemp
        {
            get { return _itemNameTemp; }
            set
            {
                _itemNameTemp = value;
                OnPropertyChanged("ItemNameTemp");
            }
        }
        /// <summary>
        /// Stores the assigned amount plus OptionTotalPrice multiplied by the current Quantity. For
        /// example, with OptionTotalPrice 500 and Quantity 2, assigning 3000 stores 4000. The
        /// getter returns that combined figure, so Price = Price adds the options again and 4000
        /// becomes 5000. PriceText is announced as well because it is derived from the same field.
        /// </summary>
        public int Price
        {
            get { return _price; }
            set
            {
                _price = value + _Optiontotalprice * this.Quantity;
                OnPropertyChanged("Price");
                OnPropertyChanged("PriceText");
            }
        }
        /// <summary>
        /// Follows the same rule as Price: assigning 6000 with OptionTotalPrice 500 and Quantity 2
        /// stores 7000. Assigning back the value that was read counts the options twice.
        /// </summary>
        public int TotalPrice
        {
            get { return _totalprice; }
            set
            {
                _totalprice = value + _Optiontotalprice * this.Quantity;
                OnPropertyChanged("TotalPrice");
            }
        }
        /// <summary>
        /// Only stores the per-unit option total. Price and TotalPrice are not recomputed until
        /// they are assigned again.
        /// </summary>
        public int OptionTotalPrice
        {
            get { return _Optiontotalprice; }
            set
            {
                _Optiontotalprice = value;
                OnPropertyChanged("OptionTotalPrice");
            }
        }

        /// <summary>
        /// The #,# pattern prints nothing for zero, so 0 is returned explicitly. Any other value,
        /// negative included, gets the current culture's group separators: under a comma-grouping
        /// culture 12345 becomes 12,345 and -1500 becomes -1,500.
        /// </summary>
        public string PriceText
        {
            get
            {
                if (_price != 0)
                {
                    return string.Format(string.Format("{0:#,#}", _price));
                }
                return "0";
            }
        }
        /// <summary>
        /// Changing Quantity alone does not rescale Price or TotalPrice; the new count only affects
        /// the next assignment to them.
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                OnPropertyChanged("Quantity");
            }
        }
        public int Cost
        {
            get { return _cost; }
            set
            {
                _cost = value;
                OnPropertyChanged("Cost");
                OnPropertyChanged("CostText");
            }
        }
        /// <summary>
        /// Formatted like PriceText: zero shows as 0 and other amounts get group separators.
        /// </summary>
        public string CostText
        {
            get
            {
                if (_cost != 0)
                {
                    return string.Format(string.Format("{0:#,#}", _cost));
                }
                return "0";
            }
        }
        public int Discount
        {
            get { return _discount; }
            set
            {
                _discount = value;
                OnPropertyChanged("Discount");
            }
        }
        public int DiscountPer
        {
            get { return _discountper; }
            set
            {
                _discountper = value;
                OnPropertyChanged("DiscountPer");
            }
        }
        public string Remark
        {
            get { return _remark; }
            set
            {
                _remark = value;
                OnPropertyChanged("Remark");
            }
        }

        public int Category
        {
            get { return _category; }
            set
            {
                _category = value;
                OnPropertyChanged("Category");
            }
        }

        public int PrintRowSeq
        {
            get { return _printRowSeq; }
            set { _printRowSeq = value; }
        }

        /// <summary>
        /// ProductItem creates an empty ProductModel on first read, so this check never sees a null
        /// ProductItem. The answer comes from that model's Options count.
        /// </summary>
        public bool HasOption {
            get
            {
                return ProductItem.Options.Count > 0;
            }
        }

        public string Payorderseq
        {
            get { return _payorderseq; }
            set
            {
                _payorderseq = value;
                OnPropertyChanged("Payorderseq");
            }
        }

        /// <summary>
        /// MenuRequest and NecessaryCount store their values without any change notification.
        /// </summary>
        public string MenuRequest
        {
            get { return _menurequest; }
            set
            {
                _menurequest = value;
            }
        }

        public int NecessaryCount
        {
            get { return _necessarycount; }
            set { _necessarycount = value; }
        }

        /// <summary>
        /// Starts as the DarkGrayButtonStyle resource. Replacing it notifies the bound buttons.
        /// </summary>
        public System.Windows.Style PaymentButtonStyle
        {
            get { return _paymentButtonStyle; }
            set
            {
                _paymentButtonStyle = value;
                OnPropertyChanged("PaymentButtonStyle");
            }
        }

        public string IconSource
        {
            get { return _iconSource; }
            set
            {
                _iconSource = value;
                OnPropertyChanged("IconSource");
            }
        }

        /// <summary>
        /// Evaluated from IconSource on every read and true for any non-empty path. The IconSource
        /// setter announces only IconSource, not HasIcon.
        /// </summary>
        public bool HasIcon
        {
            get { return !String.IsNullOrEmpty(this.IconSource); }
        }

        public bool DefaultCategory
        {
            get { return _defaultCategory; }
            set
            {
                _defaultCategory = value;
                OnPropertyChanged("DefaultCategory");
            }
        }

        public string OptionGroupName
        {
            get { return _optionGroupName; }
            set
            {
                _optionGroupName = value;
                OnPropertyChanged("OptionGroupName");
            }
        }
        public int ColumnIndex
        {
            get { return _columnIndex; }
            set
            {
                _columnIndex = value;
                OnPropertyChanged("ColumnIndex");
            }
        }
        public int RowIndex
        {
            get { return _rowIndex; }
            set
            {
                _rowIndex = value;
                OnPropertyChanged("RowIndex");
            }
        }

        public int ColumnSpan
        {
            get { return _columnSpan; }
            set
            {
                _columnSpan = value;
                OnPropertyChanged("ColumnSpan");
            }
        }

        public int RowSpan
        {
            get { return _rowSpan; }
            set
            {
                _rowSpan = value;
                OnPropertyChanged("RowSpan");
            }
        }

        /// <summary>
        /// Each command is created on first read and cached in its field, and the setter replaces
        /// the cached instance. Handlers that take the command parameter use RelayCommand;
        /// parameterless ones use RelayCommand2.
        /// </summary>
        public ICommand CommandOptionChecked
        {
            get
            {
                return _optionCheckedCmd ?? (_optionCheckedCmd = new RelayCommand(OptionCheckedCommand));
            }
            set { _optionCheckedCmd = value; }
        }

        public ICommand CommandPayment
        {
            get
            {
                return _paymentCmd ?? (_paymentCmd = new RelayCommand(PaymentCommand));
            }
            set { _paymentCmd = value; }
        }
        
        public ICommand CommandCategorySelected
        {
            get
            {
                return _categoryCmd ?? (_categoryCmd = new RelayCommand(CategorySelectedCommand));
            }
            set { _categoryCmd = value; }
        }
        public ICommand CommandLeftScroll
        {
            get
            {
                return _leftScrollCmd ?? (_leftScrollCmd = new RelayCommand2(LeftScrollCommand));
            }
            set { _leftScrollCmd = value; }
        }

        public ICommand CommandRightScroll
        {
            get
            {
                return _rightScrollCmd ?? (_rightScrollCmd = new RelayCommand2(RightScrollCommand));
            }
            set { _rightScrollCmd = value; }
        }
        /// <summary>
        /// Shares _leftScrollCmd with CommandLeftScroll, so whichever getter runs first decides
        /// which handler is cached, and the other getter returns that same command. Both handlers
        /// set IsPageNavi to false and call ItemClickAction, so the effect is the same either way.
        /// </summary>
        public ICommand CommandCategoryLeftScroll
        {
            get
            {
                return _leftScrollCmd ?? (_leftScrollCmd = new RelayCommand2(CategoryLeftScrollCommand));
            }
            set { _leftScrollCmd = value; }
        }

        /// <summary>
        /// Shares _rightScrollCmd with CommandRightScroll in the same way; both of these handlers
        /// set IsPageNavi to true.
        /// </summary>
        public ICommand CommandCategoryRightScroll
        {
            get
            {
                return _rightScrollCmd ?? (_rightScrollCmd = new RelayCommand2(CategoryRightScrollCommand));
            }
            set { _rightScrollCmd = value; }
        }

        /// <summary>
        /// The mouse commands have no setters, so their cached instances cannot be replaced from
        /// outside.
        /// </summary>
        public ICommand CommandMouseDown
        {
            get
            {
                return _mouseDownCmd ?? (_mouseDownCmd = new RelayCommand2(MouseDownCommand));
            }
        }

        public ICommand CommandMouseUp
        {
            get
            {
                return _mouseUpCmd ?? (_mouseUpCmd = new RelayCommand2(MouseUpCommand));
            }
        }
        public ICommand CommandClickCancel
        {
            get
            {
                return _clickCancelCmd ?? (_clickCancelCmd = new RelayCommand2(ClickCancelCommand));
            }
        }

        public bool IsMouseDown
        {
            get
            {
                return _isMouseDown;
            }
            set
            {
                _isMouseDown = value;
                OnPropertyChanged("IsMouseDown");
            }
        }
        public bool IsPageNavi
        {
            get
            {
                return _isPageNavi;
            }
            set
            {
                _isPageNavi = value;
                OnPropertyChanged("IsPageNavi");
            }
        }

        /// <summary>
        /// Callback supplied by the owner and invoked by every command handler. The scroll handlers
        /// call it without a null check, so it must be set before those buttons are used.
        /// </summary>
        public Action<OrderMenuModel> ItemClickAction
        {
            get;
            set;
        }

        /// <summary>
        /// Creates an empty ProductModel whenever the field is null, so the getter never returns
        /// null, even after null is assigned. That late creation raises no ProductItem
        /// notification.
        /// </summary>
        public ProductModel ProductItem
        {
            get { return _productItem ?? (_productItem = new ProductModel()); }
            set
            {
                _productItem = value;
                OnPropertyChanged("ProductItem");
            }
        }

        /// <summary>
        /// Left handlers clear IsPageNavi and right handlers set it before passing this instance to
        /// ItemClickAction, which lets one callback tell the two directions apart.
        /// </summary>
        private void LeftScrollCommand()
        {
            IsPageNavi = false;
            this.ItemClickAction(this);
        }

        private void RightScrollCommand()
        {
            IsPageNavi = true;
            this.ItemClickAction(this);
        }
        private void CategoryLeftScrollCommand()
        {
            IsPageNavi = false;
            this.ItemClickAction(this);
        }

        private void CategoryRightScrollCommand()
        {
            IsPageNavi = true;
            this.ItemClickAction(this);
        }

        /// <summary>
        /// Only marks the press. The click itself is delivered on release, in MouseUpCommand.
        /// </summary>
        private void MouseDownCommand()
        {
            IsMouseDown = true;
        }

        /// <summary>
        /// The release clears the pressed state and then fires ItemClickAction with this instance.
        /// When no callback is set, the call is skipped.
        /// </summary>
        private void MouseUpCommand()
        {
            IsMouseDown = false;
            if (this.ItemClickAction != null)
            {
                this.ItemClickAction(this);
            }
        }
        /// <summary>
        /// The cancel path clears the pressed state without calling ItemClickAction, so a cancelled
        /// press produces no click.
        /// </summary>
        private void ClickCancelCommand()
        {
            IsMouseDown = false;
        }
        /// <summary>
        /// Forwards the command parameter, not this instance. A parameter that is not an
        /// OrderMenuModel reaches the callback as null through the as cast.
        /// </summary>
        private void CategorySelectedCommand(object sender)
        {
            if (this.ItemClickAction != null)
            {
                this.ItemClickAction(sender as OrderMenuModel);
            }
        }

        private void PaymentCommand(object sender)
        {
            if (this.ItemClickAction != null)
            {
                this.ItemClickAction(sender as OrderMenuModel);
            }
        }

        private void OptionCheckedCommand(object sender)
        {
            if (this.ItemClickAction != null)
            {
                this.ItemClickAction(sender as OrderMenuModel);
            }
        }

        /// <summary>
        /// Holds the JSON text of the chosen option lines. It starts as an empty string, which
        /// ToOrderMenuModel treats as no options.
        /// </summary>
        public string SelectedOptionList
        {
            get { return _selectedOptionList; }
            set
            {
                _selectedOptionList = value;
                OnPropertyChanged("SelectedOptionList");
            }
        }
        private string _selectedOptionList = String.Empty;

        /// <summary>
        /// Parses SelectedOptionList into a new collection of OrderMenuModel items, using
        /// CustomContractResolver. Malformed JSON makes DeserializeObject throw, and nothing here
        /// catches it.
        /// </summary>
        public ObservableCollection<OrderMenuModel> ToOrderMenuModel()
        {
            // SelectedOptionList에 있는 Json을 List로 변환 후 반환
            var resolver = new Veldevel.Views.Pages.CustomContractResolver();
            var settings = new JsonSerializerSettings();
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            settings.ContractResolver = resolver;
            // Null or empty text returns a new empty collection without calling the deserializer.
            if (!String.IsNullOrEmpty(this.SelectedOptionList))
            {
                ObservableCollection<OrderMenuModel> rtnCollection = JsonConvert.DeserializeObject<ObservableCollection<OrderMenuModel>>(this.SelectedOptionList, settings);
                return rtnCollection;
            }
            else
            {
                return new ObservableCollection<OrderMenuModel>();
            }
        }

        /// <summary>
        /// Sets Remark from the line's state. A line whose TotalPrice equals its Discount is marked
        /// 서비스, and a zero-quantity line is marked 취소. TotalPrice 0 with Discount 0 also counts as
        /// equal. When neither condition holds, Remark keeps its previous value.
        /// </summary>
        public void MakeRemark()
        {
            if (this.TotalPrice == this.Discount)
            {
                this.Remark = "서비스";
            }
            // Runs second, so it overrides the first label: TotalPrice 5000, Discount 5000 and
            // Quantity 0 end with 취소.
            if (this.Quantity == 0)
            {
                this.Remark = "취소";
            }
        }

    }
}
