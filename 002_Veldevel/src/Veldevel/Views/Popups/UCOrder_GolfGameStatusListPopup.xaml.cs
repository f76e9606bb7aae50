/*
 * Shows a read-only list of golf game status rows with scroll buttons and a close button. The
 * caller fills GolfGameModels, and when the control loads, MakeList copies those rows into the
 * bound GolfGameList. The scroll handler updates two flags that say whether the list can still
 * move up or down. The up and down buttons move the list's inner ScrollViewer by one unit, and
 * cancel only raises CancelClicked.
 */
namespace Veldevel.Views.Popups
{
    using Veldevel.Common;
    using Veldevel.Database.Model;
    using Veldevel.Views.Pages;
    using Veldevel.Views.UserControls;
    using global::EVTELIN.Common.Utility;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Controls;

    /// <summary>
    /// UCOrder_GolfGameStatusListPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_GolfGameStatusListPopup : UserControl, INotifyPropertyChanged
    {
        public event EventHandler CancelClicked;

        /// <summary>
        /// Source rows supplied by the caller; they must be assigned before the control loads,
        /// because MakeList reads them only then.
        /// </summary>
        public System.Collections.Generic.List<GolfGameListModel> GolfGameModels { get; set; }

        private ObservableCollection<GolfGameListModel> _golfGameList;
        public ObservableCollection<GolfGameListModel> GolfGameList
        {
            get
            {
                return _golfGameList;
            }
            set
            {
                _golfGameList = value;
                this.OnPropertyChanged("GolfGameList");
            }
        }

        /// <summary>
        /// True while there is content below the visible area; recomputed on every scroll change.
        /// </summary>
        private bool _golfGameListScrollDown;
        public bool GolfGameListScrollDown
        {
            get
            {
                return _golfGameListScrollDown;
            }
            set
            {
                this._golfGameListScrollDown = value;
                this.OnPropertyChanged("GolfGameListScrollDown");
            }
        }

        /// <summary>
        /// True while the list is scrolled away from the top.
        /// </summary>
        private bool _golfGameListScrollUp;
        public bool GolfGameListScrollUp
        {
            get
            {
                return _golfGameListScrollUp;
            }
            set
            {
                this._golfGameListScrollUp = value;
                this.OnPropertyChanged("GolfGameListScrollUp");
            }
        }

        /// <summary>
        /// 속성이 변경될때 발생하는 이벤트 입니다.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 속성이 변경될때 발생하는 이벤트를 실행 합니다.
        /// </summary>
        /// <param name="propertyName"> 속성 명칭 </param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public UCOrder_GolfGameStatusListPopup()
        {
            this.InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties.
            this.DataContext = this;
            this.Loaded += UCOrder_GolfGameStatusListPopup_Loaded;
        }

        private void UCOrder_GolfGameStatusListPopup_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.MakeList();
        }

        private void MakeList()
        {
            try
            {
                // The collection is replaced before the loop, so if GolfGameModels is null the
                // exception is logged and the list stays empty rather than keeping old rows.
                this.GolfGameList= new ObservableCollection<GolfGameListModel>();
                foreach (GolfGameListModel item in this.GolfGameModels)
                {
                    // Each row is rebuilt as a new object with the listed properties only; any
                    // other property keeps its default.
                    GolfGameListModel golfGameListModel=new GolfGameListModel
                    {
                        ListSeq = item.ListSeq,
                        GameSeq = item.GameSeq,
                        TableSeq = item.TableSeq,
                        RoomStatus = item.RoomStatus,
                        StatusMessage = item.StatusMessage,
                        CourseName = item.CourseName,
                        HoleNumber = item.HoleNumber,
                        UserCount = item.UserCount,
                        Add_date = item.Add_date,
                        Mod_date = item.Mod_date

                    };
                    this.GolfGameList.Add(golfGameListModel);
                }
            }
            catch (Exception ex)
            {
                Util.consoleLog(ex);
            }
        }
        /// <summary>
        /// Sets both flags from the ScrollViewer's geometry. Content that fits (ScrollableHeight 0)
        /// clears both, and at the top only "down" is set. Otherwise "up" is set, and "down"
        /// depends on whether the viewport end is short of the extent. For example, with extent 10,
        /// viewport 4 and offset 6, 4 + 6 is not less than 10, so "down" is cleared.
        /// </summary>
        private void UCOrder_GolfGameStatusListPopup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scroll = e.OriginalSource as ScrollViewer;
            if (scroll.ScrollableHeight > 0)
            {
                if (scroll.VerticalOffset > 0)
                {
                    this.GolfGameListScrollUp = true;
                    if (scroll.ViewportHeight + scroll.VerticalOffset < scroll.ExtentHeight)
                    {
                        this.GolfGameListScrollDown = true;
                    }
                    else
                    {
                        this.GolfGameListScrollDown = false;
                    }
                }
                else
                {
                    this.GolfGameListScrollUp = false;
                    this.GolfGameListScrollDown = true;
                }
            }
            else
            {
                this.GolfGameListScrollDown = false;
                this.GolfGameListScrollUp = false;
            }
        }

        private void UCOrder_GolfGameStatusListPopup_ScrollUp(object sender, System.Windows.RoutedEventArgs e)
        {
            // Finds the ScrollViewer inside the list box; if none is found, the button does
            // nothing.
            ScrollViewer scrollMenu = this.lbGolfGameList.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
            if (scrollMenu != null)
            {
                // One unit is one item when the viewer scrolls by item and one device-independent
                // unit otherwise.
                scrollMenu.ScrollToVerticalOffset(scrollMenu.VerticalOffset - 1);
            }
        }

        private void UCOrder_GolfGameStatusListPopup_ScrollDown(object sender, System.Windows.RoutedEventArgs e)
        {
            ScrollViewer scrollMenu = this.lbGolfGameList.GetDescendantByType(typeof(ScrollViewer)) as ScrollViewer;
            if (scrollMenu != null)
            {
                scrollMenu.ScrollToVerticalOffset(scrollMenu.VerticalOffset + 1);
            }
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.CancelClicked?.Invoke(this, System.EventArgs.Empty);
        }

    }
}
