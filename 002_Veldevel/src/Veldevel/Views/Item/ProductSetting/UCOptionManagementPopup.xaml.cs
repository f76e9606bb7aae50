/*
 * Shows every stored product option as an editable row and turns a confirmed edit or delete of one
 * row into SQLite writes. The constructor loads all options and wraps each in a
 * UCProductOptionItem wired to this control's handlers. When a row asks to edit or delete, it is
 * stored in _CurUCProductOptionItem, the products using that option are listed, and the
 * MessageBorder confirmation opens with _bMessageType marking the pending action. OK validates
 * every row, then updates or deletes the pending option and raises SaveClicked, while the message
 * cancel rolls the row back to its saved copy. The scroll buttons and ScrollChanged keep the
 * up/down flags in step with OptionScroll.
 */
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using EVTELIN;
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
    /// 설정 > 상품설정 > 옵션관리 팝업
    /// </summary>
    public partial class UCOptionManagementPopup : UserControl, INotifyPropertyChanged
    {

        /// <summary>
        /// Raised at the end of every OK that passes validation, after any database writes,
        /// including when no row was pending.
        /// </summary>
        public event EventHandler SaveClicked;

        /// <summary>
        /// Raised by the list's cancel button; closing the popup is left to the subscriber.
        /// </summary>
        public event EventHandler CancelClicked;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// The row awaiting confirmation: set by the row edit/delete handlers, read by both message
        /// buttons, and set back to null by the message cancel and by an OK that passes validation.
        /// </summary>
        public UCProductOptionItem _CurUCProductOptionItem { get; set; }
        public bool _bMessageType { get; set; } = true;  // true : 수정, false : 삭제

        /// <summary>
        /// Rebuilt empty on each OK; after an edit that changed the fingerprint it holds the option
        /// rows read back by that hash.
        /// </summary>
        public List<ProductOption> Options { get; set; } = new List<ProductOption>();

        /// <summary>
        /// Rebuilt on each OK; after an edit it holds the re-read form of every kept detail, which
        /// decides which stored details survive.
        /// </summary>
        public List<ProductOptionDetail> OptionDetails { get; set; } = new List<ProductOptionDetail>();

        public List<ProductOptionLink> ProductOptionLinks { get; set; } = new List<ProductOptionLink>();

        /// <summary>
        /// Each delete adds one option seq here, and entries are not cleared in this class.
        /// </summary>
        public List<int> DeleteOptionSeqList { get; set; } = new List<int>();

        /// <summary>
        /// Edits append the seqs of the detail rows they removed, while a delete replaces the whole
        /// list with that option's detail seqs.
        /// </summary>
        public List<int> DeleteOptionDetailSeqList { get; set; } = new List<int>();

        /// <summary>
        /// Replaced on each delete with the seqs of the option's product links, read just before
        /// those links are deleted.
        /// </summary>
        public List<int> DeleteProductOptionLinkSeqList { get; set; } = new List<int>();

        private ObservableCollection<ProductOptionModel> _productOptions;
        public ObservableCollection<ProductOptionModel> ProductOptions
        {
            get { return _productOptions; }
            set
            {
                _productOptions = value;
                OnPropertyChanged(nameof(ProductOptions));
            }
        }

        private bool _canOptionScrollUp;

        /// <summary>
        /// Set only by OptionScroll_ScrollChanged, and it notifies only when the value actually
        /// changes.
        /// </summary>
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

        /// <summary>
        /// Unlike CanOptionScrollUp, this setter notifies on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        public bool CanOptionScrollDown
        {
            get { return _canOptionScrollDown; }
            set
            {
                _canOptionScrollDown = value;
                OnPropertyChanged(nameof(CanOptionScrollDown));
            }
        }

        public UCOptionManagementPopup()
        {
            this.InitializeComponent();
            // Binds the XAML to this control's own properties, so ProductOptions and the scroll
            // flags resolve against it.
            this.DataContext = this;

            // Each row receives the same model instance that sits in ProductOptions, so edits made
            // in a row show in this collection until a cancel in the row swaps in a clone.
            ProductOptions = new ObservableCollection<ProductOptionModel>(SQLite.Instance().DaoOption.GetAllOptionInfo());
            foreach (var options in ProductOptions)
            {
                UCProductOptionItemAdd(options);
            }
        }

        /// <summary>
        /// 옵션 리스트 상단으로 이동
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OptionList_ScrollUp(object sender, RoutedEventArgs e)
        {
            var scroller = OptionScroll;
            if (scroller != null)
            {
                // Moves the list up by 50 units; the resulting ScrollChanged refreshes the button
                // flags.
                scroller.ScrollToVerticalOffset(scroller.VerticalOffset - 50);
            }
        }

        /// <summary>
        /// 옵션 리스트 하단으로 이동
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OptionList_ScrollDown(object sender, RoutedEventArgs e)
        {
            var scroller = OptionScroll;
            if (scroller != null)
            {
                // Moves the list down by 50 units; the resulting ScrollChanged refreshes the
                // button flags.
                scroller.ScrollToVerticalOffset(scroller.VerticalOffset + 50);
            }
        }

        /// <summary>
        /// 옵션 리스트 스크롤 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptionScroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Reads OptionScroll directly and never uses sender or e, which is why
            // UCProductOptionItemAdd can call it with two nulls.
            var scroller = OptionScroll;
            // Example: extent 500 and viewport 300 give a scrollable height of 200. At offset 0
            // only down is on; at offset 100, 300 + 100 < 500 turns both on; at offset 200 the sum
            // reaches 500 and down turns off. With no overflow both are off.
            if (scroller.ScrollableHeight > 0)
            {
                if (scroller.VerticalOffset > 0)
                {
                    CanOptionScrollUp = true;

                    if ((scroller.ViewportHeight + scroller.VerticalOffset) < scroller.ExtentHeight)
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
        /// 옵션관리 리스트에서 cancel 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 옵션관리 리스트 아이템 추가
        /// </summary>
        /// <param name="options"></param>
        public void UCProductOptionItemAdd(ProductOptionModel options)
        {
            // Passing true opens the row read-only behind an edit button, the only mode the
            // confirmation flow here acts on.
            UCProductOptionItem option = new UCProductOptionItem(options, true);
            option.DeleteClicked += OptionItem_DeleteClicked;
            option.EditClicked += OptionItem_EditClicked;
            spnlOptions.Children.Add(option);
            this.Dispatcher.InvokeAsync(() => OptionScroll_ScrollChanged(null, null)); // Task에 의해 메인쓰레드가 아니어서 예외 발생 없이 스크롤이 동작안하여
        }

        /// <summary>
        /// 태스트 아이템 삭제 버튼
        /// </summary>
        private void OptionItem_DeleteClicked(object sender, EventArgs e)
        {
            UCProductOptionItem Option = sender as UCProductOptionItem;
            if (Option != null)
            {
                // Only rows loaded from the database ask for confirmation; a row with _bUiType
                // false is removed from the panel at once, with no database call.
                if (Option._bUiType)
                {
                    _CurUCProductOptionItem = Option;

                    StringBuilder sb = new StringBuilder();
                    // The products returned for this option seq feed the usage line shown under
                    // the message.
                    List<ProductModel> optionDatas = SQLite.Instance().DaoProduct.GetProductInfoByOptionSeq(Option.ProductOptions.OptionSeq.ToString());
                    foreach (ProductModel optionData in optionDatas)
                    {
                        sb.AppendFormat("{0}, ", optionData.ProductName);
                    }
                    // Each name was followed by ", ", so cutting two characters drops the last
                    // separator: products A and B give "A, B". With no products the usage line
                    // ends right after its label.
                    if (sb.Length > 0)
                    {
                        sb.Length -= 2;
                    }

                    MessageBorder.Visibility = Visibility.Visible;
                    // Sends the next OK into the delete branch of Button_Message_OK_Click.
                    _bMessageType = false;//삭제
                    TextBlock_Message.Text = "해당 옵션을 사용하는 모든 상품에서\r\n옵션이 삭제됩니다.\r\n삭제 하시겠습니까?";
                    TextBlock_Menu.Text = string.Format("사용상품 : {0}", sb.ToString());
                }
                else
                {
                    spnlOptions.Children.Remove(Option);
                }
            }
        }

        /// <summary>
        /// 아이텀 태스트 아이템 수정
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptionItem_EditClicked(object sender, EventArgs e)
        {
            UCProductOptionItem Option = sender as UCProductOptionItem;
            if (Option != null)
            {
                // A row not loaded from the database gets no edit confirmation, and the event is
                // ignored for it.
                if(Option._bUiType)
                {
                    _CurUCProductOptionItem = Option; ;

                    StringBuilder sb = new StringBuilder();
                    List<ProductModel> optionDatas = SQLite.Instance().DaoProduct.GetProductInfoByOptionSeq(Option.ProductOptions.OptionSeq.ToString());
                    foreach (ProductModel optionData in optionDatas)
                    {
                        sb.AppendFormat("{0}, ", optionData.ProductName);
                    }
                    if (sb.Length > 0)
                    {
                        sb.Length -= 2;
                    }

                    MessageBorder.Visibility = Visibility.Visible;
                    _bMessageType = true; //수정
                    TextBlock_Message.Text = "해당 옵션을 사용하는 모든 상품에서\r\n옵션이 수정됩니다.\r\n수정 하시겠습니까?";
                    TextBlock_Menu.Text = string.Format("사용상품 : {0}", sb.ToString());
                }
            }
        }

        #region 팝업 메세지영역

        private void Button_Message_Cancel_Click(object sender, RoutedEventArgs e)
        {
            MessageBorder.Visibility = Visibility.Collapsed;
            // Rolls the row's bound model back to a clone of its saved copy, dropping unconfirmed
            // edits. _CurUCProductOptionItem must be set, which the edit and delete handlers do
            // before showing this message.
            _CurUCProductOptionItem.ProductOptions = _CurUCProductOptionItem.ProductOptionsOri.Clone();
            _CurUCProductOptionItem = null;
        }

        /// <summary>
        /// Builds the text to hash from the trimmed name, the selected type's text, and each
        /// detail's name and price, with a comma after each. Example: name "Size", type text T and
        /// details S/0 and L/500 give "Size,T,S,0,L,500,". Detail order changes the result, and
        /// cbOptionTye's selected item must be a ComboBoxItem.
        /// </summary>
        public static string fnMakeOptionHash(UCProductOptionItem ucOption)
        {
            StringBuilder hashText = new StringBuilder();
             hashText.Append(ucOption.ProductOptions.OptionName.Trim() + ',');
            hashText.Append(((ComboBoxItem)(ucOption.cbOptionTye.SelectedItem)).Content.ToString().Trim() + ',');
            foreach (ProductOptionDetailModel option in ucOption.ProductOptions.OptionDetails)
            {
                hashText.Append(option.OptionDetailName.Trim() + ',');
                hashText.Append(option.OptionDetailPrice.ToString().Trim() + ',');
            }

            return PosMain.ComputeSHA1Hash(hashText.ToString());
        }


        /// <summary>
        /// 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Message_OK_Click(object sender, RoutedEventArgs e)
        {
            // Checks every row, not only the pending one. The first row with no option name or
            // with an unnamed detail shows an error and returns before any write, leaving the
            // message open and _CurUCProductOptionItem set. Every panel child is cast to
            // UCProductOptionItem.
            foreach (UCProductOptionItem opion in this.spnlOptions.Children)
            {
                if(opion.spInText.Text == string.Empty || opion.spInText.Text=="")
                {
                    PosMain mw = (PosMain)Application.Current.MainWindow;
                    mw.showErrorPopup("옵션명을 입력하세요.", "");
                    return;                    
                }
          
                if (opion.ProductOptions.OptionDetails.ToList().Where(optionDetail => string.IsNullOrEmpty(optionDetail.OptionDetailName)).ToList().Any())
                {
                    PosMain mw = (PosMain)Application.Current.MainWindow;
                    mw.showErrorPopup("상세옵션명을 입력하세요.", "");
                    return;
                }
            }

            // Fresh lists on each call, so OptionDetails below holds only rows written by this
            // save.
            Options = new List<ProductOption>();
            OptionDetails = new List<ProductOptionDetail>();
            ProductOptionLinks = new List<ProductOptionLink>();
            MessageBorder.Visibility = Visibility.Collapsed;
            if(_CurUCProductOptionItem != null)
                {
               
                 // Edit branch: nothing is written when the new fingerprint equals the stored
                 // OptionHash.
                 if (_bMessageType == true)
                {
                    string OptionHash = fnMakeOptionHash(_CurUCProductOptionItem);
                 
                    if (_CurUCProductOptionItem.ProductOptions.OptionHash != OptionHash)  // DB 수정
                    {
                        _CurUCProductOptionItem.ProductOptions.OptionHash = OptionHash;
                        // The model carries its new hash by the time UdateProductOptionInfo
                        // receives it.
                        SQLite.Instance().DaoOption.UdateProductOptionInfo(_CurUCProductOptionItem.ProductOptions);
                        Options.AddRange(SQLite.Instance().DaoOption.GetOptionInfoByHash(OptionHash));

                        foreach (ProductOptionDetailModel optionDetail in _CurUCProductOptionItem.ProductOptions.OptionDetails)
                        {

                            // Seq 0 marks a detail added during this edit. It inherits the
                            // parent's OptionSeq and OptionCode and takes the seq returned by the
                            // insert, so the re-read below can find it.
                            if (optionDetail.OptionDetailSeq == 0)
                            {
                                optionDetail.OptionSeq = _CurUCProductOptionItem.ProductOptions.OptionSeq;
                                optionDetail.OptionCode = _CurUCProductOptionItem.ProductOptions.OptionCode;
                                optionDetail.OptionDetailSeq = SQLite.Instance().DaoOptionDetail.InsertProductOptionDetailInfo(optionDetail);
                            }
                            else
                            {
                                SQLite.Instance().DaoOptionDetail.UdateProductOptionDetailInfo(optionDetail);
                            }
                            // The detail is re-read by its seq, and the cleanup below compares
                            // against these stored rows.
                            OptionDetails.Add(SQLite.Instance().DaoOptionDetail.SelectOptionDetailSeq(optionDetail.OptionDetailSeq));
                        }


                        // 선택안된 기존 삭제
                        List<int> existingOptionDetails = SQLite.Instance().DaoOptionDetail.SelectOptionDetailByOpsionSeq(_CurUCProductOptionItem.ProductOptions.OptionSeq).Where(op => !OptionDetails.Any(od => od.Optiondetailseq == op.Optiondetailseq)).Select(option => option.Optiondetailseq).ToList();
                        // Stored details of this option whose seq is missing from OptionDetails
                        // were removed in the row, so they are deleted here and their seqs
                        // recorded.
                        foreach (int detailSeq in existingOptionDetails)
                        {
                            DeleteOptionDetailSeqList.Add(detailSeq);
                            SQLite.Instance().DaoOptionDetail.DeleteOptionDetailInfoByOptionDetailSeq(detailSeq);
                        }

                    }
                    // Refreshes the baseline even when nothing changed, so a later cancel restores
                    // this confirmed state.
                    _CurUCProductOptionItem.ProductOptionsOri = _CurUCProductOptionItem.ProductOptions.Clone();
                }
                else
                {
                    // Delete branch: the row leaves the panel first, while _CurUCProductOptionItem
                    // still holds it for the seq lookups below.
                    spnlOptions.Children.Remove(_CurUCProductOptionItem);

                    #region OPTION_LINK, OPTION_DETAIL, OPTION
                    // Dependent rows are removed before the option itself: links first, then
                    // details, then the option row. Each seq list is read just before its rows are
                    // deleted.
                    DeleteProductOptionLinkSeqList = SQLite.Instance().DaoProductOptionLink.SelectDeleteProductOptionLinkSeqByOptionSeq(_CurUCProductOptionItem.ProductOptions.OptionSeq);

                    SQLite.Instance().DaoProductOptionLink.DeleteProductOptionLinkInfoByOptionSeq(_CurUCProductOptionItem.ProductOptions.OptionSeq);

                    DeleteOptionDetailSeqList = SQLite.Instance().DaoOptionDetail.SelectOptionDetailInfoByOptionSeq(_CurUCProductOptionItem.ProductOptions.OptionSeq);

                    SQLite.Instance().DaoOptionDetail.DeleteOptionDetailInfoByOptionSeq(_CurUCProductOptionItem.ProductOptions.OptionSeq);

                    DeleteOptionSeqList.Add(_CurUCProductOptionItem.ProductOptions.OptionSeq);

                    SQLite.Instance().DaoOption.DeleteProductOptionInfoByOptionSeq(_CurUCProductOptionItem.ProductOptions.OptionSeq);

                    #endregion OPTION_LINK, OPTION_DETAIL, OPTION
                }
            }
            // Cleared before SaveClicked, so subscribers see no pending row.
            _CurUCProductOptionItem = null;
            SaveClicked?.Invoke(this, EventArgs.Empty);
        }
        #endregion 팝업 메세지 영역
    }
}
