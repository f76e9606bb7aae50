/*
 * A user management page that loads user rows from SQLite and shows them ten at a time, with a row
 * of numbered radio buttons for paging. An administrator (UserType 0) sees every user; any other
 * user sees only their own row, with the state and edit controls hidden and only the password edit
 * left visible. Add, edit and password-change actions open a modal popup; after a save, the user
 * is uploaded to the server and the list is reloaded. Changing a row's UseFlag is written to the
 * database and uploaded straight away. While a sale date is set, the page shows a warning and
 * disables itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Database;
using Veldevel.Views.Item.User;
using Veldevel.Views.Popups;
using Veldevel.ViewModel.User;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UcUserSetting.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class UcUserSetting : UserControl
    {
        /// <summary>
        /// Full set of loaded users. PagedUserList holds only the slice for the current page.
        /// </summary>
        private ObservableCollection<UserModel> _userList;
        public ObservableCollection<UserModel> UserList
        {
            get => _userList;
            set
            {
                _userList = value;
                OnPropertyChanged("UserList");
            }
        }

        /// <summary>
        /// Signed-in user, copied from PosMain in the constructor. Its UserType selects the
        /// administrator view (0) or the own-row-only view (1).
        /// </summary>
        private Database.Model.User _currentUserInfo;
        public Database.Model.User CurrentUserInfo
        {
            get => _currentUserInfo;
            set
            {
                if (_currentUserInfo != value)
                {
                    _currentUserInfo = value;
                    OnPropertyChanged("CurrentUserInfo");
                }
            }
        }
        /// <summary>
        /// Serves as both the number of rows per page and the number of page buttons shown at once.
        /// </summary>
        const int ItemsPerPage = 10;
        /// <summary>
        /// Zero-based page index. CurrentPage exposes it one-based.
        /// </summary>
        private int _currentPage;
        private ObservableCollection<UserModel> _pagedUserList;
        public ObservableCollection<UserModel> PagedUserList
        {
            get => _pagedUserList;
            set
            {
                _pagedUserList = value;
                OnPropertyChanged("PagedUserList");
            }
        }

        /// <summary>
        /// Rounds up so a partial last page counts: 23 users give ceil(2.3) = 3 pages, and no users
        /// give 0.
        /// </summary>
        public int TotalPageCount => (int)Math.Ceiling(UserList.Count / (double)ItemsPerPage);

        /// <summary>
        /// Setting this re-slices the rows but does not rebuild the page buttons. The callers that
        /// can move outside the shown button range call UpdatePageButtons themselves.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage + 1; }
            set
            {
                _currentPage = value - 1;

                OnPropertyChanged("CurrentPage");

                UpdatePagedUserList();
            }
        }
        /// <summary>
        /// Refills the shared PagedUserList in place. Example: page 3 of 23 users gives start 20
        /// and end 30, which is clipped to 23, so 3 rows are shown.
        /// </summary>
        private void UpdatePagedUserList()
        {
            PagedUserList.Clear();

            int startIndex = (CurrentPage - 1) * ItemsPerPage;
            int endIndex = startIndex + ItemsPerPage;

            if (endIndex > UserList.Count)
                endIndex = UserList.Count;

            for (int i = startIndex; i < endIndex; i++)
            {
                PagedUserList.Add(UserList[i]);
            }
        }
        /// <summary>
        /// Page numbers in the current button window. The visible radio buttons are built from this
        /// list.
        /// </summary>
        private ObservableCollection<int> _pageButtons;
        public ObservableCollection<int> PageButtons
        {
            get => _pageButtons;
            set
            {
                _pageButtons = value;
                OnPropertyChanged("PageButtons");
            }
        }

        /// <summary>
        /// A page button's content is its page number, so parsing it gives the target page. Only
        /// rows change here, because the target is already inside the shown range.
        /// </summary>
        private void GoToSpecificPage(object sender, RoutedEventArgs e)
        {
            if (int.TryParse(((RadioButton)sender).Content?.ToString(), out int page))
            {
                CurrentPage = page;
            }
        }

        private void GoToNextPage(object sender, RoutedEventArgs e)
        {
            if (CurrentPage < TotalPageCount)
            {
                CurrentPage += 1;
                UpdatePageButtons();
            }

            // Runs even when the page did not move, so the last page's button stays checked after
            // clicking past the end.
            fnSelectPageButton();
        }

        private void GoToPrePage(object sender, RoutedEventArgs e)
        {
            if (CurrentPage > 1)
            {
                CurrentPage -= 1;
                UpdatePageButtons();
            }

            fnSelectPageButton();
        }

        /// <summary>
        /// Rebuilds the button window around CurrentPage and hides the pager when there is at most
        /// one page.
        /// </summary>
        private void UpdatePageButtons()
        {
            PageButtons.Clear();
            if (TotalPageCount > 1)
            {
                gridPage.Visibility = Visibility.Visible;
            }
            else
            {
                gridPage.Visibility = Visibility.Hidden;
            }

            int buttonsToShow = ItemsPerPage; // Show up to 10 page numbers at a time.
            // With 10 buttons and an increment of 11, page 5 gives start (5/11)*10+1 = 1 and end
            // 10. Page 11 gives (11/11)*10+1 = 11, and the end is clipped to TotalPageCount.
            int increment = buttonsToShow + 1;

            // Calculate the start and end of the page range to show.
            int start = ((CurrentPage / increment) * buttonsToShow) + 1;
            int end = Math.Min(TotalPageCount, start + buttonsToShow - 1);

            for (int i = start; i <= end; i++)
            {
                PageButtons.Add(i);
            }
            // Buttons are recreated on every call, each wired to GoToSpecificPage. The shared
            // GroupName makes them mutually exclusive.
            this.splnPage.Children.Clear();
            foreach (var pageNumber in PageButtons)
            {
                var radioButton = new RadioButton
                {
                    Content = pageNumber,
                    Width = 36,
                    Height = 36,
                    Style = FindResource("SelectionRadioStyle") as Style,
                    GroupName = "page",
                    Margin = new Thickness(2, 0, 2, 0)
                };
                radioButton.Click += GoToSpecificPage;
                this.splnPage.Children.Add(radioButton);

                // 현재 페이지와 일치하는 경우 radioButton 포커스
                if (pageNumber == CurrentPage)
                {
                    radioButton.Focus();
                }
            }
            // Focus alone does not check a radio button, so the matching one is checked
            // explicitly.
            fnSelectPageButton();

            UpdateLayout();
            OnPropertyChanged("PageButtons");
        }

        /// <summary>
        /// Order matters. GetUserList reads CurrentUserInfo and fills the three collections, and it
        /// reaches pager elements created by InitializeComponent, so all of these must exist before
        /// it runs.
        /// </summary>
        public UcUserSetting()
        {
            InitializeComponent();

            DataContext = this;

            CurrentUserInfo = PosMain.Instance()._currentUserInfo;

            UserList = new ObservableCollection<UserModel>();
            PagedUserList = new ObservableCollection<UserModel>();
            PageButtons = new ObservableCollection<int>();

            GetUserList();
        }

        /// <summary>
        /// Matches buttons by comparing content text to the page number. Checking one button
        /// unchecks the rest through the shared radio group.
        /// </summary>
        public void fnSelectPageButton()
        {
            foreach (RadioButton item in splnPage.Children)
            {
                if (item != null)
                {
                    if (item.Content.ToString() == CurrentPage.ToString())
                    {
                        item.IsChecked = true;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the pager once the visual tree exists. For a non-administrator, the header's
        /// state cell spans two columns and its text is blanked.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdatePageButtons();

            if (CurrentUserInfo.UserType == 1)
            {
                Grid.SetColumnSpan(ucListHeader.lbState, 2);
                var tb = FindVisualChild<TextBlock>(ucListHeader.lbState);
                if (tb != null)
                {
                    tb.Text = "";
                }
            }
        }

        /// <summary>
        /// 유저가 자신의 정보만 볼 때 회전 표시를 없앰
        /// </summary>
        public void fnListUItran()
        {
            // Rows whose containers have not been generated yet come back null and are skipped.
            // ListBoxItem_Loaded covers those rows when they load.
            if (CurrentUserInfo.UserType == 1)
            {
                Grid.SetColumnSpan(ucListHeader.lbState, 2);
                var tb = FindVisualChild<TextBlock>(ucListHeader.lbState);
                if (tb != null)
                {
                    tb.Text = "";
                }
                foreach (UserModel item in lbUserList.Items)
                {
                    ListBoxItem lbItem = (ListBoxItem)this.lbUserList.ItemContainerGenerator.ContainerFromItem(item);
                    if (lbItem != null)
                    {
                        var ucListItem = FindVisualChild<UCUsersListItem>(lbItem);
                        if (ucListItem != null)
                        {
                            ucListItem.lbState.Visibility = Visibility.Collapsed;
                            ucListItem.btnEdit.Visibility = Visibility.Collapsed;
                            ucListItem.lbEdit.Visibility = Visibility.Collapsed;
                            ucListItem.lbPWEdit.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, or null if none is
        /// found.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);

                if (child is T)
                {
                    return (T)child;
                }

                var result = FindVisualChild<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return default(T);
        }
        /// <summary>
        /// Administrators load every user from the database. Anyone else gets a one-element list
        /// containing their own record.
        /// </summary>
        public void GetUserList()
        {
            List<Database.Model.User> userList = null;
            if (CurrentUserInfo.UserType == 0)   //관리자 
            {
                userList = SQLite.Instance().DaoUser.GetAllUserInfo();
            }
            else
            {
                userList = new List<Database.Model.User>();
                userList.Add(CurrentUserInfo);
            }
            if (UserList.Count > 0)
            {
                UserList.Clear();
            }
            if (userList != null && userList.Count > 0)
            {
                foreach (var user in userList)
                {
                    // Converts the database record into the bindable model. The integer UserType
                    // is cast to the enum.
                    var userModel = new UserModel
                    {
                        UserID = user.UserId,
                        UserType = (UserType)user.UserType,
                        UserNo = user.Userno,
                        UserName = user.Name,
                        UserPw = user.Password,
                        AddDate = user.Add_date,
                        ModDate = user.Mod_date,
                        UseFlag = user.Useflag
                    };
                    // Lets a UseFlag toggle on a row be persisted immediately.
                    userModel.PropertyChanged += UserModel_PropertyChanged;
                    UserList.Add(userModel);
                }
            }

            // Re-slices for the unchanged CurrentPage and then rebuilds the buttons, since the
            // page count may have changed.
            UpdatePagedUserList();
            UpdatePageButtons();
        }

        /// <summary>
        /// Only UseFlag changes are saved here. The database update runs before the upload because
        /// the upload re-reads the user from SQLite.
        /// </summary>
        private void UserModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UseFlag")
            {
                UserModel userModel = (UserModel)sender;
                SQLite.Instance().DaoUser.UdateUserInfo(userModel);
                CallUploadUserServerAPI(userModel);
            }
        }
        /// <summary>
        /// Notifies bindings on this control, which is its own DataContext, about the properties
        /// above.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Opens the popup in "ADD" mode with no user. ShowDialog blocks until one of the two
        /// handlers closes the window.
        /// </summary>
        private void btnUserAdd_Click(object sender, RoutedEventArgs e)
        {
            var userAddPopup = new UCUserAddPopup("ADD", null);
            var window = new ControlPopup();

            window.rootGrid.Children.Add(userAddPopup);

            // userAddPopup events을 구독합니다.
            userAddPopup.SaveClicked += (s, args) =>
            {
                // Uploads the popup's model, closes the window, then reloads the list and pager so
                // the new user appears.
                CallUploadUserServerAPI(userAddPopup._userModel);
                this.Dispatcher.Invoke(() => {
                    window.Close();
                });
                GetUserList();
                UpdateLayout();
            };

            userAddPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() => {
                    window.Close();
                });
            };

            window.ShowDialog();
        }

        /// <summary>
        /// Same flow as adding, but in "MOD" mode with the user carried by the event args.
        /// </summary>
        private void UCUsersListItem_OnEditClicked(object sender, EditUserEventArgs e)
        {
            var userAddPopup = new UCUserAddPopup("MOD", e.EditedUser);
            var window = new ControlPopup();

            window.rootGrid.Children.Add(userAddPopup);

            // userAddPopup events을 구독합니다.
            userAddPopup.SaveClicked += (s, args) =>
            {
                CallUploadUserServerAPI(userAddPopup._userModel);
                this.Dispatcher.Invoke(() => {
                    window.Close();
                });
                GetUserList();
                UpdateLayout();
            };

            userAddPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() => {
                    window.Close();
                });
            };

            window.ShowDialog();
        }
        /// <summary>
        /// Password-change flow in "PWEDIT" mode. This is the action non-administrators keep.
        /// </summary>
        private void ucListItem_OnPWEditClicked(object sender, EditUserEventArgs e)
        {
            var userAddPopup = new UCUserAddPopup("PWEDIT", e.EditedUser);
            var window = new ControlPopup();

            window.rootGrid.Children.Add(userAddPopup);

            // userAddPopup events을 구독합니다.
            userAddPopup.SaveClicked += (s, args) =>
            {
                CallUploadUserServerAPI(userAddPopup._userModel);
                this.Dispatcher.Invoke(() => {
                    window.Close();
                });
                GetUserList();
                UpdateLayout();
            };

            userAddPopup.CancelClicked += (s, args) =>
            {
                this.Dispatcher.Invoke(() => {
                    window.Close();
                });
            };

            window.ShowDialog();
        }

        /// <summary>
        /// Applies the restricted row layout to each container as it loads, including rows
        /// generated after fnListUItran ran.
        /// </summary>
        private void ListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (CurrentUserInfo.UserType == 1)
            {
                var ucListItem = FindVisualChild<UCUsersListItem>(sender as ListBoxItem);
                if (ucListItem != null)
                {
                    ucListItem.lbState.Visibility = Visibility.Collapsed;
                    ucListItem.btnEdit.Visibility = Visibility.Collapsed;
                    ucListItem.lbEdit.Visibility = Visibility.Collapsed;
                    ucListItem.lbPWEdit.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Each time the page becomes visible, it re-checks whether edits are allowed.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool)
            {
                bool isVisible = (bool)e.NewValue;
                // Deferred through the dispatcher so the popup opens after the visibility change
                // has finished.
                this.Dispatcher.InvokeAsync(() =>
                {
                    if (isVisible)
                    {
                        //관리자설정메뉴에 있는 마감 버튼을 위해 무조건 나와야 함.
                        this.IsEnabled = true;

                        // A non-empty SaleDate on the current sale counts as the store being open,
                        // so the warning is shown and the page is disabled.
                        if(PosMain.Instance()._currentPosSale.SaleDate!= null && PosMain.Instance()._currentPosSale.SaleDate != "")
                        {
                            ShowErrorPopup();
                            this.IsEnabled = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Setting the owner to the containing window keeps the modal warning tied to that window.
        /// </summary>
        public void ShowErrorPopup()
        {
            string title = "경고";
            string message = "현재 개점 중인 경우\n 변경이 불가능합니다.\n 마감 후 변경해주세요.";
            var popup = new CommonPopup(title, message);
            Window mainWindow = Window.GetWindow(this);
            popup.Owner = mainWindow;
            bool? result = popup.ShowDialog();
        }

        /// <summary>
        /// Sends the user's stored database record, fetched by UserID, rather than the in-memory
        /// model, so the server receives what was persisted.
        /// </summary>
        public void CallUploadUserServerAPI(UserModel userModel)
        {
            var result = ServerAPIHandler.UploadPOSUserPart(SQLite.Instance().DaoUser.GetUserInfo(userModel.UserID));
        }
    }

    /// <summary>
    /// Carries the row's UserModel from a list item to the edit and password-edit handlers.
    /// </summary>
    public class EditUserEventArgs : EventArgs
    {
        public UserModel EditedUser { get; }

        public EditUserEventArgs(UserModel editedUser)
        {
            EditedUser = editedUser;
        } 
    }
    
}
