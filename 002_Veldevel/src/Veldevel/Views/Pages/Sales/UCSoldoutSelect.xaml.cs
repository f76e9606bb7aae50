/*
 * Lets the user mark products and product options as sold out or back on sale. The constructor
 * binds the control to itself, loads the non-deleted categories and the full option tree from the
 * local SQLite store, and preselects the first category name; products are loaded by the category
 * combo's SelectionChanged handler. btnSoldout_Click writes the chosen flag to the database and
 * copies it onto matching items held by App.OrderPage. It then uploads the changed rows through
 * ServerAPIHandler, refreshes the order page's current category and navigates back. The scroll
 * handlers keep the up/down button flags in step with each ListBox's ScrollViewer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;

using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.Database;
using Veldevel.Common;
using Veldevel.ServerAPI;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// 상품 규격/옵션 품절 선택 유저컨트롤
    /// </summary>
    public partial class UCSoldoutSelect : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by the property setters; the XAML bindings resolve against this control because
        /// the constructor sets DataContext to this.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) => this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        #region 상품 관련

        /// <summary>
        /// Built by GetCategoryList in the same loop and order as CategoryNames, so after the first
        /// load index i means the same category in both; cbCategory's SelectedIndex is used
        /// directly as an index into this list.
        /// </summary>
        private ObservableCollection<CategoryModel> _categoryList;
        public ObservableCollection<CategoryModel> CategoryList
        {
            get { return _categoryList; }
            set
            {
                _categoryList = value;
                OnPropertyChanged("CategoryList");
            }
        }

        private ObservableCollection<string> _categoryNames;
        public ObservableCollection<string> CategoryNames
        {
            get { return _categoryNames; }
            set
            {
                _categoryNames = value;
                OnPropertyChanged("CategoryNames");
            }
        }

        private string _categoryName;
        public string CategoryName
        {
            get { return _categoryName; }
            set
            {
                _categoryName = value;
                OnPropertyChanged("CategoryName");
            }
        }

        private ObservableCollection<ProductModel> _productList;
        public ObservableCollection<ProductModel> ProductList
        {
            get { return _productList; }
            set
            {
                _productList = value;
                OnPropertyChanged("ProductList");
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the value changes, while
        /// CanProductScrollDown raises it on every set.
        /// </summary>
        private bool _canProductScrollUp;
        public bool CanProductScrollUp
        {
            get { return _canProductScrollUp; }
            set
            {
                if (_canProductScrollUp != value)
                {
                    _canProductScrollUp = value;
                    OnPropertyChanged("CanProductScrollUp");
                }
            }
        }

        private bool _canProductScrollDown;
        public bool CanProductScrollDown
        {
            get { return _canProductScrollDown; }
            set
            {
                _canProductScrollDown = value;
                OnPropertyChanged("CanProductScrollDown");
            }
        }

        #endregion

        /// <summary>
        /// 상품 옵션 관련
        /// </summary>
        private ObservableCollection<OrderMenuModel> _optionList;
        /// <summary>
        /// A flat list shown in lbOption: one header row per option followed by one row per option
        /// detail, built by GetOptionList from AllOptionList.
        /// </summary>
        public ObservableCollection<OrderMenuModel> OptionList
        {
            get { return _optionList; }
            set
            {
                _optionList = value;
                OnPropertyChanged("OptionList");
            }
        }

        /// <summary>
        /// The nested option models (each with its OptionDetails) loaded from the database;
        /// btnSoldout_Click searches here for the model that matches a selected flat row.
        /// </summary>
        private ObservableCollection<ProductOptionModel> _alloptionList;
        public ObservableCollection<ProductOptionModel> AllOptionList
        {
            get { return _alloptionList; }
            set
            {
                _alloptionList = value;
                OnPropertyChanged("AllOptionList");
            }
        }

        private bool _canOptionScrollUp;
        public bool CanOptionScrollUp
        {
            get { return _canOptionScrollUp; }
            set
            {
                if (_canOptionScrollUp != value)
                {
                    _canOptionScrollUp = value;
                    OnPropertyChanged("CanOptionScrollUp");
                }
            }
        }
        
        private bool _canOptionScrollDown;
        public bool CanOptionScrollDown
        {
            get { return _canOptionScrollDown; }
            set
            {
                _canOptionScrollDown = value;
                OnPropertyChanged("CanOptionScrollDown");
            }
        }

        public UCSoldoutSelect()
        {
            InitializeComponent();

            // Needed before the collections are assigned so that the bindings see these properties
            // and their change notifications.
            this.DataContext = this;

            // These collections must exist before GetCategoryList runs, because it reads Count and
            // calls Add on them; OptionList is created inside GetOptionList instead.
            CategoryList = new ObservableCollection<CategoryModel>();
            CategoryNames = new ObservableCollection<string>();
            ProductList = new ObservableCollection<ProductModel>();

            GetCategoryList();
            GetOptionList();            
            
            //상품 리스트에서 이용하는 콤보박스는 카테고리리스트 컬렉션에 다시 바인딩해야하므로 BindingContext 사용하지 않음
            if (CategoryNames.Count > 0)
            {
                // With no categories nothing is selected, and the product list stays empty.
                CategoryName = CategoryNames[0];
            }
        }

        public void GetCategoryList()
        {
            List<Database.Model.Category> categorylist = null;

            // A null or empty result leaves CategoryList empty after the clear below.
            categorylist = SQLite.Instance().DaoCategory.GetNotDeleteCategoryInfo();

            if (CategoryList.Count > 0)
            {
                CategoryList.Clear();
            }

            if ((categorylist != null) && (categorylist.Count > 0))
            {
                foreach (Database.Model.Category item in categorylist)
                {
                    CategoryModel category = new CategoryModel()
                    {
                        CategorySeq = item.CategorySeq,
                        CategoryCode = item.CategoryCode,
                        CategoryName = item.CategoryName,
                        CategorySort = item.CategorySort,
                        AddDate = item.Add_date,
                        ModDate = item.Mod_date,
                        UseFlag = item.Useflag,
                        DeleteFlag = item.Deleteflag,
                    };

                    CategoryList.Add(category);
                    CategoryNames.Add(item.CategoryName);
                }
            }
        }

        private void cbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //카테고리 변경에 따른, 상품 리스트 업데이트
            GetProductList(CategoryList[cbCategory.SelectedIndex]);
        }

        /// <summary>
        /// Queries the non-deleted products of the given category and rebuilds ProductList in place
        /// (Clear then Add), so the bound ListBox keeps the same collection instance. A null or
        /// empty result leaves the list empty.
        /// </summary>
        public void GetProductList(CategoryModel categoryModel)
        {
            List<Database.Model.Product> productlist = null;

            productlist = SQLite.Instance().DaoProduct.GetNotDeleteCategoryProductInfo(categoryModel);

            if (ProductList.Count > 0)
            {
                ProductList.Clear();
            }

            if ((productlist != null) && (productlist.Count > 0))
            {
                foreach (Database.Model.Product item in productlist)
                {
                    ProductModel productmodel = new ProductModel()
                    {
                        ProductSeq = item.ProductSeq,
                        CategorySeq = item.CategorySeq,
                        CategoryCode = item.CategoryCode,
                        ProductCode = item.ProductCode,
                        ProductName = item.ProductName,
                        ProductPrice = item.ProductPrice,
                        TaxStatus = item.TaxStatus,
                        ProductSort = item.ProductSort,
                        AddDate = item.Add_date,
                        ModDate = item.Mod_date,
                        UseFlag = item.Useflag,
                        SoldoutFlag = item.Soldoutflag,
                        DeleteFlag = item.Deleteflag,
                    };
                    ProductList.Add(productmodel);
                }
            }
        }

        /// <summary>
        /// Example: ExtentHeight 20 and ViewportHeight 8 give ScrollableHeight 12. At offset 0, up
        /// is false and down is true. At offset 5, 8 + 5 = 13 &lt; 20, so both are true. At offset
        /// 12, 8 + 12 = 20 is not below 20, so down is false. When everything fits,
        /// ScrollableHeight is 0 and both are false. The event's OriginalSource is expected to be a
        /// ScrollViewer.
        /// </summary>
        private void ProductList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanProductScrollUp = true;
                    if ((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
                    {
                        CanProductScrollDown = true;
                    }
                    else
                    {
                        CanProductScrollDown = false;
                    }
                }
                else
                {
                    CanProductScrollUp = false;
                    CanProductScrollDown = true;
                }
            }
            else
            {
                CanProductScrollDown = false;
                CanProductScrollUp = false;
            }
        }

        /// <summary>
        /// Finds the ListBox's inner ScrollViewer in the visual tree and moves it one unit up in
        /// the viewer's own units. Nothing happens if no ScrollViewer is found, for example before
        /// the template is applied.
        /// </summary>
        private void ProductList_ScrollUp(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbProduct, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void ProductList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbProduct, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// 품절여부 '예'/'해제'버튼 화면 및 DB 반영
        /// </summary>
        private void btnSoldout_Click(object sender, RoutedEventArgs e)
        {
            // Handles only buttons whose name starts with "btnProduct". The button named
            // "btnProductSoldout" sets the flag to 1, and any other btnProduct button sets it to
            // 0.
            if (lbProduct.SelectedItems.Count > 0 && (sender as Button).Name.StartsWith("btnProduct"))
            {
                Button button = sender as Button;
                // Collects the updated rows so that they are uploaded in a single call after the
                // loop.
                List<Database.Model.Product> prodcutUploadList = new List<Database.Model.Product>();
                foreach (ProductModel item in lbProduct.SelectedItems)
                {
                    //누른 버튼에 따라 상품품절값 설정
                    item.SoldoutFlag = button.Name == "btnProductSoldout" ? 1 : 0;

                    //DB 업데이트
                    Database.Model.Product product = SQLite.Instance().DaoProduct.UdateProductInfo(item).FirstOrDefault();
                    // Keeps the first row returned by the update; if the update returns none,
                    // FirstOrDefault adds null to the upload list.
                    prodcutUploadList.Add(product);

                    //Order 주문 화면에 대한 View Update
                    var orders = App.OrderPage._productData.Where(x => x.ItemID == item.ProductSeq).ToList();
                    // Both the order page's _productData and its ProductItems are matched on
                    // ItemID equal to ProductSeq, so the order screen shows the new state without
                    // a reload.
                    var orderMenus = App.OrderPage.ProductItems.Where(x => x.ItemID == item.ProductSeq).ToList();
                    if (orders != null && orders.Count > 0)
                    {
                        foreach (OrderMenuModel o in orders)
                        {
                            // The database keeps the flag as 1 or 0, while the order models keep
                            // it as a bool.
                            o.SoldoutFlag = item.SoldoutFlag == 1 ? true : false;
                        }
                    }

                    if (orderMenus != null && orderMenus.Count > 0)
                    {
                        foreach (OrderMenuModel o in orderMenus)
                        {
                            o.SoldoutFlag = item.SoldoutFlag == 1 ? true : false;
                        }
                    }
                }

                //품절 상품 업로드 
                ServerAPIHandler.UploadPOSProductTable(prodcutUploadList);

                //상품 리스트 업데이트
                GetProductList(CategoryList[cbCategory.SelectedIndex]);

                //선택 해제
                lbProduct.SelectedItems.Clear();
            }

            // Handles only buttons whose name starts with "btnOption", so a single click runs at
            // most one of the two branches. The order page refresh and BackCommand after this
            // block run on every click, even when nothing was selected.
            if (lbOption.SelectedItems.Count > 0 && (sender as Button).Name.StartsWith("btnOption"))
            {
                Button button = sender as Button;
                List<Database.Model.ProductOptionDetail> optionUploadList = new List<Database.Model.ProductOptionDetail>();
                // A selected row's ItemID holds an OptionSeq for header rows and an
                // OptionDetailSeq for detail rows. The ID alone does not tell which kind of row it
                // is, so each lookup also matches the name, and both lookups are tried for every
                // row.
                foreach (OrderMenuModel item in lbOption.SelectedItems)
                {
                    //누른 버튼에 따라 옵션 품절여부 설정
                    var soldOutFlag = button.Name == "btnOptionSoldout" ? 1 : 0;

                    #region OptionDetail Soldout

                    //옵션상품 부분
                    var optionDetailData = AllOptionList.SelectMany(option => option.OptionDetails).FirstOrDefault(detail => detail.OptionDetailSeq == item.ItemID && detail.OptionDetailName == item.ItemName);

                    var optionData = AllOptionList.FirstOrDefault(option => option.OptionSeq == item.ItemID && option.OptionName == item.ItemName);

                    // Detail path: sets the in-memory flag, saves it, reads the saved row back for
                    // upload, then sets the same flag on matching details inside the options of
                    // every order page item.
                    if (optionDetailData != null)
                    {
                        optionDetailData.OptiondetailSoldoutFlag = soldOutFlag;

                        //DB 업데이트
                        SQLite.Instance().DaoOptionDetail.UdateProductOptionDetailInfo(optionDetailData);

                        //서버 업로드 대상에 추가
                        Database.Model.ProductOptionDetail optionDetail = SQLite.Instance().DaoOptionDetail.SelectOptionDetailSeq(optionDetailData.OptionDetailSeq);
                        // The row is read back by OptionDetailSeq after the update, so the upload
                        // carries what the database now holds.
                        optionUploadList.Add(optionDetail);

                        //Order 주문 화면에 대한 View Update
                        //장바구니로 이동된 경우 장바구니 옵션상품 품절상태 반영
                        var orderMenusOptionItemList = App.OrderPage._productData.SelectMany(order => order.ProductItem.Options.SelectMany(option => option.OptionDetails)).Where(detail => detail.OptionDetailSeq == item.ItemID && detail.OptionDetailName == item.ItemName).ToList();
                        if (orderMenusOptionItemList != null && orderMenusOptionItemList.Count > 0)
                        {
                            foreach (ProductOptionDetailModel detail in orderMenusOptionItemList)
                            {
                                detail.OptiondetailSoldoutFlag = soldOutFlag;
                            }
                        }
                    }

                    #endregion

                    #region Option Soldout

                    // Header path: the flag is saved locally and copied to matching options in the
                    // order items, but it is not added to optionUploadList; only detail rows go
                    // into the upload.
                    if (optionData != null)
                    {
                        optionData.OptionSoldoutFlag = soldOutFlag;

                        //DB 업데이트
                        SQLite.Instance().DaoOption.UdateProductOptionInfo(optionData);

                        //Order 주문 화면에 대한 View Update
                        //장바구니로 이동된 경우 장바구니 옵션상품 품절상태 반영
                        var orderMenusOptions = App.OrderPage._productData.SelectMany(order => order.ProductItem.Options).Where(detail => detail.OptionSeq == item.ItemID && detail.OptionName == item.ItemName).ToList();
                        if (orderMenusOptions != null && orderMenusOptions.Count > 0)
                        {
                            foreach (ProductOptionModel detail in orderMenusOptions)
                            {
                                detail.OptionSoldoutFlag = soldOutFlag;
                            }
                        }
                    }

                    #endregion
                }

                //품절 상태가 변경된 옵션상품 업로드
                ServerAPIHandler.UploadPOSOptiondetailTable(null, optionUploadList);

                //선택 해제
                lbOption.SelectedItems.Clear();
            }

            //상품 리스트 업데이트
            App.OrderPage.CategoryItemSelected(App.OrderPage._selectedCategory, false);

            // Called after the category refresh so the order page already shows the new sold-out
            // states when it returns.
            App.OrderPage.BackCommand();
        }

        /// <summary>
        /// Reuses the existing OptionList instance, so bindings stay attached, but replaces
        /// AllOptionList with a fresh query result each time.
        /// </summary>
        public void GetOptionList()
        {
            //제품 전체 옵션 리스트
            if (OptionList == null)
            {
                OptionList = new ObservableCollection<OrderMenuModel>();                
            }
            else
            {
                OptionList.Clear();
            }

            AllOptionList = new ObservableCollection<ProductOptionModel>(SQLite.Instance().DaoOption.GetAllOptionInfo());                       

            //옵션
            OrderMenuModel menu = null;            
            
            // Example: an option with two details yields three rows: a header tagged "[필수]" when
            // OptionType is 0 and "[선택]" otherwise, then two "└" rows. All three have
            // OptionGroupName set to the option's seq as a string.
            foreach (ProductOptionModel optionInfo in AllOptionList)
            {
                // MenuType is left at its default here; lbOption_SelectionChanged uses that
                // default to keep header rows from being selected.
                menu = new OrderMenuModel()
                {
                    ItemID = optionInfo.OptionSeq,
                    ItemName = optionInfo.OptionName,
                    ItemNameTemp = optionInfo.OptionType == 0 ? "[필수]" : "[선택]",
                    SoldoutFlag = optionInfo.OptionSoldoutFlag == 1 ? true : false,
                    OptionGroupName = optionInfo.OptionSeq.ToString(),
                };

                OptionList.Add(menu);

                foreach (ProductOptionDetailModel detail in optionInfo.OptionDetails)
                {
                    // Detail rows carry the price in Cost and MenuType Option, which marks them as
                    // selectable.
                    menu = new OrderMenuModel()
                    {
                        ItemID = detail.OptionDetailSeq,
                        ItemName = detail.OptionDetailName,
                        ItemNameTemp = "└",
                        SoldoutFlag = detail.OptiondetailSoldoutFlag == 1 ? true : false,
                        Cost = detail.OptionDetailPrice,
                        OptionGroupName = detail.OptionSeq.ToString(),
                        MenuType = OrderMenuType.Option
                    };

                    OptionList.Add(menu);
                }
            }           
        }

        /// <summary>
        /// Same rule as ProductList_ScrollChanged, applied to lbOption and the CanOption flags.
        /// </summary>
        private void OptionList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanOptionScrollUp = true;
                    if ((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
                    {
                        CanOptionScrollDown = true;
                    }
                    else
                    {
                        CanOptionScrollDown = false;
                    }
                }
                else
                {
                    CanOptionScrollUp = false;
                    CanOptionScrollDown = true;
                }
            }
            else
            {
                CanOptionScrollDown = false;
                CanOptionScrollUp = false;
            }
        }

        /// <summary>
        /// Same as ProductList_ScrollUp, applied to lbOption's ScrollViewer.
        /// </summary>
        private void OptionList_ScrollUp(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbOption, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        /// <summary>
        /// Same as ProductList_ScrollDown, applied to lbOption's ScrollViewer.
        /// </summary>
        private void OptionList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = Common.ViewHelper.GetDescendantByType(lbOption, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// 옵션 그룹명만 선택이 불가능하도록 처리
        /// </summary>
        private void lbOption_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;

            foreach(var item in e.AddedItems)
            {
                // ContainerFromItem returns null for an item with no generated container, as
                // happens under virtualization; such an item is not checked and stays selected.
                ListBoxItem lbItem = listBox.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;

                if (lbItem != null)
                {
                    OrderMenuModel model = lbItem.DataContext as OrderMenuModel;

                    //옵션그룹명일 경우 선택불가능으로 변경
                    if (model != null && model.MenuType == default(OrderMenuType))
                    {
                        // Deselecting raises SelectionChanged again with the item in RemovedItems
                        // and none in AddedItems, so this loop does not run again for it.
                        lbItem.IsSelected = false;
                    }
                }
            }
        }
    }
}
