/*
 * A user control for one deposit line: a header, a count typed into tbInput and a per-unit
 * Deposit, with their product shown as a formatted Total. It makes itself its own DataContext, so
 * bindings without an explicit source resolve against its own dependency properties. The
 * text-changed handler recomputes Total from Count and Deposit and then passes the event on
 * through TextChanged. The key-down handler filters key presses before they reach the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using EVTELIN.Common.Utility;
using Veldevel.Common;
using System.Windows.Controls.Primitives;

namespace Veldevel.Views.Item.SalesConditions
{
    /// <summary>
    /// UCDepositItem.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCDepositItem : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        private bool _focusChanged = false;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event TextChangedEventHandler TextChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsFocusChanged
        {
            get { return _focusChanged; }
            set
            {
                _focusChanged = value;
                OnPropertyChanged("IsFocusChanged");
            }
        }

        public static readonly DependencyProperty TotalProperty =
           DependencyProperty.Register("Total", typeof(string), typeof(UCDepositItem), new PropertyMetadata(string.Empty));

        public string Total
        {
            get { return (string)GetValue(TotalProperty); }
            set { SetValue(TotalProperty, value); }
        }

        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(UCDepositItem), new PropertyMetadata(string.Empty));

        public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        public static readonly DependencyProperty CountProperty =
            DependencyProperty.Register("Count", typeof(string), typeof(UCDepositItem), new PropertyMetadata(string.Empty));

        public string Count
        {
            get { return (string)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        /// <summary>
        /// The default brush is created once at registration, and every instance of the control
        /// shares it as its default value.
        /// </summary>
        public static readonly DependencyProperty InputTextBackGroundProperty =
            DependencyProperty.Register("InputTextBackGround", typeof(Brush), typeof(UCDepositItem), new PropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e9eaf1"))));

        public Brush InputTextBackGround
        {
            get { return (Brush)GetValue(InputTextBackGroundProperty); }
            set { SetValue(InputTextBackGroundProperty, value); }
        }

        public static readonly DependencyProperty CurrencyTextProperty =
            DependencyProperty.Register("CurrencyText", typeof(string), typeof(UCDepositItem), new PropertyMetadata(string.Empty));

        public string CurrencyText
        {
            get { return (string)GetValue(CurrencyTextProperty); }
            set { SetValue(CurrencyTextProperty, value); }
        }

        public static readonly DependencyProperty DepositProperty =
            DependencyProperty.Register("Deposit", typeof(int), typeof(UCDepositItem), new PropertyMetadata(0));

        public int Deposit
        {
            get { return (int)GetValue(DepositProperty); }
            set { SetValue(DepositProperty, value); }
        }

        /// <summary>
        /// Bindings and styles must use the registered name CountChangeAble, while the CLR wrapper
        /// below is called ChangeAble.
        /// </summary>
        public static readonly DependencyProperty CountChangeAbleProperty =
            DependencyProperty.Register("CountChangeAble", typeof(bool), typeof(UCDepositItem), new PropertyMetadata(true));

        public bool ChangeAble
        {
            get { return (bool)GetValue(CountChangeAbleProperty); }
            set { SetValue(CountChangeAbleProperty, value); }
        }


        public UCDepositItem()
        {
            InitializeComponent();
            // With its own DataContext set, the control no longer inherits a DataContext from its
            // parent, so outside values reach it only through its dependency properties.
            this.DataContext = this;
        }

        /// <summary>
        /// Count is converted to an int and multiplied by Deposit. For example, Count "3" with
        /// Deposit 5000 gives 15000, shown as "15,000". A zero Deposit skips the conversion and
        /// gives "0". If Count cannot be converted, for example empty text or a number too large
        /// for int, the exception is logged through MakeLog.consoleLog and Total is also "0".
        /// </summary>
        private void tbInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            int totalPrice = 0;
            try
            {
                if (Deposit != 0)
                    totalPrice = Convert.ToInt32(Count) * Deposit;
            }
            catch (Exception ex)
            {
                totalPrice = 0;
                MakeLog.consoleLog(ex.ToString());
            }
            // Zero is special-cased because the #,# pattern renders zero as an empty string.
            Total = totalPrice == 0 ? "0" : string.Format(string.Format("{0:#,#}", totalPrice));

            // Raised after Total is updated, so listeners see the new total. The sender passed on
            // is the original sender, not this control.
            TextChanged?.Invoke(sender, e);
        }

        private void tbInput_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown runs before the key edits the text, so Text does not yet include this
            // key. Once it holds four or more characters, only Delete and Back get through, so
            // typing stops at four characters.
            if (tbInput.Text.Length > 3)
            {
                if (e.Key != Key.Delete && e.Key != Key.Back)
                    e.Handled = true;
                return;
            }

            // 숫자 이외에는 입력 할 수 없음
            if (KeyboardUtil.IsNumericInput(e))
            {
                // Any key for which KeyboardUtil.IsNumericInput returns true is marked handled and
                // does not reach the text box.
                e.Handled = true;
            }

            // Because this runs before the key is applied, tbTotal is set to "0" directly while
            // the box is empty, without going through Total.
            if (this.tbInput.Text == "" || this.tbInput.Text == null)
            {
                this.tbTotal.Text = "0";
            }
        }

    }
}
