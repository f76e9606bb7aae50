/*
 * Drives a settings screen for categories and products. It loads categories that are not marked
 * deleted from the local SQLite store into bound collections, and selecting a category reloads
 * that category's products. The add, edit, sort and option-management buttons open popup editors
 * hosted in a ControlPopup. Their Save handlers upload the popup's change lists through
 * ServerAPIHandler and then reload from the local database. Deletes are soft: the delete flag is
 * set locally, the option links of affected products are removed, and the changed rows plus the
 * removed link sequences are uploaded. Scroll buttons follow each list's ScrollViewer, and the
 * whole control is disabled while the current sale carries a sale date.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using Veldevel.ServerAPI;
using Veldevel.Views.Popups;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Veldevel.Views.Item.ProductSetting;
using Newtonsoft.Json;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UcProductSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UcProductSetting : UserControl, INotifyPropertyChanged
    {
        #region 데이터 바인딩
        /// <summary>
        /// Raised by every bound property setter so that the XAML bindings refresh; the constructor
        /// makes this control its own DataContext, so the bindings resolve against these
        /// properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // 카테고리리스트
        private ObservableCollection<CategoryModel> _categoryList;
        /// <summary>
        /// Replacing the collection notifies bindings, but the constructor creates it once and
        /// GetCategoryList clears and refills that same instance, so item changes reach the view
        /// through ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<CategoryModel> CategoryList
        {
            get => _categoryList;
            set
            {
                _categoryList = value;
                OnPropertyChanged("CategoryList");
            }
        }

        private bool _canCategoryScrollUp = false;
        /// <summary>
        /// Enables the category up-scroll button; it is set only from CategoryList_ScrollChanged
        /// and notifies only when the value actually changes.
        /// </summary>
        public bool CanCategoryScrollUp
        {
            get => _canCategoryScrollUp;
            set
            {
                if (_canCategoryScrollUp != value)
                {
                    _canCategoryScrollUp = value;
                    OnPropertyChanged("CanCategoryScrollUp");
                }
            }
        }

        private bool _canCategoryScrollDown = false;
        /// <summary>
        /// Unlike the up flag, this setter raises PropertyChanged on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public bool CanCategoryScrollDown
        {
            get => _canCategoryScrollDown;
            set
            {
                _canCategoryScrollDown = value;
                OnPropertyChanged("CanCategoryScrollDown");
            }
        }

        // 상품리스트
        private ObservableCollection<ProductModel> _productList;
        /// <summary>
        /// Same pattern as CategoryList: GetProductList clears and refills this instance in place
        /// for the currently selected category.
        /// </summary>
        public ObservableCollection<ProductModel> ProductList
        {
            get => _productList;
            set
            {
                _productList = value;
                OnPropertyChanged("ProductList");
            }
        }

        private bool _canProductScrollUp = false;
        /// <summary>
        /// Enables the product up-scroll button; it is set only from ProductList_ScrollChanged and
        /// notifies only on an actual change.
        /// </summary>
        public bool CanProductScrollUp
        {
            get => _canProductScrollUp;
            set
            {
                if (_canProductScrollUp != value)
                {
                    _canProductScrollUp = value;
                    OnPropertyChanged("CanProductScrollUp");
                }
            }
        }

        private bool _canProductScrollDown = false;
        /// <summary>
        /// Like its category counterpart, this setter notifies on every assignment, changed or not.
        /// </summary>
        public bool CanProductScrollDown
        {
            get => _canProductScrollDown;
            set
            {
                _canProductScrollDown = value;
                OnPropertyChanged("CanProductScrollDown");
            }
        }

        // list change
        public List<Product> ChangeProductList;
        #endregion

        /// <summary>
        /// DataContext must point at this control before the bindings resolve. Both collections
        /// must exist before GetCategoryList runs, because it reads Count and calls Clear on them.
        /// Loading the categories ends by selecting the first row.
        /// </summary>
        public UcProductSetting()
        {
            InitializeComponent();

            DataContext = this;

            CategoryList = new ObservableCollection<CategoryModel>();
            ProductList = new ObservableCollection<ProductModel>();

            GetCategoryList();
        }
        
        // 카테고리 리스트 가져오기
        public void GetCategoryList()
        {
            // Rebuilds CategoryList from the DAO's category rows, copying each Category entity
            // into a bindable CategoryModel in the order the DAO returns them.
            List<Category> categories = null;

            categories = SQLite.Instance().DaoCategory.GetNotDeleteCategoryInfo();
            // Clears in place rather than replacing the collection, so the ListBox keeps the same
            // ItemsSource instance.
            if (CategoryList.Count > 0)
            {
                CategoryList.Clear();
            }

            // A null or empty result from the DAO leaves the list empty.
            if (categories != null && categories.Count > 0)
            {
                foreach (var category in categories)
                {
                    CategoryModel categoryModel = new CategoryModel
                    {
                        CategorySeq = category.CategorySeq,
                        CategoryCode = category.CategoryCode,
                        CategoryName = category.CategoryName,
                        CategorySort = category.CategorySort,
                        AddDate = category.Add_date,
                        ModDate = category.Mod_date,
                        UseFlag = category.Useflag,
                        DeleteFlag = category.Deleteflag
                    };

                    CategoryList.Add(categoryModel);
                }
            }

            // Selecting index 0 after every reload moves the selection back to the first category,
            // including after edit, delete and sort.
            lbCategory.SelectedIndex = 0;
        }

        // 카테고리 리스트 스크롤
        private void CategoryList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // Finds the ListBox's inner ScrollViewer by walking its visual tree; if none is found
            // yet, the click does nothing.
            ScrollViewer scrollViewer = lbCategory.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                // Moves by one unit of VerticalOffset: one item when the ScrollViewer scrolls
                // logically, one device-independent pixel when it scrolls physically.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void CategoryList_ScrollDown(object sender, RoutedEventArgs e)
        {
            // Mirror of the up button, one unit toward the end; ScrollToVerticalOffset keeps the
            // offset within the scrollable range.
            ScrollViewer scrollViewer = lbCategory.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        private void CategoryList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Derives both button flags from the scroll position. Example: with extent 10 and
            // viewport 5, offset 0 gives up false and down true. Offset 3 gives up true and down
            // true, because 5 + 3 < 10. Offset 5 gives up true and down false, because 5 + 5 is
            // not below 10.
            ScrollViewer view = e.OriginalSource as ScrollViewer;

            // A ScrollableHeight of zero means every item fits, so both buttons are disabled.
            if (view.ScrollableHeight > 0)
            {
                if (view.VerticalOffset > 0)
                {
                    CanCategoryScrollUp = true;

                    if (view.ViewportHeight + view.VerticalOffset < view.ExtentHeight)
                    {
                        CanCategoryScrollDown = true;
                    }
                    else
                        CanCategoryScrollDown = false;
                }
                else
                {
                    // At the top with content below, only the down button is enabled.
                    CanCategoryScrollUp = false;
                    CanCategoryScrollDown = true;
                }
            }
            else
            {
                CanCategoryScrollDown = false;
                CanCategoryScrollUp = false;
            }
        }

        private void CategoryList_Selected(object sender, RoutedEventArgs e)
        {
            // The routed Selected event comes from the ListBoxItem; its Content is the bound
            // CategoryModel, which is passed on to reload the product list.
            CategoryModel categoryModel = (e.Source as ListBoxItem).Content as CategoryModel;
            GetProductList(categoryModel);
        }

        private void CategoryList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        // 카테고리 추가
        private void btnCategoryAdd_Click(object sender, RoutedEventArgs e)
        {
            // The popup is built fresh on each click and hosted in a ControlPopup's root grid;
            // ShowDialog blocks until one of the handlers below closes it.
            UCCategoryAddPopup categoryAddPopup = new UCCategoryAddPopup();

            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(categoryAddPopup);

            // Save uploads the popup's categoryList and then rereads the categories from SQLite,
            // so the screen shows the local database state rather than the popup's list.
            categoryAddPopup.SaveClicked += (s, args) =>
            {
                // 카테고리 리스트 서버 API 호출
                CallUploadCategroyServerAPI(categoryAddPopup.categoryList);

                // 카테고리 리스트 불러오기
                GetCategoryList();

                // The close goes through the control's Dispatcher; when the handler already runs
                // on the UI thread, Invoke runs the delegate immediately.
                this.Dispatcher.Invoke(() => { cup.Close(); });
            };

            categoryAddPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() => { cup.Close(); });
            };

            cup.ShowDialog();
        }

        // 카테고리 수정
        private void btnCategoryEdit_Click(object sender, RoutedEventArgs e)
        {
            UCCategoryAddPopup categoryAddPopup = new UCCategoryAddPopup();

            // Editing needs a selected category; without one an error popup is shown and no editor
            // opens.
            CategoryModel categoryModel = lbCategory.SelectedItem as CategoryModel;
            if (categoryModel == null)
            {
                PosMain mainWnd = (PosMain)Application.Current.MainWindow;
                mainWnd.showErrorPopup("카테고리를 선택해 주세요", "");
                return;
            }

            ControlPopup cup = new ControlPopup(null);

            categoryAddPopup.lbTitle.Text = "카테고리 정보 수정";
            categoryAddPopup._categoryModel = categoryModel;
            categoryAddPopup.lbtCategotyName.InputText = categoryModel.CategoryName;
            // Swapping Save for Edit switches the popup to edit mode; the same SaveClicked handler
            // below serves both modes.
            categoryAddPopup.btnSave.Visibility = Visibility.Hidden;
            categoryAddPopup.btnEdit.Visibility = Visibility.Visible;
            // UseFlag maps to the two radio buttons independently: 1 checks only rbUse, 0 checks
            // only rbNotUse, and any other value, such as 2, checks both.
            categoryAddPopup.rbUse.IsChecked = categoryModel.UseFlag == 0 ? false : true;
            categoryAddPopup.rbNotUse.IsChecked = categoryModel.UseFlag == 1 ? false : true;
            cup.rootGrid.Children.Add(categoryAddPopup);

            categoryAddPopup.SaveClicked += (s, args) =>
            {
                // 카테고리 리스트 서버 API 호출
                CallUploadCategroyServerAPI(categoryAddPopup.categoryList);

                // 카테고리 리스트 불러오기
                GetCategoryList();

                this.Dispatcher.Invoke(() => { cup.Close(); });
            };

            categoryAddPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() => { cup.Close(); });
            };

            cup.ShowDialog();
        }

        // 카테고리 삭제
        private void btnCategoryDel_Click(object sender, RoutedEventArgs e)
        {
            // Deletion needs a selected category; without one an error popup is shown and nothing
            // changes.
            CategoryModel categoryModel = lbCategory.SelectedItem as CategoryModel;
            if (categoryModel == null)
            {
                PosMain mainWnd = (PosMain)Application.Current.MainWindow;
                mainWnd.showErrorPopup("카테고리를 선택해 주세요", "");
                return;
            }

            // 부모 윈도우 가져오기
            Window parentWindow = Window.GetWindow(this);

            // The YesNo confirmation is modal and owned by the hosting window; any answer other
            // than Yes leaves the data unchanged.
            CommonPopup commonPopup = new CommonPopup("카테고리 삭제", "삭제 하시겠습니까?", MessageBoxButton.YesNo) { Owner = parentWindow };
            commonPopup.ShowDialog();

            if (commonPopup.Result == MessageBoxResult.Yes)
            {
                // Deletion is soft: the selected category is written back with DeleteFlag 1, so
                // the reload at the end no longer lists it.
                categoryModel.DeleteFlag = 1;
                SQLite.Instance().DaoCategory.UdateCategoryInfo(categoryModel);

                List<Product> products = null;
                // The products still in the category are looked up after the category row is
                // updated, and each one is rewritten with DeleteFlag 1 through a new ProductModel.
                products = SQLite.Instance().DaoProduct.GetNotDeleteCategoryProductInfo(categoryModel);

                if (products != null && products.Count > 0)
                {
                    // ChangeProductList is replaced here and collects every row that
                    // UdateProductInfo returns, across all products of the category, for one
                    // product upload.
                    ChangeProductList = new List<Product>();

                    // Gathers the option link sequences read for each product before that
                    // product's local links are deleted, so they can be sent to the server as
                    // deletions with an empty upsert list.
                    List<int> tempDeleteList = new List<int>();

                    foreach (var product in products)
                    {
                        ProductModel productModel = new ProductModel
                        {
                            ProductSeq = product.ProductSeq,
                            CategorySeq = product.CategorySeq,
                            CategoryCode = product.CategoryCode,
                            ProductCode = product.ProductCode,
                            ProductName = product.ProductName,
                            ProductPrice = product.ProductPrice,
                            TaxStatus = product.TaxStatus,
                            ProductSort = product.ProductSort,
                            AddDate = product.Add_date,
                            ModDate = product.Mod_date,
                            UseFlag = product.Useflag,
                            DeleteFlag = 1
                        };

                        // 상품 테이블 업데이트
                        List<Product> changeproductlist = SQLite.Instance().DaoProduct.UdateProductInfo(productModel);
                        ChangeProductList.AddRange(changeproductlist);

                        List<int> deleteporduct = new List<int>();

                        // 상품 옵션 링크테이블 seq 추출
                        deleteporduct = SQLite.Instance().DaoProductOptionLink.SelectDeleteProductOptionLinkSeqByProductSeq(productModel.ProductSeq);

                        // 상품 옵션 링크테이블 삭제
                        SQLite.Instance().DaoProductOptionLink.DeleteProductOptionLinkInfoBySeq(productModel.ProductSeq);

                        tempDeleteList.AddRange(deleteporduct);
                    }


                    // 서버 API 호출 - 상품 테이블
                    CallUploadProductServerAPI(ChangeProductList);

                    // 서버 API 호출 - 상품 옵션 링크 테이블
                    CallUploadProductOptionLinkServerAPI(tempDeleteList, new List<ProductOptionLink>());
                }


                // The category row is reread from SQLite by its sequence, so the upload carries
                // the stored delete flag and dates. The category list is then rebuilt. The product
                // and link uploads above run only when the category had products.
                List<Category> changeCategoryList = SQLite.Instance().DaoCategory.GetCategoryInfo(categoryModel.CategorySeq);

                // 서버 API 호출 - 카테고리 테이블
                CallUploadCategroyServerAPI(changeCategoryList);

                // 카테고리 리스트 가져오기
                GetCategoryList();
            }
        }

        // 카테고리 순서변경
        private void btnCategorySortEdit_Click(object sender, RoutedEventArgs e)
        {
            // The sort popup receives the bound CategoryList itself. On save, its
            // CategorySortList, a collection of CategoryModel, goes through the overload that
            // converts models back to Category entities.
            UCCategorySortEditPopup categorySortEditPopup = new UCCategorySortEditPopup(CategoryList);

            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(categorySortEditPopup);

            categorySortEditPopup.SaveClicked += (s, args) =>
            {
                // 변경한 카테고리 순서 서버 API 호출
                CallUploadCategroyServerAPI(categorySortEditPopup.CategorySortList);

                // 카테고리 리스트 갱신
                GetCategoryList();

                // Unlike the other popups, this one is closed directly rather than through the
                // Dispatcher.
                cup.Close();
            };

            categorySortEditPopup.CancelClicked += (s, args) =>
            {
                cup.Close();
            };

            cup.ShowDialog();
        }

        #region 상품
        // 상품 리스트 가져오기
        public void GetProductList(CategoryModel categoryModel)
        {
            // Mirrors GetCategoryList for the given category's products. Unlike it, no row is
            // selected afterwards, and SoldoutFlag is copied as well.
            List<Product> products = null;
            products = SQLite.Instance().DaoProduct.GetNotDeleteCategoryProductInfo(categoryModel);
            if (ProductList.Count > 0)
            {
                ProductList.Clear();
            }

            if (products != null && products.Count > 0)
            {
                foreach (var product in products)
                {
                    ProductModel productModel = new ProductModel
                    {
                        ProductSeq = product.ProductSeq,
                        CategorySeq = product.CategorySeq,
                        CategoryCode = product.CategoryCode,
                        ProductCode = product.ProductCode,
                        ProductName = product.ProductName,
                        ProductPrice = product.ProductPrice,
                        TaxStatus = product.TaxStatus,
                        ProductSort = product.ProductSort,
                        AddDate = product.Add_date,
                        ModDate = product.Mod_date,
                        UseFlag = product.Useflag,
                        SoldoutFlag = product.Soldoutflag,
                        DeleteFlag = product.Deleteflag
                    };

                    ProductList.Add(productModel);
                }
            }
        }

        // 상품 리스트 스크롤
        private void ProductList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // Same one-unit scrolling as the category list, applied to lbProduct's inner
            // ScrollViewer.
            ScrollViewer scrollViewer = lbProduct.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void ProductList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = lbProduct.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }
        private void ProductList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Same flag logic as CategoryList_ScrollChanged, applied to the product scroll
            // buttons.
            ScrollViewer view = e.OriginalSource as ScrollViewer;

            if (view.ScrollableHeight > 0)
            {
                if (view.VerticalOffset > 0)
                {
                    CanProductScrollUp = true;

                    if (view.ViewportHeight + view.VerticalOffset < view.ExtentHeight)
                    {
                        CanProductScrollDown = true;
                    }
                    else
                        CanProductScrollDown = false;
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

        private void ProductList_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void ProductList_Unselected(object sender, RoutedEventArgs e)
        {
        }

        // 상품 추가
        private void btnProductAdd_Click(object sender, RoutedEventArgs e)
        {
            // A product is added into the selected category. The popup receives that model and
            // displays its name before being shown; without a selection, an error popup appears
            // instead.
            UCProductAddPopup productAddPopup = new UCProductAddPopup();

            CategoryModel caModel = lbCategory.SelectedItem as CategoryModel;
            if (caModel == null)
            {
                PosMain mainWnd = (PosMain)Application.Current.MainWindow;
                mainWnd.showErrorPopup("카테고리를 선택해 주세요", "");
                return;
            }

            ControlPopup cup = new ControlPopup(null);
            productAddPopup._categoryModel = caModel;
            productAddPopup.lbtCategoryName.InputText = caModel.CategoryName;
            cup.rootGrid.Children.Add(productAddPopup);

            // The handler captures caModel from the click, so the product list reloads for the
            // category that was selected when the popup opened.
            productAddPopup.SaveClicked += (s, args) =>
            {
                // 추가한 서버 API 호출
                ProductManagementCallServerAPI(productAddPopup);

                // 상품 정보 리스트 갱신
                GetProductList(caModel);

                this.Dispatcher.Invoke(() => { cup.Close(); });
            };

            productAddPopup.CancelClicked += (s, args) => { this.Dispatcher.Invoke(() => { cup.Close(); }); };

            cup.ShowDialog();
        }

        // 상품 수정
        private void btnProductEdit_Click(object sender, RoutedEventArgs e)
        {
            UCProductAddPopup productAddPopup = new UCProductAddPopup();

            // Both a category and a product must be selected; either missing shows its own error
            // popup and stops.
            CategoryModel caModel = lbCategory.SelectedItem as CategoryModel;
            if (caModel == null)
            {
                PosMain mainWnd = (PosMain)Application.Current.MainWindow;
                mainWnd.showErrorPopup("카테고리를 선택해 주세요", "");
                return;
            }

            ProductModel productModel = lbProduct.SelectedItem as ProductModel;
            if (productModel == null)
            {
                PosMain mainWnd = (PosMain)Application.Current.MainWindow;
                mainWnd.showErrorPopup("상품을 선택해 주세요", "");
                return;
            }

            // 상품 옵션 정보 가져오기
            List<ProductModel> optionsints = SQLite.Instance().DaoProduct.GetProductOptionInfo(productModel);

            ControlPopup cup = new ControlPopup(null);
            productAddPopup.lbTitle.Text = "상품 정보 수정";
            productAddPopup._categoryModel = caModel;
            productAddPopup._productModel = productModel;
            productAddPopup.lbtCategoryName.InputText = caModel.CategoryName;
            productAddPopup.lbtProductName.InputText = productModel.ProductName;
            productAddPopup.lbtProductPrice.InputText = productModel.ProductPriceText;
            productAddPopup.btnSave.Visibility = Visibility.Hidden;
            productAddPopup.btnEdit.Visibility = Visibility.Visible;
            // Use and tax flags map to radio pairs as in the category editor: 1 checks only the
            // first button, 0 checks only the second, and any other value checks both.
            productAddPopup.rbUse.IsChecked = productModel.UseFlag == 0 ? false : true;
            productAddPopup.rbNotUse.IsChecked = productModel.UseFlag == 1 ? false : true;
            productAddPopup.rbTax.IsChecked = productModel.TaxStatus == 0 ? false : true;
            productAddPopup.rbNotTax.IsChecked = productModel.TaxStatus == 1 ? false : true;

            foreach (var optionint in optionsints)
            {
                foreach (var option in optionint.Options)
                {
                    productAddPopup.UCProductOptionItemAdd(option);
                }
            }

            cup.rootGrid.Children.Add(productAddPopup);

            // Edit mode shares the add path: ProductManagementCallServerAPI uploads whatever
            // change lists the popup built, and then the captured category's products are
            // reloaded.
            productAddPopup.SaveClicked += (s, args) =>
            {
                // 추가한 서버 API 호출
                ProductManagementCallServerAPI(productAddPopup);

                // 상품 정보 리스트 갱신
                GetProductList(caModel);

                this.Dispatcher.Invoke(() => { cup.Close(); });
            };

            productAddPopup.CancelClicked += (s, args) => { this.Dispatcher.Invoke(() => { cup.Close(); }); };

            cup.ShowDialog();
        }

        // 상품 삭제
        private void btnProductDel_Click(object sender, RoutedEventArgs e)
        {
            // Both a category and a product must be selected; the category is used only to reload
            // the product list afterwards.
            CategoryModel categoryModel = lbCategory.SelectedItem as CategoryModel;
            if (categoryModel == null)
            {
                PosMain mainWnd = (PosMain)Application.Current.MainWindow;
                mainWnd.showErrorPopup("카테고리를 선택해 주세요", "");
                return;
            }

            ProductModel productModel = lbProduct.SelectedItem as ProductModel;
            if (productModel == null)
            {
                PosMain mainWnd = (PosMain)Application.Current.MainWindow;
                mainWnd.showErrorPopup("상품을 선택해 주세요", "");
                return;
            }

            // 부모 윈도우 가져오기
            Window parentWindow = Window.GetWindow(this);

            CommonPopup commonPopup = new CommonPopup("상품 삭제", "삭제 하시겠습니까?", MessageBoxButton.YesNo) { Owner = parentWindow };
            commonPopup.ShowDialog();

            if (commonPopup.Result == MessageBoxResult.Yes)
            {
                // Soft delete as with categories; ChangeProductList is replaced by the rows that
                // UdateProductInfo returns for this product.
                productModel.DeleteFlag = 1;
                ChangeProductList = SQLite.Instance().DaoProduct.UdateProductInfo(productModel);

                // 옵션 시퀀스는 상품정보테이블에만 등록되어 있음
                // 상품정보가 갖고 있는 옵션 시퀀스를 삭제 후 서버에 넘겨줘야함
                // 상품이 갖고 있는 옵션 링크테이블 시퀀스 추출
                List<int> deletepolist = new List<int>();
                List<int> tempDeleteList = new List<int>();

                // 상품 옵션 링크테이블 seq 추출
                deletepolist = SQLite.Instance().DaoProductOptionLink.SelectDeleteProductOptionLinkSeqByProductSeq(productModel.ProductSeq);

                // 상품 옵션 링크테이블 삭제
                SQLite.Instance().DaoProductOptionLink.DeleteProductOptionLinkInfoBySeq(productModel.ProductSeq);

                tempDeleteList.AddRange(deletepolist);

                // 서버API 호출 - 상품 테이블, 상품 옵션 링크테이블
                CallUploadProductServerAPI(ChangeProductList);
                CallUploadProductOptionLinkServerAPI(tempDeleteList, new List<ProductOptionLink>());

                // DB에서 데이터 가져와서 화면 리스트 갱신
                GetProductList(categoryModel);
            }
        }

        // 상품 순서변경 버튼
        private void btnProductSortEdit_Click(object sender, RoutedEventArgs e)
        {
            // The popup edits the bound ProductList of the current category; its ProductSortList
            // is converted by the ObservableCollection overload and then uploaded.
            UCProductSortEditPopup productSortEditPopup = new UCProductSortEditPopup(ProductList);

            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(productSortEditPopup);

            // After the upload, the handler reloads the categories, which moves the selection back
            // to the first category instead of rereading the current products directly.
            productSortEditPopup.SaveClicked += (s, args) =>
            {
                // 변경한 상품 순서 서버 API 호출
                CallUploadProductServerAPI(productSortEditPopup.ProductSortList);

                // 상품 정보 가져오기
                GetCategoryList();

                this.Dispatcher.Invoke(() => { cup.Close(); });
            };

            productSortEditPopup.CancelClicked += (s, args) => { this.Dispatcher.Invoke(() => { cup.Close(); }); };

            cup.ShowDialog();
        }
        #endregion

        // 옵션관리
        private void btnOptionManageMent_Click(object sender, RoutedEventArgs e)
        {
            // Options are edited here on their own, without a selected category or product.
            UCOptionManagementPopup optionManagementPopup = new UCOptionManagementPopup();

            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(optionManagementPopup);

            // Save only uploads the popup's change lists. This handler does not close the popup;
            // here that happens only through Cancel.
            optionManagementPopup.SaveClicked += (s, args) =>
            {
                // 옵션 변경 서버 API 호출
                OptionManagementCallServerAPI(optionManagementPopup);
            };

            optionManagementPopup.CancelClicked += (s, args) => { this.Dispatcher.Invoke(() => { cup.Close(); }); };

            cup.ShowDialog();
        }

        // 개점 화면
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every visibility change, but only the change to visible does any work.
            if (e.NewValue is Boolean)
            {
                Boolean isVisible = (Boolean)e.NewValue;

                // The check is queued on the Dispatcher, so it runs after the visibility change
                // has been processed rather than inside the property callback.
                Dispatcher.InvokeAsync(() =>
                {
                    if (isVisible == true)
                    {
                        IsEnabled = true;
                        // A non-null, non-empty SaleDate on the current sale triggers the warning
                        // and disables the control, blocking every button until it becomes visible
                        // again with no sale date.
                        if (PosMain.Instance()._currentPosSale.SaleDate != null && PosMain.Instance()._currentPosSale.SaleDate != "")
                        {
                            ShowErrorPopup();
                            IsEnabled = false;
                        }
                    }
                });
            }
        }

        // 개점 경고창 팝업
        public void ShowErrorPopup()
        {
            // The modal warning is owned by the hosting window and blocks until dismissed; the
            // caller sets IsEnabled to false only after it returns.
            CommonPopup commonPopup = new CommonPopup("경고", "현재 개점 중인 경우\n 변경이 불가능합니다.\n 마감 후 변경해주세요.");
            Window parentWindow = Window.GetWindow(this);
            commonPopup.Owner = parentWindow;
            commonPopup.ShowDialog();
        }

        public void ProductManagementCallServerAPI(UCProductAddPopup productAddPopup)
        {
            // Collects the popup's seven change lists (products, plus deletion and upsert lists
            // for options, option details and product-option links) and sends them in one
            // ServerAPIHandler call. Every call from this control passes null as the first
            // argument.
            List<Product> product = productAddPopup.Products;
            List<int> deleteoptionlist = productAddPopup.DeleteOptionSeqList;
            List<ProductOption> productOptions = productAddPopup.Options;
            List<int> deleteoptiondetaillist = productAddPopup.DeleteOptionDetailSeqList;
            List<ProductOptionDetail> productOptionDetails = productAddPopup.OptionDetails;
            List<int> deletepolist = productAddPopup.DeleteProductOptionLinkSeqList;
            List<ProductOptionLink> productOptionLinks = productAddPopup.ProductOptionLinks;
            
            // 서버API 호출
            ServerAPIHandler.ChangedUploadProductAll(null, product, deleteoptionlist, productOptions, deleteoptiondetaillist, productOptionDetails, deletepolist, productOptionLinks);
        }

        public void OptionManagementCallServerAPI(UCOptionManagementPopup optionManagementPopup)
        {
            // Same upload as ProductManagementCallServerAPI, but with a null product list, since
            // the option popup supplies only option, detail and link changes.
            List<Product> product = null;
            List<int> deleteoptionlist = optionManagementPopup.DeleteOptionSeqList;
            List<ProductOption> productOptions = optionManagementPopup.Options;
            List<int> deleteoptiondetaillist = optionManagementPopup.DeleteOptionDetailSeqList;
            List<ProductOptionDetail> productOptionDetails = optionManagementPopup.OptionDetails;
            List<int> deletepolist = optionManagementPopup.DeleteProductOptionLinkSeqList;
            List<ProductOptionLink> productOptionLinks = optionManagementPopup.ProductOptionLinks;

            // 서버API 호출
            ServerAPIHandler.ChangedUploadProductAll(null, product, deleteoptionlist, productOptions, deleteoptiondetaillist, productOptionDetails, deletepolist, productOptionLinks);
        }

        #region 서버 API 호출
        public void CallUploadCategroyServerAPI(List<Category> categories)
        {
            // Uploads Category entities as given; used for rows reread from the database and for
            // the add or edit popup's categoryList.
            ServerAPIHandler.UploadPOSCategoryTable(categories);
        }

        public void CallUploadCategroyServerAPI(ObservableCollection<CategoryModel> categories)
        {
            // Converts the bound CategoryModel items back to Category entities field by field, in
            // collection order, before uploading; an empty collection uploads an empty list.
            List<Category> products = new List<Category>();

            foreach(var category in categories)
            {
                Category product = new Category
                {
                    CategorySeq = category.CategorySeq,
                    CategoryCode = category.CategoryCode,
                    CategoryName = category.CategoryName,
                    CategorySort = category.CategorySort,
                    Add_date = category.AddDate,
                    Mod_date = category.ModDate,
                    Useflag = category.UseFlag,
                    Deleteflag = category.DeleteFlag
                };

                products.Add(product);
            }

            ServerAPIHandler.UploadPOSCategoryTable(products);
        }

        public void CallUploadProductServerAPI(List<Product> products)
        {
            ServerAPIHandler.UploadPOSProductTable(products);
        }

        public void CallUploadProductServerAPI(ObservableCollection<ProductModel> products)
        {
            // Same conversion for products, including SoldoutFlag, so the sort upload carries each
            // model's full row.
            List<Product> prod = new List<Product>();

            foreach (var product in products)
            {
                Product prd = new Product
                {
                    ProductSeq = product.ProductSeq,
                    CategorySeq = product.CategorySeq,
                    CategoryCode = product.CategoryCode,
                    ProductCode = product.ProductCode,
                    ProductName = product.ProductName,
                    ProductPrice = product.ProductPrice,
                    TaxStatus = product.TaxStatus,
                    ProductSort = product.ProductSort,
                    Add_date = product.AddDate,
                    Mod_date = product.ModDate,
                    Useflag = product.UseFlag,
                    Soldoutflag = product.SoldoutFlag,
                    Deleteflag = product.DeleteFlag
                };

                prod.Add(prd);
            }

            ServerAPIHandler.UploadPOSProductTable(prod);
        }

        public void CallUploadOptionServerAPI(List<int> deleteoptionlist, List<ProductOption> productOptions)
        {
            // Forwards option deletions and upserts unchanged to ServerAPIHandler.
            ServerAPIHandler.UploadPOSOptionTable(deleteoptionlist, productOptions);
        }

        public void CallUploadOptionDetailServerAPI(List<int> deleteoptiondetaillist, List<ProductOptionDetail> productOptionDetailModels)
        {
            // Forwards option detail deletions and upserts unchanged to ServerAPIHandler.
            ServerAPIHandler.UploadPOSOptiondetailTable(deleteoptiondetaillist, productOptionDetailModels);
        }

        public void CallUploadProductOptionLinkServerAPI(List<int> deletepolist, List<ProductOptionLink> productOptionLinks)
        {
            // Both delete paths call this with an empty upsert list, so only the listed link
            // sequences are sent, as deletions.
            ServerAPIHandler.UploadPOSProductoptionlinkTable(deletepolist, productOptionLinks);
        }
        #endregion
    }
}
