/*
 * Shows per-day sale and cancel totals from SQLite for the range typed into the duration picker,
 * plus their grand total in SumTotal. The query runs again on Loaded, on every change to the range
 * text and on the search button. Each run replaces the list and recomputes SumTotal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Veldevel.Database;
using Veldevel.Database.Model;

namespace Veldevel.Views.Pages.SalesConditions
{
    /// <summary>
    /// 매출현황의 매출종합 탭: 조회 기간(기본 최근 14일)의 일자별 판매/취소 합계를 vw_totalsummary에서 읽는다.
    /// </summary>
    public partial class UCSalesTotalSummary : UserControl, INotifyPropertyChanged
    {
        private ObservableCollection<TotalSummary> _totalSummaryList = new ObservableCollection<TotalSummary>();
        private int _sumTotal;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public ObservableCollection<TotalSummary> TotalSummaryList
        {
            get { return _totalSummaryList; }
            set { _totalSummaryList = value; OnPropertyChanged(nameof(TotalSummaryList)); }
        }

        public int SumTotal
        {
            get { return _sumTotal; }
            set { _sumTotal = value; OnPropertyChanged(nameof(SumTotal)); }
        }

        public UCSalesTotalSummary()
        {
            InitializeComponent();
            DataContext = this;

            // Thirteen days back through today gives a 14-day range counted inclusively. The text
            // uses the "start ~ end" form that MakeTotalSummaryListData parses.
            lddpw_durationdate.InputText = DateTime.Now.AddDays(-13).ToString("yyyy-MM-dd") + " ~ " + DateTime.Now.ToString("yyyy-MM-dd");
            //날짜 입력 변경 시 다시 조회.
            lddpw_durationdate.InputTextChanged += (sender, e) => MakeTotalSummaryListData();
            // The text-change handler is attached after the default range is set, and the first
            // query runs when the control is loaded.
            Loaded += (sender, e) => MakeTotalSummaryListData();
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            MakeTotalSummaryListData();
        }

        public void MakeTotalSummaryListData()
        {
            // Spaces are removed and the text is split on '~', then dashes are stripped to give
            // yyyyMMdd bounds. Text without '~' yields one element, so reading arrDate[1] throws.
            string[] arrDate = lddpw_durationdate.InputText.Replace(" ", "").Split('~');
            List<TotalSummary> summaries = SQLite.Instance().DaoTotalSummary.GetTotalSummarylist(arrDate[0].Replace("-", ""), arrDate[1].Replace("-", ""))
                                           ?? new List<TotalSummary>();

            TotalSummaryList = new ObservableCollection<TotalSummary>(summaries);
            // A null or empty result gives an empty list and a SumTotal of 0.
            SumTotal = summaries.Sum(s => s.SumTotal);
        }
    }
}
