/*
 * Shows one product option as an editable card whose name, type combo and detail rows bind to
 * ProductOptions. Built without a model, it starts as a blank option with one empty detail and
 * _bUiType false. Built from a stored option with bMode true, it opens locked behind an edit
 * button and keeps ProductOptionsOri as a baseline. Its own buttons switch between the locked and
 * editing states, while DeleteClicked and EditClicked hand the real delete or save to the
 * containing popup.
 */
using Veldevel.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Veldevel.Views.Item.ProductSetting
{
    /// <summary>
    /// 설정 > 상품설정 > 옵션관리 아이템
    /// </summary>
    public partial class UCProductOptionItem : UserControl, INotifyPropertyChanged
    {
        public event EventHandler DeleteClicked;

        public event EventHandler EditClicked;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// True marks a row built from a stored option; the popup asks for confirmation only for
        /// such rows.
        /// </summary>
        public bool _bUiType { get; set; } = false;

        private ProductOptionModel _productOptionsOri;

        /// <summary>
        /// The baseline that cancel restores from; the popup replaces it after a confirmed save.
        /// </summary>
        public ProductOptionModel ProductOptionsOri
        {
            get { return _productOptionsOri; }
            set
            {
                if (_productOptionsOri != value)
                {
                    _productOptionsOri = value;
                    OnPropertyChanged(nameof(ProductOptionsOri));
                }
            }
        }

        private ProductOptionModel _productOptions;

        /// <summary>
        /// Notifies only when a different reference is assigned.
        /// </summary>
        public ProductOptionModel ProductOptions
        {
            get { return _productOptions; }
            set
            {
                if (_productOptions != value)
                {
                    _productOptions = value;
                    OnPropertyChanged(nameof(ProductOptions));
                }
            }
        }

        public UCProductOptionItem()
        {
            this.InitializeComponent();
            this.DataContext = this;
            ProductOptions = new ProductOptionModel();
            // A new option starts with one empty detail row, which the popup's save check rejects
            // until that detail gets a name.
            ProductOptions.OptionDetails.Add(new ProductOptionDetailModel());
        }

        /// <summary>
        /// 옵션관리 리스트 아이템 추가
        /// </summary>
        /// <param name="options"></param>
        /// <param name="bMode"></param>
        public UCProductOptionItem(ProductOptionModel options, bool bMode = false)
        {
            this.InitializeComponent();
            this.DataContext = this;

            ProductOptions = new ProductOptionModel();
            // Keeps the caller's own instance, so the popup's ProductOptions collection sees the
            // edits made here.
            ProductOptions = options;

            _bUiType = bMode;
            // Locked start: the edit entry is shown, the save and cancel buttons are hidden, and
            // splnRoot stays disabled until btnOptionManageEdit_Click.
            if (_bUiType)
            {
                ProductOptionsOri = new ProductOptionModel();
                splnOptionManageEdit.Visibility = Visibility.Visible;
                splnOptionManageEditButton.Visibility = Visibility.Collapsed;
                splnRoot.IsEnabled = false;
                // The baseline comes from Clone(), so later assignments to ProductOptions leave it
                // untouched.
                ProductOptionsOri = options.Clone();
            }

        }

        /// <summary>
        /// 옵션관리 상세옵션항목 추가 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDetailOptionAdd_Click(object sender, RoutedEventArgs e)
        {
            // The new blank detail has seq 0 until the popup inserts it on save.
            ProductOptions.OptionDetails.Add(new ProductOptionDetailModel());
        }

        /// <summary>
        /// 옵션관리 상세옵션항목 삭제버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDetailOptionDel_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as FrameworkElement;
            if (button != null)
            {
                // The clicked button's DataContext is the detail row it sits in, so that exact
                // object is removed.
                var detailOption = button.DataContext as ProductOptionDetailModel;
                if (detailOption != null)
                {
                    ProductOptions.OptionDetails.Remove(detailOption);
                }
            }
        }

        /// <summary>
        /// 태스트 아이템 삭제 버튼
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 옵션타입 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbOptionTye_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ProductOptions != null)
            {
                // Stores the selected index as the type. The guard skips changes raised while
                // ProductOptions is still null, before the constructor assigns it.
                ProductOptions.OptionType = cbOptionTye.SelectedIndex;
            }
        }



        /// <summary>
        /// 태스트 아이템 수정
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOptionManageEdit_Click(object sender, RoutedEventArgs e)
        {
            // Unlocks the card and hides delete, so only save or cancel ends editing.
            btnDelete.Visibility = Visibility.Collapsed;
            splnOptionManageEdit.Visibility = Visibility.Collapsed;
            splnOptionManageEditButton.Visibility = Visibility.Visible;
            splnRoot.IsEnabled = true;
        }

        /// <summary>
        /// 수정 취소
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOptionManageCancle_Click(object sender, RoutedEventArgs e)
        {
            btnDelete.Visibility = Visibility.Visible;
            splnOptionManageEdit.Visibility = Visibility.Visible;
            splnOptionManageEditButton.Visibility = Visibility.Collapsed;
            splnRoot.IsEnabled = false;
            // Drops the edits by assigning a clone of the baseline, and keeps the baseline itself
            // for any further cancel.
            ProductOptions = ProductOptionsOri.Clone();
        }

        /// <summary>
        /// 수정후 저장
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOptionManageSave_Click(object sender, RoutedEventArgs e)
        {
            btnDelete.Visibility = Visibility.Visible;
            splnOptionManageEdit.Visibility = Visibility.Visible;
            splnOptionManageEditButton.Visibility = Visibility.Collapsed;
            splnRoot.IsEnabled = false;
            // Locks the card first, then hands over to the popup's confirmation; cancelling that
            // message restores the model from ProductOptionsOri.
            EditClicked?.Invoke(this, EventArgs.Empty);
        }

        private void spInDtlPrice_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks typed text that does not begin with a digit: "7" goes through, while "a" or
            // "-" is marked handled and not inserted.
            string pattern = "^[0-9]";
            if (!Regex.IsMatch(e.Text, pattern))
            {
                e.Handled = true;
            }
        }

        void spInDtlPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When KeyboardUtil.IsNumericInput returns true for this key, the event is marked
            // handled and goes no further.
            if (global::EVTELIN.Common.Utility.KeyboardUtil.IsNumericInput(e))
            {
                e.Handled = true;
                return;
            }
        }
    }
}
