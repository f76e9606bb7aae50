/*
 * Shows a per-product sales analysis for a date range of at most 14 days: a list of product sales
 * summaries beside a LiveCharts line chart of one product's daily sales. The range comes from the
 * text of the date picker, as "yyyy-MM-dd ~ yyyy-MM-dd". On load, and on each search or range
 * change, the product list is reloaded from SQLite. Selecting a product rebuilds Series and Labels
 * with one point per day. The control is its own DataContext, and each bound property raises
 * PropertyChanged so the XAML refreshes.
 */
using LiveCharts;
using LiveCharts.Wpf;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Views.Popups;
using Veldevel.Views.UserControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;

namespace Veldevel.Views.Pages.SalesConditions
{
    /// <summary>
    /// UCSalesProductAnalysis.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCSalesProductAnalysis : UserControl, INotifyPropertyChanged
    {
        private DateTime _startDateDt;
        private string _startDate;
        private DateTime _endDateDt;
        private string _endDate;
        private string _productName;
        private ObservableCollection<ProductSalesSummary> _productItemList;
        private bool _productItemListCanScrollDown;
        private bool _productItemListCanScrollUp;

        #region 이벤트 처리
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Setting this only stores the date and rewrites StartDate as "yyyy-MM"; the change
        /// notification comes from the StartDate setter.
        /// </summary>
        public DateTime StartDateDt
        {
            get => _startDateDt;
            set
            {
                _startDateDt = value;
                StartDate = _startDateDt.ToString("yyyy-MM");
            }
        }
        public string StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                OnPropertyChanged("StartDate");
            }
        }
        /// <summary>
        /// Mirrors StartDateDt: stores the date and republishes it as an "yyyy-MM" string through
        /// EndDate, which raises the notification.
        /// </summary>
        public DateTime EndDateDt
        {
            get => _endDateDt;
            set
            {
                _endDateDt = value;
                EndDate = _endDateDt.ToString("yyyy-MM");
            }
        }
        public string EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                OnPropertyChanged("EndDate");
            }
        }
        public string ProductName
        {
            get => _productName;
            set
            {
                _productName = value;
                OnPropertyChanged("ProductName");
            }
        }
        public ObservableCollection<ProductSalesSummary> ProductItemList
        {
            get => _productItemList;
            set
            {
                _productItemList = value;
                OnPropertyChanged("ProductItemList");
            }
        }
        public bool ProductItemListCanScrollDown
        {
            get => _productItemListCanScrollDown;
            set
            {
                _productItemListCanScrollDown = value;
                OnPropertyChanged("ProductItemListCanScrollDown");
            }
        }
        public bool ProductItemListCanScrollUp
        {
            get => _productItemListCanScrollUp;
            set
            {
                _productItemListCanScrollUp = value;
                OnPropertyChanged("ProductItemListCanScrollUp");
            }
        }
        public List<ProductSalesSummary> summaries { get; set; }
        public List<ProductSalesDetail> productsales { get; set; }
        /// <summary>
        /// Keeps the up/down scroll flags in step with the list's ScrollViewer. If nothing
        /// overflows (ScrollableHeight 0), both are false. At the top (offset 0), only down is
        /// possible. Otherwise up is true, and down stays true while the viewport's bottom edge
        /// (ViewportHeight + VerticalOffset) is still short of ExtentHeight.
        /// </summary>
        private void ProductItemList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sv = e.OriginalSource as ScrollViewer;

            if (sv.ScrollableHeight > 0)
            {
                if (sv.VerticalOffset > 0)
                {
                    ProductItemListCanScrollUp = true;
                    if (sv.ViewportHeight + sv.VerticalOffset < sv.ExtentHeight)
                    {
                        ProductItemListCanScrollDown = true;
                        
                    }
                    else
                    {
                        ProductItemListCanScrollDown = false;
                    }
                }
                else
                {
                    ProductItemListCanScrollUp = false;
                    ProductItemListCanScrollDown = true;
                }
            }
            else
            {
                ProductItemListCanScrollDown = false;
                ProductItemListCanScrollUp = false;
            }
        }
        /// <summary>
        /// Draws the chart for the product whose list item raised the event; items whose content is
        /// not a ProductSalesSummary are ignored.
        /// </summary>
        private void ProductItemList_Selected(object sender, RoutedEventArgs e)
        {
            var obj1 = e.Source as ListBoxItem;
            var obj = obj1.Content as ProductSalesSummary;
            if (obj != null)
            {
                MakeLineSeriesData(obj);
            }
        }
        private void ProductItemList_Unselected(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Finds the ListBox's inner ScrollViewer and moves it back by one offset unit; the
        /// ScrollChanged handler then updates the flags.
        /// </summary>
        private void ProductItemList_ScrollUp(object sender, RoutedEventArgs e)
        {
            ScrollViewer sv = ViewHelper.GetDescendantByType(this.lbProductList, typeof(ScrollViewer)) as ScrollViewer;
            if (sv != null) sv.ScrollToVerticalOffset(sv.VerticalOffset - 1);
        }

        private void ProductItemList_ScrollDown(object sender, RoutedEventArgs e)
        {
            ScrollViewer sv = ViewHelper.GetDescendantByType(this.lbProductList, typeof(ScrollViewer)) as ScrollViewer;
            if (sv != null) sv.ScrollToVerticalOffset(sv.VerticalOffset + 1);
        }
        public List<TotalSummary> totalSummaries { get; set; }
        public List<string> saledates { get; set; }

        private SeriesCollection _series;
        public SeriesCollection Series
        {
            get => _series;
            set
            {
                _series = value;
                OnPropertyChanged("Series");
            }
        }


        private string[] _labels;
        /// <summary>
        /// Each non-null array also sets LabelCount to its length, so a 14-day range gives
        /// LabelCount 14.
        /// </summary>
        public string[] Labels
        {
            get => _labels;
            set
            {
                _labels = value;
                if (value != null) LabelCount = _labels.Length;
                OnPropertyChanged("Labels");
            }
        }

        private int _labelCount;
        public Int32 LabelCount
        {
            get => _labelCount;
            set
            {
                _labelCount = value;
                OnPropertyChanged("LabelCount");
            }
        }
        /// <summary>
        /// Set to "N0" whenever a chart is built, so axis values show group separators and no
        /// decimals in the current culture.
        /// </summary>
        public Func<double, string> Formatter { get; set; }
        #endregion
        #region Constructor

        public UCSalesProductAnalysis()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties, which is why
            // they raise PropertyChanged.
            DataContext = this;
            Loaded += UCSalesProductAnalysis_Loaded;
            btnSearch.Click += BtnSearch_Click;
            lddpw_durationdate.InputTextChanged += Lddpw_durationdate_InputTextChanged;
        }
        #endregion

        #region Event



        private void UCSalesProductAnalysis_Loaded(object sender, RoutedEventArgs e)
        {
            MakeDefaultData();
        }

        /// <summary>
        /// A change of range runs the same check and reload as the search button; the handler does
        /// not read its sender or arguments, so nulls are passed.
        /// </summary>
        private void Lddpw_durationdate_InputTextChanged(object sender, LabelDateDurationPickerWhite.InputTextChangedEventArgs e)
        {
            BtnSearch_Click(null, null);
        }

        /// <summary>
        /// Checks the range and shows a warning instead of loading when it spans more than 14 days.
        /// End minus 13 days must not be later than start: start day 1 with end day 14 gives day 1,
        /// which is allowed; end day 15 gives day 2 &gt; day 1, which is rejected.
        /// </summary>
        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Spaces are removed before the split, so "yyyy-MM-dd ~ yyyy-MM-dd" becomes two parts
            // that ParseExact can read.
            string[] aDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
            DateTime sDateDt = DateTime.ParseExact(aDate[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime eDateDt = DateTime.ParseExact(aDate[1], "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(-13);
            if (DateTime.Compare(eDateDt, sDateDt) > 0)
            {
                Window win = Window.GetWindow(this);
                CommonPopup popup = new CommonPopup("경고", "최대 14일까지만\n 조회가 가능합니다.\n 선택할 수 없습니다.")
                {
                    Owner = win
                };
                popup.ShowDialog();
                return;
            }
            MakeProductItemListData();
        }
        #endregion
        /// <summary>
        /// Replaces ProductItemList with a new collection and fills it from the summary query for
        /// the picker's range. The range goes to SQLite as "yyyyMMdd" strings.
        /// </summary>
        public void MakeProductItemListData()
        {
            ProductItemList = new ObservableCollection<ProductSalesSummary>();
            string[] aDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
            summaries = SQLite.Instance().DaoProductSalesSummary.GetProductSalesSummarylist(aDate[0].Replace("-", ""), aDate[1].Replace("-", ""));
            if (summaries != null)
            {
                // With no products, nothing can be selected, so a flat zero line across the whole
                // range is drawn instead.
                if (summaries.Count == 0)
                {
                    MakeZeroLineSeriesData();
                }
                foreach (ProductSalesSummary obj in summaries)
                {
                    // Each summary keeps the range it was loaded for, so MakeLineSeriesData can
                    // query its details with the same dates.
                    obj.StartDate = aDate[0].Replace("-", "");
                    obj.EndDate = aDate[1].Replace("-", "");
                    ProductItemList.Add(obj);
                }
                // Selecting the first product lets the chart show it through the selection handler
                // without a click.
                lbProductList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Builds a single line with a 0 for every day from start to end inclusive, labelled
        /// "yyyyMMdd", using the same day loop as MakeLineSeriesData.
        /// </summary>
        public void MakeZeroLineSeriesData()
        {
            if (Series != null && Series.Count > 0) Series.Clear();
            if (Labels != null) Labels = null;
            Series = new SeriesCollection();

            Int32 index = 0;
            Int32 sumTotal = 0;

            Formatter = value => value.ToString("N0");
            ChartValues<int> intList = new ChartValues<int>() { };
            string[] aDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
            DateTime sDateDt = DateTime.ParseExact(aDate[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime thisDateDt = DateTime.ParseExact(aDate[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime eDateDt = DateTime.ParseExact(aDate[1], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            saledates = new List<string>();
            // Each date is recomputed as the start plus index days rather than added onto the last
            // one, so a 14-day range yields exactly 14 values and 14 labels.
            while (sDateDt <= eDateDt)
            {
                sumTotal = 0;
                intList.Add(sumTotal);
                saledates.Add(sDateDt.ToString("yyyyMMdd"));
                index++;
                sDateDt = thisDateDt.AddDays(index);
            }
            LineSeries lineseries = new LineSeries()
            {
                Title = "매출액",
                Values = intList,
                DataLabels = true,
                LineSmoothness = 0 //0: straight lines, 1: really smooth lines
            };
            Series.Add(lineseries);
            Labels = saledates.ToArray();
        }

        /// <summary>
        /// Sets the default range to 13 days before today through today, which is the 14-day
        /// maximum the search allows, then loads the list.
        /// </summary>
        public void MakeDefaultData()
        {
            lddpw_durationdate.InputText = DateTime.Now.AddDays(-13).ToString("yyyy-MM-dd") + " ~ " + DateTime.Now.ToString("yyyy-MM-dd");
            MakeProductItemListData();
        }

        /// <summary>
        /// Builds the chart for one product. It loads that product's daily detail rows for the
        /// range stamped on the summary, then walks every day of the picker's range. Each day gets
        /// the Sumtotal of the first detail row whose Saledate equals that day as "yyyyMMdd", or 0
        /// if none matches. Values and labels are added in the same loop, so point i lines up with
        /// label i.
        /// </summary>
        private void MakeLineSeriesData(ProductSalesSummary obj)
        {
            // The old series is cleared and Labels set to null before the new collection is
            // assigned, so the bound chart drops its earlier points.
            if (Series != null && Series.Count > 0) Series.Clear();
            if (Labels != null) Labels = null;
            Series = new SeriesCollection();

            Int32 index = 0;
            Int32 sumTotal = 0;

            Formatter = value => value.ToString("N0");
            ChartValues<int> intList = new ChartValues<int>() { };
            ProductName = obj.Productname;
            string[] aDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
            DateTime sDateDt = DateTime.ParseExact(aDate[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime thisDateDt = DateTime.ParseExact(aDate[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTime eDateDt = DateTime.ParseExact(aDate[1], "yyyy-MM-dd", CultureInfo.InvariantCulture);
            productsales = SQLite.Instance().DaoProductSalesSummary.GetProductSalesDetaillist(obj.Productcode, obj.StartDate, obj.EndDate);

            // When the detail query returns null, no points are added and the labels come from the
            // saledates list already held.
            if (productsales != null)
            {
                saledates = new List<string>();
                while (sDateDt <= eDateDt)
                {
                    sumTotal = 0;
                    foreach(ProductSalesDetail obj2 in productsales)
                    {
                        // The match is an exact string comparison, so Saledate must be stored as
                        // "yyyyMMdd", the same form used for the labels.
                        if(obj2.Saledate == sDateDt.ToString("yyyyMMdd"))
                        {
                            sumTotal = obj2.Sumtotal;
                            break;
                        }
                    }
                    intList.Add(sumTotal);
                    saledates.Add(sDateDt.ToString("yyyyMMdd"));
                    index++;
                    sDateDt = thisDateDt.AddDays(index);
                }
            }

            LineSeries lineseries = new LineSeries()
            {
                Title = "매출액",
                Values = intList,
                DataLabels = true,
                LineSmoothness = 0 //0: straight lines, 1: really smooth lines
            };
            Series.Add(lineseries);
            Labels = saledates.ToArray();
        }
    }

}
