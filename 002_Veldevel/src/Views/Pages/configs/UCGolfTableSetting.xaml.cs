/*
 * Drives a table-layout settings page: the user picks a section in cbTableSection, sets how many
 * tables it holds in tbTotalTableCnt, and arranges UCTableLayout tiles on the TableLayout canvas.
 * Sections and tables are read through the SQLite DAOs into SectionAreaList and TableItems, whose
 * order matches the combo index and the tile order. fnTableinfoAddLayout turns the used rows, up
 * to the typed count, into tiles; fnTableAutoSort flows those tiles into rows; fnTableSave writes
 * the count and every shown tile back and then reloads. Selecting a section sets the count text
 * before loading its tables, because the layout step reads its count from that text box. Tiles
 * come in three preset sizes, 184x152, 88x152 and 88x72, which count as 4, 2 and 1 units against a
 * limit of 80 when adding or resizing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ViewModel;
using System.Runtime.CompilerServices;
using Veldevel.Views.Pages.Sales;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.IO.Ports;
using System.Windows.Threading;
using Veldevel.Views.UserControls;
using Newtonsoft.Json;
using Veldevel.Views.Popups;
using Veldevel.Views.Item.Table;

namespace Veldevel.Views.Pages.Configs
{
    public partial class UCGolfTableSetting : UserControl, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Backing list of enabled sections. GetSectionAreaList fills it in the same order as
        /// AreaComboItems, so cbTableSection.SelectedIndex is used directly as an index into this
        /// list everywhere below.
        /// </summary>
        private ObservableCollection<SectionAreaModel> _sectionAreaModel;
        public ObservableCollection<SectionAreaModel> SectionAreaList
        {
            get
            {
                return _sectionAreaModel;
            }
            set
            {
                _sectionAreaModel = value;
                OnPropertyChanged("SectionAreaList");
            }
        }

        /// <summary>
        /// Combo index that GetSectionAreaList restores after a reload. It starts at 0, is set by
        /// the section edit and table edit handlers, and is reset to 0 after a section delete.
        /// </summary>
        private int _areacomboSelected;

        /// <summary>
        /// Section names only, added in step with SectionAreaList so that an entry's position in
        /// both lists is the same.
        /// </summary>
        private ObservableCollection<string> _areacomboItems;
        public ObservableCollection<string> AreaComboItems
        {
            get
            {
                return _areacomboItems;
            }
            set
            {
                _areacomboItems = value;
                OnPropertyChanged("AreaComboItems");
            }
        }

        private ObservableCollection<TableGroup> _tableGroup;
        public ObservableCollection<TableGroup> TableGroup
        {
            get
            {
                return _tableGroup;
            }
            set
            {
                _tableGroup = value;
                OnPropertyChanged("TableGroup");
            }
        }

        /// <summary>
        /// Rows of the selected section in DAO order, plus any placeholder rows appended when the
        /// typed count exceeds the rows loaded. A row's position here decides whether and in what
        /// order it becomes a tile.
        /// </summary>
        private ObservableCollection<TableInfo> _tableItems;
        public ObservableCollection<TableInfo> TableItems
        {
            get
            {
                return _tableItems;
            }
            set
            {
                _tableItems = value;
                OnPropertyChanged("TableItems");
            }
        }

        public UCTableLayout _lastClickTable = null;

        /// <summary>
        /// Size quotas for fnTableinfoAddLayout: the first _nLargeCnt tiles drawn are forced to
        /// 184x152, the next _nMediumCnt to 88x152, the next _nSmallCnt to 88x72, and later tiles
        /// keep their stored size. With 2/1/0, tiles one and two become large and tile three
        /// medium. GetSectionTableList sets all three back to 0.
        /// </summary>
        public int _nLargeCnt = 0;
        public int _nMediumCnt = 0;
        public int _nSmallCnt = 0;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Only whole-collection replacement goes through here; Add and Clear on the
        /// ObservableCollections raise their own change notifications to the bindings.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Text of tbTotalTableCnt captured just before each typed input, so
        /// tbTotalTableCnt_TextChanged can roll back a value outside 0..80.
        /// </summary>
        public string _preTotalTableCnt = string.Empty;
        /// <summary>
        /// The collections are created before GetSectionAreaList runs because it calls Clear and
        /// Add on them. Setting the combo index there can raise cbTableSection_SelectionChanged,
        /// which fills TableItems, so TableItems must already exist at that point.
        /// </summary>
        public UCGolfTableSetting()
        {
            InitializeComponent();

            this.DataContext = this;

            AreaComboItems = new ObservableCollection<string>();
            SectionAreaList = new ObservableCollection<SectionAreaModel>();

            TableItems = new ObservableCollection<TableInfo>();
            GetSectionAreaList();
        }

        public void GetSectionAreaList()
        {
            List<SectionArea> result = null;
            // Reads the enabled sections. Both lists are cleared first, so an empty or null result
            // leaves the page with no sections and leaves the combo index unchanged.
            result = SQLite.Instance().DaoGolfSection.GetEnableSectionAreaInfo();

            if (SectionAreaList.Count > 0)
            {
                SectionAreaList.Clear();
            }

            if (AreaComboItems.Count > 0)
            {
                AreaComboItems.Clear();
            }

            if (result != null && result.Count > 0)
            {
                foreach (SectionArea section in result)
                {
                    SectionAreaModel SectionAreaInfo = new SectionAreaModel
                    {
                        SectionSeq = section.SectionSeq,
                        SectionCode = section.SectionCode,
                        SectionName = section.SectionName,
                        MaxTableCount = section.MaxTableCount,
                        AddDate = section.Add_date,
                        ModDate = section.Mod_date,
                        Deleteflag = section.Deleteflag
                    };
                    SectionAreaList.Add(SectionAreaInfo);
                    AreaComboItems.Add(SectionAreaInfo.SectionName);
                }
                // Restores the previously chosen section. When this changes the selection,
                // cbTableSection_SelectionChanged reloads the count text and that section's
                // tables.
                cbTableSection.SelectedIndex = _areacomboSelected;
            }
        }

        /// <summary>
        /// Replaces TableItems with the section's stored rows, converted to TableInfo in Setting
        /// mode with an Empty type, and then redraws the tiles. If the DAO returns null, TableItems
        /// stays cleared and the canvas is not rebuilt.
        /// </summary>
        public void GetSectionTableList(SectionAreaModel selectedSection)
        {
            List<GolfTable> tablelist = new List<GolfTable>();
            // The section sequence is passed to the DAO as a string.
            tablelist = SQLite.Instance().DaoGolfTable.GetTableInfoBySectionSeq(selectedSection.SectionSeq.ToString());

            if (TableItems.Count > 0)
            {
                TableItems.Clear();
            }

            if (tablelist != null)
            {
                if (tablelist.Count > 0)
                {
                    foreach (GolfTable table in tablelist)
                    {
                        TableInfo tableInfoModel = new TableInfo
                        {
                            TableSeq = table.TableSeq,
                            SectionSeq = table.SectionSeq,
                            SectionCode = table.SectionCode,
                            TableCode = table.TableCode,
                            TableName = table.TableName,
                            TableSort = table.TableSort,
                            LocationX = table.LocationX,
                            LocationY = table.LocationY,
                            Width = table.Width,
                            Height = table.Height,
                            AddDate = table.Add_date,
                            ModDate = table.Mod_date,
                            Useflag = table.Useflag,
                            TableMode = TableMode.Setting,
                            TableType = TableType.Empty
                        };
                        TableItems.Add(tableInfoModel);
                    }
                }
                // Zeroing the quotas makes the redraw use each row's stored Width and Height.
                // Without this, quotas left over from the all-size popup would overwrite the sizes
                // on every reload.
                _nLargeCnt = 0;
                _nMediumCnt = 0;
                _nSmallCnt = 0;

                fnTableinfoAddLayout();

            }

        }

        /// <summary>
        /// Same query and mapping as GetSectionAreaList, but it refreshes only SectionAreaList and
        /// leaves AreaComboItems and the combo selection untouched.
        /// </summary>
        public void GetMaxTableCount()
        {
            List<SectionArea> result = null;
            result = SQLite.Instance().DaoGolfSection.GetEnableSectionAreaInfo();

            if (SectionAreaList.Count > 0)
            {
                SectionAreaList.Clear();
            }

            if (result != null && result.Count > 0)
            {
                foreach (SectionArea section in result)
                {
                    SectionAreaModel SectionAreaInfo = new SectionAreaModel
                    {
                        SectionSeq = section.SectionSeq,
                        SectionCode = section.SectionCode,
                        SectionName = section.SectionName,
                        MaxTableCount = section.MaxTableCount,
                        AddDate = section.Add_date,
                        ModDate = section.Mod_date,
                        Deleteflag = section.Deleteflag
                    };
                    SectionAreaList.Add(SectionAreaInfo);
                }
            }
        }

        /// <summary>
        /// Reshapes the first SalesGrid found inside itemsCtrl. Every row and column is collapsed
        /// first; then, according to the button label, content tracks at even indexes are set to
        /// Auto, separated by fixed gaps of 12 px between rows and 22 px between columns. The first
        /// number in the label is the column count and the second is the row count. For "4 X 3",
        /// columns 0, 2, 4 and 6 hold content with gaps at 1, 3 and 5, and rows 0, 2 and 4 hold
        /// content.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            SalesGrid contentsGrid = FindContentsGrid(itemsCtrl);
            if (contentsGrid != null)
            {
                // 먼저 모든 셀의 높이와 너비를 0으로 설정합니다.
                contentsGrid.RowDefinitions[10].Height = new GridLength(0);
                contentsGrid.RowDefinitions[9].Height = new GridLength(0);
                contentsGrid.RowDefinitions[8].Height = new GridLength(0);
                contentsGrid.RowDefinitions[7].Height = new GridLength(0);
                contentsGrid.RowDefinitions[6].Height = new GridLength(0);
                contentsGrid.RowDefinitions[5].Height = new GridLength(0);
                contentsGrid.RowDefinitions[4].Height = new GridLength(0);
                contentsGrid.RowDefinitions[3].Height = new GridLength(0);
                contentsGrid.RowDefinitions[2].Height = new GridLength(0);
                contentsGrid.RowDefinitions[1].Height = new GridLength(0);
                contentsGrid.RowDefinitions[0].Height = new GridLength(0);

                // The grid needs at least 11 row definitions and 9 column definitions; with fewer,
                // these indexers throw.
                contentsGrid.ColumnDefinitions[8].Width = new GridLength(0);
                contentsGrid.ColumnDefinitions[7].Width = new GridLength(0);
                contentsGrid.ColumnDefinitions[6].Width = new GridLength(0);
                contentsGrid.ColumnDefinitions[5].Width = new GridLength(0);
                contentsGrid.ColumnDefinitions[4].Width = new GridLength(0);
                contentsGrid.ColumnDefinitions[3].Width = new GridLength(0);
                contentsGrid.ColumnDefinitions[2].Width = new GridLength(0);
                contentsGrid.ColumnDefinitions[1].Width = new GridLength(0);
                contentsGrid.ColumnDefinitions[0].Width = new GridLength(0);

                // 클릭한 버튼의 내용에 따라 열의 수를 변경합니다.
                string buttonContent = btn.Content as string;
                // When Content is not a string, or the label matches no case, every track stays at
                // zero and the grid shows nothing.
                if (buttonContent != null)
                {
                    switch (buttonContent)
                    {
                        // Three Auto columns at 0, 2 and 4 and two Auto rows at 0 and 2, giving
                        // three columns by two rows.
                        case "3 X 2":
                            contentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[1].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[0].Height = GridLength.Auto;

                            contentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[3].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[1].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                            break;
                        case "3 X 3":
                            contentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[3].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[1].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[3].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[1].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                            break;
                        case "4 X 3":
                            contentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[3].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[1].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[0].Height = GridLength.Auto;

                            contentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[5].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[3].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[1].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                            break;
                        case "4 X 4":
                            contentsGrid.RowDefinitions[6].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[5].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[3].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[1].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[0].Height = GridLength.Auto;

                            contentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[5].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[3].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[1].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                            break;
                        case "5 X 3":
                            contentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[3].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[1].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[0].Height = GridLength.Auto;

                            contentsGrid.ColumnDefinitions[8].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[7].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[5].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[3].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[1].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                            break;
                        case "5 X 4":
                            contentsGrid.RowDefinitions[6].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[5].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[3].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[1].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[0].Height = GridLength.Auto;

                            contentsGrid.ColumnDefinitions[8].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[7].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[5].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[3].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[1].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                            break;
                        case "5 X 5":
                            contentsGrid.RowDefinitions[8].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[7].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[6].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[5].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[3].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[1].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[0].Height = GridLength.Auto;

                            contentsGrid.ColumnDefinitions[8].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[7].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[5].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[3].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[1].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                            break;
                        // The largest pattern, which uses every track: 11 rows for six content
                        // rows and 9 columns for five content columns.
                        case "5 X 6":
                            contentsGrid.RowDefinitions[10].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[9].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[8].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[7].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[6].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[5].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[4].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[3].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[2].Height = GridLength.Auto;
                            contentsGrid.RowDefinitions[1].Height = new GridLength(12);
                            contentsGrid.RowDefinitions[0].Height = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[8].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[7].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[6].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[5].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[4].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[3].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[2].Width = GridLength.Auto;
                            contentsGrid.ColumnDefinitions[1].Width = new GridLength(22);
                            contentsGrid.ColumnDefinitions[0].Width = GridLength.Auto;
                            break;
                    }
                }

                // UpdateLayout runs measure and arrange synchronously so the new track sizes take
                // effect at once; the two InvalidateVisual calls then request a redraw.
                contentsGrid.UpdateLayout();
                contentsGrid.InvalidateVisual();
                itemsCtrl.InvalidateVisual();
            }
        }

        /// <summary>
        /// Depth-first, pre-order search of the visual tree. Each child is tested before its own
        /// children are searched, so the first SalesGrid met is returned. It returns null for a
        /// null parent or when no SalesGrid exists, and in that case Button_Click does nothing.
        /// </summary>
        private SalesGrid FindContentsGrid(DependencyObject parent)
        {
            if (parent == null) return null;

            Int32 count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is SalesGrid grid)
                {
                    return grid; // 첫 번째 Grid를 찾으면 반환합니다.
                }

                SalesGrid result = FindContentsGrid(child); // 재귀적으로 하위 요소 검색
                if (result != null) return result;
            }

            return null;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The tiles are rebuilt and a synchronous layout pass runs before sorting, because
        /// fnTableAutoSort reads each tile's ActualWidth and ActualHeight, which are only set after
        /// measure.
        /// </summary>
        private void TableCnt_Click(object sender, RoutedEventArgs e)
        {
            fnTableinfoAddLayout();
            TableLayout.InvalidateArrange();
            TableLayout.InvalidateMeasure();
            TableLayout.UpdateLayout();

            fnTableAutoSort();
        }


        /// <summary>
        /// Rebuilds the canvas from TableItems and the count typed in tbTotalTableCnt. A count of
        /// zero, or text that does not parse, returns with an empty canvas. TableItems is only ever
        /// padded here, never trimmed: missing rows are appended as large tables at (8,8), named
        /// and sorted by their 1-based position. Used rows are then drawn in order until the count
        /// is reached, and used rows beyond the count are switched off in the database.
        /// </summary>
        public void fnTableinfoAddLayout()
        {
            int nIndex = 0;
            int nCount = 0;
            TableLayout.Children.Clear();
            // A failed parse leaves nCount at 0, which makes the method return right after the
            // canvas is cleared.
            int.TryParse(tbTotalTableCnt.Text, out nCount);

            if (nCount <= 0)
            {
                return;
            }

            // New rows take the seq and code of the section currently selected in the combo.
            SectionAreaModel nselctSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);

            // The loop starts at the current row count, so a count lower than TableItems.Count
            // adds nothing here.
            for (int i = TableItems.Count; i < nCount; i++)
            {
                TableInfo sModel = new TableInfo
                {
                    SectionSeq = nselctSection.SectionSeq,
                    SectionCode = nselctSection.SectionCode,
                    TableCode = "",
                    TableName = (i + 1).ToString(),
                    TableSort = i + 1,
                    Width = "184",
                    Height = "152",
                    LocationX = "8",
                    LocationY = "8",
                    Useflag = 1,
                    TableMode = TableMode.Setting,
                    TableType = TableType.Empty
                };
                TableItems.Add(sModel);

            }

            // Local counters measured against the field quotas. Forced sizes are written back into
            // the TableInfo as strings so that a later save stores them.
            int _nLarge = 0;
            int _nMedium = 0;
            int _nSmall = 0;
            // nIndex counts only rows with Useflag not 0. With count 3 and Useflag values
            // [1,0,1,1,1], row 0 becomes tile 1, row 1 is skipped with nIndex set back to 1, rows
            // 2 and 3 become tiles 2 and 3, and row 4 reaches nIndex 4 and is switched off.
            foreach (TableInfo table in TableItems)
            {
                nIndex++;
                if (nCount >= nIndex)
                {
                    if (table.Useflag == 0)
                    {
                        nIndex--;
                        continue;
                    }
                    else
                    {

                        UCTableLayout _newUCTableLayout = new UCTableLayout(TableLayout);
                        _newUCTableLayout.DataContext = table;

                        // A location that does not parse becomes 0, which places the tile at the
                        // canvas origin.
                        int.TryParse(table.LocationX, out int _locationX);
                        int.TryParse(table.LocationY, out int _locationY);
                        // Canvas.Left and Canvas.Top stay at 0 for every tile; the position is
                        // carried only by the TranslateTransform, and PrevX and PrevY are kept
                        // equal to its offset.
                        Canvas.SetLeft(_newUCTableLayout, 0);
                        Canvas.SetTop(_newUCTableLayout, 0);
                        TableLayout.Children.Add(_newUCTableLayout);

                        TranslateTransform _translateTransform = new TranslateTransform(_locationX, _locationY);
                        _newUCTableLayout.RenderTransform = _translateTransform;
                        _newUCTableLayout.PrevX = _locationX;
                        _newUCTableLayout.PrevY = _locationY;

                        double _width = 0;
                        double _height = 0;
                        // The stored size is applied first; the quota branches below may then
                        // replace it with a preset size.
                        double.TryParse(table.Width, out _width);
                        double.TryParse(table.Height, out _height);
                        _newUCTableLayout.frameGrid.Width = _width;
                        _newUCTableLayout.frameGrid.Height = _height;
                        if (_nLarge < _nLargeCnt)
                        {
                            _newUCTableLayout.frameGrid.Width = 184;
                            _newUCTableLayout.frameGrid.Height = 152;
                            table.Width = ((int)_newUCTableLayout.frameGrid.Width).ToString();
                            table.Height = ((int)_newUCTableLayout.frameGrid.Height).ToString();
                            _nLarge++;
                        }
                        else if (_nMedium < _nMediumCnt)
                        {
                            _newUCTableLayout.frameGrid.Width = 88;
                            _newUCTableLayout.frameGrid.Height = 152;
                            table.Width = ((int)_newUCTableLayout.frameGrid.Width).ToString();
                            table.Height = ((int)_newUCTableLayout.frameGrid.Height).ToString();
                            _nMedium++;
                        }
                        else if (_nSmall < _nSmallCnt)
                        {
                            _newUCTableLayout.frameGrid.Width = 88;
                            _newUCTableLayout.frameGrid.Height = 72;
                            table.Width = ((int)_newUCTableLayout.frameGrid.Width).ToString();
                            table.Height = ((int)_newUCTableLayout.frameGrid.Height).ToString();
                            _nSmall++;
                        }
                    }
                }
                else if (table.Useflag != 0)
                {
                    table.Useflag = 0;
                    SQLite.Instance().DaoGolfTable.UdateTableInfo(table);
                }
            }
        }

        private void btnContentsSort_Click(object sender, RoutedEventArgs e)
        {
            fnTableAutoSort();
        }

        /// <summary>
        /// Flows the tiles left to right from x 32 and y 8, with 8 px gaps, and writes each
        /// position into its TableInfo. When a tile would reach the canvas edge, the row wraps: y
        /// moves down by the last tile's height plus 8, and x returns to nPreviusHeight, which
        /// holds the x where the tile height last changed. With tiles measuring 184x152, 184x152,
        /// 88x72 and 88x72 on a 600-wide canvas, the tiles land at (32,8), (224,8) and (416,8), and
        /// the fourth wraps to (416,88), under the first small tile.
        /// </summary>
        public void fnTableAutoSort()
        {
            Double nLastestHeight = 0;
            Double nPreviusHeight = 32;
            double nPos = 32;
            double nLine = 8;

            // A layout pass first, so tiles added just before have a real ActualWidth and
            // ActualHeight; at 0, every tile would fall into a single row.
            this.UpdateLayout();
            foreach (UIElement item in TableLayout.Children)
            {
                UCTableLayout tablelayoutRelay = item as UCTableLayout;
                if (tablelayoutRelay == null) continue;
                {
                    // The check on ActualWidth above 0 means an unmeasured canvas never wraps and
                    // all tiles go on one row.
                    if (nPos + tablelayoutRelay.ActualWidth >= TableLayout.ActualWidth && TableLayout.ActualWidth > 0)
                    {
                        nPos = nPreviusHeight;
                        nLine += nLastestHeight + 8;
                        nPreviusHeight = 32;
                    }
                    tablelayoutRelay.Deselect();
                    // Both coordinates are rounded down to a multiple of 8, so a position of 37
                    // becomes 32 and fractional widths cannot drift off that grid.
                    nPos -= nPos % 8;
                    nLine -= nLine % 8;

                    TranslateTransform _translateTransform = new TranslateTransform(nPos, nLine);
                    tablelayoutRelay.RenderTransform = _translateTransform;
                    tablelayoutRelay.PrevX = nPos;
                    tablelayoutRelay.PrevY = nLine;

                    ((TableInfo)tablelayoutRelay.DataContext).LocationX = nPos.ToString();
                    ((TableInfo)tablelayoutRelay.DataContext).LocationY = nLine.ToString();

                    // Marks where a run of tiles of one height begins; the next wrap restarts x
                    // there instead of at 32.
                    if (nLastestHeight != tablelayoutRelay.ActualHeight)
                    {
                        nPreviusHeight = nPos;
                    }

                    nLastestHeight = tablelayoutRelay.ActualHeight;
                    nPos += tablelayoutRelay.ActualWidth + 8;

                    tablelayoutRelay.InvalidateArrange();
                    tablelayoutRelay.InvalidateMeasure();

                }
            }
            TableLayout.InvalidateArrange();
            TableLayout.InvalidateMeasure();
            TableLayout.UpdateLayout();
        }

        /// <summary>
        /// Raised by btnCancel_Click for whatever hosts this page.
        /// </summary>
        public event EventHandler CancelClicked;

        private void TableLayout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the area popup in edit mode, pre-filled with the selected section, and remembers
        /// the combo index so that the reload after saving returns to the same section. If no
        /// section sits at that index, the method returns without showing anything.
        /// </summary>
        private void AreaMod_Click(object sender, RoutedEventArgs e)
        {
            UCAreaAddPopup _tbaleAreaAddPopup = new UCAreaAddPopup();

            string selectSecitonName = cbTableSection.SelectedItem.ToString();
            int selectedIndex = cbTableSection.SelectedIndex;
            SectionAreaModel item = SectionAreaList.ElementAtOrDefault(selectedIndex);
            if (item != null)
            {
                _tbaleAreaAddPopup._sectionAreaModel = item;
                _tbaleAreaAddPopup.lbTitle.Text = "테이블 구역 수정";
                _tbaleAreaAddPopup.btnEdit.Visibility = Visibility.Visible;
                _tbaleAreaAddPopup.btnSave.Visibility = Visibility.Collapsed;
                _tbaleAreaAddPopup.tbAreaName.Text = item.SectionName;
                _areacomboSelected = selectedIndex;
            }
            else
            {
                return;
            }

            // ControlPopup hosts the area control; ShowDialog blocks until one of the two handlers
            // closes it.
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(_tbaleAreaAddPopup);
            _tbaleAreaAddPopup.SaveClicked += (s, args) =>
            {
                GetSectionAreaList();
                this.UpdateLayout();

                // The close call goes through Dispatcher.Invoke; raised on the UI thread, it runs
                // at once.
                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            _tbaleAreaAddPopup.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            cup.ShowDialog();
        }

        /// <summary>
        /// Refuses to delete when only one section is left. After confirmation it sets Deleteflag
        /// to 1 on the selected section, saves that through the DAO, and reloads the sections with
        /// the combo index reset to 0.
        /// </summary>
        private void AreaDel_Click(object sender, RoutedEventArgs e)
        {
            Window parentWindow = Window.GetWindow(this);
            if (SectionAreaList.Count == 1)
            {
                CommonPopup message01 = new CommonPopup("테이블 구역 삭제", "마지막 구역입니다.\n 삭제할 수 없습니다.");
                message01.Owner = parentWindow;
                message01.ShowDialog();
                return;

            }

            CommonPopup message = new CommonPopup("테이블 구역 삭제", "삭제 하시겠습니까?", MessageBoxButton.YesNo);
            message.Owner = parentWindow;
            message.ShowDialog();
            if(message.Result == MessageBoxResult.Yes)
            {
                SectionAreaModel nSectionResult = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);
                if (nSectionResult != null)
                {
                    nSectionResult.Deleteflag = 1;

                    SQLite.Instance().DaoGolfSection.UdateSectionInfo(nSectionResult);
                    _areacomboSelected = 0;
                    GetSectionAreaList();
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Opens the area popup in add mode. After a save it reloads the sections, selects the last
        /// combo entry and calls fnTableSave, which stores the typed count and the shown tiles for
        /// that selection. _nLargeCnt is set before the reload, and GetSectionTableList sets it
        /// back to 0 whenever it runs.
        /// </summary>
        private void AreaIns_Click(object sender, RoutedEventArgs e)
        {
            UCAreaAddPopup _tbaleAreaAddPopup = new UCAreaAddPopup();

            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(_tbaleAreaAddPopup);
            _tbaleAreaAddPopup.SaveClicked += (s, args) =>
            {
                _nLargeCnt = 1;
                GetSectionAreaList();

                // Choosing the last index raises SelectionChanged, which loads the count and
                // tables of that entry before fnTableSave reads them.
                cbTableSection.SelectedIndex = cbTableSection.Items.Count - 1;

                fnTableSave();

                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            _tbaleAreaAddPopup.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            cup.ShowDialog();
        }


        /// <summary>
        /// Requires exactly one selected tile. The edit popup is pre-filled with the tile's name
        /// and with the size radio that matches its exact Width and Height strings; a size matching
        /// no preset checks no radio.
        /// </summary>
        private void btnTableNameEdit_Clcik(object sender, RoutedEventArgs e)
        {
            List<UCTableLayout> selectedTable = TableLayout.Children.OfType<UCTableLayout>().Where(eachTable => eachTable.IsSelected()).ToList();
            if(selectedTable.Count != 1)
            {
                ((PosMain)App.Current.MainWindow).showErrorPopup($"수정하실 테이블을 선택해 주세요", "");
                return;
            }
            UCTableEditPopup _UCTableEditPopup = new UCTableEditPopup();

            TableInfo _tableInfoModel = (TableInfo)selectedTable[0].DataContext;
            _UCTableEditPopup.tbTableName.Text = _tableInfoModel.TableName;
            _UCTableEditPopup._tableInfo = _tableInfoModel;

            if(_tableInfoModel.Width == "184" && _tableInfoModel.Height == "152")
            {
                _UCTableEditPopup.rbLarge.IsChecked = true;
            }
            else if(_tableInfoModel.Width == "88" && _tableInfoModel.Height == "152")
            {
                _UCTableEditPopup.rbMedium.IsChecked = true;
            }
            else if(_tableInfoModel.Width == "88" && _tableInfoModel.Height == "72")
            {
                _UCTableEditPopup.rbSmall.IsChecked = true;
            }

            // Units in use across rows with Useflag 1: 4 for large, 2 for medium and 1 for
            // anything else, including sizes that match no preset.
            int _totalGridCnt = 0;
            if(TableItems != null)
            {
                foreach (TableInfo table in TableItems)
                {
                    if(table.Useflag == 1)
                    {
                        if (table.Width == "184" && table.Height == "152")
                        {
                            _totalGridCnt += 4;
                        }
                        else if (table.Width == "88" && table.Height == "152")
                        {
                            _totalGridCnt += 2;
                        }
                        else
                        {
                            _totalGridCnt += 1;
                        }
                    }
                }
            }

            int _selectGridCnt = 0;

            if (_UCTableEditPopup.rbSmall.IsChecked == true)
            {
                _selectGridCnt = 1;
            }
            else if (_UCTableEditPopup.rbMedium.IsChecked == true)
            {
                _selectGridCnt = 2;
            }
            else if (_UCTableEditPopup.rbLarge.IsChecked == true)
            {
                _selectGridCnt = 4;
            }

            // The units this table may take are 80 minus all the other tables' units. With 78 in
            // use and this table small at 1, that gives 80 - 77 = 3, so large is disabled and
            // medium stays allowed.
            if((80 - (_totalGridCnt - _selectGridCnt)) < 4)
            {
                _UCTableEditPopup.rbLarge.IsEnabled = false;
            }
            if ((80 - (_totalGridCnt - _selectGridCnt)) < 2)
            {
                _UCTableEditPopup.rbMedium.IsEnabled = false;
            }


            // Captured before the popup opens so that the save handler reloads the same section's
            // tables.
            SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);

            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(_UCTableEditPopup);
            _UCTableEditPopup.SaveClicked += (s, args) =>
            {
                // The current index is stored first because GetSectionAreaList clears the lists
                // and then restores the selection from _areacomboSelected.
                _areacomboSelected = cbTableSection.SelectedIndex;
                GetSectionAreaList();
                GetSectionTableList(selectedSection);
                TableLayout.InvalidateArrange();
                TableLayout.InvalidateMeasure();
                TableLayout.UpdateLayout();

                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            _UCTableEditPopup.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            cup.ShowDialog();
        }

        /// <summary>
        /// Requires exactly one selected tile and a confirmation. The row is kept but switched off,
        /// with its name cleared, so later redraws skip it and TableOneAdd_Click can reuse it. The
        /// section count is lowered by one and saved, and then the tables are reloaded.
        /// </summary>
        private void btnTableDelete_Click(object sender, RoutedEventArgs e)
        {
            List<UCTableLayout> selectedTable = TableLayout.Children.OfType<UCTableLayout>().Where(eachTable => eachTable.IsSelected()).ToList();
            if (selectedTable.Count != 1)
            {
                ((PosMain)App.Current.MainWindow).showErrorPopup($"삭제하실 테이블을 선택해 주세요", "");
                return;
            }
            Window parentWindow = Window.GetWindow(this);
            CommonPopup message = new CommonPopup("테이블 삭제", "삭제 하시겠습니까?", MessageBoxButton.YesNo);
            message.Owner = parentWindow;
            message.ShowDialog();
            if(message.Result == MessageBoxResult.Yes)
            {
                TableInfo _tableInfoModel = (TableInfo)selectedTable[0].DataContext;
                _tableInfoModel.Useflag = 0;
                _tableInfoModel.TableName = "";
                SQLite.Instance().DaoGolfTable.UdateTableInfo(_tableInfoModel);

                SectionAreaModel selectedSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);
                selectedSection.MaxTableCount = selectedSection.MaxTableCount - 1;
                SQLite.Instance().DaoGolfSection.UdateSectionInfo(selectedSection);

                // The count text must match the new count before the reload, because
                // fnTableinfoAddLayout reads its limit from this text box.
                tbTotalTableCnt.Text = selectedSection.MaxTableCount.ToString();

                GetSectionTableList(selectedSection);
                TableLayout.InvalidateArrange();
                TableLayout.InvalidateMeasure();
                TableLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// SelectedIndex is -1 while the combo is empty, for example right after the section lists
        /// are cleared; in that case nothing is loaded.
        /// </summary>
        private void cbTableSection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbTableSection.SelectedIndex >= 0)
            {
                SectionAreaModel nselctSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);
                // The count text is set before the tables load because the tile redraw reads its
                // limit from it.
                tbTotalTableCnt.Text = nselctSection.MaxTableCount.ToString();
                GetSectionTableList(nselctSection);
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            fnTableSave();
        }

        /// <summary>
        /// Stores the typed count as the section's MaxTableCount, then marks every tile on the
        /// canvas as used and saves its row, then reloads from the database. On a parse failure
        /// TryParse writes 0 to tableCnt, so the initial 1 is not kept. Rows without a tile keep
        /// whatever flag they already had.
        /// </summary>
        public void fnTableSave()
        {
            SectionAreaModel nselctSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);

            int tableCnt = 1;
            int.TryParse(tbTotalTableCnt.Text, out tableCnt);
            nselctSection.MaxTableCount = tableCnt;
            SQLite.Instance().DaoGolfSection.UdateSectionInfo(nselctSection);

            foreach (UIElement item in TableLayout.Children)
            {
                UCTableLayout tablelayoutRelay = item as UCTableLayout;
                if (tablelayoutRelay == null) continue;
                {
                    TableInfo _tableInfo = tablelayoutRelay.DataContext as TableInfo;

                    _tableInfo.Useflag = 1;

                    SQLite.Instance().DaoGolfTable.UdateTableInfo(_tableInfo);
                }
            }

            // The reload replaces TableItems with the rows as stored and resets the size quotas.
            GetSectionTableList(nselctSection);
            TableLayout.InvalidateArrange();
            TableLayout.InvalidateMeasure();
            TableLayout.UpdateLayout();
        }

        /// <summary>
        /// The pattern matches any run of non-digits, so typed text containing one is rejected by
        /// setting Handled. The current text is saved before the input is applied so TextChanged
        /// can restore it.
        /// </summary>
        private void tbTotalTableCnt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            bool isNumeric = regex.IsMatch(e.Text);

            _preTotalTableCnt = tbTotalTableCnt.Text;

            e.Handled = isNumeric;
        }

        /// <summary>
        /// A value outside 0..80 puts back the text saved before the keystroke: with "8" shown,
        /// typing "5" gives 85, which is over 80, so the box returns to "8". Text that does not
        /// parse, such as an empty box, counts as 0 and is accepted. Restoring the text raises this
        /// handler again with the old value, which passes.
        /// </summary>
        private void tbTotalTableCnt_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool isNumeric = false;
            int tbTotalCnt = 0;
            int.TryParse(tbTotalTableCnt.Text, out tbTotalCnt);
            if (tbTotalCnt < 0 || tbTotalCnt > 80)
            {
                isNumeric = true;
                tbTotalTableCnt.Text = _preTotalTableCnt;
            }
            // The caret moves to the end, since replacing Text would otherwise move it.
            tbTotalTableCnt.SelectionStart = tbTotalTableCnt.Text.Length;
            e.Handled = isNumeric;
        }

        /// <summary>
        /// Opens the bulk-size popup with the current count. On save it reads the large, medium and
        /// small quotas, where a failed parse gives 0. It marks the first rows up to their sum as
        /// used, stopping early when fewer rows exist. Then it redraws, lays out, auto-sorts and
        /// saves, in that order: the sort needs measured tiles, and the save must come after the
        /// sort so the new positions are stored.
        /// </summary>
        private void TableAllAdd_Click(object sender, RoutedEventArgs e)
        {
            UCTableAllSizePopup _tableAllSizePopup = new UCTableAllSizePopup();

            int tableCnt = 1;
            int.TryParse(tbTotalTableCnt.Text, out tableCnt);
            _tableAllSizePopup._totalTableCount = tableCnt;

            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(_tableAllSizePopup);
            _tableAllSizePopup.SaveClicked += (s, args) =>
            {
                int.TryParse(_tableAllSizePopup.tbLSizeCount.Text, out _nLargeCnt);
                int.TryParse(_tableAllSizePopup.tbMSizeCount.Text, out _nMediumCnt);
                int.TryParse(_tableAllSizePopup.tbSSizeCount.Text, out _nSmallCnt);

                for (int i = 0; i < _nLargeCnt + _nMediumCnt + _nSmallCnt; i++)
                {
                    if(TableItems.Count <= i)
                    {
                        break;
                    }
                    TableItems[i].Useflag = 1;
                    // Rows whose name is empty or numeric are renamed to their TableSeq; a row
                    // named "7" with seq 42 becomes "42", while a non-numeric name is kept.
                    if(string.IsNullOrWhiteSpace(TableItems[i].TableName) || int.TryParse(TableItems[i].TableName, out int _nTableNameInt))
                    {
                        TableItems[i].TableName = (TableItems[i].TableSeq).ToString();
                    }
                }
                fnTableinfoAddLayout();
                TableLayout.InvalidateArrange();
                TableLayout.InvalidateMeasure();
                TableLayout.UpdateLayout();

                fnTableAutoSort();
                fnTableSave();

                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            _tableAllSizePopup.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            cup.ShowDialog();
        }

        /// <summary>
        /// Adds a single table if fewer than 80 units are in use, counted the same way as in the
        /// name edit. The popup receives that unit total.
        /// </summary>
        private void TableOneAdd_Click(object sender, RoutedEventArgs e)
        {
            int _totalGridCnt = 0;
            if(TableItems != null)
            {
                foreach (TableInfo table in TableItems)
                {
                    if (table.Useflag == 1)
                    {
                        if (table.Width == "184" && table.Height == "152")
                        {
                            _totalGridCnt += 4;
                        }
                        else if (table.Width == "88" && table.Height == "152")
                        {
                            _totalGridCnt += 2;
                        }
                        else
                        {
                            _totalGridCnt += 1;
                        }
                    }
                }
            }

            if(_totalGridCnt >= 80)
            {
                ((PosMain)App.Current.MainWindow).showErrorPopup($"더 이상 추가할 수 없습니다.", "");
                return;
            }

            UCTableOneSizePopup _tableOneSizePopup = new UCTableOneSizePopup();
            _tableOneSizePopup._totalTableCount = _totalGridCnt;
            ControlPopup cup = new ControlPopup(null);
            cup.rootGrid.Children.Add(_tableOneSizePopup);
            _tableOneSizePopup.SaveClicked += (s, args) =>
            {
                // The new count is the section's stored MaxTableCount plus one. It is written to
                // the text box so that fnTableSave stores it.
                int nTableCnt = 0;

                SectionAreaModel nselctSection = SectionAreaList.ElementAtOrDefault(cbTableSection.SelectedIndex);

                nTableCnt = nselctSection.MaxTableCount;
                nTableCnt++;
                tbTotalTableCnt.Text = nTableCnt.ToString();

                int _nWidth = 0;
                int _nHeight = 0;
                if (_tableOneSizePopup.rbLarge.IsChecked == true)
                {
                    _nWidth = 184;
                    _nHeight = 152;
                }
                else if (_tableOneSizePopup.rbMedium.IsChecked == true)
                {
                    _nWidth = 88;
                    _nHeight = 152;
                }
                else
                {
                    _nWidth = 88;
                    _nHeight = 72;
                }

                // Pads TableItems up to the new count with rows that have no name, size or
                // location yet; those are filled in below for the row that is picked.
                for (int i = TableItems.Count; i < nTableCnt; i++)
                {
                    TableInfo sModel = new TableInfo
                    {
                        SectionSeq = nselctSection.SectionSeq,
                        SectionCode = nselctSection.SectionCode,
                        TableCode = "",
                        TableSort = i + 1,
                        Useflag = 1,
                        TableMode = TableMode.Setting,
                        TableType = TableType.Empty
                    };
                    TableItems.Add(sModel);
                }

                // A row that was switched off is reused first and renamed to its TableSeq.
                // Otherwise the row at index MaxTableCount is taken: with 5 stored tables and 5
                // rows, padding added index 5, which becomes the new table.
                TableInfo _tableInfoModel = TableItems.FirstOrDefault(table => table.Useflag == 0);
                if (_tableInfoModel == null)
                {
                    _tableInfoModel = TableItems[nselctSection.MaxTableCount];
                }
                else
                {
                    _tableInfoModel.TableName = _tableInfoModel.TableSeq.ToString();
                }
                _tableInfoModel.Width = _nWidth.ToString();
                _tableInfoModel.Height = _nHeight.ToString();
                // The new table starts at the canvas origin and keeps the size chosen in the
                // popup.
                _tableInfoModel.LocationX = "0";
                _tableInfoModel.LocationY = "0";

                UCTableLayout _newUCTableLayout = new UCTableLayout(TableLayout);
                _newUCTableLayout.DataContext = _tableInfoModel;

                int.TryParse(_tableInfoModel.LocationX, out int _locationX);
                int.TryParse(_tableInfoModel.LocationY, out int _locationY);
                // Placed the same way as in fnTableinfoAddLayout: Canvas offsets at 0 and the
                // position in the transform and in PrevX and PrevY.
                Canvas.SetLeft(_newUCTableLayout, 0);
                Canvas.SetTop(_newUCTableLayout, 0);
                TableLayout.Children.Add(_newUCTableLayout);

                TranslateTransform _translateTransform = new TranslateTransform(_locationX, _locationY);
                _newUCTableLayout.RenderTransform = _translateTransform;
                _newUCTableLayout.PrevX = _locationX;
                _newUCTableLayout.PrevY = _locationY;

                double _width = 0;
                double _height = 0;
                double.TryParse(_tableInfoModel.Width, out _width);
                double.TryParse(_tableInfoModel.Height, out _height);
                _newUCTableLayout.frameGrid.Width = _width;
                _newUCTableLayout.frameGrid.Height = _height;

                TableLayout.InvalidateArrange();
                TableLayout.InvalidateMeasure();
                TableLayout.UpdateLayout();

                // The save marks every tile on the canvas as used, including this one, stores the
                // raised count, and reloads the section's rows from the database.
                fnTableSave();

                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            _tableOneSizePopup.CancelClicked += (s, args) =>
            {
                Dispatcher.Invoke(new System.Action(() => { cup.Close(); }));
            };
            cup.ShowDialog();
        }
    }
}
