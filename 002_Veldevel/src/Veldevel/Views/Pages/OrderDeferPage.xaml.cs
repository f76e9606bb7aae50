/*
 * Code-behind for a WPF page that shows the tables of one seating section, loads each table's
 * pending order, and lets the user open a table's order or move, merge or split orders between
 * tables. Sections come from SQLite into SectionArealList, and selecting one rebuilds Items from
 * that section's table records plus any order-wait row, whose stored sales list is decrypted and
 * parsed from JSON. Three mode flags, switched on and off through confirmation popups, send each
 * table click into a two-step selection held in _firstSelectedTableInfo and
 * _secondSelectedTableInfo. Each finished operation rewrites the order-wait rows and points the
 * affected need-match orders at their new TableSeq. Layout buttons collapse and reopen rows and
 * columns of a SalesGrid, and PlaceTables then gives each table a grid cell.
 */
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Item.ProductSetting;
using Veldevel.Views.Popups;
using Veldevel.Views.UserControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// OrderDeferPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OrderDeferPage : Page, INotifyPropertyChanged
    {
        private ObservableCollection<TableGroup> _tableGroup;

        /// <summary>
        /// Driven only by lbGroup_ScrollChanged; bound views can use them to enable or disable the
        /// group scroll arrows.
        /// </summary>
        private bool _tableGroupCanScrollLeft;
        private bool _tableGroupCanScrollRight;
        /// <summary>
        /// Reset to empty when the page loads and at the start of every ChangeNeedMatchOrderData
        /// call.
        /// </summary>
        private string strSonarTemp = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every property setter below calls this, even when the new value equals the old one. The
        /// string passed must match the property name exactly, or bindings to that property will
        /// not refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<TableGroup> TableGroup
        {
            get => _tableGroup;
            set
            {
                _tableGroup = value;
                OnPropertyChanged("TableGroup");
            }
        }

        public bool TableGroupCanScrollLeft
        {
            get => _tableGroupCanScrollLeft;
            set
            {
                _tableGroupCanScrollLeft = value;
                OnPropertyChanged("TableGroupCanScrollLeft");
            }
        }

        public bool TableGroupCanScrollRight
        {
            get => _tableGroupCanScrollRight;
            set
            {
                _tableGroupCanScrollRight = value;
                OnPropertyChanged("TableGroupCanScrollRight");
            }
        }

        private ObservableCollection<SectionAreaModel> _sectionAreaModel;

        /// <summary>
        /// The constructor creates this collection once, and GetSectionAreaList clears and refills
        /// that same instance, so bindings keep pointing at one collection.
        /// </summary>
        public ObservableCollection<SectionAreaModel> SectionArealList
        {
            get => _sectionAreaModel;
            set
            {
                _sectionAreaModel = value;
                OnPropertyChanged("SectionArealList");
            }
        }

        private ObservableCollection<TableInfo> _items;

        /// <summary>
        /// SectionReSetting replaces this collection whole on each section change. PlaceTables
        /// edits the TableInfo elements in place and does not replace the collection.
        /// </summary>
        public ObservableCollection<TableInfo> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }

        private int _gridColumns = 0; // 3 X 2…5 X 6에서 고른 열 수 (0: 테이블 설정의 자리에 놓는다)

        /// <summary>
        /// Mode flags for move, merge ("합석") and split. Each of the three click handlers turns the
        /// other two off before toggling its own, so when the flags change only through those
        /// handlers, at most one mode is on. border_PreviewMouseDown checks them in this order.
        /// </summary>
        public bool _bTableMoveFlag { get; set; } = false;
        public bool _bTableMoveAddFlag { get; set; } = false;
        public bool _bTableMoveSplitFlag { get; set; } = false;

 
        /// <summary>
        /// The two-step selection used by all three modes. The first table is marked TableType.Set
        /// while it is held. TableMove_Init restores the first to Order and the second to Empty,
        /// and then clears both.
        /// </summary>
        public TableInfo _firstSelectedTableInfo { get; set; } = null;
        public TableInfo _secondSelectedTableInfo { get; set; } = null;
        public UCOrder_ShowSetNeedOrderPopup ucOrder_ShowSetNeedOrderPopup { get; set; }


        /// <summary>
        /// DataContext is the page itself, so XAML bindings resolve against the properties above.
        /// </summary>
        public OrderDeferPage()
        {
            this.InitializeComponent();
            this.DataContext = this;
            this.Loaded += OrderDeferPage_Loaded;
            // Must exist before GetSectionAreaList, which begins by clearing it.
            SectionArealList = new ObservableCollection<SectionAreaModel>();
            GetSectionAreaList();
            // This gives the group list a selected section, which SectionReSetting reads when
            // lbGroup_SelectionChanged fires to build that section's tables.
            lbGroup.SelectedIndex = 0;
        }
        /// <summary>
        /// Loaded fires again each time the page is put back into the visual tree, for example when
        /// navigation returns here, so the need-match popup is requested again on every return.
        /// </summary>
        private void OrderDeferPage_Loaded(object sender, RoutedEventArgs e)
        {
            strSonarTemp = string.Empty;

            PosMain.Instance().ShowNeedMatchPopup();
        }
        /// <summary>
        /// Refills SectionArealList with one SectionAreaModel per enabled section from the
        /// database. A null or empty result leaves the list empty.
        /// </summary>
        public void GetSectionAreaList()
        {
            List<Database.Model.SectionArea> list = null;

            SectionArealList.Clear();
            list = Database.SQLite.Instance().DaoSection.GetEnableSectionAreaInfo();
            if (list != null)
            {
                if (list.Count > 0)
                {
                    // The last database item is set to true here, and its model gets the inverse,
                    // false. Every other model gets the inverse of whatever ShowDivider value its
                    // database item carries.
                    list[list.Count - 1].ShowDivider = true;
                    foreach (Database.Model.SectionArea item in list)
                    {
                        SectionAreaModel sectionAreaModel = new SectionAreaModel()
                        {
                            SectionSeq = item.SectionSeq,
                            SectionCode = item.SectionCode,
                            SectionName = item.SectionName,
                            MaxTableCount = item.MaxTableCount,
                            AddDate = item.Add_date,
                            ModDate = item.Mod_date,
                            Deleteflag = item.Deleteflag,
                            ShowDivider = !item.ShowDivider
                        };
                        SectionArealList.Add(sectionAreaModel);
                    }
                }
            }
        }
        /// <summary>
        /// Toggles move mode after a Yes/No confirmation. If merge or split mode is on, it is
        /// switched off and its selection is undone before the popup is shown, whatever the user
        /// answers.
        /// </summary>
        private void TableMove_Click(object sender, RoutedEventArgs e)
        {
            if (_bTableMoveAddFlag == true)
            {
                _bTableMoveAddFlag = false;
                TableMove_Init();
            }
            if (_bTableMoveSplitFlag == true)
            {
                _bTableMoveSplitFlag = false;
                TableMove_Init();
            }
            string Content = "이동 하시겠습니까?\n테이블을 선택해 주세요.";
            // The move flag is already on, so this click offers to leave move mode instead.
            if (_bTableMoveFlag == true)
            {
                Content = "취소 하시겠습니까?";
            }
            var popup = new CommonPopup("테이블 이동", Content, MessageBoxButton.YesNo);
            var win = Window.GetWindow(this);
            popup.Owner = win;
            popup.ShowDialog();
            // On No, neither the flag nor any held selection changes. On Yes, the selection is
            // restored and cleared before the flag flips, so entering or leaving the mode always
            // starts with nothing selected.
            if (popup.Result == MessageBoxResult.Yes)
            {
                TableMove_Init();
                _bTableMoveFlag = !_bTableMoveFlag;
            }
        }
        /// <summary>
        /// Undoes a selection that has not been committed. The first table was an Order table that
        /// was marked Set, so it goes back to Order. The second goes to Empty. When
        /// SectionReSetting has already replaced Items, these calls only touch the old objects,
        /// which are no longer shown.
        /// </summary>
        public void TableMove_Init()
        {
            if (_firstSelectedTableInfo != null)
            {
                _firstSelectedTableInfo.TableType = TableType.Order;
                _firstSelectedTableInfo = null;
            }
            if (_secondSelectedTableInfo != null)
            {
                _secondSelectedTableInfo.TableType = TableType.Empty;
                _secondSelectedTableInfo = null;
            }
        }
        /// <summary>
        /// Same toggle pattern as TableMove_Click, for merge mode. Move and split modes are
        /// switched off first.
        /// </summary>
        private void TableAdd_Click(object sender, RoutedEventArgs e)
        {
            if (_bTableMoveFlag == true)
            {
                _bTableMoveFlag = false;
                TableMove_Init();
            }
            if (_bTableMoveSplitFlag == true)
            {
                _bTableMoveSplitFlag = false;
                TableMove_Init();
            }
            string Content = "합석 하시겠습니까?\n테이블을 선택해 주세요.";
            if (_bTableMoveAddFlag == true)
            {
                Content = "취소 하시겠습니까?";
            }
            var popup = new CommonPopup("테이블 합석", Content, MessageBoxButton.YesNo);
            var win = Window.GetWindow(this);
            popup.Owner = win;
            popup.ShowDialog();
            if (popup.Result == MessageBoxResult.Yes)
            {
                TableMove_Init();
                _bTableMoveAddFlag = !_bTableMoveAddFlag;
            }
        }
        /// <summary>
        /// Same toggle pattern as TableMove_Click, for split mode. Move and merge modes are
        /// switched off first.
        /// </summary>
        private void TableSplit_Click(object sender, RoutedEventArgs e)
        {
            if (_bTableMoveFlag == true)
            {
                _bTableMoveFlag = false;
                TableMove_Init();
            }
            if (_bTableMoveAddFlag == true)
            {
                _bTableMoveAddFlag = false;
                TableMove_Init();
            }
            string Content = "분리 하시겠습니까?\n테이블을 선택해 주세요.";
            if (_bTableMoveSplitFlag == true)
            {
                Content = "취소 하시겠습니까?";
            }
            var popup = new CommonPopup("테이블 분리", Content, MessageBoxButton.YesNo);
            var win = Window.GetWindow(this);
            popup.Owner = win;
            popup.ShowDialog();
            if (popup.Result == MessageBoxResult.Yes)
            {
                TableMove_Init();
                _bTableMoveSplitFlag = !_bTableMoveSplitFlag;
            }
        }


  

        /// <summary>
        /// Handles a press on a table. With a mode flag on, the table goes to that mode's selection
        /// step. With no mode on, the table's order is loaded into the shared OrderPage and the
        /// page navigates there.
        /// </summary>
        private void border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The table is found through the DataContext of the element actually hit. A press on
            // anything whose DataContext is not a TableInfo does nothing.
            TableInfo ti = ((FrameworkElement)e.OriginalSource).DataContext as TableInfo;

            if (ti != null)
            {
                if (_bTableMoveFlag)
                {
                    fnTableMove(ti);
                }
                else if (_bTableMoveAddFlag)
                {
                    fnTableMoveAdd(ti);
                }
                else if (_bTableMoveSplitFlag)
                {
                    fnTableMoveSplit(ti);
                }
                else
                {
                    // The OrderPage instance is shared and reused, so its previous contents are
                    // cleared before this table's data is copied in.
                    OrderPage ucOrder = App.OrderPage;
                    if (App.OrderPage != null)
                    {
                        App.OrderPage.SelectTableInfo = ti;
                        ucOrder.SalesList.Clear();
                        ucOrder.tbInput.Text = "";
                        // Every edit action on the order page starts disabled. Selecting the first
                        // row below goes through the list's own selection handling.
                        ucOrder.CanPlus = ucOrder.CanMinus = ucOrder.CanCost = ucOrder.CanQuantity = ucOrder.CanDiscount = false;

                        foreach (var salesItem in ti.SalesList)
                        {
                            ucOrder.SalesList.Add(salesItem.toListItem());
                        }
                        // The sales rows are copied as list items through toListItem, but order is
                        // the table's own object, handed over as is.
                        ucOrder.order = ti.order;
                        ucOrder.SaleListDataChange();
                        if (ucOrder.SalesList.Count > 0)
                        {
                            ucOrder.ucOrderList.lbSales.SelectedItem = ucOrder.SalesList[0];
                        }
                    }
                    // The page navigates to App.OrderPage whether or not the block above ran.
                    NavigationService.Navigate(App.OrderPage);
                }
            }
        }
        /// <summary>
        /// Move mode's two-step selection. The first click must land on a table with an order. The
        /// second click must land on an empty table, and after a confirmation the whole order moves
        /// there. Clicking the first table again cancels the selection. If the user answers No, the
        /// first table stays selected.
        /// </summary>
        public void fnTableMove(TableInfo ti)
        {
            if (_firstSelectedTableInfo == null)
            {
                // Only a table that has an order can be a source. Marking it Set shows it as
                // selected until the move finishes or is cancelled.
                if (ti.TableType == TableType.Order)
                {
                    ti.TableType = TableType.Set;
                    _firstSelectedTableInfo = ti;
                }
                else
                {
                    var popup = new CommonPopup("테이블 이동", "이용중인 테이블을 선택하세요.");
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();       
                }
            }
            else if (_firstSelectedTableInfo != null && _secondSelectedTableInfo == null)
            {
                // Clicking the same table again cancels the selection: it goes back to Order and
                // move mode stays on.
                if(_firstSelectedTableInfo == ti)
                {
                    TableMove_Init();
                }
                else if (ti.TableType == TableType.Empty)
                {
                    var Content = string.Format("이동 하시겠습니까?\n테이블[{0}] -> 테이블[{1}]",  _firstSelectedTableInfo.TableName, ti.TableName);
                           
                    var popup = new CommonPopup("테이블 이동", Content, MessageBoxButton.YesNo);
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();
                    if (popup.Result == MessageBoxResult.Yes)
                    {
                        // The copies are new ObservableCollections filled from the source's
                        // elements. The Clear calls below therefore empty only the source, while
                        // the target keeps the same item objects.
                        ti.TableType = TableType.Set;
                        _secondSelectedTableInfo = ti;
                        _secondSelectedTableInfo.OccuTime =_firstSelectedTableInfo.OccuTime;
                        _secondSelectedTableInfo.Orders = new ObservableCollection<Database.Model.Product>(_firstSelectedTableInfo.Orders);
                        _secondSelectedTableInfo.SalesList = new ObservableCollection<OrderMenuModel>(_firstSelectedTableInfo.SalesList);
                        _firstSelectedTableInfo.Orders.Clear();
                        _firstSelectedTableInfo.SalesList.Clear();
                        // At the end the types are swapped: the source is shown as empty and the
                        // target as an occupied Order table.
                        _firstSelectedTableInfo.TableType = TableType.Empty;
                        _secondSelectedTableInfo.TableType = TableType.Order;
                        // The target's sales list is stored as JSON written with
                        // CustomContractResolver and passed through PosMain.getAESEncString.
                        // SectionReSetting reads it back with getAESDecString and a plain
                        // DeserializeObject.
                        JsonSerializerSettings serializerSettings = new JsonSerializerSettings { ContractResolver = new CustomContractResolver() };
                        string json = PosMain.getAESEncString(JsonConvert.SerializeObject(_secondSelectedTableInfo.SalesList, serializerSettings));
                        // The source's order-wait row is updated with "1" and an empty list. The
                        // target was empty, so it gets a new row inserted rather than an update.
                        Database.SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(_firstSelectedTableInfo, "1", "");
                        Database.SQLite.Instance().DaoOrderWait.InsertOrderWaitInfo(_secondSelectedTableInfo, json);
                        // Each call re-points the Payorderseq values found in that table's
                        // SalesList. The source list was cleared above, so its call finds none.
                        // The target's call moves every such order to the target's TableSeq.
                        ChangeNeedMatchOrderData(_firstSelectedTableInfo, _firstSelectedTableInfo.TableSeq);
                        ChangeNeedMatchOrderData(_secondSelectedTableInfo, _secondSelectedTableInfo.TableSeq);
                        // Clearing the selection and the flag ends move mode directly.
                        // TableMove_Init is not called, because the types were already set above.
                        _firstSelectedTableInfo = null;
                        _secondSelectedTableInfo = null;
                        _bTableMoveFlag = false;
                    }
                }
                else
                {
                    var popup = new CommonPopup("테이블 이동", "빈 테이블을 선택하세요.");
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Merge mode. It has the same two-step selection as fnTableMove, but the target must
        /// already hold an order. After confirmation, the source's sales rows are folded into the
        /// target's list and the source is emptied. The popup warns that a merge cannot be undone.
        /// </summary>
        public void fnTableMoveAdd(TableInfo ti)
        {
            if (_firstSelectedTableInfo == null)
            {
                if (ti.TableType == TableType.Order)
                {
                    ti.TableType = TableType.Set;
                    _firstSelectedTableInfo = ti;
                }
                else
                {
                    var popup = new CommonPopup("테이블 합석", "이용중인 테이블을 선택하세요.");
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();
                }
            }
            else if (_firstSelectedTableInfo != null && _secondSelectedTableInfo == null)
            {
                if( _firstSelectedTableInfo == ti)
                {
                    TableMove_Init();
                }
                else if (ti.TableType == TableType.Order)
                {
                    var Content = string.Format("합석 하시겠습니까?\n테이블[{0}] -> 테이블[{1}]\n합석 후 되돌릴 수 없습니다.", _firstSelectedTableInfo.TableName, ti.TableName);
                    var popup = new CommonPopup("테이블 합석", Content, MessageBoxButton.YesNo);
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();
                    if (popup.Result == MessageBoxResult.Yes)
                    {
                        // Marked Set only for the duration of the merge. The target is set back to
                        // Order below.
                        ti.TableType = TableType.Set;
                        _secondSelectedTableInfo = ti;
                        foreach (var SalesItem in _firstSelectedTableInfo.SalesList)
                        {
                            // Rows with no Payorderseq may be combined with a matching target row.
                            // Rows that carry one are always appended as separate rows, so their
                            // link to a need-match order stays intact.
                            if (string.IsNullOrEmpty(SalesItem.Payorderseq))
                            {
                                // A target row matches when ItemID, Discount and Remark are equal
                                // and its ToOrderMenuModel list has the same count, with every one
                                // of its ItemIDs also present in the source row's list. Only the
                                // first match is used.
                                var exists = _secondSelectedTableInfo.SalesList.FirstOrDefault(x => 
                                         x.ItemID == SalesItem.ItemID 
                                         && x.Discount == SalesItem.Discount 
                                         && x.Remark == SalesItem.Remark 
                                         && x.ToOrderMenuModel().Count == SalesItem.ToOrderMenuModel().Count
                                         && x.ToOrderMenuModel().All(item => SalesItem.ToOrderMenuModel().Any(ommItem => ommItem.ItemID == item.ItemID)));
                                if (exists != null) 
                                { 
                                    // Example with Cost 5000 and Discount 500 on both rows: a
                                    // target row with Quantity 2 and a source row with Quantity 1
                                    // become Quantity 3, Discount 1000, Price 5000*3-1000 = 14000
                                    // and TotalPrice 15000.
                                    exists.Quantity += SalesItem.Quantity;
                                    exists.Discount += SalesItem.Discount;
                                    exists.Price = exists.Cost * exists.Quantity - exists.Discount;
                                    exists.TotalPrice = exists.Quantity * exists.Cost;
                                    // Raised on the target table so that any binding to its
                                    // TotalPrice is refreshed after the change.
                                    ti.OnPropertyChanged("TotalPrice");
                                }
                                else
                                { _secondSelectedTableInfo.SalesList.Add(SalesItem);
                                    ti.OnPropertyChanged("TotalPrice");
                                }
                            
                            }
                            else
                            {
                                // The same row object is added to the target. Clearing the source
                                // collection below does not remove it from there.
                                _secondSelectedTableInfo.SalesList.Add(SalesItem);
                                ti.OnPropertyChanged("TotalPrice");
                            }
                        }
                        // Orders on the source are only cleared. Unlike in a move, the target's
                        // Orders collection is not changed.
                        _firstSelectedTableInfo.Orders.Clear();
                        _firstSelectedTableInfo.SalesList.Clear();
                        _firstSelectedTableInfo.TableType = TableType.Empty;
                        _secondSelectedTableInfo.TableType = TableType.Order;
                        JsonSerializerSettings serializerSettings = new JsonSerializerSettings { ContractResolver = new CustomContractResolver() };
                        string json = PosMain.getAESEncString(JsonConvert.SerializeObject(_secondSelectedTableInfo.SalesList, serializerSettings));
                        Database.SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(_firstSelectedTableInfo, "1", "");
                        // The target already had an order-wait row as an Order table, so that row
                        // is updated with "0" and the merged list, not inserted. The source's row
                        // gets "1" and an empty list, as in a move.
                        Database.SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(_secondSelectedTableInfo, "0", json);
                        ChangeNeedMatchOrderData(_firstSelectedTableInfo, _firstSelectedTableInfo.TableSeq);
                        ChangeNeedMatchOrderData(_secondSelectedTableInfo, _secondSelectedTableInfo.TableSeq);

                        _firstSelectedTableInfo = null;
                        _secondSelectedTableInfo = null;
                        _bTableMoveAddFlag = false;
                    }
                }
                else
                {
                    var popup = new CommonPopup("테이블 이동", "이용중인 테이블을 선택하세요.");
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Split mode. The first click must hold an order and the second must be empty. After
        /// confirmation, a modal UCTableProductSplitPopup receives both tables, and its save
        /// handler persists whatever each table's SalesList holds once the popup has finished with
        /// them.
        /// </summary>
        public void fnTableMoveSplit(TableInfo ti)
        {
            if (_firstSelectedTableInfo == null)
            {
                if (ti.TableType == TableType.Order)
                {
                    ti.TableType = TableType.Set;
                    _firstSelectedTableInfo = ti;
                }
                else
                {
                    var popup = new CommonPopup("테이블 분리", "이용중인 테이블을 선택하세요.");
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();
                }
            }
            else if (_firstSelectedTableInfo != null && _secondSelectedTableInfo == null)
            {
                if(_firstSelectedTableInfo == ti)
                {
                    TableMove_Init();
                }
                else if (ti.TableType == TableType.Empty)
                {
                    var Content = string.Format("분리 하시겠습니까?\n테이블[{0}] -> 테이블[{1}]",  _firstSelectedTableInfo.TableName, ti.TableName);
                           
                    var popup = new CommonPopup("테이블 분리", Content, MessageBoxButton.YesNo);
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();
                    if (popup.Result == MessageBoxResult.Yes)
                    {
                        // The target keeps its Empty type here. Only the source is marked Set.
                        _secondSelectedTableInfo = ti;
                        var contents = new UCTableProductSplitPopup(_firstSelectedTableInfo, _secondSelectedTableInfo);
                        var cup = new ControlPopup();
                        cup.rootGrid.Children.Add(contents);
                        // This runs while cup.ShowDialog is still blocking below, so both
                        // selection fields are still set when it reads them.
                        contents.SaveClicked += (s, args) =>
                        {
                            JsonSerializerSettings serializerSettings = new JsonSerializerSettings { ContractResolver = new CustomContractResolver() };
                            string json = string.Empty;
                            string strPayDiv = "1";
                            // Pairing of the arguments: a source left with no rows is written with
                            // "1" and an empty string, and a source that still has rows is written
                            // with "0" and the encrypted JSON.
                            if (_firstSelectedTableInfo.SalesList.Count > 0)
                            {
                                json = PosMain.getAESEncString(JsonConvert.SerializeObject(_firstSelectedTableInfo.SalesList, serializerSettings));
                                strPayDiv = "0";
                            }
                            Database.SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(_firstSelectedTableInfo, strPayDiv, json);

                            // The target gets an order-wait row only if something was moved to it.
                            // An empty target writes nothing.
                            if (_secondSelectedTableInfo.SalesList.Count > 0)
                            {
                                json = PosMain.getAESEncString(JsonConvert.SerializeObject(_secondSelectedTableInfo.SalesList, serializerSettings));
                                Database.SQLite.Instance().DaoOrderWait.InsertOrderWaitInfo(_secondSelectedTableInfo, json);
                            }
                            ChangeNeedMatchOrderData(_firstSelectedTableInfo, _firstSelectedTableInfo.TableSeq);
                            ChangeNeedMatchOrderData(_secondSelectedTableInfo, _secondSelectedTableInfo.TableSeq);

                            // Dispatcher.Invoke runs the refresh and the close on the page's UI
                            // thread. SectionReSetting reloads the section from the database, so
                            // the new on-screen state comes from what was just saved.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                SectionReSetting();
                                cup.Close();
                            }));
                        };
                        // Cancel only closes the dialog. Nothing is saved, and the cleanup after
                        // ShowDialog undoes the selection.
                        contents.CancelClicked += (s, args) =>
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                cup.Close();
                            }));
                        };
                        // The modal call blocks until save or cancel closes cup. The lines after
                        // it run in both cases and leave split mode with no selection.
                        cup.ShowDialog();
                        _bTableMoveSplitFlag = false;
                        TableMove_Init();
                        _firstSelectedTableInfo = null;
                        _secondSelectedTableInfo = null;

                    }
                }
                else
                {
                    var popup = new CommonPopup("테이블 이동", "빈 테이블을 선택하세요.");
                    var win = Window.GetWindow(this);
                    popup.Owner = win;
                    popup.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Switches the table grid to the layout named by the button's string content, for example
        /// "4 X 3". The first number is the count of table columns and the second the count of
        /// table rows. Even-indexed rows and columns hold tables and are sized Auto. Odd ones are
        /// fixed 12-unit row gaps and 22-unit column gaps.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
          
            // The SalesGrid is found by searching the visual tree of itemsCtrl, so it exists only
            // after the items control has been rendered.
            var contents = this.FindContentsGrid(itemsCtrl);
            if (contents != null)
            {
                // Every row and column is collapsed first, and each case then reopens only what it
                // uses. This requires the grid to have at least 11 rows and 9 columns.
                contents.RowDefinitions[10].Height = new GridLength(0);
                contents.RowDefinitions[9].Height = new GridLength(0);
                contents.RowDefinitions[8].Height = new GridLength(0);
                contents.RowDefinitions[7].Height = new GridLength(0);
                contents.RowDefinitions[6].Height = new GridLength(0);
                contents.RowDefinitions[5].Height = new GridLength(0);
                contents.RowDefinitions[4].Height = new GridLength(0);
                contents.RowDefinitions[3].Height = new GridLength(0);
                contents.RowDefinitions[2].Height = new GridLength(0);
                contents.RowDefinitions[1].Height = new GridLength(0);
                contents.RowDefinitions[0].Height = new GridLength(0);

                contents.ColumnDefinitions[8].Width = new GridLength(0);
                contents.ColumnDefinitions[7].Width = new GridLength(0);
                contents.ColumnDefinitions[6].Width = new GridLength(0);
                contents.ColumnDefinitions[5].Width = new GridLength(0);
                contents.ColumnDefinitions[4].Width = new GridLength(0);
                contents.ColumnDefinitions[3].Width = new GridLength(0);
                contents.ColumnDefinitions[2].Width = new GridLength(0);
                contents.ColumnDefinitions[1].Width = new GridLength(0);
                contents.ColumnDefinitions[0].Width = new GridLength(0);

                // Content that is not a string leaves everything collapsed and does not change
                // _gridColumns or the table placement.
                if (button.Content is string htmlString)
                {
                    switch (htmlString)
                    {
                        // Example: "3 X 2" reopens columns 0, 2 and 4 for three tables across with
                        // gaps at 1 and 3, and rows 0 and 2 for two tables down with a gap at row
                        // 1.
                        case "3 X 2":
                            contents.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[1].Height = new GridLength(12);
                            contents.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);

                            contents.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[3].Width = new GridLength(22);
                            contents.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[1].Width = new GridLength(22);
                            contents.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                            break;
                        case "3 X 3":
                            contents.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[3].Height = new GridLength(12);
                            contents.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[1].Height = new GridLength(12);
                            contents.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);

                            contents.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[3].Width = new GridLength(22);
                            contents.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[1].Width = new GridLength(22);
                            contents.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                            break;
                        case "4 X 3":
                            contents.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[3].Height = new GridLength(12);
                            contents.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[1].Height = new GridLength(12);
                            contents.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);

                            contents.ColumnDefinitions[6].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[5].Width = new GridLength(22);
                            contents.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[3].Width = new GridLength(22);
                            contents.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[1].Width = new GridLength(22);
                            contents.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                            break;
                        case "4 X 4":
                            contents.RowDefinitions[6].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[5].Height = new GridLength(12);
                            contents.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[3].Height = new GridLength(12);
                            contents.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[1].Height = new GridLength(12);
                            contents.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);

                            contents.ColumnDefinitions[6].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[5].Width = new GridLength(22);
                            contents.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[3].Width = new GridLength(22);
                            contents.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[1].Width = new GridLength(22);
                            contents.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                            break;
                        case "5 X 3":
                            contents.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[3].Height = new GridLength(12);
                            contents.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[1].Height = new GridLength(12);
                            contents.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);

                            contents.ColumnDefinitions[8].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[7].Width = new GridLength(22);
                            contents.ColumnDefinitions[6].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[5].Width = new GridLength(22);
                            contents.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[3].Width = new GridLength(22);
                            contents.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[1].Width = new GridLength(22);
                            contents.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                            break;
                        case "5 X 4":
                            contents.RowDefinitions[6].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[5].Height = new GridLength(12);
                            contents.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[3].Height = new GridLength(12);
                            contents.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[1].Height = new GridLength(12);
                            contents.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);

                            contents.ColumnDefinitions[8].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[7].Width = new GridLength(22);
                            contents.ColumnDefinitions[6].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[5].Width = new GridLength(22);
                            contents.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[3].Width = new GridLength(22);
                            contents.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[1].Width = new GridLength(22);
                            contents.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                            break;
                        case "5 X 5":
                            contents.RowDefinitions[8].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[7].Height = new GridLength(12);
                            contents.RowDefinitions[6].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[5].Height = new GridLength(12);
                            contents.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[3].Height = new GridLength(12);
                            contents.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[1].Height = new GridLength(12);
                            contents.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);

                            contents.ColumnDefinitions[8].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[7].Width = new GridLength(22);
                            contents.ColumnDefinitions[6].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[5].Width = new GridLength(22);
                            contents.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[3].Width = new GridLength(22);
                            contents.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[1].Width = new GridLength(22);
                            contents.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                            break;
                        case "5 X 6":
                            contents.RowDefinitions[10].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[9].Height = new GridLength(12);
                            contents.RowDefinitions[8].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[7].Height = new GridLength(12);
                            contents.RowDefinitions[6].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[5].Height = new GridLength(12);
                            contents.RowDefinitions[4].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[3].Height = new GridLength(12);
                            contents.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Auto);
                            contents.RowDefinitions[1].Height = new GridLength(12);
                            contents.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Auto);

                            contents.ColumnDefinitions[8].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[7].Width = new GridLength(22);
                            contents.ColumnDefinitions[6].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[5].Width = new GridLength(22);
                            contents.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[3].Width = new GridLength(22);
                            contents.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Auto);
                            contents.ColumnDefinitions[1].Width = new GridLength(22);
                            contents.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                            break;
                    }
                    // The column count is the digit value of the first character: '5' - '0' gives
                    // 5. The row count is not stored, so PlaceTables wraps on columns only.
                    _gridColumns = htmlString[0] - '0';
                    // Tables after the first columns × rows land on row indices whose height was
                    // set to 0 above. For example, with "3 X 2" the seventh table gets RowIndex 4.
                    PlaceTables();
                    contents.UpdateLayout();
                    contents.InvalidateVisual();
                    itemsCtrl.InvalidateVisual();
                }
            }

        }
        /// <summary>
        /// Depth-first search of the visual tree under parent that returns the first SalesGrid
        /// found, or null if there is none. A match in an earlier child's subtree wins over a later
        /// sibling.
        /// </summary>
        private SalesGrid FindContentsGrid(DependencyObject parent)
        {
            if (parent == null) { return null; }

            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is SalesGrid grid)
                    return grid;

                SalesGrid foundGrid = FindContentsGrid(child);
                if (foundGrid != null)
                    return foundGrid;
            }

            return null;
        }


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
          
        }

        public void lbGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SectionReSetting();
        }
        /// <summary>
        /// HorizontalOffset counts items when the ScrollViewer scrolls logically and
        /// device-independent pixels when it scrolls physically, so each press moves one item or
        /// one pixel.
        /// </summary>
        private void Group_ScrollLeft(object sender, RoutedEventArgs e)
        {
            var scrollViewer = ViewHelper.GetDescendantByType(lbGroup, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - 1);
        }

        private void Group_ScrollRight(object sender, RoutedEventArgs e)
        {
            var scrollViewer = ViewHelper.GetDescendantByType(lbGroup, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + 1);
        }

        /// <summary>
        /// Recomputes the two scroll-arrow flags from the group list's ScrollViewer each time it
        /// scrolls or resizes.
        /// </summary>
        private void lbGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sView = e.OriginalSource as ScrollViewer;

            // A ScrollableWidth of 0 means all groups fit in view, so both arrows go off.
            if (sView.ScrollableWidth > 0)
            {
                if (sView.HorizontalOffset > 0)
                {
                    this.TableGroupCanScrollLeft = true;
                    // Example: with ExtentWidth 1000, ViewportWidth 400 and HorizontalOffset 600,
                    // the sum is 1000, which is not less than 1000, so the right arrow turns off
                    // at the end.
                    if (sView.ViewportWidth + sView.HorizontalOffset < sView.ExtentWidth)
                    {
                        this.TableGroupCanScrollRight = true;
                    }
                    else
                    {
                        this.TableGroupCanScrollRight = false;
                    }
                }
                else
                {
                    this.TableGroupCanScrollLeft = false;
                    this.TableGroupCanScrollRight = true;
                }
            }
            else
            {
                this.TableGroupCanScrollRight = false;
                this.TableGroupCanScrollLeft = false;
            }
        }
        /// <summary>
        /// Rebuilds Items for the selected section from the database and then lays them out.
        /// Because it reloads everything, it is also used to show the result of a saved split.
        /// </summary>
        public void SectionReSetting()
        {
            // Every mode flag is cleared. The held selection fields are left as they are.
            _bTableMoveFlag = false;
            _bTableMoveAddFlag = false;
            _bTableMoveSplitFlag = false;
            SectionAreaModel selectedSection = lbGroup.SelectedItem as SectionAreaModel;
            if (selectedSection != null)
            {
                // With no selected section, or when this query returns null, Items is not replaced
                // and the previous section's tables stay on screen. An empty result replaces Items
                // with an empty collection.
                List<Database.Model.Table> infoList = Database.SQLite.Instance().DaoTable.GetTableInfoBySectionSeqUsed(selectedSection.SectionSeq.ToString());
                ObservableCollection<TableInfo> items = new ObservableCollection<TableInfo>();
                if (infoList != null)
                {
                    if (infoList.Count > 0)
                    {
                        foreach (Database.Model.Table item in infoList)
                        {
                            // Each table starts as an Empty table in Setting mode. PlaceTables
                            // switches it to Display when a grid layout is chosen.
                            TableInfo tableinfo = new TableInfo
                            {
                                TableSeq = item.TableSeq,
                                SectionSeq = item.SectionSeq,
                                SectionCode = item.SectionCode,
                                SectionName = selectedSection.SectionName,
                                TableCode = item.TableCode,
                                TableName = item.TableName,
                                TableSort = item.TableSort,
                                LocationX = item.LocationX,
                                LocationY = item.LocationY,
                                Width = item.Width,
                                Height = item.Height,
                                AddDate = item.Add_date,
                                ModDate = item.Mod_date,
                                Useflag = item.Useflag,
                                TableMode = TableMode.Setting,
                                TableType = TableType.Empty
                            };
                            // Only the first order-wait row is read. A table with any row becomes
                            // an Order table built from that row's sales list.
                            var infos = Database.SQLite.Instance().DaoOrderWait.GetWaitSalesListByTableSeq(tableinfo);
                            if (infos.Count > 0)
                            {
                                // This reverses the write path in the table operations: the stored
                                // text is decrypted with getAESDecString and then parsed into
                                // OrderMenuModel rows.
                                string glrCart = PosMain.getAESDecString(infos[0].SalesList);
                                tableinfo.SalesList = JsonConvert.DeserializeObject<ObservableCollection<OrderMenuModel>>(glrCart);
                                tableinfo.TableType = TableType.Order;
                                // Add_date must match "yyyy-MM-dd HH:mm:ss" exactly, or ParseExact
                                // throws. A time part of 14:05:30 is shown as "14:05".
                                tableinfo.OccuTime = DateTime.ParseExact(infos[0].Add_date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToString("HH:mm"); ;
                            }
                            items.Add(tableinfo);
                        }
                    }
                    Items = items;
                    PlaceTables();
                }
            }
        }

        /// <summary>
        /// When a grid layout is chosen, tables fill the cells row by row in Items order. With
        /// _gridColumns 0 or no Items, the loop does not run and tables keep Setting mode.
        /// </summary>
        private void PlaceTables()
        {
            // 격자를 골랐으면 테이블을 차례로 그 칸(사이 칸을 건넌 짝수 줄·열)에 놓는다
            for (int i = 0; _gridColumns > 0 && Items != null && i < Items.Count; i++)
            {
                // The indices are doubled to skip the gap rows and columns. Example with 5
                // columns: index 7 gets RowIndex 7/5*2 = 2 and ColumnIndex 7%5*2 = 4.
                Items[i].RowIndex = i / _gridColumns * 2;
                Items[i].ColumnIndex = i % _gridColumns * 2;
                Items[i].TableMode = TableMode.Display;
            }
        }
        /// <summary>
        /// Moves every need-match order that is referenced by the table's sales rows to tableseq.
        /// </summary>
        public void ChangeNeedMatchOrderData(TableInfo tableInfo, int tableseq)
        {
            List<string> ls = new List<string>();
            strSonarTemp  = string.Empty;
            // Duplicates, nulls and empty strings are dropped. For example, rows with Payorderseq
            // "A", "A" and "" give the single value "A". ToList never returns null, so the check
            // below always passes.
            ls = tableInfo.SalesList
                     .Where(x => !string.IsNullOrEmpty(x.Payorderseq))
                     .Select(y => y.Payorderseq)
                     .Distinct().ToList();
            if (ls != null)
            {
                // There is one database update per distinct order sequence, and the order of the
                // updates does not matter.
                foreach (string orderseq in ls)
                {
                    Database.SQLite.Instance().DaoNeedMatchOrder.UpdateNeedMatchOrderTableInfo(orderseq, tableseq);
                }
            }
        }
    }
}
