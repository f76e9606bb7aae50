/*
 * A WPF settings control that lists the payment methods stored in the local SQLite database that
 * are not marked deleted, and lets the user add, edit, soft-delete and reorder them.
 * GetOtherPayList rebuilds the bound OtherPayList from the database at construction and again
 * after every save or delete. Add, edit and sort each host a popup inside a modal ControlPopup;
 * the popup's save event uploads the popup's list through CallUploadOtherPayServerAPI, reloads
 * from SQLite and closes the dialog. Delete writes the flagged row to SQLite first and then
 * uploads it as read back. Two scroll flags drive the up and down buttons, and the control
 * disables itself when shown while the store is open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using Veldevel.Views.Item.ProductSetting;
using Veldevel.Views.Popups;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCOtherPayTypeSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOtherPayTypeSetting : UserControl, INotifyPropertyChanged
    {
        private POSSystem _posSystemConfig;

        public POSSystem PosSystemConfig
        {
            get => _posSystemConfig;
            set
            {
                _posSystemConfig = value;
                OnPropertyChanged(nameof(PosSystemConfig));
            }
        }

        private ObservableCollection<OtherPayModel> _otherpayList;

        /// <summary>
        /// Replacing the collection notifies bindings through this setter, but GetOtherPayList
        /// clears and refills the existing instance instead, so list changes reach the UI through
        /// the collection's own change events.
        /// </summary>
        public ObservableCollection<OtherPayModel> OtherPayList
        {
            get => _otherpayList;
            set
            {
                _otherpayList = value;
                OnPropertyChanged(nameof(OtherPayList));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string starttime { get; set; } = "";

        private bool _canOtherPayScrollUp;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, whereas
        /// CanOtherPayScrollDown notifies on every assignment.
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

        private bool _canOtherPayScrollDown;
        public bool CanOtherPayScrollDown
        {
            get { return _canOtherPayScrollDown; }
            set
            {
                _canOtherPayScrollDown = value;
                OnPropertyChanged("CanOtherPayScrollDown");
            }
        }

        public UCOtherPayTypeSetting()
        {
            InitializeComponent();
            // Setting DataContext to this control makes the XAML bindings resolve against
            // OtherPayList and the scroll flags. The list must exist before GetOtherPayList runs,
            // because that method calls Clear and Add on it.
            DataContext = this;
            OtherPayList = new ObservableCollection<OtherPayModel>();
            GetOtherPayList();
        }

        /// <summary>
        /// Requires a selected row. Without one it shows an error and returns before any popup is
        /// built. It fills the add popup with the item's name and use state and swaps the Save
        /// button for Edit, so the same popup serves as an editor.
        /// </summary>
        private void btnOtherPayEdit_Click(object sender, RoutedEventArgs e)
        {
            UCOtherPayAddPopup otherpayAddPopup = new UCOtherPayAddPopup();
            otherpayAddPopup.otherPays = OtherPayList;
            OtherPayModel item = this.lbOtherPay.SelectedItem as OtherPayModel;
            if (item == null)
            {
                (Application.Current.MainWindow as PosMain).showErrorPopup("결제수단을 선택해 주세요", "");
                return;
            }
            ControlPopup cup = new ControlPopup(null);
            otherpayAddPopup.lbTitle.Text = "결제수단 수정";
            otherpayAddPopup._otherpayModel = item;
            otherpayAddPopup.lbtCategotyName.InputText = item.OtherPayName;
            otherpayAddPopup.btnSave.Visibility = Visibility.Collapsed;
            otherpayAddPopup.btnEdit.Visibility = Visibility.Visible;
            // The two radio buttons mirror UseFlag: 1 checks rbUse and 0 checks rbNotUse.
            otherpayAddPopup.rbUse.IsChecked =  item.UseFlag == 0 ? false : true;
            otherpayAddPopup.rbNotUse.IsChecked = item.UseFlag == 1 ? false : true;
            cup.rootGrid.Children.Add(otherpayAddPopup);
            otherpayAddPopup.SaveClicked += (s, args) =>
            {
               
               // Uploads the popup's own otherpayList, not this control's OtherPayList, and then
               // reloads from SQLite so the grid shows the stored state.
               CallUploadOtherPayServerAPI(otherpayAddPopup.otherpayList);
               GetOtherPayList();
               this.Dispatcher.Invoke((Action)(() => cup.Close()));
            };
            otherpayAddPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke((Action)(() => cup.Close()));
            };
            // ShowDialog blocks until one of the handlers above calls cup.Close.
            cup.ShowDialog();
        }

        /// <summary>
        /// This is a soft delete. The row is kept, with DeleteFlag set to 1 and its sort moved to
        /// 99, so GetNotDeleteOtherPayInfo no longer returns it. Any answer other than Yes leaves
        /// the item untouched.
        /// </summary>
        private void btnOtherPayDel_Click(object sender, RoutedEventArgs e)
        {
            OtherPayModel item = this.lbOtherPay.SelectedItem as OtherPayModel;
            if (item == null)
            {
                (Application.Current.MainWindow as PosMain).showErrorPopup("결제수단을 선택해 주세요", "");
                return;
            }

            var parentWindow = Window.GetWindow(this);

            CommonPopup popup = new CommonPopup("결제수단 삭제", "삭제 하시겠습니까?", MessageBoxButton.YesNo)
            {
                Owner = parentWindow
            };
            popup.ShowDialog();

            if (popup.Result == MessageBoxResult.Yes)
            {
                item.DeleteFlag = 1;
                item.OtherPaySort = 99;
                SQLite.Instance().DaoOtherPay.UdateOtherPayInfo(item);
                // Reads the row back by OtherPaySeq after the update, so the server receives the
                // record exactly as SQLite stored it.
                List<OtherPay> otherpays = SQLite.Instance().DaoOtherPay.GetOtherPayInfo(item.OtherPaySeq);
                CallUploadOtherPayServerAPI(otherpays);
                GetOtherPayList();
            }

        }

        /// <summary>
        /// Same flow as editing, but with no prefill and no selection required. The popup receives
        /// the current list.
        /// </summary>
        private void btnOtherPayAdd_Click(object sender, RoutedEventArgs e)
        {
            UCOtherPayAddPopup otherpayAddPopup = new UCOtherPayAddPopup();
            otherpayAddPopup.otherPays = OtherPayList;
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(otherpayAddPopup);
            otherpayAddPopup.SaveClicked += (s, args) =>
            {
                CallUploadOtherPayServerAPI(otherpayAddPopup.otherpayList);
                GetOtherPayList();
                this.Dispatcher.Invoke((Action)(() => cup.Close()));
            };
            otherpayAddPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke((Action)(() => cup.Close()));
            };
            cup.ShowDialog();
        }

        /// <summary>
        /// Derives both scroll flags from the ScrollViewer's geometry. Example: with ExtentHeight
        /// 500 and ViewportHeight 200, ScrollableHeight is 300. At offset 0, up is false and down
        /// is true. At offset 150, 200+150=350 is below 500, so both are true. At offset 300, 500
        /// is not below 500, so down becomes false. A list that fits the viewport has
        /// ScrollableHeight 0, which clears both flags.
        /// </summary>
        private void OtherPayList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer.ScrollableHeight > 0)
            {
                if (scrollViewer.VerticalOffset > 0)
                {
                    CanOtherPayScrollUp = true;

                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
                    {
                        CanOtherPayScrollDown = true;
                    }
                    else
                    {
                        CanOtherPayScrollDown = false;
                    }
                }
                else
                {
                    CanOtherPayScrollUp = false;
                    CanOtherPayScrollDown = true;
                }
            }
            else
            {
                CanOtherPayScrollDown = false;
                CanOtherPayScrollUp = false;
            }
        }

        /// <summary>
        /// The sort popup is built from the current OtherPayList. On save, its reordered
        /// OtherPaySortList is uploaded and the list is reloaded. The close calls here are made
        /// directly, not through Dispatcher.Invoke.
        /// </summary>
        private void btnOtherPaySortEdit_Click(object sender, RoutedEventArgs e)
        {
            UCOtherPaySortEditPopup otherpaySortEditPopup = new UCOtherPaySortEditPopup(OtherPayList);
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(otherpaySortEditPopup);
            otherpaySortEditPopup.SaveClicked += (s, args) =>
            {
                CallUploadOtherPayServerAPI(otherpaySortEditPopup.OtherPaySortList);
                GetOtherPayList();
                 cup.Close();
            };
            otherpaySortEditPopup.CancelClicked += (s, args) =>
            {
                cup.Close();
            };
            cup.ShowDialog();
        }

        private void OtherPayList_Selected(object sender, RoutedEventArgs e)
        {

        }

        private void OtherPayList_Unselected(object sender, RoutedEventArgs e)
        {

        }
        private void OtherPayList_ScrollUp(object sender, RoutedEventArgs e)
        {
            // Finds the ListBox's internal ScrollViewer. If none is found, the button does
            // nothing. Each press shifts the offset by one unit, which is one item when the
            // ListBox scrolls by item.
            ScrollViewer outerScroll = Common.ViewHelper.GetDescendantByType(lbOtherPay, typeof(ScrollViewer)) as ScrollViewer;

            if (outerScroll != null)
            {
                outerScroll.ScrollToVerticalOffset(outerScroll.VerticalOffset - 1);
            }
        }

        private void OtherPayList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer outerScroll = Common.ViewHelper.GetDescendantByType(lbOtherPay, typeof(ScrollViewer)) as ScrollViewer;

            if (outerScroll != null)
            {
                outerScroll.ScrollToVerticalOffset(outerScroll.VerticalOffset + 1);
            }
        }

        /// <summary>
        /// Maps each non-deleted OtherPay row field by field into an OtherPayModel. A null or empty
        /// result leaves the list empty.
        /// </summary>
        public void GetOtherPayList() {
            List<OtherPay> otherpays = null;

            otherpays = SQLite.Instance().DaoOtherPay.GetNotDeleteOtherPayInfo();
            if (OtherPayList.Count > 0)
            {
                OtherPayList.Clear();
            }
            if (otherpays != null && otherpays.Count > 0)
            {
                foreach (OtherPay otherpay in otherpays)
                {
                    var item = new OtherPayModel()
                    {
                        OtherPaySeq = otherpay.OtherPaySeq,
                        OtherPayCode = otherpay.OtherPayCode,
                        OtherPayName = otherpay.OtherPayName,
                        OtherPaySort = otherpay.OtherPaySort,
                        AddDate = otherpay.Add_date,
                        ModDate = otherpay.Mod_date,
                        UseFlag = otherpay.Useflag,
                        DeleteFlag = otherpay.Deleteflag
                    };
                    OtherPayList.Add(item);

                }
            }
            // Selects the first row so the Edit and Delete buttons have a target right after a
            // reload.
            lbOtherPay.SelectedIndex = 0;
        }

        /// <summary>
        /// Acts only when the control becomes visible. It re-enables itself, then shows the warning
        /// and disables itself again if the current sale has a non-empty SaleDate, meaning the
        /// store is open. Hiding changes nothing.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;

            if (newValue is bool)
            {
                var isVisible = (bool)newValue;

                // Queued on the dispatcher, so the modal warning opens after the visibility change
                // has finished processing.
                this.Dispatcher.InvokeAsync(() =>
                {

                    if (isVisible)
                    {
                        this.IsEnabled = true;
                        if (PosMain.Instance()._currentPosSale.SaleDate != null && PosMain.Instance()._currentPosSale.SaleDate != "")
                        {
                            ShowErrorPopup();
                            this.IsEnabled = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 개점 상태에서 결제수단 설정 변경 시 에러 출력
        /// </summary>
        public void ShowErrorPopup()
        {
            CommonPopup c = new CommonPopup("경고", "현재 개점 중인 경우\n 변경이 불가능합니다.\n 마감 후 변경해주세요.");
            var parentWindow = Window.GetWindow(this);
            // Owning the popup to the hosting window keeps it modal over, and positioned with,
            // that window.
            c.Owner = parentWindow;
            c.ShowDialog();
         
        }

        /// <summary>
        /// UploadPOSOtherpay 호출을 위한 메소드
        /// </summary>
        public void CallUploadOtherPayServerAPI(List<OtherPay> otherpays)
        {
            ServerAPIHandler.UploadPOSOtherpay(otherpays);
        }

        /// <summary>
        /// Rebuilds an OtherPay for each model using the reverse of GetOtherPayList's field
        /// mapping, then uploads the whole list in one call.
        /// </summary>
        public void CallUploadOtherPayServerAPI(ObservableCollection<OtherPayModel> otherpays)
        {
            List<OtherPay> otherpayList = new List<OtherPay>();
            foreach (OtherPayModel pm in otherpays)
            {
                var op = new OtherPay()
                {
                    OtherPaySeq = pm.OtherPaySeq,
                    OtherPayCode = pm.OtherPayCode,
                    OtherPayName = pm.OtherPayName,
                    OtherPaySort = pm.OtherPaySort,
                    Add_date = pm.AddDate,
                    Mod_date = pm.ModDate,
                    Useflag = pm.UseFlag,
                    Deleteflag = pm.DeleteFlag
                };
                otherpayList.Add(op);
            }
            ServerAPIHandler.UploadPOSOtherpay(otherpayList);
        }

    }
}
