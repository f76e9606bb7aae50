/*
 * Each CalendarDayModel is one cell of a month grid. It carries the day label, a sale total, a
 * grid row and column with spans, and a cell kind. Most setters raise PropertyChanged so bound
 * views follow edits. Its command hands a click to the owning month-summary control together with
 * the cell's SaleDate. CalendarItemDesignModel builds a fixed five-row, seven-column sample of
 * such cells whose layout fields match what a real month grid would use.
 */
using Veldevel.ViewModel;
using Veldevel.Views.Pages.SalesConditions;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Veldevel.ViewModel
{
    public class CalendarDayModel : INotifyPropertyChanged
    {
        private string _date;
        private int _totalPrice = 0;
        private int _rowIndex = 0;
        private int _columnIndex = 0;
        /// <summary>
        /// Spans start at 1, so a new cell covers a single grid slot until a caller widens it.
        /// </summary>
        private int _columnSpan = 1;
        private int _rowSpan = 1;
        /// <summary>
        /// New cells are ordinary days unless a caller marks them otherwise, as the sample below
        /// marks its leading and trailing cells OtherDay.
        /// </summary>
        private CalendarItemType _itemType = CalendarItemType.Day;

        /// <summary>
        /// Owner and SaleDate are plain fields with no change notification. ShowPopup reads both
        /// only when the command runs, so they must be set before the cell is clicked.
        /// </summary>
        public object Owner;
        public string SaleDate;
        /// <summary>
        /// These setters store and notify every time, even when the value is unchanged, so
        /// repeating an assignment still refreshes bindings.
        /// </summary>
        public string Date { get { return _date; } set { _date = value; OnPropertyChanged("Date"); } }
        public int TotalPrice { get { return _totalPrice; } set { _totalPrice = value; OnPropertyChanged("TotalPrice"); } }
        /// <summary>
        /// Computed afresh on each read from TotalPrice and OpenStatus; it stores nothing.
        /// </summary>
        public string TotalPriceText { 
            get
            {
                // The "#,#" pattern writes digits with group separators: under a comma-grouping
                // culture 9999999 becomes "9,999,999". It formats 0 as an empty string.
                string retVal = String.Format("{0:#,#}", TotalPrice);
                // A zero total shows as "0" only when OpenStatus is 1. With any other status the
                // empty string stays, so a zero day looks blank.
                if (OpenStatus == 1 && retVal == "") retVal = "0";
                return retVal;
            }
        }
        /// <summary>
        /// Auto-property without notification; TotalPriceText reads it on each get.
        /// </summary>
        public int OpenStatus { get; set; }
        public int ColumnIndex { get { return _columnIndex; } set { _columnIndex = value; OnPropertyChanged("ColumnIndex"); } }
        public int RowIndex { get { return _rowIndex; } set { _rowIndex = value; OnPropertyChanged("RowIndex"); } }
        public int ColumnSpan { get { return _columnSpan; } set { _columnSpan = value; OnPropertyChanged("ColumnSpan"); } }
        public int RowSpan { get { return _rowSpan; } set { _rowSpan = value; OnPropertyChanged("RowSpan"); } }
        public CalendarItemType ItemType { get { return _itemType; } set { _itemType = value; OnPropertyChanged("ItemType"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region ShowPopupCommand
        ICommand _ShowPopupCommand;
        /// <summary>
        /// Created on first read and cached, so every binding gets the same command object wired to
        /// ShowPopup.
        /// </summary>
        public ICommand ShowPopupCommand
        {
            get
            {
                return _ShowPopupCommand ?? (_ShowPopupCommand = new Common.RelayCommand2(
                   this.ShowPopup
               ));
            }
        }

        public void ShowPopup()
        {
            // Acts only when Owner is a UCSalesMonthSummary; any other owner, or none, makes the
            // click do nothing. It passes SaleDate rather than the display label held in Date.
            if (Owner != null && Owner is UCSalesMonthSummary) (Owner as UCSalesMonthSummary).ShowDaySummaryPopup(SaleDate);
        }

        #endregion ShowPopupCommand
    }

    /// <summary>
    /// Fixed sample of calendar cells; nothing here reads real sales data.
    /// </summary>
    public class CalendarItemDesignModel
    {
        /// <summary>
        /// Each read runs the constructor again and returns a new object with its own list of
        /// cells.
        /// </summary>
        public static CalendarItemDesignModel Instance
        {
            get { return new CalendarItemDesignModel(); }
        }

        private System.Collections.ObjectModel.ObservableCollection<CalendarDayModel> _items = new System.Collections.ObjectModel.ObservableCollection<CalendarDayModel>();
        public System.Collections.ObjectModel.ObservableCollection<CalendarDayModel> Days
        {
            get { return _items; }
            // Assigning the collection already held is ignored, and this class raises no change
            // notification either way.
            set
            {
                if (this._items == value)
                    return;

                this._items = value;
            }
        }

        public CalendarItemDesignModel()
        {
            // Rows 0–4 by columns 0–6 give thirty-five cells. The first cell, with no total, and
            // the last three are OtherDay cells from the neighbouring months. Every other cell is
            // a Day with the sample total 9999999, which TotalPriceText shows grouped.
            Days = new System.Collections.ObjectModel.ObservableCollection<CalendarDayModel>
            { 
                new CalendarDayModel { Date = "4/30", ItemType = CalendarItemType.OtherDay, RowIndex = 0, ColumnIndex = 0 },
                new CalendarDayModel { Date = "1", TotalPrice = 9999999, RowIndex = 0, ColumnIndex = 1  },
                new CalendarDayModel { Date = "2", TotalPrice = 9999999, RowIndex = 0, ColumnIndex = 2  },
                new CalendarDayModel { Date = "3", TotalPrice = 9999999, RowIndex = 0, ColumnIndex = 3  },
                new CalendarDayModel { Date = "4", TotalPrice = 9999999, RowIndex = 0, ColumnIndex = 4  },
                new CalendarDayModel { Date = "5", TotalPrice = 9999999, RowIndex = 0, ColumnIndex = 5  },
                new CalendarDayModel { Date = "6", TotalPrice = 9999999, RowIndex = 0, ColumnIndex = 6  },
                new CalendarDayModel { Date = "8", TotalPrice = 9999999, RowIndex = 1, ColumnIndex = 0  },
                new CalendarDayModel { Date = "9", TotalPrice = 9999999, RowIndex = 1, ColumnIndex = 1  },
                new CalendarDayModel { Date = "10", TotalPrice = 9999999, RowIndex = 1, ColumnIndex = 2 },
                new CalendarDayModel { Date = "11", TotalPrice = 9999999, RowIndex = 1, ColumnIndex = 3 },
                new CalendarDayModel { Date = "12", TotalPrice = 9999999, RowIndex = 1, ColumnIndex = 4 },
                new CalendarDayModel { Date = "13", TotalPrice = 9999999, RowIndex = 1, ColumnIndex = 5 },
                new CalendarDayModel { Date = "14", TotalPrice = 9999999, RowIndex = 1, ColumnIndex = 6 },
                new CalendarDayModel { Date = "15", TotalPrice = 9999999, RowIndex = 2, ColumnIndex = 0 },
                new CalendarDayModel { Date = "16", TotalPrice = 9999999, RowIndex = 2, ColumnIndex = 1 },
                new CalendarDayModel { Date = "17", TotalPrice = 9999999, RowIndex = 2, ColumnIndex = 2 },
                new CalendarDayModel { Date = "18", TotalPrice = 9999999, RowIndex = 2, ColumnIndex = 3 },
                new CalendarDayModel { Date = "19", TotalPrice = 9999999, RowIndex = 2, ColumnIndex = 4 },
                new CalendarDayModel { Date = "20", TotalPrice = 9999999, RowIndex = 2, ColumnIndex = 5 },
                new CalendarDayModel { Date = "21", TotalPrice = 9999999, RowIndex = 2, ColumnIndex = 6 },
                new CalendarDayModel { Date = "22", TotalPrice = 9999999, RowIndex = 3, ColumnIndex = 0 },
                new CalendarDayModel { Date = "23", TotalPrice = 9999999, RowIndex = 3, ColumnIndex = 1 },
                new CalendarDayModel { Date = "24", TotalPrice = 9999999, RowIndex = 3, ColumnIndex = 2 },
                new CalendarDayModel { Date = "25", TotalPrice = 9999999, RowIndex = 3, ColumnIndex = 3 },
                new CalendarDayModel { Date = "26", TotalPrice = 9999999, RowIndex = 3, ColumnIndex = 4 },
                new CalendarDayModel { Date = "27", TotalPrice = 9999999, RowIndex = 3, ColumnIndex = 5 },
                new CalendarDayModel { Date = "28", TotalPrice = 9999999, RowIndex = 3, ColumnIndex = 6 },
                new CalendarDayModel { Date = "28", TotalPrice = 9999999, RowIndex = 4, ColumnIndex = 0 },
                new CalendarDayModel { Date = "29", TotalPrice = 9999999, RowIndex = 4, ColumnIndex = 1 },
                new CalendarDayModel { Date = "30", TotalPrice = 9999999, RowIndex = 4, ColumnIndex = 2 },
                new CalendarDayModel { Date = "31", TotalPrice = 9999999, RowIndex = 4, ColumnIndex = 3 },
                new CalendarDayModel { Date = "6/1", ItemType = CalendarItemType.OtherDay, TotalPrice = 9999999, RowIndex = 4, ColumnIndex = 4 },
                new CalendarDayModel { Date = "2", ItemType = CalendarItemType.OtherDay, TotalPrice = 9999999, RowIndex = 4, ColumnIndex = 5 },
                new CalendarDayModel { Date = "3", ItemType = CalendarItemType.OtherDay, TotalPrice = 9999999, RowIndex = 4, ColumnIndex = 6 },
            };
        }
    }
}
