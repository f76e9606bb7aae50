/*
 * Shows a paged list of notices fetched from the server, and switches to a detail view for one
 * notice. The page is its own DataContext, and every property setter raises PropertyChanged so
 * bound controls refresh. On load it requests page 1 if no list is held. The show-more command
 * requests the next page and appends it. Clicking a grid cell requests that notice's detail and,
 * on success, fills the title, date and text and hides the list; the back command shows the list
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using Veldevel.Common;
using Veldevel.ServerAPI;
using EVTELIN.ApiModel.Res;
using EVTELIN.Common;
using EVTELIN.Items;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// Interaction logic for NoticePage.xaml
    /// </summary>
    public partial class NoticePage : Page, System.ComponentModel.INotifyPropertyChanged
    {
        private ICommand _closeCmd;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given property name; does nothing when no handler is
        /// attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Each command is created on first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand CommandClose
        {
            get { return _closeCmd ?? (_closeCmd = new Veldevel.Common.RelayCommand2(CloseCommand)); }
        }
        private ICommand _ShowMoreCommand;

        public ICommand ShowMoreCommand
        {
            get { return _ShowMoreCommand ?? (_ShowMoreCommand = new Veldevel.Common.RelayCommand2(showMore)); }
        }

        private ICommand _BackToListCommand;

        public ICommand BackToListCommand
        {
            get { return _BackToListCommand ?? (_BackToListCommand = new Veldevel.Common.RelayCommand2(backToList)); }
        }
        
        /// <summary>
        /// Mirrors the server's isNextPage flag.
        /// </summary>
        private bool _hasNextPage;
        private List<NoticeItem> _NoticeList;
        private int _DataIndex;
        private bool _NoticeListVisible = true;
        private bool _NoticeDtVisible;
        private int _shopType;


        public bool HasNextPage
        {
            get
            {
                return _hasNextPage;
            }
            set
            {
                _hasNextPage = value;
                OnPropertyChanged("HasNextPage");
            }
        }
        public List<NoticeItem> NoticeList
        {
            get
            {
                return _NoticeList;
            }
            set
            {
                _NoticeList = value;
                OnPropertyChanged("NoticeList");
            }
        }
        public int DataIndex
        {
            get
            {
                return _DataIndex;
            }
            set
            {
                _DataIndex = value;
                OnPropertyChanged("DataIndex");
            }
        }
        public bool NoticeListVisible
        {
            get
            {
                return _NoticeListVisible;
            }
            set
            {
                _NoticeListVisible = value;
                // Setting this also sets NoticeDtVisible to the opposite value, so one panel is
                // shown at a time; for example, false shows the detail panel.
                NoticeDtVisible = !value;
                OnPropertyChanged("NoticeListVisible");
            }
        }
        public bool NoticeDtVisible
        {
            get
            {
                return _NoticeDtVisible;
            }
            set
            {
                _NoticeDtVisible = value;
                OnPropertyChanged("NoticeDtVisible");
            }
        }
        public int ShopType
        {
            get
            {
                return _shopType;
            }
            set
            {
                // Raises the change event only when the value actually differs.
                if (_shopType != value)
                {
                    _shopType = value;
                    OnPropertyChanged("ShopType");
                }
            }
        }

        /// <summary>
        /// Number of the last page requested. It starts at 1 and showMore increments it before each
        /// request.
        /// </summary>
        int page = 1;
        public NoticePage()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this page's own properties.
            DataContext = this;
            this.Loaded += NoticePage_Loaded;
            
        }

        private void NoticePage_Loaded(object sender, RoutedEventArgs e)
        {
            // Fetches only when nothing is held, so a later Loaded keeps pages already appended
            // instead of reloading page 1.
            if (NoticeList == null || NoticeList.Count ==0)
            {
                getNoticeList();
            }
            // Loading always shows the list view, even if the detail was open before.
            NoticeListVisible = true;
            ShopType = PosMain.Instance().system.Shoptype;
        }

        private void CloseCommand()
        {
            NavigationService.GoBack();
        }

        private void getNoticeList()
        {
            ServerAPIClass.Notice_Req reqData = new ServerAPIClass.Notice_Req{ pageNo = page.ToString()};
            ServerAPIHandler.ServerSendCallAsync<Notice_Res>(ServerAPIHandler.SERVERAPIName.API_GET_NOTICELIST, reqData,
                (Notice_Res res) =>
                {
                    if (res != null && ServerAPIHandler.isSuccess(res.resultCode))
                    {
                        // True only when isNextPage is exactly "Y"; a null or any other value
                        // gives false.
                        HasNextPage = "Y".Equals(res.isNextPage);
                        // The list is replaced only on a non-null, successful response; otherwise
                        // the previous list stays.
                        NoticeList = res.noticeList;
                    }
                });
        }
        private void showMore()
        {
            ServerAPIClass.Notice_Req reqData = new ServerAPIClass.Notice_Req();
            // The counter is incremented before sending, e.g. after the initial load the first
            // call asks for page "2".
            reqData.pageNo = (++page).ToString();
            ServerAPIHandler.ServerSendCallAsync<Notice_Res>(ServerAPIHandler.SERVERAPIName.API_GET_NOTICELIST, reqData,
                (Notice_Res res) =>
                {
                    if (APICaller.isSuccess(res.resultCode))
                    {
                        HasNextPage = "Y".Equals(res.isNextPage);
                        // Builds a new list with the old items first, then the new page, and
                        // assigns it, so the setter raises NoticeList and the bound grid picks up
                        // the new reference.
                        var list = new List<NoticeItem>();
                        list.AddRange(NoticeList);
                        list.AddRange(res.noticeList);
                        NoticeList = list;
                    }
                });
        }

        private void backToList()
        {
            NoticeListVisible = true;
        }
        

        private void listGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Scrolls the outer scroll viewer instead of the grid. A positive Delta (wheel up) of
            // 120 at offset 300 gives offset 180. Marking the event handled stops the grid
            // scrolling too.
            scrollBase.ScrollToVerticalOffset(scrollBase.VerticalOffset-e.Delta);
            e.Handled = true;
        }

        private void DataGridCell_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Maps the clicked cell to its row index and uses it to index NoticeList, which
            // assumes rows appear in the same order as NoticeList.
            var cell = sender as DataGridCell;
            var row = DataGridRow.GetRowContainingElement(cell);
            var index = row.GetIndex();
            showNoticeDt(NoticeList[index].noticeSeq);
        }

        private void subScroll_ScrollChanged(object sender,ScrollChangedEventArgs e)
        {
            // Subtracts the scroll bar width only when the content can scroll, so the detail
            // border does not sit under the vertical scroll bar.
            var boundHeight = subScroll.ScrollableHeight > 0? SystemParameters.VerticalScrollBarWidth : 0;
            borderNoticDetail.Width = subScroll.Width - boundHeight;
        }
        public string NoticeTitle
        {
            get
            {
                return _NoticeTitle;
            }
            set
            {
                _NoticeTitle = value;
                OnPropertyChanged("NoticeTitle");
            }
        }




        public string NoticeDate
        {
            get
            {
                return _NoticeDate;
            }
            set
            {
                _NoticeDate = value;
                OnPropertyChanged("NoticeDate");
            }
        }
        public string NoticeText
        {
            get
            {
                return _NoticeText;
            }
            set
            {
                _NoticeText = value;
                OnPropertyChanged("NoticeText");
            }
        }
    
        public void showNoticeDt(string noticeSeq)
        {
            ServerAPIClass.NoticeDetail_Req reqData = new ServerAPIClass.NoticeDetail_Req { noticeSeq = noticeSeq };
            // Requests one notice by its sequence value; the result arrives in the callback.
            ServerAPIHandler.ServerSendCallAsync<NoticeDetail_Res>(ServerAPIHandler.SERVERAPIName.API_GET_NOTICE, reqData,
                (NoticeDetail_Res res) =>
                {
                    if (ServerAPIHandler.isSuccess(res.resultCode))
                    {
                        // Hiding the list here also shows the detail panel, via the
                        // NoticeListVisible setter.
                        NoticeListVisible = false;
                        NoticeDate = res.regDate;
                        NoticeText = res.noticeContent;
                        NoticeTitle = res.noticeTitle;
                    }
                });
        }
        private string _NoticeTitle;
        private string _NoticeDate;
        private string _NoticeText;
    }
}
