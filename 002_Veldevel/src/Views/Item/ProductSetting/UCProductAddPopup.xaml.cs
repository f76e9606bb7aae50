/*
 * Drives a popup for adding or editing a product and the options attached to it, then saves both
 * through the SQLite DAOs. The save and edit handlers check the form, write the product row, and
 * pass the returned products to fnOptionSave. fnOptionSave replaces the product's option links:
 * each option on the form is matched by a SHA-1 hash of its content, inserted with its details
 * when no match exists, and then linked to the product. A second panel lists stored options not
 * already on the form, and the checked ones are added as option items. Bound flags tell the view
 * whether each of the two lists can scroll up or down.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Veldevel.Views.Item.ProductSetting
{
    /// <summary>
    /// UCProductAddPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCProductAddPopup : UserControl, INotifyPropertyChanged
    {
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        /// <summary>
        /// Parent category passed to InsertProductInfo when a new product is saved; the edit
        /// handler also requires it to be non-null.
        /// </summary>
        public CategoryModel _categoryModel { get; set; }
        /// <summary>
        /// Product being edited; btnEdit_Click writes the form values into it and saves only when
        /// it and _categoryModel are both set.
        /// </summary>
        public ProductModel _productModel { get; set; }
        /// <summary>
        /// Filled only by UCProductOptionItemAdd, so it tracks items loaded from stored options,
        /// not blank ones added by btnOptinAdd_Click.
        /// </summary>
        public List<UCProductOptionItem> _uCProductOptionItems { get; set; } = new List<UCProductOptionItem>();
        /// <summary>
        /// These lists are assigned during a save before SaveClicked is raised, so a SaveClicked
        /// handler can read the results of that save.
        /// </summary>
        public List<Product> Products { get; set; } = new List<Product>();
        public List<ProductOption> Options { get;  set; } = new List<ProductOption>();
        public List<ProductOptionDetail> OptionDetails { get; set; } =new List<ProductOptionDetail>();
        public List<ProductOptionLink> ProductOptionLinks { get; set; } =new List<ProductOptionLink>();
        public List<int> DeleteOptionSeqList { get; set; } = new List<int>();
        public List<int> DeleteOptionDetailSeqList { get; set; } = new List<int>();
        /// <summary>
        /// Set by fnOptionSave to the link sequences the product had before its links were deleted.
        /// </summary>
        public List<int> DeleteProductOptionLinkSeqList { get; set; } = new List<int>();
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        private ObservableCollection<ProductOptionModel> _optionLoadList;
        public ObservableCollection<ProductOptionModel> OptionLoadList
        {
            get { return _optionLoadList; }
            set
            {
                _optionLoadList = value;
                OnPropertyChanged(nameof(OptionLoadList));
            }
        }
        /// <summary>
        /// The up flags raise PropertyChanged only when the value changes, while the down flags
        /// raise it on every set.
        /// </summary>
        private bool _canOptionScrollUp;
        public bool CanOptionScrollUp
        {
            get { return _canOptionScrollUp; }
            set
            {
                if (_canOptionScrollUp != value)
                {
                    _canOptionScrollUp = value;
                    OnPropertyChanged(nameof(CanOptionScrollUp));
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
                OnPropertyChanged(nameof(CanOptionScrollDown));
            }
        }
        private bool _canLoadOptionScrollUp;
        public bool CanLoadOptionScrollUp
        {
            get { return _canLoadOptionScrollUp; }
            set
            {
                if (_canLoadOptionScrollUp != value)
                {
                    _canLoadOptionScrollUp = value;
                    OnPropertyChanged(nameof(CanLoadOptionScrollUp));
                }
            }
        }
        private bool _canLoadOptionScrollDown;
        public bool CanLoadOptionScrollDown
        {
            get { return _canLoadOptionScrollDown; }
            set
            {
                _canLoadOptionScrollDown = value;
                OnPropertyChanged(nameof(CanLoadOptionScrollDown));
            }
        }
        /// <summary>
        /// DataContext is the control itself, so XAML bindings to OptionLoadList and the scroll
        /// flags resolve against these properties; a new product defaults to in use and taxable.
        /// </summary>
        public UCProductAddPopup()
        {
            InitializeComponent();
            this.DataContext = this;
            rbUse.IsChecked = true;
            rbTax.IsChecked = true;
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Validation stops at the first problem and shows one error popup: empty product name,
            // then per option item an empty option name or any detail with a null or empty name.
            if (lbtProductName.InputText.Trim() == string.Empty)
            {
                ((PosMain)Application.Current.MainWindow).showErrorPopup("상품명을 입력하세요.", "");
                return;
            }
           
            // The foreach casts every child of spnlOptions to UCProductOptionItem, so the panel
            // must hold only option items.
            foreach (UCProductOptionItem item in spnlOptions.Children)
            {
                if (item.spInText.Text == string.Empty||item.spInText.Text == "")
                {
                    ((PosMain)Application.Current.MainWindow).showErrorPopup("옵션명을 입력하세요.", "");
                    return;
                }
                foreach(ProductOptionDetailModel d in item.ProductOptions.OptionDetails)
                {
                    if (string.IsNullOrEmpty(d.OptionDetailName))
                    {
                        ((PosMain)Application.Current.MainWindow).showErrorPopup("상세옵션명을 입력하세요.", "");
                        return;
                    }
                }
               
            }
            ProductModel info = new ProductModel();
            info.ProductName = lbtProductName.InputText;
            // Commas are stripped before conversion, so "1,500" becomes "1500"; the result goes
            // through CommonUtil.ChangeEmptytoZero.
            info.ProductPrice = CommonUtil.ChangeEmptytoZero(lbtProductPrice.InputText.Trim().Replace(",", ""));
            info.UseFlag = rbUse.IsChecked == true ? 1 : 0;
            info.TaxStatus = rbTax.IsChecked == true ? 1 : 0;

            // The product is inserted first because fnOptionSave needs the ProductSeq of the first
            // returned row to link options.
            List<Product> productLists = SQLite.Instance().DaoProduct.InsertProductInfo(info, _categoryModel);
            Products = productLists;
            fnOptionSave(productLists);
            SaveClicked?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Relies on productLists having at least one element, since only
        /// productLists[0].ProductSeq is used.
        /// </summary>
        public void fnOptionSave(List<Product> productLists)
        {
            // The result lists start empty on each call, so afterwards they hold only records
            // created or linked by this call.
            Options = new List<ProductOption>();
            OptionDetails = new List<ProductOptionDetail>();
            ProductOptionLinks = new List<ProductOptionLink>();

            // The old link sequences are read before the delete below; reversing the two calls
            // would leave DeleteProductOptionLinkSeqList empty.
            DeleteProductOptionLinkSeqList = SQLite.Instance().DaoProductOptionLink.SelectDeleteProductOptionLinkSeqByProductSeq(productLists[0].ProductSeq);
            
            SQLite.Instance().DaoProductOptionLink.DeleteProductOptionLinkInfoBySeq(productLists[0].ProductSeq);

            foreach (UCProductOptionItem item in spnlOptions.Children)
            {
                // Items whose option name is null are skipped entirely, so they get no option row
                // and no link.
                if (item.ProductOptions.OptionName != null)
                {
                    string optionHash = fnMakeOptionHash(item);
                    // Matching by content hash lets an identical option already in the table be
                    // reused instead of inserted again.
                    List<ProductOption> RegistrationOptions = SQLite.Instance().DaoOption.GetOptionInfoByHash(optionHash);

                    //옵션 테이블에 없는 경우 신규 등록
                    if (RegistrationOptions == null || RegistrationOptions.Count == 0)
                    {
                        item.ProductOptions.OptionHash = optionHash;
                        RegistrationOptions = SQLite.Instance().DaoOption.InsertProductOptionInfo(item.ProductOptions);

                        foreach (ProductOption option in RegistrationOptions)
                        {
                            if (!Options.Contains(option))
                            {
                                Options.Add(option);
                            }
                        }

                        //옵션 상세 테이블 신규등록
                        foreach (ProductOptionDetailModel optionDetail in item.ProductOptions.OptionDetails)
                        {
                            // Each detail takes its sequence and code from the first row
                            // InsertProductOptionInfo returned.
                            optionDetail.OptionSeq = RegistrationOptions[0].Optionseq;
                            optionDetail.OptionCode = RegistrationOptions[0].Optioncode;
                            // The detail row is re-read by its new sequence and added to
                            // OptionDetails only when found and not already collected.
                            optionDetail.OptionDetailSeq = SQLite.Instance().DaoOptionDetail.InsertProductOptionDetailInfo(optionDetail);

                            ProductOptionDetail info = SQLite.Instance().DaoOptionDetail.SelectOptionDetailSeq(optionDetail.OptionDetailSeq);

                            if (info != null && !OptionDetails.Contains(info))
                            {
                                OptionDetails.Add(info);
                            }
                        }
                    }
                    // A link is inserted for both new and reused options, using the first matching
                    // option row's sequence.
                    int productOptionLinkSeq = SQLite.Instance().DaoProductOptionLink.InsertProductOptionLinkInfo(productLists[0].ProductSeq,
                                                                                                                          RegistrationOptions[0].Optionseq);
                    List<global::Veldevel.Database.Model.ProductOptionLink> _productOptionLinks = SQLite.Instance().DaoProductOptionLink.GetSelectProductOptionLinkInfo(productOptionLinkSeq);

                    if (_productOptionLinks != null)
                    {
                        foreach (ProductOptionLink prolink in _productOptionLinks)
                        {
                            if(!ProductOptionLinks.Contains(prolink))
                            {
                                ProductOptionLinks.Add(prolink);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins the trimmed option name, the selected type's text and each detail's trimmed name
        /// and price, each followed by a comma, then hashes the result. For example, name "Size",
        /// type "Single" and details ("S", 0) and ("L", 500) give "Size,Single,S,0,L,500,". A null
        /// name or detail name adds nothing, not even its comma.
        /// </summary>
        public string fnMakeOptionHash(UCProductOptionItem ucOption)
        {
            string sbOptionHashStr = string.Empty;
            sbOptionHashStr += ucOption.ProductOptions.OptionName != null ? ucOption.ProductOptions.OptionName.Trim() + "," : "";
            // The selected type is read through a ComboBoxItem cast, so a type must be selected
            // before hashing.
            sbOptionHashStr += ((ComboBoxItem)ucOption.cbOptionTye.SelectedItem).Content.ToString().Trim() + ",";
            foreach (ProductOptionDetailModel odm in ucOption.ProductOptions.OptionDetails)
            {
                sbOptionHashStr += odm.OptionDetailName != null ? odm.OptionDetailName.Trim() + "," : "";
                sbOptionHashStr += odm.OptionDetailPrice.ToString().Trim() + ",";
            }
            return ComputeSHA1Hash(sbOptionHashStr);
        }
        /// <summary>
        /// Hashes the UTF-8 bytes of input and writes each of the 20 hash bytes as two lowercase
        /// hex digits, giving a 40-character string.
        /// </summary>
        public string ComputeSHA1Hash(string input)
        {
            using (var sha1 = System.Security.Cryptography.SHA1.Create())
            {
                byte[] hashBytes = sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hashBytes)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same validation as btnSave_Click, but updates the existing product instead
            // of inserting one.
            if (lbtProductName.InputText.Trim() == string.Empty)
            {
                ((PosMain)Application.Current.MainWindow).showErrorPopup("상품명을 입력하세요.", "");
                return;
            }

            foreach (UCProductOptionItem item in spnlOptions.Children)
            {
                if (item.spInText.Text == string.Empty || item.spInText.Text == "")
                {
                    ((PosMain)Application.Current.MainWindow).showErrorPopup("옵션명을 입력하세요.", "");
                    return;
                }
                foreach (ProductOptionDetailModel d in item.ProductOptions.OptionDetails)
                {
                    if (string.IsNullOrEmpty(d.OptionDetailName))
                    {
                        ((PosMain)Application.Current.MainWindow).showErrorPopup("상세옵션명을 입력하세요.", "");
                        return;
                    }
                }
            }
            // When either model is null, nothing is saved and SaveClicked is not raised, with no
            // message shown.
            if (_categoryModel != null && _productModel != null)
            {
                _productModel.ProductName = lbtProductName.InputText;
                _productModel.ProductPrice = CommonUtil.ChangeEmptytoZero(lbtProductPrice.InputText.Trim().Replace(",", ""));
                _productModel.UseFlag = rbUse.IsChecked == true ? 1 : 0;
                _productModel.TaxStatus = rbTax.IsChecked == true ? 1 : 0;

                // The option links are rebuilt after the update, following the same path as a new
                // product.
                List<Product> productLists = SQLite.Instance().DaoProduct.UdateProductInfo(_productModel);
                Products = productLists;
                fnOptionSave(productLists);

                SaveClicked?.Invoke(this, EventArgs.Empty);
            }          
        }

        private void CategoryRadioButton_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Switches to the option-load panel and lists the stored options not already on the form.
        /// </summary>
        private void btnOptinLoad_Click(object sender, RoutedEventArgs e)
        {
            spnlProduct.Visibility = Visibility.Hidden;
            spnlOption.Visibility = Visibility.Visible;

            string strUseHash = string.Empty;

            foreach (UCProductOptionItem item in spnlOptions.Children)
            {
                // Only items with a non-empty hash are excluded; blank options added with
                // btnOptinAdd_Click have none.
                if (item.ProductOptions.OptionHash != ""&& item.ProductOptions.OptionHash != null)
                {
                    // Each hash is quoted and followed by a comma, so two hashes give "'a','b',";
                    // the trailing comma is then removed, giving "'a','b'". The string stays empty
                    // when no hash was found.
                    strUseHash += string.Format("'{0}',", item.ProductOptions.OptionHash);
                }
            }

            if (!string.IsNullOrEmpty(strUseHash))
            {
                strUseHash = strUseHash.Remove(strUseHash.Length - 1);
            }

             OptionLoadList = new ObservableCollection<ProductOptionModel>(SQLite.Instance().DaoOption.GetOptionInfoByNotInHash(strUseHash));
        }

        /// <summary>
        /// 옵션 추가
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOptinAdd_Click(object sender, RoutedEventArgs e)
        {
            UCProductOptionItem item = new UCProductOptionItem();
            item.DeleteClicked += OptionItem_DeleteClicked;
            spnlOptions.Children.Add(item);
            // The flag refresh is queued through the Dispatcher so it runs after the new item has
            // been laid out and the scroll extent reflects it.
            OptionScroll.ScrollToBottom();
            this.Dispatcher.InvokeAsync(() =>
            {
                OptionScroll_ScrollChanged(null, null);
            });
        }

        /// <summary>
        /// Adds an item filled from a stored option; the false argument is passed to the
        /// UCProductOptionItem constructor as given.
        /// </summary>
        public void UCProductOptionItemAdd(ProductOptionModel options)
        {
            UCProductOptionItem item = new UCProductOptionItem(options, false);
            item.DeleteClicked += OptionItem_DeleteClicked;
            spnlOptions.Children.Add(item);
            _uCProductOptionItems.Add(item);
            this.Dispatcher.InvokeAsync(() =>
            {
                OptionScroll_ScrollChanged(null, null);
            });
        }

        /// <summary>
        /// Removes the item only from the panel, so a later save no longer links its option.
        /// </summary>
        private void OptionItem_DeleteClicked(object sender, EventArgs e)
        {
            UCProductOptionItem option = sender as UCProductOptionItem;
            if (option != null)
            {
                spnlOptions.Children.Remove(option);
            }
        }

        /// <summary>
        /// 옵션 화살표 클릭시 스크롤 바 올라감
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptionList_ScrollUp(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = OptionScroll;
            if (scrollViewer != null)
            {
                // Scrolls by 50 units; ScrollToVerticalOffset clamps the offset to the valid
                // range.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 50);
            }
        }

        private void OptionList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = OptionScroll;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 50);
            }
        }

        /// <summary>
        /// Ignores both arguments, so the add handlers can call it with nulls to refresh the flags.
        /// </summary>
        private void OptionScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = OptionScroll;


            // With no scrollable height, both arrows are off. At the top, only down is on.
            // Otherwise up is on, and down stays on until ViewportHeight plus VerticalOffset
            // reaches ExtentHeight. For example, viewport 200 at offset 100 in extent 300 gives
            // 300 < 300, which is false, so down turns off.
            if (scrollViewer.ScrollableHeight > 0)
            {
                // 스크롤바가 위쪽 끝에 있지 않은 경우
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanOptionScrollUp = true;
                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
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
        /// Returns to the product panel without adding any loaded options.
        /// </summary>
        private void btnOptionLoadCancel_Click(object sender, RoutedEventArgs e)
        {
            spnlProduct.Visibility = Visibility.Visible;
            spnlOption.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Same flag logic as OptionScroll_ScrollChanged, but the ScrollViewer comes from the
        /// event's OriginalSource.
        /// </summary>
        private void LoadOption_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;


            if (scrollViewer.ScrollableHeight > 0)
            {
                // 스크롤바가 위쪽 끝에 있지 않은 경우
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanLoadOptionScrollUp = true;
                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
                    {
                        CanLoadOptionScrollDown = true;
                    }
                    else
                    {
                        CanLoadOptionScrollDown = false;
                    }
                }
                else
                {
                    CanLoadOptionScrollUp = false;
                    CanLoadOptionScrollDown = true;
                }
            }
            else
            {
                CanLoadOptionScrollDown = false;
                CanLoadOptionScrollUp = false;
            }
        }

        private void LoadOptionList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // The ListBox's inner ScrollViewer is found through the visual tree; nothing happens
            // when none is found.
            ScrollViewer scrollViewer = ViewHelper.GetDescendantByType(lbLoadOtion, typeof(ScrollViewer)) as ScrollViewer;

            if (scrollViewer != null)
            {
                // This list moves by one unit of the ScrollViewer's vertical offset per click.
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
        }

        private void LoadOptionList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = ViewHelper.GetDescendantByType(lbLoadOtion, typeof(ScrollViewer)) as ScrollViewer;
           
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// Adds every checked option in list order as an option item, then returns to the product
        /// panel whether or not any option was checked.
        /// </summary>
        private void btnOpsionLoadSave_Click(object sender, RoutedEventArgs e)
        {
            if (OptionLoadList != null && OptionLoadList.Count > 0)
            {
                foreach (ProductOptionModel item in OptionLoadList)
                {
                    if (item.IsChecked == true)
                    {
                        UCProductOptionItemAdd(item);
                    }
                }
            }

            spnlProduct.Visibility = Visibility.Visible;
            spnlOption.Visibility = Visibility.Hidden;
        }
    }
}
