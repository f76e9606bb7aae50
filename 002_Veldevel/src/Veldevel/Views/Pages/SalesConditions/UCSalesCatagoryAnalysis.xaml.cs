/*
 * Shows category sales for a date range taken from the date-duration picker: it lists one sales
 * summary per category and draws a daily line chart for the selected category. The control is its
 * own DataContext, and each property setter raises PropertyChanged so that XAML bindings refresh.
 * On load, MakeDefaultData sets a 14-day range and calls MakeCategoryItemListData. That method
 * queries SQLite, fills CategoryItemList and selects index 0. The selection handler then calls
 * MakeLineSeriesData, which rebuilds Series and Labels with one point per day. Editing the range
 * or clicking search runs the same query again, after a check that the range is at most 14 days.
 */
using LiveCharts;
using LiveCharts.Wpf;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.Views.Popups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Veldevel.Views.Pages.SalesConditions
{
	public partial class UCSalesCatagoryAnalysis : UserControl, System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// The DateTime setter also formats the value as "yyyy-MM" into StartDate. Only StartDate
		/// raises PropertyChanged, so a binding to StartDateDt itself is not refreshed.
		/// </summary>
		private DateTime _startDateDt = DateTime.Now;
		public DateTime StartDateDt
		{
			get { return _startDateDt; }
			set
			{
				_startDateDt = value;
				this.StartDate = _startDateDt.ToString("yyyy-MM");
			}
		}

		private string _startDate = string.Empty;
		public string StartDate
		{
			get { return _startDate; }
			set
			{
				_startDate = value;
				this.OnPropertyChanged("StartDate");
			}
		}
				
		/// <summary>
		/// This works the same way as StartDateDt: setting the value also writes its "yyyy-MM" form
		/// into EndDate, and only EndDate raises the notification.
		/// </summary>
		private DateTime _endDateDt = DateTime.Now;
		public DateTime EndDateDt
		{
			get { return _endDateDt; }
			set
			{
				_endDateDt = value;
				this.EndDate = _endDateDt.ToString("yyyy-MM");
			}
		}

		private string _endDate = string.Empty;
		public string EndDate
		{
			get { return _endDate; }
			set
			{
				_endDate = value;
				this.OnPropertyChanged("EndDate");
			}
		}


		private string _categoryName = string.Empty;
		public string CategoryName
		{
			get { return _categoryName; }
			set
			{
				_categoryName = value;
				this.OnPropertyChanged("CategoryName");
			}
		}

		/// <summary>
		/// This backing field is public, and assigning it directly skips the PropertyChanged
		/// notification that the property raises.
		/// </summary>
		public ObservableCollection<CategorySalesSummary> _CategoryItemList;

		/// <summary>
		/// 상품 조회 정보
		/// </summary>
		public ObservableCollection<CategorySalesSummary> CategoryItemList
		{
			get { return _CategoryItemList; }
			set
			{
				_CategoryItemList = value;
				this.OnPropertyChanged(nameof(this.CategoryItemList));
			}
		}

		private bool _CategoryItemListCanScrollDown;

		/// <summary>
		/// 매출 정보 아래 화살표 버튼
		/// </summary>
		public bool CategoryItemListCanScrollDown
		{
			get { return _CategoryItemListCanScrollDown; }
			set
			{
				_CategoryItemListCanScrollDown = value;
				this.OnPropertyChanged(nameof(this.CategoryItemListCanScrollDown));
			}
		}

		private bool _CategoryItemListCanScrollUp;

		/// <summary>
		/// 매출 정보 위 화살표 버튼
		/// </summary>
		public bool CategoryItemListCanScrollUp
		{
			get { return _CategoryItemListCanScrollUp; }
			set
			{
				_CategoryItemListCanScrollUp = value;
				this.OnPropertyChanged(nameof(this.CategoryItemListCanScrollUp));
			}
		}

		/// <summary>
		/// 카테고리 목록 스크롤 변경
		/// </summary>
		private void CategoryItemList_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// This sets the arrow flags from the scroll position. With nothing to scroll, both
			// flags are off. At the top, up is off and down is on. Otherwise up is on, and down
			// stays on until the viewport plus the offset reaches the extent. For example, with
			// viewport 5, offset 3 and extent 8, 8 is not less than 8, so down turns off.
			ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
			if (scrollViewer.ScrollableHeight > 0)
			{
				if (scrollViewer.VerticalOffset > 0)
				{
					this.CategoryItemListCanScrollUp = true;

					if ((scrollViewer.ViewportHeight + scrollViewer.VerticalOffset) < scrollViewer.ExtentHeight)
					{
						this.CategoryItemListCanScrollDown = true;
					}
					else
					{
						this.CategoryItemListCanScrollDown = false;
					}
				}
				else
				{
					this.CategoryItemListCanScrollUp = false;
					this.CategoryItemListCanScrollDown = true;
				}
			}
			else
			{
				this.CategoryItemListCanScrollDown = false;
				this.CategoryItemListCanScrollUp = false;
			}
		}

		#region [이벤트]-4. ListBox Selecte, Unselected 이벤트

		private void CategoryItemList_Selected(object sender, RoutedEventArgs e)
		{
			/// 클릭된 ListBoxItem과 연결된 데이터 가져오기
			CategorySalesSummary selectedCustomer = (e.Source as ListBoxItem).Content as CategorySalesSummary;
			// Items whose content is not a CategorySalesSummary are ignored, so no chart is built
			// for them.
			if(selectedCustomer != null)
			{
				/// 가져오기
				MakeLineSeriesData(selectedCustomer);
			}
		}

		private void CategoryItemList_Unselected(object sender, RoutedEventArgs e)
		{
		}

		#endregion

		private void CategoryItemList_ScrollUp(object sender, RoutedEventArgs e)
		{
			// This finds the ScrollViewer inside lbProductList and moves it by 1. When the content
			// scrolls by item, an offset of 1 is one item. ScrollToVerticalOffset clamps the
			// value, so it cannot go below the top.
			ScrollViewer scroll = ViewHelper.GetDescendantByType(lbProductList, typeof(ScrollViewer)) as ScrollViewer;

			if (scroll != null)
			{
				/// 한줄씩 올리기
				scroll.ScrollToVerticalOffset(scroll.VerticalOffset - 1.0);
			}
		}

		private void CategoryItemList_ScrollDown(object sender, RoutedEventArgs e)
		{
			ScrollViewer scroll = ViewHelper.GetDescendantByType(lbProductList, typeof(ScrollViewer)) as ScrollViewer;

			if (scroll != null)
			{
				/// 한줄씩 내리기
				scroll.ScrollToVerticalOffset(scroll.VerticalOffset + 1.0);
			}
		}


		private SeriesCollection _series;

		/// <summary>
		/// 차트에 표시될 선
		/// </summary>
		public SeriesCollection Series
		{
			get { return _series; }
			set
			{
				_series = value;
				this.OnPropertyChanged("Series");
			}
		}

		private string[] _labels;

		public string[] Labels
		{
			get { return _labels; }
			set
			{
				_labels = value;
				// LabelCount follows the array length. Assigning null leaves LabelCount at its
				// previous value.
				if (value != null) { this.LabelCount = _labels.Length; }
				this.OnPropertyChanged("Labels");
			}
		}

		public int _labelCount;

		public int LabelCount
		{
			get { return _labelCount; }
			set
			{
				_labelCount = value;
				this.OnPropertyChanged("LabelCount");
			}
		}

		/// <summary>
		/// Formatter has no change notification and is reassigned on every chart build. "N0" gives
		/// no decimals and group separators, so 1234567 becomes 1,234,567 under a comma-grouping
		/// culture.
		/// </summary>
		public Func<double, string> Formatter { get; set; }

		/// <summary>
		/// 리스트 데이터 원본
		/// </summary>
		public List<CategorySalesSummary> summaries;
		/// <summary>
		/// These fields hold the results of the most recent queries, and each query overwrites
		/// them.
		/// </summary>
		public List<CategorySalesDetail> categorysales;
		public List<TotalSummary> totalSummaries;
		
		public List<string> saledates;

		public UCSalesCatagoryAnalysis()
		{
			InitializeComponent();
			// The control is its own DataContext so that XAML bindings resolve against the
			// properties above.
			this.DataContext = this;
			this.Loaded += UCSalesCatagoryAnalysis_Loaded;
			btnSearch.Click += btnSearch_Click;
			//날짜 입력 변경 시 다시 조회.
			lddpw_durationdate.InputTextChanged += Lddpw_durationdate_InputTextChanged;
			
		}

		private void UCSalesCatagoryAnalysis_Loaded(object sender, RoutedEventArgs e)
		{
			//시작시간, 종료시간 선택후 출력.

			//기본 데이터출력
			MakeDefaultData();
		}

		private void Lddpw_durationdate_InputTextChanged(object sender, UserControls.LabelDateDurationPickerWhite.InputTextChangedEventArgs e)
		{
			// Any edit to the range runs the search path again with null arguments, so the 14-day
			// check also applies to edits.
			btnSearch_Click(null, null);
		}

		private void btnSearch_Click(object sender, RoutedEventArgs e)
		{
			// 조건 체크 할 문자열 파싱
			string[] arrDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
			DateTime startDate = DateTime.ParseExact(arrDate[0], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
			DateTime endDate = DateTime.ParseExact(arrDate[1], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
			// 조회 범위가 2주 이상
			if (DateTime.Compare(endDate.AddDays(-13), startDate) > 0)
			{
				// 팝업 창 띄워 경고 보여주기
				Window owner = Window.GetWindow(this);
				new CommonPopup("경고", "최대 14일까지만\n 조회가 가능합니다.\n 선택할 수 없습니다.") { Owner = owner }.ShowDialog();
			}
			else
			{
				MakeCategoryItemListData();
			}
		}

		public void MakeCategoryItemListData()
		{

			// A new collection replaces the old list before the query, so a failed or empty query
			// leaves the list empty.
			this.CategoryItemList = new ObservableCollection<CategorySalesSummary>();

			/// 조건 체크 할 문자열 파싱
			string[] arrDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
			DateTime startDate = DateTime.ParseExact(arrDate[0], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
			DateTime endDate = DateTime.ParseExact(arrDate[1], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
						
			// The DAO receives its dates as "yyyyMMdd" strings.
			this.summaries = SQLite.Instance().DaoCategorySalesSummary.GetCategorySalesSummarylist(startDate.ToString("yyyyMMdd"), endDate.ToString("yyyyMMdd"));

			if (this.summaries != null)
			{
				// With no rows, the list stays empty and no item is selected, so the chart shows
				// only zeros for the range.
				if(this.summaries.Count == 0)
				{
					//데이터가 없을때는 0 원 그래프 출력
					MakeZeroLineSeriesData();
					return;
				}
				foreach (var s in this.summaries)
				{
					// The range is stamped onto each summary because MakeLineSeriesData later
					// queries the details with these stored dates.
					s.StartDate = startDate.ToString("yyyyMMdd");
					s.EndDate = endDate.ToString("yyyyMMdd");
					this.CategoryItemList.Add(s);
				}

				/// 0번째 선택
				this.lbProductList.SelectedIndex = 0;

			}

		}

		//0 원 그래프 출력
		public void MakeZeroLineSeriesData()
		{
			/// 라인 차트의 선 데이터 초기화
			if (this.Series != null && this.Series.Count > 0)
			{
				this.Series.Clear();
			}

			if (this.Labels != null)
			{
				this.Labels = null;
			}

			this.Series = new SeriesCollection();

			// The counter i rebuilds each date as the start plus i days, and the loop includes the
			// end date. A 14-day range therefore gives 14 zero points and 14 labels.
			int i = 0;
			int amount = 0;
			this.Formatter = value => value.ToString("N0");

			/// X 좌표가 날짜, Y 좌표가 금액 데이터인 리스트
			var LineValues = new ChartValues<int>();
			
			/// 조건 체크 할 문자열 파싱
			string[] arrDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
			DateTime dt = DateTime.ParseExact(arrDate[0], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
			DateTime startDate = DateTime.ParseExact(arrDate[0], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
			DateTime endDate = DateTime.ParseExact(arrDate[1], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

			this.saledates = new List<string>();

			while (dt <= endDate)
			{
				amount = 0;				
				
				LineValues.Add(amount);
				this.saledates.Add(dt.ToString("yyyyMMdd"));
				i++;
				dt = startDate.AddDays(i);
			}

			/// 라인 차트의 선이 될 LineSeries를 생성해 컬렉션에 추가
			var series = new LineSeries
			{
				Title = "매출액",
				Values = LineValues,
				DataLabels = true,
				LineSmoothness = 0//0 이면 꺾은선, 1 이면 곡선
			};

			this.Series.Add(series);
			// Series is assigned before Labels, so the points and the axis labels are in place
			// before LabelCount changes through the Labels setter.
			this.Labels = this.saledates.ToArray();
		}


		/// <summary>
		/// 기본 그래프 출력
		/// </summary>
		public void MakeDefaultData()
		{
			/// 기본 배열을 검색 조건으로 설정
			this.lddpw_durationdate.InputText = DateTime.Now.AddDays(-13).ToString("yyyy-MM-dd") + " ~ " + DateTime.Now.ToString("yyyy-MM-dd");

			// The default range is today minus 13 days through today, which is 14 days inclusive,
			// the largest range the search check accepts.
			this.MakeCategoryItemListData();

		}

		private void MakeLineSeriesData(CategorySalesSummary obj)
		{
			/// 라인 차트의 선 데이터 초기화
			if (this.Series != null && this.Series.Count > 0)
			{
				// The old series are cleared, and then a fresh SeriesCollection replaces them,
				// which raises a notification for the chart binding.
				this.Series.Clear();
				
			}

			if (this.Labels != null)
			{
				this.Labels = null;
			}

			this.Series = new SeriesCollection();

			int i = 0;
			int amount = 0;
			this.Formatter = value => value.ToString("N0");

			/// X 좌표가 날짜, Y 좌표가 금액 데이터인 리스트
			var LineValues = new ChartValues<int>();

			// The selected category's name is copied into CategoryName so the chart's title
			// binding shows it.
			this.CategoryName = obj.Categoryname;

			/// 조건 체크 할 문자열 파싱
			string[] arrDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
			DateTime dt = DateTime.ParseExact(arrDate[0], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
			DateTime startDate = DateTime.ParseExact(arrDate[0], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
			DateTime endDate = DateTime.ParseExact(arrDate[1], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

			// The detail query uses the dates stamped on the summary when the list was loaded,
			// while the loop below walks the range currently in InputText.
			this.categorysales = SQLite.Instance().DaoCategorySalesSummary.GetCategorySalesDetaillist(obj.Categorycode, obj.StartDate, obj.EndDate);

			if(this.categorysales != null)
			{
				this.saledates = new List<string>();


				while (dt <= endDate)
				{
					amount = 0;
					// For each day, the first detail row whose Saledate equals that day's
					// "yyyyMMdd" supplies Sumtotal, and days with no row stay 0. With a 3-day
					// range and a single row for day 2 with 5000, the values are 0, 5000, 0.
					foreach (var c in this.categorysales)
					{
						if (c.Saledate == dt.ToString("yyyyMMdd"))
						{
							amount = c.Sumtotal;
							break;
						}
					}

					LineValues.Add(amount);
					this.saledates.Add(dt.ToString("yyyyMMdd"));
					i++;
					dt = startDate.AddDays(i);
				}
			}

			/// 라인 차트의 선이 될 LineSeries를 생성해 컬렉션에 추가
			var series = new LineSeries
			{
				Title = "매출액",
				Values = LineValues,
				DataLabels = true,
				LineSmoothness = 0//0 이면 꺾은선, 1 이면 곡선
			};

			this.Series.Add(series);
			// The labels are the "yyyyMMdd" dates collected in the same loop, so they match the
			// points one to one.
			this.Labels = this.saledates.ToArray();
		}
	}
}
