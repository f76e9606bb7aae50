/*
 * Lets the user pick a table for a pay order: it loads the enabled section areas and a fixed list
 * of table groups, shows the tables of the selected section, and reports the choice through
 * SaveClicked. Clicking a table looks up the pending match order whose PayOrderSeq equals this
 * control's PayOrderSeq. When one exists, its sales list and the clicked table go to PosMain
 * before SaveClicked is raised. A row of size buttons reshapes the first SalesGrid found under
 * itemsCtrl by collapsing every row and column and then reopening the ones the chosen layout
 * needs. The control is its own DataContext, so each property setter raises PropertyChanged for
 * the bindings.
 */
using Veldevel.Common;
using Veldevel.ViewModel;
using Newtonsoft.Json;
using EVTELIN.Common.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Views.UserControls;
using System.ComponentModel;
using System.Dynamic;
using Veldevel.Properties;

namespace Veldevel.Views.Popups
{
    /// <summary>
    /// UCOrder_OrderTableSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_OrderTableSetting : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Height of the spacer rows that Button_Click places between visible content rows, so
        /// content rows sit 12 units apart.
        /// </summary>
        private const double CONTENT_OFFSET_DOUBLE = 12;
        /// <summary>
        /// Width of the spacer columns that Button_Click places between visible content columns, 22
        /// units.
        /// </summary>
        private const double CONTENT_OFFSET_WIDTH = 22;

        private ObservableCollection<TableGroup> _tableGroup;
        /// <summary>
        /// Backing fields for the scroll-arrow flags, which only lbGroup_ScrollChanged keeps in
        /// step with the group list's scroll position.
        /// </summary>
        private bool _tableGroupCanScrollLeft;
        private bool _tableGroupCanScrollRight;
        private ObservableCollection<SectionAreaModel> _sectionAreaModel;
        private ObservableCollection<TableInfo> _items;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name; the null-conditional call skips it when no
        /// handler is subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raised with empty arguments when the cancel button is pressed; the control does nothing
        /// else on cancel.
        /// </summary>
        public event EventHandler CancelClicked;
        /// <summary>
        /// Raised after a click on a table on every path, including failures, with SuccessEventArgs
        /// whose SuccessSeq is PayOrderSeq.
        /// </summary>
        public event EventHandler SaveClicked;
        /// <summary>
        /// Set by the host before a table is clicked. It selects which NeedMatchOrder to apply and
        /// is echoed back in SaveClicked's arguments; when it matches no entry, the click only
        /// raises SaveClicked.
        /// </summary>
        public string PayOrderSeq { get; set; }
        /// <summary>
        /// Fixed list of table groups built in the constructor; replacing it raises PropertyChanged
        /// so the view rebinds.
        /// </summary>
        public ObservableCollection<TableGroup> TableGroup
        {
            get { return _tableGroup; }
            set
            {
                _tableGroup = value;
                OnPropertyChanged("TableGroup");
            }
        }

        /// <summary>
        /// True when the group list is scrolled away from its left edge.
        /// </summary>
        public bool TableGroupCanScrollLeft
        {
            set
            {
                this._tableGroupCanScrollLeft = value;
                this.OnPropertyChanged("TableGroupCanScrollLeft");
            }

            get { return this._tableGroupCanScrollLeft; }
        }

        /// <summary>
        /// True when content remains beyond the right edge of the group list's viewport.
        /// </summary>
        public bool TableGroupCanScrollRight
        {
            set
            {
                this._tableGroupCanScrollRight = value;
                this.OnPropertyChanged("TableGroupCanScrollRight");
            }

            get { return this._tableGroupCanScrollRight; }
        }
        /// <summary>
        /// Enabled section areas as view models; GetSectionAreaList refills this collection in
        /// place rather than replacing it.
        /// </summary>
        public ObservableCollection<SectionAreaModel> SectionArealList
        {
            get { return _sectionAreaModel; }
            set
            {
                _sectionAreaModel = value;
                OnPropertyChanged("SectionArealList");
            }
        }
        /// <summary>
        /// Tables of the selected section; SectionReSetting replaces the whole collection instead
        /// of editing it.
        /// </summary>
        public ObservableCollection<TableInfo> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }
        public UCOrder_OrderTableSetting()
        {
            InitializeComponent();
            DataContext = this;
            // The collection must exist before GetSectionAreaList runs, because that method calls
            // Clear on it and would throw on null.
            SectionArealList = new ObservableCollection<SectionAreaModel>();
            // 구역 대분류 
            GetSectionAreaList();
            // Three fixed groups, of which only the third sets ShowDivider to false.
            TableGroup = new ObservableCollection<TableGroup>
            {
                new TableGroup {Id = 1, Name = "본관"},
                new TableGroup {Id = 2, Name = "별관"},
                new TableGroup {Id = 3, Name = "배달/포장", ShowDivider = false},
            };

            // Starts the list box with its first entry selected, since SectionReSetting reads
            // lbGroup.SelectedItem to decide which tables to load.
            lbGroup.SelectedIndex = 0;
        }
        /// <summary>
        /// Rebuilds SectionArealList from the enabled section areas stored in SQLite, one
        /// SectionAreaModel per row in query order.
        /// </summary>
        public void GetSectionAreaList()
        {
            List<SectionArea> SectionAreaList = null;
            // Cleared before querying, so a null or empty query result leaves the list empty
            // rather than stale.
            this.SectionArealList.Clear();
            SectionAreaList = SQLite.Instance().DaoSection.GetEnableSectionAreaInfo();
            if (SectionAreaList != null && SectionAreaList.Count > 0)
            {
                // The last area's flag is set to true on the database object and each model takes
                // the negation, so the last model always gets false. Example: three areas whose
                // flags are false give models reading true, true, false.
                SectionAreaList[SectionAreaList.Count - 1].ShowDivider = true;
                foreach (SectionArea Sa in SectionAreaList)
                {
                    SectionAreaModel item = new SectionAreaModel
                    {
                        SectionSeq = Sa.SectionSeq,
                        SectionCode = Sa.SectionCode,
                        SectionName = Sa.SectionName,
                        MaxTableCount = Sa.MaxTableCount,
                        AddDate = Sa.Add_date,
                        ModDate = Sa.Mod_date,
                        Deleteflag = Sa.Deleteflag,
                        ShowDivider = !Sa.ShowDivider,
                    };
                    this.SectionArealList.Add(item);

                }
            }
        }
        /// <summary>
        /// Handles a press on a table. The TableInfo comes from the DataContext of the element
        /// actually pressed, so a press that lands on something other than a table item gives null
        /// and nothing further happens.
        /// </summary>
        private void border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement item = (FrameworkElement)e.OriginalSource;
            var click_Info = item.DataContext as TableInfo;
            Console.WriteLine($"MouseDown : {click_Info}");
            // Arguments are built up front so every exit path, including the catch block, reports
            // the same PayOrderSeq.
            SuccessEventArgs args = new SuccessEventArgs();
            args.SuccessSeq = PayOrderSeq;
            if (click_Info != null)
            {
                try
                {
                    bool chk_eq = false;
                    NeedMatchOrder eq_need = null;
                    // Pending match orders; a null result is treated as nothing to match and goes
                    // straight to SaveClicked.
                    List<NeedMatchOrder> need = SQLite.Instance().DaoNeedMatchOrder.GetNeedMatchOrders();
                    if (need == null)
                    {
                        this.SaveClicked?.Invoke(this, args);
                        return;
                    }
                    else
                    {
                        // Takes the first entry whose PayOrderSeq equals this control's; any later
                        // entry with the same value is ignored.
                        foreach(var item2 in need)
                        {
                            if(item2.PayOrderSeq == this.PayOrderSeq)
                            {
                                eq_need = item2;
                                chk_eq = true;
                                break;
                            }
                        }   
                    }

                    // On a match, UpdateOrderDeferPage receives the clicked table and the match's
                    // sales list first, then RemoveMatchData gets the match's NeedMatchseq,
                    // PayOrderSeq and the same table.
                    if (chk_eq)
                    {
                        PosMain.Instance().UpdateOrderDeferPage(click_Info, eq_need.GetSalesList);
                        PosMain.Instance().RemoveMatchData(eq_need.NeedMatchseq, PayOrderSeq, click_Info);
                        this.SaveClicked?.Invoke(this, args);
                        return;
                    }
                    else
                    {
                        this.SaveClicked?.Invoke(this, args);
                        return;
                    }   
                }
                catch (Exception ex)
                {
                    // A failure in the lookup or in the PosMain calls is logged, and the click
                    // still ends with SaveClicked.
                    Util.consoleLog(ex.ToString());
                    this.SaveClicked?.Invoke(this, args);
                }
            }


        }
        /// <summary>
        /// Forwards the cancel button as CancelClicked with empty arguments.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Applies a table layout chosen by the button's text, read as columns X rows. The first
        /// SalesGrid under itemsCtrl needs at least 11 row and 9 column definitions. For n visible
        /// content tracks, indices 0, 2, …, 2n-2 become Auto and the odd indices between them
        /// become spacers, so n tracks use 2n-1 definitions.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;

            // Nothing happens when itemsCtrl has no SalesGrid in its visual tree yet, for example
            // before its template has been applied.
            SalesGrid CurrentContentsGrid = FindContentsGrid(itemsCtrl);
            if (CurrentContentsGrid != null)
            {
                // Every track is collapsed first so tracks opened by an earlier, larger layout do
                // not stay visible.
                CurrentContentsGrid.RowDefinitions[10].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[9].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[8].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[7].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[6].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[5].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[4].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[3].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[2].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(0);
                CurrentContentsGrid.RowDefinitions[0].Height = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[8].Width = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[7].Width = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[6].Width = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[5].Width = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[4].Width = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[2].Width = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(0);
                CurrentContentsGrid.ColumnDefinitions[0].Width = new GridLength(0);

                // Labels are matched as exact strings; content that is not a string, or an
                // unlisted label, falls to default and leaves the whole grid collapsed.
                switch (btn.Content as string)
                {
                    // Two content rows (0 and 2) and three content columns (0, 2 and 4).
                    case "3 X 2":
                        CurrentContentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                    case "3 X 3":
                        CurrentContentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[3].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                    // Four columns need indices 0 to 6: four Auto columns with three 22-wide gaps,
                    // over three Auto rows with two 12-high gaps.
                    case "4 X 3":
                        CurrentContentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[3].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[5].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                    case "4 X 4":
                        CurrentContentsGrid.RowDefinitions[6].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[5].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[3].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[5].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                    case "5 X 3":
                        CurrentContentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[3].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[8].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[7].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[5].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                    case "5 X 4":
                        CurrentContentsGrid.RowDefinitions[6].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[5].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[3].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[8].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[7].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[5].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                    case "5 X 5":
                        CurrentContentsGrid.RowDefinitions[8].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[7].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[6].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[5].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[3].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[8].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[7].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[5].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                    // Six content rows use every row definition from 0 to 10, which is why the
                    // grid must have at least 11 rows.
                    case "5 X 6":
                        CurrentContentsGrid.RowDefinitions[10].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[9].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[8].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[7].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[6].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[5].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[3].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                        CurrentContentsGrid.RowDefinitions[1].Height = new GridLength(CONTENT_OFFSET_DOUBLE);
                        CurrentContentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[8].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[7].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[5].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[3].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                        CurrentContentsGrid.ColumnDefinitions[1].Width = new GridLength(CONTENT_OFFSET_WIDTH);
                        CurrentContentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                    default:
                        break;
                }

                // Forces an immediate layout pass and a redraw so the new track sizes show at
                // once.
                CurrentContentsGrid.UpdateLayout();
                CurrentContentsGrid.InvalidateVisual();
                itemsCtrl.InvalidateVisual();
            }
        }
        /// <summary>
        /// Depth-first search of the visual tree that returns the first SalesGrid it meets,
        /// checking each child before descending into it. A null parent or a tree without a
        /// SalesGrid gives null, and only visual children are walked.
        /// </summary>
        SalesGrid FindContentsGrid(DependencyObject parent)
        {
            if (parent == null)
                return null;

            var count = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is SalesGrid)
                    return child as SalesGrid;

                var childOfChild = FindContentsGrid(child);
                if (childOfChild != null)
                    return childOfChild;
            }

            return null;
        }

        /// <summary>
        /// Any change of selection in the group list reloads the tables for the newly selected
        /// section.
        /// </summary>
        public void lbGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SectionReSetting();

		}

        /// <summary>
        /// Finds the ScrollViewer inside lbGroup's visual tree and moves it left by one unit of its
        /// horizontal offset; if there is none, nothing happens.
        /// </summary>
        private void Group_ScrollLeft(object sender, RoutedEventArgs e)
        {
            var scroll_menugroup = ViewHelper.GetDescendantByType(lbGroup, typeof(ScrollViewer)) as ScrollViewer;
            if (scroll_menugroup != null)
                scroll_menugroup.ScrollToHorizontalOffset(scroll_menugroup.HorizontalOffset - 1);
        }
        /// <summary>
        /// Same as Group_ScrollLeft, but one unit to the right.
        /// </summary>
        private void Group_ScrollRight(object sender, RoutedEventArgs e)
        {
            var scroll_menugroup = ViewHelper.GetDescendantByType(lbGroup, typeof(ScrollViewer)) as ScrollViewer;
            if (scroll_menugroup != null)
                scroll_menugroup.ScrollToHorizontalOffset(scroll_menugroup.HorizontalOffset + 1);
        }

        /// <summary>
        /// Keeps the two arrow flags in step with the ScrollViewer that raised the event. With
        /// ExtentWidth 500 and ViewportWidth 300: at offset 0 only right is true; at 100 both are
        /// true because 300 + 100 &lt; 500; at 200 only left is true because 300 + 200 equals the
        /// extent. With nothing to scroll, both are false.
        /// </summary>
        private void lbGroup_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var sv = e.OriginalSource as ScrollViewer;
            if (sv.ScrollableWidth > 0)
            {
                if (sv.HorizontalOffset > 0)
                {
                    this.TableGroupCanScrollLeft = true;
                    if ((sv.ViewportWidth + sv.HorizontalOffset) < sv.ExtentWidth)
                        this.TableGroupCanScrollRight = true;
                    else
                        this.TableGroupCanScrollRight = false;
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
        /// Loads the tables of the section selected in lbGroup into Items. If the selection is not
        /// a SectionAreaModel, the method returns and Items keeps its old contents.
        /// </summary>
        public void SectionReSetting()
        {
            SectionAreaModel sa = lbGroup.SelectedItem as SectionAreaModel;
            if(sa == null)
            {
                return;
            }
            List<Table> TableList = new List<Table>();



            // The section key goes to the query as a string converted from SectionSeq.
            TableList = SQLite.Instance().DaoTable.GetTableInfoBySectionSeqUsed(sa.SectionSeq.ToString());
            ObservableCollection<TableInfo> _TableList = new ObservableCollection<TableInfo>();
            // A null result leaves Items unchanged, while an empty list replaces it with an empty
            // collection.
            if (TableList != null)
            {
                if (TableList.Count > 0)
                {
                    foreach (Table t in TableList)
                    {
                        // Each table is built in Setting mode with TableType Empty and takes its
                        // SectionName from the selected section rather than from the table row.
                        TableInfo item = new TableInfo
                        {
                            TableSeq = t.TableSeq,
                            SectionSeq = t.SectionSeq,
                            SectionCode = t.SectionCode,
                            SectionName = sa.SectionName,
                            TableCode = t.TableCode,
                            TableName = t.TableName,
                            TableSort = t.TableSort,
                            LocationX = t.LocationX,
                            LocationY = t.LocationY,
                            Width = t.Width,
                            Height = t.Height,
                            AddDate = t.Add_date,
                            ModDate = t.Mod_date,
                            Useflag = t.Useflag,
                            TableMode = TableMode.Setting,
                            TableType = TableType.Empty,
                        };
                        _TableList.Add(item);
                    }
                }
                // Replacing the collection raises PropertyChanged for Items, which is how the view
                // picks up the new tables.
                this.Items = _TableList;
            }
        }
    }
}
