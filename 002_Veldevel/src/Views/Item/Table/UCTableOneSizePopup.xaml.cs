/*
 * Popup for choosing one table size that limits the choices to the free capacity left and reports
 * Save or Cancel to its host through events. The host must set _totalTableCount, and optionally
 * _maxTableCount, before the control loads, because UserControl_Loaded reads them once to pick the
 * options.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.Views.Item.Table
{
    public partial class UCTableOneSizePopup : UserControl
    {
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        public int _totalTableCount { get; set; }
        public int _maxTableCount { get; set; } = 80;
        
        public UCTableOneSizePopup()
        {
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.rbLarge.IsChecked = true;
            // Integer division against the free count decides the sizes. With max 80 and total 78,
            // 2/4 is 0, so Large is disabled and Medium is checked, while 2/2 is 1, so Medium
            // stays. With total 79, 1/2 is 0, so Small is checked.
            if ((this._maxTableCount - this._totalTableCount) / 4 < 1)
            {
                this.rbLarge.IsEnabled = false;
                this.rbMedium.IsChecked = true;
            }
            if ((this._maxTableCount - this._totalTableCount) / 2 < 1)
            {
                this.rbMedium.IsEnabled = false;
                this.rbSmall.IsChecked = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.SaveClicked?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CancelClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
