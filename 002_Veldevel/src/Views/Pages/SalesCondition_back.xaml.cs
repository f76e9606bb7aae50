/*
 * Builds a month calendar grid of day cells for a sales page, switchable with a graph view.
 * CurrentDate drives everything: setting it refreshes the yyyy-MM SearchDate, and the month
 * buttons shift it by one month, clear Days and rebuild. DisplayCalendar appends CalendarDayModel
 * entries with row and column positions into an eight-column, six-row grid. Column 7 holds a
 * weekly total per row, and leading and trailing cells come from the adjacent months.
 * CalendarItemSelector then picks a template for each entry from its ItemType.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.ViewModel;

namespace Veldevel.Views.Pages
{
    /// <summary>
    /// SalesCondition_back.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SalesCondition_back : Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Bound visibility flag: true shows the graph view, false the calendar.
        /// </summary>
        private bool _graphVis = false;
        private ICommand _closeCmd;
        private DateTime _currentDate;
        private string _searchDate; //매출검색을 위한 날짜 yyyy-mm
        private ObservableCollection<CalendarDayModel> _days;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool GraphVis { 
            get { return _graphVis; }
            set
            {
                _graphVis = value;
                OnPropertyChanged("GraphVis");
            } 
        }

        public ICommand CommandClose
        {
            get { return _closeCmd ?? (_closeCmd = new RelayCommand2(CloseCommand)); }
        }

        private void CloseCommand()
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// Setting this raises no notification of its own; only the derived SearchDate is
        /// announced.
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


        public ObservableCollection<CalendarDayModel> Days
        {
            get
            {
                // Created on first read so callers can add items without null checks. Replacing
                // the collection through the setter notifies bindings.
                return _days ?? (_days = new ObservableCollection<CalendarDayModel>());
            }
            set
            {
                _days = value;
                OnPropertyChanged("Days");
            }
        }


        public SalesCondition_back()
        {
            InitializeComponent();
            this.DataContext = this;

            // Set before Loaded so SalesCondition_Loaded has a month to draw; the grid itself is
            // not built until the page loads.
            CurrentDate = DateTime.Now;                        
            this.Loaded += SalesCondition_Loaded;
        }

        private void SalesCondition_Loaded(object sender, RoutedEventArgs e)
        {            
            // DisplayCalendar only appends, so this relies on Days being empty when it runs.
            DisplayCalendar(CurrentDate.Year, CurrentDate.Month);                     
        }

        private void MonthInc_Click(object sender, RoutedEventArgs e)
        {
            // AddMonths clamps the day, so 31 January becomes 28 or 29 February. Only year and
            // month are used afterward.
            CurrentDate = CurrentDate.AddMonths(1);            
            // Cleared first because DisplayCalendar appends to whatever Days already holds.
            Days.Clear();

            DisplayCalendar(CurrentDate.Year, CurrentDate.Month);
        }

        private void MonthDec_Click(object sender, RoutedEventArgs e)
        {
            CurrentDate = CurrentDate.AddMonths(-1);            
            Days.Clear();
            
            DisplayCalendar(CurrentDate.Year, CurrentDate.Month);
        }

        public bool isMyLeapYear(int year)
        {
            // Gregorian rule: 2024 and 2000 are leap years, 1900 is not.
            if (((year % 4) == 0 && (year % 100) != 0) || year % 400 == 0)
            {
                return true;
            }
            return false;
        }

        public void DisplayCalendar(int year, int month)
        {
            int iMon = 0;
            int Row = 0;
            int Col = 0;  //한주 단위

            int[] lastDay = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            // Sums the lengths of the months before this one, giving the zero-based day of the
            // year of the 1st. For March 2023 that is 31 + 28 = 59.
            for (int iMonLoop = 0; iMonLoop < (month - 1); iMonLoop++)
            {
                iMon += lastDay[iMonLoop];
            }
            
            // The extra February day shifts only months from March on.
            if (month >= 3 && isMyLeapYear(year))
            {
                iMon++;
            }

            // Adding the weekday of 1 January (0 for Sunday) and taking mod 7 gives the weekday of
            // this month's 1st, which is also the count of leading cells. For March 2023, 1
            // January is a Sunday, so (59 + 0) % 7 = 3, a Wednesday.
            int endIndex =  (iMon + (int)new DateTime(year, 1, 1).DayOfWeek) % 7;//지난달 마지막 요일

            //이번달 마지막 날
            int ed = (month != 2 || !isMyLeapYear(year)) ? lastDay[month - 1] : 29;

            // January wraps to 12 so its leading cells come from December.
            int pm = (month - 1 == 0) ? 12 : month-1; //지난달

            // Fills columns 0 through endIndex-1 with the last days of the previous month,
            // counting back. For March 2023 these are 2/26, 2/27 and 2/28.
            for (int j=0; j<endIndex; j++)
            {
                Days.Add(
                                new CalendarDayModel()
                                {
                                    Date = string.Format("{0}/{1}", pm, (lastDay[pm-1] - (endIndex - j-1))),
                                    ItemType = CalendarItemType.OtherDay,
                                    TotalPrice = 0,
                                    RowIndex = Row,
                                    ColumnIndex = Col++
                                });
            }

            for (int i = 1; i <= ed; i++)
            {
                Days.Add(
                                new CalendarDayModel()
                                {
                                    Date = string.Format("{0}", i),
                                    ItemType = CalendarItemType.Day,
                                    TotalPrice = 999999,
                                    RowIndex = Row,
                                    ColumnIndex = Col
                                });

                // True when the day just added sits in column 6. A week-total cell is then added
                // in column 7 and the next row starts. For March 2023 this fires at days 4, 11, 18
                // and 25.
                if ((endIndex + i) % 7 == 0)
                {
                    //주합계 
                    Days.Add(
                                    new CalendarDayModel()
                                    {
                                        Date = string.Format("{0}주차", Row + 1),
                                        ItemType = CalendarItemType.WeekTotal,
                                        TotalPrice = 9999999,
                                        RowIndex = (Row),
                                        ColumnIndex = 7
                                    });

                    Row++;
                    Col = 0;
                }
                else Col++;
            }

            // Col above 0 means the last row is only partly filled. For March 2023, day 31 lands
            // in column 5 and Col ends at 6, so one total and a single 4/1 cell complete row 4.
            if (Col > 0)
            {
                //주합계 
                Days.Add(
                                new CalendarDayModel()
                                {
                                    Date = string.Format("{0}주차", Row + 1),
                                    ItemType = CalendarItemType.WeekTotal,
                                    TotalPrice = 9999999,
                                    RowIndex = (Row),
                                    ColumnIndex = 7
                                });

                int days = Col;
                int nextMonDay = 0; //다음달 날짜
                for (int i = days; i < 7; i++)
                {
                    // month % 12 + 1 turns December into January for the trailing cells.
                    Days.Add(
                                new CalendarDayModel()
                                {
                                    Date = string.Format("{0}/{1}", (month % 12 + 1), nextMonDay + 1),
                                    ItemType = CalendarItemType.OtherDay,
                                    TotalPrice = 0,
                                    RowIndex = Row,
                                    ColumnIndex = i
                                });
                    nextMonDay++;
                }
            }

            //6주차 필요 없을때는 주합계 0으로 - 줄수 정하기 - 표시내용 칸만 채우기 & 표시 안되게 
            if (Row < 5 || Row <= 5 && Col == 0)
            {
                //주합계 
                for (int i = 0; i <= 7; i++)
                {
                    // Runs when fewer than five full weeks were completed, or when the month ended
                    // exactly on a week boundary and Row advanced to 5 (&& binds before ||). It
                    // always fills row 5 with eight empty cells in columns 0 through 7.
                    Days.Add(
                                new CalendarDayModel()
                                {
                                    Date = "",
                                    ItemType = CalendarItemType.OtherDay,
                                    TotalPrice = 0,
                                    RowIndex = 5,
                                    ColumnIndex = i,                                   
                                });
                }
            }
        }

        private void Calendar_Checked(object sender, RoutedEventArgs e)
        {
            // Both toggle handlers only flip GraphVis and leave Days untouched.
            GraphVis = false;
        }

        private void Graph_Checked(object sender, RoutedEventArgs e)
        {
            GraphVis = true;
        }
    }

    /// <summary>
    /// Chooses the item template from each CalendarDayModel's ItemType; the three template
    /// properties are expected to be assigned in markup.
    /// </summary>
    public class CalendarItemSelector : DataTemplateSelector
    {
        public DataTemplate CalendarItemDay { get; set; }
        public DataTemplate CalendarItemOtherDay { get; set; }
        public DataTemplate CalendarItemWeekTotal { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // item must be a CalendarDayModel. OtherDay and any unlisted type fall to the default
            // branch.
            switch ((item as CalendarDayModel).ItemType)
            {
                case CalendarItemType.Day:
                    return CalendarItemDay;

                case CalendarItemType.WeekTotal:
                    return CalendarItemWeekTotal;

                default:
                    return CalendarItemOtherDay;
            }
        }
    }

}
