/*
 * Lets the user lay out the tables of each enabled section area. Sections are read from SQLite
 * into SectionAreaList and the area combo; picking one loads its table rows into TableItems, and
 * fnTableinfoAddLayout turns the first tbTotalTableCnt usable rows into UCTableLayout controls on
 * the TableLayout canvas. Positions live in each control's TranslateTransform and are copied as
 * strings into its TableInfo; fnTableAutoSort rewrites them on an 8-pixel grid, and fnTableSave
 * writes them back with the section's MaxTableCount before reloading. Table sizes come in three
 * fixed pairs, 184x152, 88x152 and 88x72, which the add and edit handlers count as 4, 2 and 1
 * units against a limit of 80. _nLargeCnt, _nMediumCnt and _nSmallCnt are shared state: the
 * bulk-size popup sets them, the next layout pass consumes them, and GetSectionTableList zeroes
 * them.
 */
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Veldevel.Views.Popups;
using Veldevel.Views.UserControls;
using Veldevel.Views.Pages.Sales;
using Veldevel.Views.Item.Table;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCTableSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCTableSetting : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for SectionAreaList. GetSectionAreaList fills it in the same order as
        /// AreaComboItems, so a combo index doubles as an index into this list.
        /// </summary>
        private ObservableCollection<SectionAreaModel> _sectionAreaModel;
        /// <summary>
        /// Index that GetSectionAreaList applies to the combo after a reload. AreaMod_Click sets it
        /// to the edited entry and AreaDel_Click resets it to 0.
        /// </summary>
        private int _areacomboSelected;
        private ObservableCollection<string> _areacomboItems;
        private ObservableCollection<TableGroup> _tableGroup;
        /// <summary>
        /// Backing field for TableItems: the selected section's table rows, including rows with
        /// Useflag 0, followed by any padding rows added by the layout and add handlers.
        /// </summary>
        private ObservableCollection<TableInfo> _tableItems;

        //테이블 설치모드에서 사용하는 변수
        public UCTableLayout _lastClickTable;
        /// <summary>
        /// Counts of placed tables that the next fnTableinfoAddLayout forces to large, medium and
        /// small size, in that order. TableAllAdd_Click fills them from its popup, and
        /// GetSectionTableList zeroes them so that stored sizes win on a plain reload.
        /// </summary>
        public int _nLargeCnt;
        public int _nMediumCnt;
        public int _nSmallCnt;


        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// These setters only signal that a whole collection was replaced; adding or removing items
        /// is reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<SectionAreaModel> SectionAreaList
        {
            get => _sectionAreaModel;
            set
            {
                _sectionAreaModel = value;
                OnPropertyChanged(nameof(SectionAreaList));
            }
        }
        public ObservableCollection<string> AreaComboItems
        {
            get => _areacomboItems;
            set
            {
                _areacomboItems = value;
                OnPropertyChanged(nameof(AreaComboItems));
            }
        }

        public ObservableCollection<TableGroup> TableGroup
        {
            get => _tableGroup;
            set
            {
                _tableGroup = value;
                OnPropertyChanged(nameof(TableGroup));
            }
        }

        public ObservableCollection<TableInfo> TableItems
        {
            get => _tableItems;
            set
            {
                _tableItems = value;
                OnPropertyChanged(nameof(TableItems));
            }
        }

        /// <summary>
        /// Text of tbTotalTableCnt captured in PreviewTextInput before each keystroke. TextChanged
        /// puts it back when the new value falls outside the 0 to 80 range.
        /// </summary>
        public string _preTotalTableCnt = string.Empty;

        public UCTableSetting()
        {
            InitializeComponent();
            // Binds the XAML to this control's own properties. The collections must exist before
            // GetSectionAreaList runs, because it calls Count and Add on them.
            DataContext = this;
            AreaComboItems = new ObservableCollection<string>();
            SectionAreaList = new ObservableCollection<SectionAreaModel>();
            TableItems = new ObservableCollection<TableInfo>();
            GetSectionAreaList();
        }

        /// <summary>
        /// Reloads every enabled section from the database into SectionAreaList and its name into
        /// AreaComboItems, then reselects the remembered combo index. On a null or empty result
        /// both lists are left empty and the selection is not touched.
        /// </summary>
        public void GetSectionAreaList()
        {
            List<SectionArea> items = null;
            items = SQLite.Instance().DaoSection.GetEnableSectionAreaInfo();

            if (SectionAreaList.Count > 0)
            {
                SectionAreaList.Clear();
            }
            if (AreaComboItems.Count > 0)
            {
                AreaComboItems.Clear();
            }

            if (items != null)
            {
                if(items.Count > 0)
                {
                    foreach (var item in items)
                    {
                        SectionAreaModel cutomItem = new SectionAreaModel()
                        {
                            SectionSeq = item.SectionSeq,
                            SectionCode = item.SectionCode,
                            SectionName = item.SectionName,
                            MaxTableCount = item.MaxTableCount,
                            AddDate = item.Add_date,
                            ModDate = item.Mod_date,
                            Deleteflag = item.Deleteflag,
                        };
                        SectionAreaList.Add(cutomItem);
                        AreaComboItems.Add(cutomItem.SectionName);
                    }
                    // Restores the index remembered in _areacomboSelected, so the combo points at
                    // the same position after the lists were cleared and refilled.
                    cbTableSection.SelectedIndex = _areacomboSelected;
                }
            }
        }

        /// <summary>
        /// Loads the given section's table rows into TableItems, in setting mode with an empty
        /// table type, and rebuilds the canvas from them. selectedSection must not be null, since
        /// its SectionSeq is read first. When the query returns null, TableItems stays cleared and
        /// the canvas is not rebuilt.
        /// </summary>
        public void GetSectionTableList(SectionAreaModel selectedSection)
        {
            List<Veldevel.Database.Model.Table> tableinfoSectionTable = new List<Veldevel.Database.Model.Table>();
            tableinfoSectionTable = SQLite.Instance().DaoTable.GetTableInfoBySectionSeq(selectedSection.SectionSeq.ToString());

            if (TableItems.Count > 0)
            {
                TableItems.Clear();
            }

            if (tableinfoSectionTable != null)
            {
                if (tableinfoSectionTable.Count > 0)
                {
                    foreach (var item in tableinfoSectionTable)
                    {
                        TableInfo cutomItem = new TableInfo()
                        {
                            TableSeq = item.TableSeq,
                            SectionSeq = item.SectionSeq,
                            SectionCode = item.SectionCode,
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

                        TableItems.Add(cutomItem);
                    }
                }
                // Zeroing the size counters before the rebuild keeps the widths and heights read
                // from the database instead of forcing the bulk sizes again.
                _nLargeCnt = 0;
                _nMediumCnt = 0;
                _nSmallCnt = 0;

                fnTableinfoAddLayout();
            }
        }

        /// <summary>
        /// Refreshes SectionAreaList from the database without touching AreaComboItems or the combo
        /// selection. The combo index therefore still matches the list only while the set of
        /// enabled sections is unchanged.
        /// </summary>
        public void GetMaxTableCount()
        {
            List<SectionArea> items = null;
            items = SQLite.Instance().DaoSection.GetEnableSectionAreaInfo();

            if (SectionAreaList.Count > 0)
            {
                SectionAreaList.Clear();
            }

            if (items != null)
            {
                if(items.Count > 0)
                {
                    foreach (var item in items)
                    {
                        SectionAreaModel cutomItem = new SectionAreaModel()
                        {
                            SectionSeq = item.SectionSeq,
                            SectionCode = item.SectionCode,
                            SectionName = item.SectionName,
                            MaxTableCount = item.MaxTableCount,
                            AddDate = item.Add_date,
                            ModDate = item.Mod_date,
                            Deleteflag = item.Deleteflag,
                        };
                        SectionAreaList.Add(cutomItem);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a row-and-column preset, chosen by the button's text, to the SalesGrid inside
        /// itemsCtrl. Every row and column is first collapsed to zero; the chosen preset then opens
        /// its content tracks as Auto, with 12-pixel row gaps and 22-pixel column gaps between
        /// them. Text that matches no case leaves the whole grid collapsed.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            SalesGrid grid = FindContentsGrid(itemsCtrl);
            if (grid != null)
            {
                // These indexes need a grid with at least 11 rows and 9 columns, otherwise the
                // indexer throws.
                grid.RowDefinitions[10].Height = new GridLength(0);
                grid.RowDefinitions[9].Height = new GridLength(0);
                grid.RowDefinitions[8].Height = new GridLength(0);
                grid.RowDefinitions[7].Height = new GridLength(0);
                grid.RowDefinitions[6].Height = new GridLength(0);
                grid.RowDefinitions[5].Height = new GridLength(0);
                grid.RowDefinitions[4].Height = new GridLength(0);
                grid.RowDefinitions[3].Height = new GridLength(0);
                grid.RowDefinitions[2].Height = new GridLength(0);
                grid.RowDefinitions[1].Height = new GridLength(0);
                grid.RowDefinitions[0].Height = new GridLength(0);
                grid.ColumnDefinitions[8].Width = new GridLength(0);
                grid.ColumnDefinitions[7].Width = new GridLength(0);
                grid.ColumnDefinitions[6].Width = new GridLength(0);
                grid.ColumnDefinitions[5].Width = new GridLength(0);
                grid.ColumnDefinitions[4].Width = new GridLength(0);
                grid.ColumnDefinitions[3].Width = new GridLength(0);
                grid.ColumnDefinitions[2].Width = new GridLength(0);
                grid.ColumnDefinitions[1].Width = new GridLength(0);
                grid.ColumnDefinitions[0].Width = new GridLength(0);

                // The first number in the label is the column count and the second the row count.
                // For "3 X 2", columns 0, 2 and 4 hold content with 1 and 3 as gaps, and rows 0
                // and 2 hold content with row 1 as the gap.
                switch (btn.Content as string)
                {
                    case "3 X 2":
                        grid.RowDefinitions[2].Height = GridLength.Auto;
                        grid.RowDefinitions[1].Height = new GridLength(12);
                        grid.RowDefinitions[0].Height = GridLength.Auto;
                        grid.ColumnDefinitions[4].Width = GridLength.Auto;
                        grid.ColumnDefinitions[3].Width = new GridLength(22);
                        grid.ColumnDefinitions[2].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(22);
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;

                    case "3 X 3":
                        grid.RowDefinitions[4].Height = GridLength.Auto;
                        grid.RowDefinitions[3].Height = new GridLength(12);
                        grid.RowDefinitions[2].Height = GridLength.Auto;
                        grid.RowDefinitions[1].Height = new GridLength(12);
                        grid.RowDefinitions[0].Height = GridLength.Auto;
                        grid.ColumnDefinitions[4].Width = GridLength.Auto;
                        grid.ColumnDefinitions[3].Width = new GridLength(22);
                        grid.ColumnDefinitions[2].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(22);
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;

                    case "4 X 3":
                        grid.RowDefinitions[4].Height = GridLength.Auto;
                        grid.RowDefinitions[3].Height = new GridLength(12);
                        grid.RowDefinitions[2].Height = GridLength.Auto;
                        grid.RowDefinitions[1].Height = new GridLength(12);
                        grid.RowDefinitions[0].Height = GridLength.Auto;
                        grid.ColumnDefinitions[6].Width = GridLength.Auto;
                        grid.ColumnDefinitions[5].Width = new GridLength(22);
                        grid.ColumnDefinitions[4].Width = GridLength.Auto;
                        grid.ColumnDefinitions[3].Width = new GridLength(22);
                        grid.ColumnDefinitions[2].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(22);
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;

                    case "4 X 4":
                        grid.RowDefinitions[6].Height = GridLength.Auto;
                        grid.RowDefinitions[5].Height = new GridLength(12);
                        grid.RowDefinitions[4].Height = GridLength.Auto;
                        grid.RowDefinitions[3].Height = new GridLength(12);
                        grid.RowDefinitions[2].Height = GridLength.Auto;
                        grid.RowDefinitions[1].Height = new GridLength(12);
                        grid.RowDefinitions[0].Height = GridLength.Auto;
                        grid.ColumnDefinitions[6].Width = GridLength.Auto;
                        grid.ColumnDefinitions[5].Width = new GridLength(22);
                        grid.ColumnDefinitions[4].Width = GridLength.Auto;
                        grid.ColumnDefinitions[3].Width = new GridLength(22);
                        grid.ColumnDefinitions[2].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(22);
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;

                    case "5 X 3":
                        grid.RowDefinitions[4].Height = GridLength.Auto;
                        grid.RowDefinitions[3].Height = new GridLength(12);
                        grid.RowDefinitions[2].Height = GridLength.Auto;
                        grid.RowDefinitions[1].Height = new GridLength(12);
                        grid.RowDefinitions[0].Height = GridLength.Auto;
                        grid.ColumnDefinitions[8].Width = GridLength.Auto;
                        grid.ColumnDefinitions[7].Width = new GridLength(22);
                        grid.ColumnDefinitions[6].Width = GridLength.Auto;
                        grid.ColumnDefinitions[5].Width = new GridLength(22);
                        grid.ColumnDefinitions[4].Width = GridLength.Auto;
                        grid.ColumnDefinitions[3].Width = new GridLength(22);
                        grid.ColumnDefinitions[2].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(22);
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;

                    case "5 X 4":
                        grid.RowDefinitions[6].Height = GridLength.Auto;
                        grid.RowDefinitions[5].Height = new GridLength(12);
                        grid.RowDefinitions[4].Height = GridLength.Auto;
                        grid.RowDefinitions[3].Height = new GridLength(12);
                        grid.RowDefinitions[2].Height = GridLength.Auto;
                        grid.RowDefinitions[1].Height = new GridLength(12);
                        grid.RowDefinitions[0].Height = GridLength.Auto;
                        grid.ColumnDefinitions[8].Width = GridLength.Auto;
                        grid.ColumnDefinitions[7].Width = new GridLength(22);
                        grid.ColumnDefinitions[6].Width = GridLength.Auto;
                        grid.ColumnDefinitions[5].Width = new GridLength(22);
                        grid.ColumnDefinitions[4].Width = GridLength.Auto;
                        grid.ColumnDefinitions[3].Width = new GridLength(22);
                        grid.ColumnDefinitions[2].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(22);
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;

                    case "5 X 5":
                        grid.RowDefinitions[8].Height = GridLength.Auto;
                        grid.RowDefinitions[7].Height = new GridLength(12);
                        grid.RowDefinitions[6].Height = GridLength.Auto;
                        grid.RowDefinitions[5].Height = new GridLength(12);
                        grid.RowDefinitions[4].Height = GridLength.Auto;
                        grid.RowDefinitions[3].Height = new GridLength(12);
                        grid.RowDefinitions[2].Height = GridLength.Auto;
                        grid.RowDefinitions[1].Height = new GridLength(12);
                        grid.RowDefinitions[0].Height = GridLength.Auto;
                        grid.ColumnDefinitions[8].Width = GridLength.Auto;
                        grid.ColumnDefinitions[7].Width = new GridLength(22);
                        grid.ColumnDefinitions[6].Width = GridLength.Auto;
                        grid.ColumnDefinitions[5].Width = new GridLength(22);
                        grid.ColumnDefinitions[4].Width = GridLength.Auto;
                        grid.ColumnDefinitions[3].Width = new GridLength(22);
                        grid.ColumnDefinitions[2].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(22);
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;

                    // The largest preset opens all 11 rows and 9 columns: content rows 0, 2, 4, 6,
                    // 8 and 10, and content columns 0, 2, 4, 6 and 8.
                    case "5 X 6":
                        grid.RowDefinitions[10].Height = GridLength.Auto;
                        grid.RowDefinitions[9].Height = new GridLength(12);
                        grid.RowDefinitions[8].Height = GridLength.Auto;
                        grid.RowDefinitions[7].Height = new GridLength(12);
                        grid.RowDefinitions[6].Height = GridLength.Auto;
                        grid.RowDefinitions[5].Height = new GridLength(12);
                        grid.RowDefinitions[4].Height = GridLength.Auto;
                        grid.RowDefinitions[3].Height = new GridLength(12);
                        grid.RowDefinitions[2].Height = GridLength.Auto;
                        grid.RowDefinitions[1].Height = new GridLength(12);
                        grid.RowDefinitions[0].Height = GridLength.Auto;
                        grid.ColumnDefinitions[8].Width = GridLength.Auto;
                        grid.ColumnDefinitions[7].Width = new GridLength(22);
                        grid.ColumnDefinitions[6].Width = GridLength.Auto;
                        grid.ColumnDefinitions[5].Width = new GridLength(22);
                        grid.ColumnDefinitions[4].Width = GridLength.Auto;
                        grid.ColumnDefinitions[3].Width = new GridLength(22);
                        grid.ColumnDefinitions[2].Width = GridLength.Auto;
                        grid.ColumnDefinitions[1].Width = new GridLength(22);
                        grid.ColumnDefinitions[0].Width = GridLength.Auto;
                        break;
                }
                // Forces a layout pass and a redraw so the new track sizes show at once.
                grid.UpdateLayout();
                grid.InvalidateVisual();
                itemsCtrl.InvalidateVisual();
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree below parent that returns the first SalesGrid
        /// found. Each child is tested before its own descendants, and parent itself is never
        /// tested. Returns null when nothing matches or when parent is null.
        /// </summary>
        private SalesGrid FindContentsGrid(DependencyObject parent)
        {
            if (parent == null)
            {
                return null;
            }

            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                SalesGrid result = child as SalesGrid;
                if (result != null)
                {
                    return result;
                }

                result = FindContentsGrid(child);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the canvas for the current count and forces a synchronous layout so every new
        /// control has its ActualWidth and ActualHeight. Only then are the controls packed, because
        /// fnTableAutoSort reads those actual sizes.
        /// </summary>
        private void TableCnt_Click(object sender, RoutedEventArgs e)
        {
            fnTableinfoAddLayout();
            TableLayout.InvalidateArrange();
            TableLayout.InvalidateMeasure();
            this.TableLayout.UpdateLayout();
            fnTableAutoSort();
        }

        /// <summary>
        /// Rebuilds the TableLayout canvas from TableItems for the count typed in tbTotalTableCnt.
        /// A count of zero, a negative count or unparsable text leaves the canvas empty and changes
        /// nothing else. Otherwise TableItems is first padded up to the count with default large
        /// rows at (8, 8). The first count rows with a nonzero Useflag then get a control, and
        /// every usable row beyond that is marked unused in the database.
        /// </summary>
        public void fnTableinfoAddLayout()
        {
            int tableLayoutCnt = 0;
            int tableTotalCnt = 0;

            //초기화
            TableLayout.Children.Clear();

            //화면에 테이블 삽입
            int.TryParse(tbTotalTableCnt.Text, out tableTotalCnt);
            if (tableTotalCnt <= 0)
            {
                return;
            }
            // Needed only for padding rows. When TableItems is shorter than the count, a section
            // must be selected, because its SectionSeq and SectionCode are copied into each new
            // row.
            SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);
            // Padding example: with 3 rows loaded and a count of 5, rows named "4" and "5" with
            // TableSort 4 and 5 are appended.
            for (int i = TableItems.Count; i < tableTotalCnt; i++)
            {
                TableInfo cutomItem = new TableInfo()
                {
                    SectionSeq = selectedSection.SectionSeq,
                    SectionCode = selectedSection.SectionCode,
                    TableCode = "",
                    TableName = (i + 1).ToString(),
                    TableSort = (i + 1),
                    Width = "184",
                    Height = "152",
                    LocationX = "8",
                    LocationY = "8",
                    Useflag = 1,
                    TableMode = TableMode.Setting,
                    TableType = TableType.Empty
                };

                TableItems.Add(cutomItem);
            }

            int addCntL = 0;
            int addCntM = 0;
            int addCntS = 0;

            // tableLayoutCnt counts the rows that occupy a slot. A row with Useflag 0 inside the
            // window gives its slot back, so the window stretches past it. With a count of 3 and
            // rows used, unused, used, used, the counter goes 1, 2, back to 1, then 2, 3, and all
            // three used rows are placed.
            foreach (TableInfo item in TableItems)
            {
                tableLayoutCnt++;
                if (tableTotalCnt >= tableLayoutCnt)
                {
                    if (item.Useflag == 0)
                    {
                        tableLayoutCnt--;
                    }
                    else
                    {
                        UCTableLayout testtb = new UCTableLayout(TableLayout);
                        testtb.DataContext = item;
                        int x = 0;
                        int y = 0;
                        int.TryParse(item.LocationX, out x);
                        int.TryParse(item.LocationY, out y);
                        // Left and Top stay 0 so that the TranslateTransform alone carries the
                        // position, which is also what fnTableAutoSort rewrites.
                        Canvas.SetLeft(testtb, 0);
                        Canvas.SetTop(testtb, 0);
                        TableLayout.Children.Add(testtb);
                        TranslateTransform transform = new TranslateTransform(x, y);
                        testtb.RenderTransform     = transform;
                        testtb.PrevX = x;
                        testtb.PrevY = y;

                        double tmpWidth = 0;
                        double tmpHeight = 0;
                        // Stored sizes that fail to parse become 0.
                        double.TryParse(item.Width, out tmpWidth);
                        double.TryParse(item.Height, out tmpHeight);
                        testtb.frameGrid.Width = tmpWidth;
                        testtb.frameGrid.Height = tmpHeight;


                        // Sizes are overridden in placement order. With _nLargeCnt 2, _nMediumCnt
                        // 1 and _nSmallCnt 3, placed tables 1 and 2 become 184x152, table 3
                        // becomes 88x152, tables 4 to 6 become 88x72, and any later ones keep
                        // their stored size. The new size is written back to the row so a later
                        // save stores it.
                        if (addCntL < _nLargeCnt)
                        {
                            testtb.frameGrid.Width = 184;
                            testtb.frameGrid.Height = 152;
                            item.Width = ((int)testtb.frameGrid.Width).ToString();
                            item.Height = ((int)testtb.frameGrid.Height).ToString();
                            addCntL++;                           
                        }
                        else if (addCntM < _nMediumCnt)
                        {
                            testtb.frameGrid.Width = 88;
                            testtb.frameGrid.Height = 152;
                            item.Width = ((int)testtb.frameGrid.Width).ToString();
                            item.Height = ((int)testtb.frameGrid.Height).ToString();
                            addCntM++;
                        }
                        else if (addCntS < _nSmallCnt)
                        {
                            testtb.frameGrid.Width = 88;
                            testtb.frameGrid.Height = 72;
                            item.Width = ((int)testtb.frameGrid.Width).ToString();
                            item.Height = ((int)testtb.frameGrid.Height).ToString();
                            addCntS++;
                        }
                    }

                }
                else
                {
                    // Rows past the window are turned off and saved through DaoTable at once,
                    // before any fnTableSave, so lowering the count switches the surplus tables
                    // off.
                    if (item.Useflag != 0)
                    {
                        item.Useflag = 0;
                        SQLite.Instance().DaoTable.UdateTableInfo(item);
                    }
                }

            }
        }

        private void btnContentsSort_Click(object sender, RoutedEventArgs e)
        {
            fnTableAutoSort();
        }

        /// <summary>
        /// Table Layout 자동 정렬
        /// </summary>
        public void fnTableAutoSort()
        {
            // Packs the placed tables left to right from x 32, y 8, with 8-pixel gaps and every
            // position snapped down to a multiple of 8. A row wraps when the next table would
            // reach the canvas's right edge. On a wrap the new row starts at firstInLineX, the x
            // where the table height last changed in the row, and drops by the last table's height
            // plus 8, so a run of short tables keeps stacking beside taller ones.
            double acumulatedHeight = 0;
            double firstInLineX = 32;
            double nextX = 32;
            double nextY = 8;
            // Brings ActualWidth and ActualHeight up to date before they are read below.
            this.UpdateLayout();
            foreach (var child in this.TableLayout.Children)
            {
                UCTableLayout table = child as UCTableLayout;

                if (table != null)
                {
                    // While the canvas has not been measured its ActualWidth is 0, so no wrap
                    // happens and every table stays in one row.
                    if (nextX + table.ActualWidth >= this.TableLayout.ActualWidth && this.TableLayout.ActualWidth > 0)
                    {
                        nextX = firstInLineX;
                        nextY += acumulatedHeight + 8;
                        firstInLineX = 32; //TableLayout에 객체 배치 할 시 잘리는 현상으로 인해 임의로 32px 띄움
                    }

                    table.Deselect();

                    // Snapping keeps the coordinates whole multiples of 8, so the strings stored
                    // below parse again with int.TryParse when the layout is rebuilt.
                    nextX -= nextX % 8; //Grid
                    nextY -= nextY % 8;
                    TranslateTransform transform = new TranslateTransform(nextX, nextY);
                    table.RenderTransform = transform;
                    table.PrevX = nextX;
                    table.PrevY = nextY;

                    ((TableInfo)table.DataContext).LocationX = nextX.ToString();
                    ((TableInfo)table.DataContext).LocationY = nextY.ToString();


                    // Trace with a 400-wide canvas, one 184x152 table, then three 88x72 ones. The
                    // first goes to (32, 8). The second goes to (224, 8) and sets firstInLineX to
                    // 224. The third wraps to (224, 88) under the second, and the fourth wraps
                    // back to x 32 at y 168.
                    if (acumulatedHeight != table.ActualHeight)
                    {
                        firstInLineX = nextX;
                    }
                    acumulatedHeight = table.ActualHeight;
                    nextX += table.ActualWidth + 8; //Grid

                    table.InvalidateArrange();
                    table.InvalidateMeasure();
                }
            }

            this.TableLayout.InvalidateArrange();
            this.TableLayout.InvalidateMeasure();
            this.TableLayout.UpdateLayout();
        }

        private void TableLayout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        public event EventHandler CancelClicked;
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClicked != null)
            {
                CancelClicked(this, new EventArgs());
            }
        }

        /// <summary>
        /// Opens the area popup in edit mode, prefilled from the selected section, and reloads the
        /// area lists on save. Without a selected section nothing opens. The index is remembered
        /// first so that GetSectionAreaList reselects the same entry after the reload.
        /// </summary>
        private void AreaMod_Click(object sender, RoutedEventArgs e)
        {
            UCAreaAddPopup uc = new UCAreaAddPopup();
            string strArea = cbTableSection.SelectedItem?.ToString();
            int iArea = cbTableSection.SelectedIndex;
            SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(iArea);
            if (selectedSection != null)
            {
                uc._sectionAreaModel = selectedSection;
                uc.lbTitle.Text = "테이블 구역 수정";
                uc.btnEdit.Visibility = Visibility.Visible;
                uc.btnSave.Visibility = Visibility.Collapsed;
                uc.tbAreaName.Text = selectedSection.SectionName;
                _areacomboSelected = iArea;
            }
            else
            {
                return;
            }

            // The popup is modal: ShowDialog below returns only after a SaveClicked or
            // CancelClicked handler closes it.
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(uc);

            uc.SaveClicked += (s, args) =>
            {
                GetSectionAreaList();
                this.UpdateLayout();
                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            uc.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            cup.ShowDialog();
        }

        /// <summary>
        /// After a yes/no confirmation, soft-deletes the selected area by setting Deleteflag to 1
        /// and saving it, then reloads the lists with the first entry selected. Deleting is refused
        /// while only one area is listed.
        /// </summary>
        private void AreaDel_Click(object sender, RoutedEventArgs e)
        {
            Window owner = Window.GetWindow(this);
            if (SectionAreaList.Count == 1)
            {
                new CommonPopup("테이블 구역 삭제", "마지막 구역입니다.\n 삭제할 수 없습니다.")
                {
                    Owner = owner
                }.ShowDialog();
                return;
            }

            CommonPopup dialog = new CommonPopup("테이블 구역 삭제", "삭제 하시겠습니까?", MessageBoxButton.YesNo)
            {
                Owner = owner
            };
            dialog.ShowDialog();

            if (dialog.Result == MessageBoxResult.Yes)
            {
                SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);

                if (selectedSection != null)
                {
                    selectedSection.Deleteflag = 1;
                    SQLite.Instance().DaoSection.UdateSectionInfo(selectedSection);
                    _areacomboSelected = 0;
                    GetSectionAreaList();

                    this.UpdateLayout();
                }
            }


        }


        /// <summary>
        /// Opens the area popup for a new area. On save, the lists are reloaded, the last combo
        /// entry is selected, and fnTableSave stores the selected section's table count and placed
        /// tables.
        /// </summary>
        private void AreaIns_Click(object sender, RoutedEventArgs e)
        {
            UCAreaAddPopup uc = new UCAreaAddPopup();
            
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(uc);

            uc.SaveClicked += (s, args) =>
            {
                _nLargeCnt = 1;
                GetSectionAreaList();
                cbTableSection.SelectedIndex = cbTableSection.Items.Count-1;
                fnTableSave();

                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            uc.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            cup.ShowDialog();
        }

        /// <summary>
        /// Opens the edit popup for the one selected table, with its name and current size
        /// preselected. Sizes that would push the used tables over the 80-unit budget are disabled.
        /// Any selection count other than one shows an error instead.
        /// </summary>
        private void btnTableNameEdit_Clcik(object sender, RoutedEventArgs e)
        {
            List<UCTableLayout> selectedControlList = TableLayout.Children.OfType<UCTableLayout>().Where(eachTable => eachTable.IsSelected()).ToList();

            if(selectedControlList.Count != 1)
            {
                ((PosMain)Application.Current.MainWindow).showErrorPopup("수정하실 테이블을 선택해 주세요", "");
                return;
            }


          
            UCTableEditPopup uc = new UCTableEditPopup();
            TableInfo _prevTable = (TableInfo)selectedControlList[0].DataContext;
            uc.tbTableName.Text = _prevTable.TableName;
            uc._tableInfo = _prevTable;

            if (_prevTable.Width == "184" && _prevTable.Height == "152")
            {
                uc.rbLarge.IsChecked = true;
            }
            else if (_prevTable.Width == "88" && _prevTable.Height == "152")
            {
                uc.rbMedium.IsChecked = true;
            }
            else if (_prevTable.Width == "88" && _prevTable.Height == "72")
            {
                uc.rbSmall.IsChecked = true;
            }

            // Sums the units of every used table: 184x152 counts 4, 88x152 counts 2, and any other
            // size counts 1.
            int totalSize = 0;
            if (TableItems != null)
            {
                foreach (TableInfo item in TableItems)
                {
                    if (item.Useflag == 1)
                    {
                        if (item.Width == "184" && item.Height == "152")
                        {
                            totalSize += 4;
                        }
                        else if (item.Width == "88" && item.Height == "152")
                        {
                            totalSize += 2;
                        }
                        else
                        {
                            totalSize += 1;
                        }
                    }
                }
            }

            // The selected table's own units are taken back out, since a resize replaces them. A
            // table with none of the three standard sizes has no radio checked and gives 0 here.
            int prevTableSize = 0;
            if(uc.rbSmall.IsChecked == true)
            {
                prevTableSize = 1;
            }
            else if (uc.rbMedium.IsChecked == true)
            {
                prevTableSize = 2;
            }
            else if (uc.rbLarge.IsChecked == true)
            {
                prevTableSize = 4;
            }

            // Example: with 78 units used and the selected table small, 80 - 77 leaves 3, so large
            // is disabled and medium stays allowed.
            if(80 - (totalSize - prevTableSize) < 4)
            {
                uc.rbLarge.IsEnabled = false;
            }

            if (80 - (totalSize - prevTableSize) < 2)
            {
                uc.rbMedium.IsEnabled = false;
            }

            // Captured before the popup opens, so the reload on save uses the section that was
            // active when editing started.
            SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);

            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(uc);

            uc.SaveClicked += (s, args) =>
            {
                GetSectionTableList(selectedSection);
                TableLayout.InvalidateArrange();
                TableLayout.InvalidateMeasure();
                this.TableLayout.UpdateLayout();

                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            uc.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };
            cup.ShowDialog();
        }

        /// <summary>
        /// Deletes the one selected table after confirmation. The row is kept with Useflag 0 and an
        /// empty name, the section's MaxTableCount drops by one, and both are saved before the
        /// canvas is rebuilt from the database.
        /// </summary>
        private void btnTableDelete_Clcik(object sender, RoutedEventArgs e)
        {
            List<UCTableLayout> selectedControlList = TableLayout.Children.OfType<UCTableLayout>().Where(eachTable => eachTable.IsSelected()).ToList();

            if (selectedControlList.Count != 1)
            {
                ((PosMain)Application.Current.MainWindow).showErrorPopup("삭제하실 테이블을 선택해 주세요", "");
                return;
            }

            Window owner = Window.GetWindow(this);
            CommonPopup dialog = new CommonPopup("테이블 삭제", "삭제 하시겠습니까?", MessageBoxButton.YesNo)
            {
                Owner = owner
            };
            dialog.ShowDialog();

            if (dialog.Result == MessageBoxResult.Yes)
            {
                TableInfo _prevTable = (TableInfo)selectedControlList[0].DataContext;
                _prevTable.Useflag = 0;
                _prevTable.TableName = "";

                SQLite.Instance().DaoTable.UdateTableInfo(_prevTable);

                SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);
                selectedSection.MaxTableCount -= 1;

                SQLite.Instance().DaoSection.UdateSectionInfo(selectedSection);
                // The count box must show the new total before the reload, because
                // fnTableinfoAddLayout takes its count from that text.
                tbTotalTableCnt.Text = selectedSection.MaxTableCount.ToString();
                GetSectionTableList(selectedSection);

                TableLayout.InvalidateArrange();
                TableLayout.InvalidateMeasure();
                this.TableLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// A negative index, as when the combo has no selection, is ignored.
        /// </summary>
        private void cbTableSection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(cbTableSection.SelectedIndex >= 0)
            {
                SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);
                // The count text is set before the reload because the rebuild inside
                // GetSectionTableList reads it.
                tbTotalTableCnt.Text = selectedSection.MaxTableCount.ToString();
                GetSectionTableList(selectedSection);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            fnTableSave();
        }

        /// <summary>
        /// Saves the selected section's MaxTableCount from the count box, then marks every table
        /// currently on the canvas as used and saves it. It finally reloads the section so
        /// TableItems matches what was stored. Rows not on the canvas are not written here. A
        /// section must be selected.
        /// </summary>
        public void fnTableSave()
        {
            SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);
            // 테이블의 총 개수 & 위치 저장
            int totalTableCount = 1;
            // int.TryParse sets 0 on failure, so an empty or non-numeric count box stores a
            // MaxTableCount of 0.
            int.TryParse(tbTotalTableCnt.Text, out totalTableCount);
            

            selectedSection.MaxTableCount = totalTableCount;

            SQLite.Instance().DaoSection.UdateSectionInfo(selectedSection);

            foreach (var child in this.TableLayout.Children)
            {
                UCTableLayout table = child as UCTableLayout;
                if (table != null)
                {
                    // The row is the control's DataContext, so sizes and positions written by
                    // fnTableinfoAddLayout or fnTableAutoSort are saved as they stand.
                    TableInfo item = table.DataContext as TableInfo;
                    item.Useflag = 1;

                    SQLite.Instance().DaoTable.UdateTableInfo(item);
                }
            }

            GetSectionTableList(selectedSection);

            TableLayout.InvalidateArrange();
            TableLayout.InvalidateMeasure();
            this.TableLayout.UpdateLayout();
        }

        /// <summary>
        /// Rejects any typed text that contains a character other than 0 to 9, and records the
        /// current text as the fallback for TextChanged.
        /// </summary>
        private void tbTotalTableCnt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+"); // regex that matches disallowed text
            bool result = regex.IsMatch(e.Text);  //  e.Text: 입력된 문자
            _preTotalTableCnt = tbTotalTableCnt.Text;
            e.Handled = result;

        }

        private void tbTotalTableCnt_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool result = false;

            int treatTotal = 0;
            int.TryParse(tbTotalTableCnt.Text, out treatTotal);

            // Keeps the count within 0 to 80. A larger value puts back the text saved before the
            // keystroke: "8" followed by "5" gives 85 and returns to "8". Text that does not parse
            // counts as 0 and is kept. The restored text raises TextChanged again and then passes
            // this check.
            if (treatTotal < 0 || treatTotal > 80)
            {
                result = true;
                tbTotalTableCnt.Text = _preTotalTableCnt;
            }

            // Moves the caret to the end so typing continues after the last digit.
            tbTotalTableCnt.SelectionStart = tbTotalTableCnt.Text.Length;
            e.Handled = result;
        }

        /// <summary>
        /// TableAllAdd_Click
        /// </summary>
        private void TableAllAdd_Click(object sender, RoutedEventArgs e)
        {
            // Opens the bulk-size popup with the current count. On save, the entered large, medium
            // and small counts go into the shared counters, that many leading rows of TableItems
            // are switched on, and the canvas is rebuilt, packed and saved in that order.
            UCTableAllSizePopup uc = new UCTableAllSizePopup();
            int totalTableCount = 1;
            int.TryParse(tbTotalTableCnt.Text, out totalTableCount);
            uc._totalTableCount = totalTableCount;
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(uc);

            uc.SaveClicked += (s, args) =>
            {
                // Values that do not parse become 0 in the shared counters.
                int.TryParse(uc.tbLSizeCount.Text, out _nLargeCnt);
                int.TryParse(uc.tbMSizeCount.Text, out _nMediumCnt);
                int.TryParse(uc.tbSSizeCount.Text, out _nSmallCnt);

                // Turns on rows 0 to L+M+S-1, stopping early if TableItems is shorter. Blank rows
                // are named after their TableSort, since deleted rows keep an empty name.
                for (int i=0; i < _nLargeCnt + _nMediumCnt + _nSmallCnt; i++)
                {
                    if (TableItems.Count <= i)
                    {
                        break;
                    }

                    TableItems[i].Useflag = 1;
                    if(TableItems[i].TableName == "")
                    {
                        TableItems[i].TableName = TableItems[i].TableSort.ToString();
                    }
                }
                // Order matters here. The rebuild applies the size counters, the forced layout
                // gives the controls real sizes, the sort places them by those sizes, and only
                // then does the save store sizes and positions.
                fnTableinfoAddLayout();
                TableLayout.InvalidateArrange();
                TableLayout.InvalidateMeasure();
                this.TableLayout.UpdateLayout();
                fnTableAutoSort();
                fnTableSave();
                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            uc.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            cup.ShowDialog();
        }

        /// <summary>
        /// TableOneAdd_Click
        /// </summary>
        private void TableOneAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adds one table only while the used tables are below 80 units, counting large as 4,
            // medium as 2 and anything else as 1.
            int totalSize = 0;
            if (TableItems != null)
            {
                foreach (TableInfo item in TableItems)
                {
                    if (item.Useflag == 1)
                    {
                        if (item.Width == "184" && item.Height == "152")
                        {
                            totalSize += 4;
                        }
                        else if (item.Width == "88" && item.Height == "152")
                        {
                            totalSize += 2;
                        }
                        else
                        {
                            totalSize += 1;
                        }
                    }
                }
            }

            if(totalSize >= 80)
            {
                ((PosMain)Application.Current.MainWindow).showErrorPopup("더 이상 추가할 수 없습니다.", "");
                return;
            }

            UCTableOneSizePopup uc = new UCTableOneSizePopup();
            // The popup receives the units already used, not the table count.
            uc._totalTableCount = totalSize;
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(uc);

            uc.SaveClicked += (s, args) =>
            {
                // On save, the new total is MaxTableCount + 1, shown in the count box so that
                // fnTableSave stores it.
                int totalTableCount = 0;
                SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);
                // 테이블의 총 개수 & 위치 저장
                totalTableCount = selectedSection.MaxTableCount;
                totalTableCount++;
                tbTotalTableCnt.Text = totalTableCount.ToString();

                int width = 0;
                int height = 0;
                // When neither large nor medium is checked, the new table is small.
                if (uc.rbLarge.IsChecked == true)
                {
                    width = 184;
                    height = 152;
                }
                else if (uc.rbMedium.IsChecked == true)
                {
                    width = 88;
                    height = 152;
                }
                else
                {
                    width = 88;
                    height = 72;
                }

                // Pads TableItems up to the new total with rows that have no size or location yet;
                // only the row chosen below gets them.
                for (int i = TableItems.Count; i < totalTableCount; i++)
                {
                    TableInfo cutomItem = new TableInfo()
                    {
                        SectionSeq = selectedSection.SectionSeq,
                        SectionCode = selectedSection.SectionCode,
                        TableCode = "",
                        TableName = (i+1).ToString(),
                        TableSort = (i+1),
                        Useflag = 1,
                        TableMode = TableMode.Setting,
                        TableType = TableType.Empty
                    };

                    TableItems.Add(cutomItem);
                }
                // A row with Useflag 0, such as a deleted table, is reused first. Otherwise the
                // row at index MaxTableCount is taken: with 5 used rows out of 5, that is the
                // padding row just added at index 5.
                TableInfo tmpTable = TableItems.FirstOrDefault(table => table.Useflag == 0);
                if (tmpTable == null)
                {
                    tmpTable = TableItems[selectedSection.MaxTableCount];
                }

                tmpTable.Width = width.ToString();
                tmpTable.Height = height.ToString();
                tmpTable.LocationX = "0";
                tmpTable.LocationY = "0";
                if(tmpTable.TableName == "")
                {
                    tmpTable.TableName = tmpTable.TableSort.ToString();
                }

                // The control is added straight to the canvas at (0, 0) instead of rebuilding the
                // layout, so existing positions stay as they are. A reused row still has Useflag 0
                // here; fnTableSave sets it to 1 along with every other table on the canvas.
                UCTableLayout testtb = new UCTableLayout(TableLayout);
                testtb.DataContext = tmpTable;
                
                int x = 0;
                int y = 0;
                int.TryParse(tmpTable.LocationX, out x);
                int.TryParse(tmpTable.LocationY, out y);
                Canvas.SetLeft(testtb, 0);
                Canvas.SetTop(testtb, 0);
                TableLayout.Children.Add(testtb);
                TranslateTransform transform = new TranslateTransform(x, y);
                testtb.RenderTransform = transform;
                testtb.PrevX = x;
                testtb.PrevY = y;

                double tmpWidth = 0;
                double tmpHeight = 0;
                double.TryParse(tmpTable.Width, out tmpWidth);
                double.TryParse(tmpTable.Height, out tmpHeight);

                testtb.frameGrid.Width = tmpWidth;
                testtb.frameGrid.Height = tmpHeight;

                TableLayout.InvalidateArrange();
                TableLayout.InvalidateMeasure();
                this.TableLayout.UpdateLayout();

                // Saving stores the new total and then reloads the section, which rebuilds the
                // canvas from the database.
                fnTableSave();

                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            uc.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(() =>
                {
                    cup.Close();
                });
            };

            cup.ShowDialog();
        }
    }
}
