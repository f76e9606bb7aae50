/*
 * Shows one month of sales as a calendar grid or a line chart, and exports the daily figures to an
 * .xlsx file. The control is its own DataContext, so each change notice raised here refreshes the
 * bound XAML. On load and on each month step, DisplayCalendar appends the Days cells using the
 * month's total summaries, and GetMonthSaleData then builds per-day DailySummary rows from
 * receipts and external orders. Those rows feed both the chart (MakeMonthGraphData) and the export
 * (MakeWorkSheetDailyData). Days must be cleared before DisplayCalendar runs, because it only
 * appends, and the export reads whatever dailySummaries the latest GetMonthSaleData left behind.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LiveCharts;
using LiveCharts.Wpf;
using System.Collections.ObjectModel;
using Veldevel.ViewModel;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Common;

/// <summary>
/// UCSalesMonthSummary.xaml에 대한 상호 작용 논리
/// </summary>
/// 

namespace Veldevel.Views.Pages.SalesConditions
{
    public partial class UCSalesMonthSummary : UserControl, INotifyPropertyChanged
	{

        bool _graphVis;
        /// <summary>
        /// Month on display; only its Year and Month drive the queries, the calendar and the
        /// export.
        /// </summary>
        DateTime _currentDate;
        string _searchDate;
        private SeriesCollection _series;
        
        /// <summary>
        /// Calendar cells laid out seven columns per row; cells borrowed from the previous or next
        /// month are marked OtherDay.
        /// </summary>
        private ObservableCollection<CalendarDayModel> _days;

        /// <summary>
        /// One DailySummary per day of the month, in date order, once any sales data exists for
        /// that month.
        /// </summary>
        private ObservableCollection<DailySummary> _salesDailyList;

        /// <summary>
        /// Bound flags that tell the view whether the daily list can still scroll down or up.
        /// </summary>
        bool _SalesDailyListCanScrollDown = false;
        bool _SalesDailyListCanScrollUp = false;


        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool GraphVis
        {
            get
            {
                return _graphVis;
            }
            set
            {
                _graphVis = value;
                OnPropertyChanged("GraphVis");
            }
        }

        /// <summary>
        /// The setter raises no notice for CurrentDate itself. It refreshes SearchDate instead, so
        /// March 2024 shows as "2024-03".
        /// </summary>
        public DateTime CurrentDate
        {
            get
            {
                return _currentDate;
            }
            set
            {
                _currentDate = value;
                SearchDate = _currentDate.ToString("yyyy-MM");
            }
        }

        public string SearchDate
        {
            get
            {
                return _searchDate;
            }
            set
            {
                _searchDate = value;
                OnPropertyChanged("SearchDate");
            }
        }

        public SeriesCollection Series
        {
            get
            {
                return _series;
            }

            set
            {
                _series = value;
                OnPropertyChanged("Series");
            }
        }

        

        public ObservableCollection<CalendarDayModel> Days
        {
            get
            {
                // Created on first read, so Clear and Add work before anything assigns the
                // collection.
                return _days ?? (_days = new ObservableCollection<CalendarDayModel>());
            }
            set
            {
                _days = value;
                OnPropertyChanged("Days");
            }
        }

        public ObservableCollection<DailySummary> SalesDailyList
        {
            get
            {
                return _salesDailyList;
            }
            set
            {
                _salesDailyList = value;
                OnPropertyChanged("SalesDailyList");
            }
        }

        public bool SalesDailyListCanScrollDown
        {
            get
            {
                return _SalesDailyListCanScrollDown;
            }
            set
            {
                _SalesDailyListCanScrollDown = value;
                OnPropertyChanged("SalesDailyListCanScrollDown");
            }
        }

        public bool SalesDailyListCanScrollUp
        {
            get
            {
                return _SalesDailyListCanScrollUp;
            }
            set
            {
                _SalesDailyListCanScrollUp = value;
                OnPropertyChanged("SalesDailyListCanScrollUp");
            }
        }

        /// <summary>
        /// Recomputes both flags from the list's ScrollViewer whenever its scroll position or size
        /// changes.
        /// </summary>
        private void SalesDailyList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            
            if (scrollViewer.ScrollableHeight > 0)
            {
                if(scrollViewer.VerticalOffset > 0)
                {
                    SalesDailyListCanScrollUp = true;

                    // Down stays possible while the visible height plus the offset is short of the
                    // full height, e.g. 300 + 100 < 500.
                    if (scrollViewer.ViewportHeight + scrollViewer.VerticalOffset < scrollViewer.ExtentHeight)
                    {
                        SalesDailyListCanScrollDown = true;
                    }
                    else
                    {
                        SalesDailyListCanScrollDown = false;
                    }
                }
                else
                {
                    // At the top of content that can scroll, only downward movement is possible.
                    SalesDailyListCanScrollUp = false;
                    SalesDailyListCanScrollDown = true;
                }
            }
            else
            {
                // All content fits, so neither direction applies.
                this.SalesDailyListCanScrollDown = false;
                this.SalesDailyListCanScrollUp = false;
            }
        }

        private void SalesDailyList_Selected(object sender, RoutedEventArgs e)
        {
            DailySummary salesDaily = (e.Source as ListBoxItem).Content as DailySummary;

        }

        private void SalesDailyList_Unselected(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Finds the ScrollViewer inside lbSummaryList's visual tree and moves it up by one
        /// VerticalOffset unit. Nothing happens if no ScrollViewer is found.
        /// </summary>
        private void SalesDailyList_ScrollUp(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = ViewHelper.GetDescendantByType(lbSummaryList, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
        }

        /// <summary>
        /// Mirror of the scroll-up handler: moves down by one VerticalOffset unit.
        /// </summary>
        private void SalesDailyList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = ViewHelper.GetDescendantByType(lbSummaryList, typeof(ScrollViewer)) as ScrollViewer;
            if (scrollViewer != null)
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
        }


        /// <summary>
        /// Plain auto-properties, so MakeMonthGraphData raises their change notices itself.
        /// </summary>
        public string[] Labels { get; set; }
        public Func<double, string> Formatter { get; set; }
        /// <summary>
        /// Filled by DisplayCalendar and read by SetTotalPrice and SetStatus.
        /// </summary>
        public List<TotalSummary> totalSummaries { get; set; }
        public List<ReceiptSummary> receiptSummaries { get; set; }
        /// <summary>
        /// Keyed by "yyyy-MM-dd"; MakeWorkSheetDailyData looks rows up by the same key.
        /// </summary>
        public Dictionary<string, DailySummary> dailySummaries { get; set; }
        public List<string> saledates { get; set; }

        /// <summary>
        /// Days per month for a common year, indexed by month - 1; mo holds the leap-year counts.
        /// </summary>
        private int[] m = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        private int[] mo = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };




        public UCSalesMonthSummary()
        {
            InitializeComponent();

            // Binds the XAML to this control's own properties.
            this.DataContext = this;

            // Also sets SearchDate before the first render.
            CurrentDate = DateTime.Now;

            this.Loaded += UCSalesMonthSummary_Loaded;
        }

        private void UCSalesMonthSummary_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded more than once, and DisplayCalendar only appends, so the old
            // cells are cleared first.
            Days.Clear();

            DisplayCalendar(CurrentDate.Year, CurrentDate.Month);

            

            GetMonthSaleData();
            
        }

        private void MonthInc_Click(object sender, RoutedEventArgs e)
        {


            // AddMonths clamps the day, e.g. 2024-01-31 becomes 2024-02-29. Only the year and
            // month are used afterwards.
            CurrentDate = CurrentDate.AddMonths(+1);
            Days.Clear();

            DisplayCalendar(CurrentDate.Year, CurrentDate.Month);

           GetMonthSaleData();

        }

        private void MonthDec_Click(object sender, RoutedEventArgs e)
        {

            CurrentDate = CurrentDate.AddMonths(-1);

            Days.Clear();

            DisplayCalendar(CurrentDate.Year, CurrentDate.Month);

            GetMonthSaleData();
        }

        /// <summary>
        /// Any exception from the export is logged instead of propagating out of the click handler.
        /// </summary>
        private void DataSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MakeExcelFile();
            }
            catch (Exception ex)
            {
                MakeLog.consoleLog(ex.ToString());
            }

        }




        // 월간 매출액 얻는 함수
        //조건으로 입력된 날짜에 판매 영수내역
        public void GetMonthSaleData()
        {
            // Day offset from the first of the month; it advances dayfrom at the end of each pass.
            int i = 0;

            int year = CurrentDate.Year;
            int month = CurrentDate.Month;
            // Day count for the month: 29 for a leap-year February, otherwise the table value.
            // February 2023 gives 28.
            int realDay = month == 2 && isMyLeapYear(year) ? 29 : m[month - 1];
            string saleDateFrom = year.ToString() + month.ToString("D2") + "01";
            // realDay is always 28 to 31, so no padding is needed, e.g. "20240229".
            string saleDateTo = year.ToString() +month.ToString("D2") + realDay.ToString();
            int totalsale = 0;
            int discountsale = 0;
            int salecount = 0;
            int netsale = 0;
            int taxsale = 0;
            int cashsale = 0;
            int cardsale = 0;
            int etcsale = 0;
            int otherEtcsale = 0;
            int tellezasale = 0;
            int externsale = 0;


            // A new collection each call, so the view rebinds through the change notice and the
            // previous month's rows go away.
            SalesDailyList = new ObservableCollection<DailySummary>();

            dailySummaries = new Dictionary<string, DailySummary>();


            receiptSummaries = SQLite.Instance().DaoReceiptSummary.GetDailyReceiptSummarylist(saleDateFrom, saleDateTo);

            // A null result is treated as no receipts.
            if (receiptSummaries == null)
                receiptSummaries = new List<ReceiptSummary>();

            List<ExternOrder> exorders = SQLite.Instance().DaoExternOrder.GetAllExOrderInfoBySaleduration(saleDateFrom, saleDateTo);

            if (exorders == null)
                exorders = new List<ExternOrder>();


            // With no data the chart is built from the empty list, and dailySummaries stays empty,
            // so the export writes zeros for every day.
            if (exorders.Count == 0 && receiptSummaries.Count == 0)
            {
                MakeMonthGraphData();
                return;
            }

            DateTime dayfrom = DateTime.ParseExact(saleDateFrom, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            // Visits every day from the 1st through realDay inclusive, producing one summary per
            // day, including days with no sales.
            while (dayfrom <= DateTime.ParseExact(saleDateTo, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture))
            {


                // Every receipt is rescanned for each day. A receipt matches when the first eight
                // characters of Ordercode parse as that yyyyMMdd date; a shorter or non-date code
                // throws.
                foreach (ReceiptSummary summary in receiptSummaries)
                {

                    DateTime dt = DateTime.ParseExact(summary.Ordercode.Substring(0, 8), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                    if (dt.CompareTo(dayfrom) == 0)
                    {
                        // Total before discount: the discounted price plus the discount, e.g. 9000
                        // + 1000 = 10000.
                        totalsale += summary.Orderproducttotalprice + summary.Orderproductdiscountprice;
                        discountsale += summary.Orderproductdiscountprice;

                        taxsale += summary.Taxorderproducttotalprice;
                        salecount++;
                        cashsale += summary.Cashsale;
                        cardsale += summary.Cardsale;
                        etcsale += summary.Etcsale;
                        otherEtcsale += summary.OtherEtcsale;
                        tellezasale += summary.Tellezasale;
                    }


                  
                }
                

                // External orders are matched the same way, by the yyyyMMdd prefix of Exordercode.
                foreach (ExternOrder exorder in exorders)
                {
                    DateTime dt = DateTime.ParseExact(exorder.Exordercode.Substring(0, 8), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                    if (dt.CompareTo(dayfrom) == 0)
                    {
                        // Payamount is text and is converted by CommonUtil.CostTexttoPrice before
                        // it is summed.
                        externsale += CommonUtil.CostTexttoPrice(exorder.Payamount);
                        salecount++;
                    }

                }

                // Integer eleventh of the external amount is added as tax: 11000 gives 1000, and
                // 100 gives 9 after truncation. External sales then add to the total with no
                // discount.
                taxsale += externsale / 11;
                totalsale += externsale;

                // Example: total 21000 (10000 receipt + 11000 external), discount 1000, tax 818 +
                // 1000 gives net 18182.
                netsale = totalsale - discountsale - taxsale;


                // Saledate as "yyyy-MM-dd" serves as the dictionary key, the export key and the
                // chart label source.
                DailySummary summ = new DailySummary()
                {
                    Saledate = dayfrom.ToString("yyyy-MM-dd"),
                    Totalsale = totalsale,
                    Discountsale = discountsale,
                    Netsale = netsale,
                    Taxsale = taxsale,
                    Salecount = salecount,
                    Cashsale = cashsale,
                    Cardsale = cardsale,
                    Etcsale = etcsale,
                    OtherEtcsale = otherEtcsale,
                    Tellezasale = tellezasale,
                    Externsale = externsale
                };

                SalesDailyList.Add(summ);
                // Each day is added once, so the key never repeats within one call.
                dailySummaries.Add(summ.Saledate, summ);

                // Every accumulator returns to zero, so the next day starts fresh.
                totalsale = 0;
                discountsale = 0;
                salecount = 0;
                netsale = 0;
                taxsale = 0;
                cashsale = 0;
                cardsale = 0;
                etcsale = 0;
                tellezasale = 0;
                otherEtcsale = 0;
                externsale = 0;

                i++;
                // Recomputed as the first day plus i days rather than stepped from the previous
                // value.
                dayfrom = DateTime.ParseExact(saleDateFrom, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture).AddDays(i);
            }

            MakeMonthGraphData();


            
            

        }

        // 그래프 보기: 일자별 총매출액 꺾은선
        private void MakeMonthGraphData()
        {
            // One chart point per day: the gross total, including discounts and external sales.
            var lineValues = new ChartValues<int>();
            foreach (DailySummary summary in SalesDailyList)
            {
                lineValues.Add(summary.Totalsale);
            }

            // Axis values get thousands separators, e.g. 1234567 shows as "1,234,567".
            Formatter = value => value.ToString("N0");
            // Substring(8) keeps only the day, e.g. "2024-03-05" becomes "05".
            Labels = SalesDailyList.Select(summary => summary.Saledate.Substring(8)).ToArray();
            OnPropertyChanged("Formatter");
            OnPropertyChanged("Labels");
            // Assigned last, so its change notice comes after Labels and Formatter are already
            // updated.
            Series = new SeriesCollection
            {
                new LineSeries { Title = "매출액", Values = lineValues, DataLabels = true, LineSmoothness = 0 }
            };
        }

        /// <summary>
        /// Opens the day-summary popup for one sale date as a modal window. ShowDialog blocks until
        /// the popup's Cancel closes it through the dispatcher.
        /// </summary>
        public void ShowDaySummaryPopup(string saledate)
        {
            Views.Popups.UCSales_SalesDaySummaryPopup ucProductSearch = new Views.Popups.UCSales_SalesDaySummaryPopup();

            ucProductSearch.SaleDate = saledate;

            Views.Popups.ControlPopup popupProductSearch = new Views.Popups.ControlPopup(null);

            popupProductSearch.rootGrid.Children.Add(ucProductSearch);

            ucProductSearch.CancelClicked += delegate (object s, EventArgs args)
            {
                this.Dispatcher.Invoke(new Action(() => {
                    popupProductSearch.Close();
                }));
            };

            popupProductSearch.ShowDialog();
        }



        public bool isMyLeapYear(int year)
        {

            // Gregorian rule: 2024 and 2000 are leap years, 1900 is not.
            if ((year % 4 == 0 && year % 100 != 0) || year % 400 == 0)
            {
                return true; //윤년
            }

            return false;
        }

        /// <summary>
        /// Appends a 7-column month grid to Days. It holds leading cells from the previous month,
        /// one cell per day carrying its sales total and status, trailing cells from the next
        /// month, and padding so short months still reach row 5.
        /// </summary>
        public void DisplayCalendar(int year, int month)
        {

            int i = 0, j, rowindex = 0, columnindex = 0;


            if (isMyLeapYear(year))
            {

                for (int lp = 0; lp < month - 1; lp++)
                {
                    i += mo[lp];
                }
            }
            else
            {
                for (int lp = 0; lp < month - 1; lp++)
                {
                    i += m[lp];
                }
            }

          

            int realDay = month == 2 && isMyLeapYear(year) ? 29 : m[month - 1];

            string saleDateFrom = year.ToString() + month.ToString("D2") + "01";
            string saleDateTo = year.ToString() + month.ToString("D2") + realDay.ToString();

            totalSummaries = new List<TotalSummary>();

            // totalSummaries must be set before the day loop, which reads it through SetTotalPrice
            // and SetStatus.
            totalSummaries = SQLite.Instance().DaoTotalSummary.GetTotalSummarylist(saleDateFrom, saleDateTo);


            // January steps back to December of the previous year.
            int prevmonth = month - 1 == 0 ? 12 : month - 1;
            int prevyear = prevmonth == 12 ? year - 1 : year;

            // Number of leading cells, which equals the weekday of the 1st with Sunday as 0.
            int last = GetDayofPremonthLastday(year, month);

            // Example, March 2024: the 1st is a Friday, so five cells at columns 0 to 4 show
            // February's 25 to 29.
            for (int lp = 0; lp < last; lp++)
            {
                CalendarDayModel day = new CalendarDayModel();

                day.ItemType = CalendarItemType.OtherDay;
                day.TotalPrice = 0;
                day.RowIndex = rowindex;
                day.ColumnIndex = columnindex;
                day.OpenStatus = 0;

                if (isMyLeapYear(prevyear))
                {
                    // Counts back from the previous month's last day: with last 5 and lp 0, 29 - 4
                    // = 25.
                    day.Date = string.Format("{0}", mo[prevmonth - 1] - (last - lp - 1));
                }
                else
                {
                    day.Date = string.Format("{0}", m[prevmonth - 1] - (last - lp - 1));
                }


                columnindex++;

                Days.Add(day);

            }

            for (j = 1; j <= realDay; j++)
            {
                CalendarDayModel day = new CalendarDayModel();

                day.Date = string.Format("{0}", j);
                day.ItemType = CalendarItemType.Day;
                // Placeholder, replaced a few lines later by SetTotalPrice.
                day.TotalPrice = 999999;
                day.RowIndex = rowindex;
                day.ColumnIndex = columnindex;
                // "yyyyMMdd" here, the same format SetTotalPrice and SetStatus compare against.
                day.SaleDate = year.ToString() + month.ToString("D2") + j.ToString("D2");

                // Only in-month cells get this control as Owner.
                day.Owner = this;
                day.OpenStatus = 0;

                day.TotalPrice = SetTotalPrice(year.ToString() + month.ToString("D2") + j.ToString("D2"));

                day.OpenStatus = SetStatus(year.ToString() + month.ToString("D2") + j.ToString("D2"));


                Days.Add(day);
                // Wraps after Saturday: in March 2024 (last 5), j = 2 gives 7, so March 3 starts
                // row 1.
                if ((last + j) % 7 == 0)
                {
                    rowindex++;
                    columnindex = 0;
                }
                else
                    columnindex++;

            }

            // Fills the rest of the last partial row with next month's 1, 2, 3 and so on.
            if (columnindex > 0)
            {
                int k = columnindex;
                int k2 = 0;
                while (k < 7)
                {
                    Days.Add(new CalendarDayModel
                    {
                        Date = string.Format("{0}", k2 + 1),
                        ItemType = CalendarItemType.OtherDay,
                        TotalPrice = 0,
                        OpenStatus = 0,
                        RowIndex = rowindex,
                        ColumnIndex = k
                    });
                    k++;
                    k2++;
                }
            }

            // Adds a blank row 5 when the month ends earlier. April 2024 (last 1, 30 days) ends at
            // row 4 and gets the extra row, giving 42 cells in total.
            if (rowindex < 5 || (rowindex <= 5 && columnindex == 0))
            {
                for (int k = 0; k < 7; k++)
                {
                    Days.Add(new CalendarDayModel()
                    {
                        Date = "",
                        ItemType = CalendarItemType.OtherDay,
                        TotalPrice = 0,
                        RowIndex = 5,
                        ColumnIndex = k,
                        OpenStatus = 0
                    });
                }
            }

        }


        /// <summary>
        /// Returns the weekday number of the month's 1st, from Sunday = 0 to Saturday = 6, and that
        /// count of previous-month cells is drawn before it.
        /// </summary>
        public int GetDayofPremonthLastday(int year, int month)
        {
            DateTime date = DateTime.ParseExact(year.ToString() + month.ToString("D2") + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

            

            int day = (int)date.DayOfWeek;

            int lpday = 0;
            switch (day)
            {
                case 0: lpday = 0; break;
                case 1: lpday = 1; break;
                case 2: lpday = 2; break;
                case 3: lpday = 3; break;
                case 4: lpday = 4; break;
                case 5: lpday = 5; break;
                case 6: lpday = 6; break;
            }

            return lpday;

        }

        /// <summary>
        /// Returns the SumTotal of the first summary whose "yyyyMMdd" SaleDate matches, or 0 when
        /// none does.
        /// </summary>
        public int SetTotalPrice(string saledate)
        {
            int test = 0;

           foreach(TotalSummary s in totalSummaries)
            {
                if(s.SaleDate == saledate)
                {
                    test = s.SumTotal;
                    break;
                }
            }

            return test;
        }


        /// <summary>
        /// Returns 1 when any summary exists for the "yyyyMMdd" date, otherwise 0.
        /// </summary>
        public int SetStatus(string saledate)
        {
            int test = 0;

            foreach (TotalSummary s in totalSummaries)
            {
                if (s.SaleDate == saledate)
                {
                    test = 1;
                    break;
                }
            }

            return test;

        }


        private void Calendar_Checked(object sender, RoutedEventArgs e)
        {
            // Change notice lets bound views switch between calendar and graph.
            GraphVis = false;

        }

        private void Graph_Checked(object sender, RoutedEventArgs e)
        {

            GraphVis = true;
        }


        //엑셀변환
        public void MakeExcelFile()
        {
            // Today's date plus ".xlsx" is both the default file name and the sheet name.
            string dnow = DateTime.Now.ToString("yyyyMMdd")+".xlsx";


            
            string fileName = dnow;

            // A Windows Forms save dialog is used from this WPF control; it asks before
            // overwriting.
            System.Windows.Forms.SaveFileDialog saveFile = new System.Windows.Forms.SaveFileDialog();
            saveFile.Title = "저장경로를 지정하세요";

            saveFile.FileName = fileName;


            saveFile.OverwritePrompt = true;
            saveFile.AddExtension = true;
            saveFile.DefaultExt = "xlsx";
            saveFile.Filter = "Excel File(.xlsx)|*.xlsx";

            //showDialog 메서드를 사용하여 대화 상자를 표시할 수 있다.
            //showDialog메서드는 대화 상자에 [확인] [저장] 버튼이 클릭되면 DialogResult.OK 값을 반환한다.
            if (saveFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Nothing is written when the dialog is cancelled.
                fileName = saveFile.FileName;

                // Create makes a new package at the chosen path; disposing it at the end of the
                // using block writes the package out.
                using (SpreadsheetDocument document = SpreadsheetDocument.Create(fileName, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                {

                    // Add sheet. Give it id & name.
                    SheetData workSheetDailyData = MakeWorkSheetDailyData();

                    // Part chain: workbook, a worksheet part, and a Sheet entry that points to
                    // that part through its relationship id.
                    WorkbookPart workbookPart = document.AddWorkbookPart();
                    workbookPart.Workbook = new Workbook();
                    WorksheetPart wsp = workbookPart.AddNewPart<WorksheetPart>();
                    wsp.Worksheet = new Worksheet();

                    Sheets sheets = workbookPart.Workbook.AppendChild<Sheets>(new Sheets());

                    Sheet sheet = new Sheet()
                    {
                        Id = workbookPart.GetIdOfPart(wsp),
                        SheetId = 1,
                        Name = dnow
                    };
                    sheets.Append(sheet);

                    workbookPart.Workbook.Save();




                    // Rows go in after the workbook is saved, and the worksheet part is saved on
                    // its own.
                    wsp.Worksheet.AppendChild(workSheetDailyData);
                    wsp.Worksheet.Save();

                }
            }
        }





        /// <summary>
        /// Layout: row 1 holds a "yyyy.MM" title, row 2 holds 11 headers, then one row per day of
        /// the month.
        /// </summary>
        public SheetData MakeWorkSheetDailyData()
        {



            SheetData sheetData = new SheetData();

            int year = CurrentDate.Year;
            int month = CurrentDate.Month;


            int realDay = month == 2 && isMyLeapYear(year) ? 29 : m[month - 1];





            Row row = new Row();

            row.Append(ConstructCell(CurrentDate.Year.ToString() + "." + CurrentDate.Month.ToString("D2"), CellValues.String));

            sheetData.AppendChild(row);

            row = new Row();

            row.Append(ConstructCell("일자", CellValues.String));
            row.Append(ConstructCell("총매출액", CellValues.String));
            row.Append(ConstructCell("할인금액", CellValues.String));
            row.Append(ConstructCell("순매출액", CellValues.String));
            row.Append(ConstructCell("부가세액", CellValues.String));
            row.Append(ConstructCell("영수건수", CellValues.String));
            row.Append(ConstructCell("현금매출액", CellValues.String));
            row.Append(ConstructCell("카드매출액", CellValues.String));
            row.Append(ConstructCell("기타매출액", CellValues.String));
            row.Append(ConstructCell("모든페이", CellValues.String));
            row.Append(ConstructCell("외부매출액", CellValues.String));

            

            sheetData.AppendChild(row);

            // k is the sheet row number, so the day is k - 2: row 3 is the 1st.
            for (int k = 3; k < realDay + 3; k++)

            {
                // Built as "yyyy-MM-dd" to match the Saledate keys made by GetMonthSaleData.
                string ps = year.ToString() + "-" + month.ToString("D2") + "-" + (k - 2).ToString("D2");

                row = new Row();

                // While dailySummaries is null, each day's row is appended with no cells.
                if (dailySummaries != null)
                {
                    if (dailySummaries.ContainsKey(ps))
                    {
                        row.Append(
                            ConstructCell(ps, CellValues.String),
                            ConstructCell(dailySummaries[ps].Totalsaletext, CellValues.String),
                            ConstructCell(dailySummaries[ps].Discountsaletext, CellValues.String),
                            ConstructCell(dailySummaries[ps].Netsaletext, CellValues.String),
                            ConstructCell(dailySummaries[ps].Taxsaletext, CellValues.String),
                            ConstructCell(dailySummaries[ps].Salecounttext, CellValues.String),
                            ConstructCell(dailySummaries[ps].Cashsaletext, CellValues.String),
                            ConstructCell(dailySummaries[ps].Cardsaletext, CellValues.String),
                            ConstructCell(dailySummaries[ps].OtherEtcsaletext, CellValues.String),
                            ConstructCell(dailySummaries[ps].Tellezasaletext, CellValues.String),
                            ConstructCell(dailySummaries[ps].Externsaletext, CellValues.String)
                            );
                    }
                    else
                    {
                        // Days without a summary get a row of "0" texts.
                        row.Append(
                            ConstructCell(ps, CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String),
                            ConstructCell("0", CellValues.String)
                            );
                    }
                }


                sheetData.AppendChild(row);



                

                


            }

            return sheetData;

            
        }


        /// <summary>
        /// Builds a cell with no CellReference, so its column follows the order it is appended.
        /// Every call here passes CellValues.String, so all exported figures are stored as text.
        /// </summary>
        private Cell ConstructCell(string value, CellValues dataType)
        {
            return new Cell()
            {
                CellValue = new CellValue(value),
                DataType = new EnumValue<CellValues>(dataType)
            };

        }

    }
}
