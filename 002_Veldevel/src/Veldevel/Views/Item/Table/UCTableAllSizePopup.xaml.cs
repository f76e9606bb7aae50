/*
 * Collects how many large, medium and small tables to lay out and checks them against two limits
 * before raising SaveClicked. The three counts must add up to _totalTableCount. Weighting large as
 * 4, medium as 2 and small as 1, the weighted sum must not exceed _maxTableCount.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Veldevel.Views.Item.Table
{
    /// <summary>
    /// UCTableAllSizePopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCTableAllSizePopup : UserControl
    {
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        public int _totalTableCount { get; set; }

        public int _maxTableCount { get; set; } = 80;

        public UCTableAllSizePopup()
        {
            InitializeComponent();
            tbLSizeCount.Text = "0";
            tbMSizeCount.Text = "0";
            tbSSizeCount.Text = "0";
        }

        /// <summary>
        /// Disables a size box when even one table of that size would not fit in the leftover
        /// space. For example, max 80 and total 78 gives (80-77)/4 = 0, so large is disabled, and
        /// (80-77)/2 = 1, so medium stays enabled. The properties are read only here, so they must
        /// be set before the control loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if ((_maxTableCount - (_totalTableCount - 1)) / 4 < 1)
            {
                tbLSizeCount.IsEnabled = false;
            }

            if ((_maxTableCount - (_totalTableCount - 1)) / 2 < 1)
            {
                tbMSizeCount.IsEnabled = false;
            }
        }

        /// <summary>
        /// A box that fails to parse counts as 0. For example, total 30 with 10 of each passes both
        /// checks: 10+10+10 = 30, and 40+20+10 = 70, which is at most 80.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            int l = 0;
            int m = 0;
            int s = 0;
            int.TryParse(tbLSizeCount.Text, out l);
            int.TryParse(tbMSizeCount.Text, out m);
            int.TryParse(tbSSizeCount.Text, out s);
            if (l+m+s != _totalTableCount)
            {
                ((PosMain)Application.Current.MainWindow).showErrorPopup("테이블 개수가 다릅니다.\n( 설정테이블 개수 : " + _totalTableCount + ")", "");
                return;
            }
            else if ((l * 4) + (m * 2) + s > _maxTableCount)
            {
                int total = (l * 4) + (m * 2) + s;
                ((PosMain)Application.Current.MainWindow).showErrorPopup("테이블이 영역을 초과합니다.\nMAX 80\n대 : " + l + " X 4 = " + (l * 4) + "\n중 : " + m + " X 2 = " + (m * 2) + "\n소 : " + s + " X 1 = " + s + "\n계 : " + total,"");
                return;
            }

            SaveClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rejects any typed text containing a non-digit, keeping the boxes numeric as typed.
        /// </summary>
        private void TextBlock_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");

            bool result = regex.IsMatch(e.Text);
            e.Handled = result;
        }
    }
}
