/*
 * Provides the popup form for entering a new outside order or editing an existing one. The
 * parameterless constructor calls DefaultSetting to prepare a blank delivery form in register
 * mode, while the other constructor keeps the given ExternOrder and fills the fields from it
 * through ExorderSetting. btnSave_Click and btnEdit_Click run the same checks on the time stamp,
 * the pay amount and, for delivery, contact and address. They then pass the field texts to the
 * ExternOrderListPage held in DataContext, so that page must be set as DataContext before either
 * button is used. The preview handlers limit typing and mirror the pay amount into the product row
 * and total fields.
 */
namespace Veldevel.Views.Popups
{
    using System;
    using Veldevel.Common;
    using Veldevel.Database.Model;
    using Veldevel.Views.Item.Sales;
    using Veldevel.Views.Pages;
    using Veldevel.Views.UserControls;
    using global::EVTELIN.Common.Utility;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// UCOrder_ExternOrderAddPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_ExternOrderAddPopup : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only after the page has stored the order and been refreshed; every failed check
        /// returns before reaching it.
        /// </summary>
        public event EventHandler SaveClicked;
        public event EventHandler CancelClicked;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Delivery and PickUp are bindable copies of the radio-button choice that DefaultSetting
        /// and ExorderSetting set alongside the buttons; the save handlers read the buttons
        /// themselves, not these flags.
        /// </summary>
        private bool _Delivery;
        public bool Delivery
        {
            get
            {
                return _Delivery;
            }
            set
            {
                _Delivery = value;
                OnPropertyChanged("Delivery");
            }
        }
        private bool _PickUp;
        public bool PickUp
        {
            get
            {
                return _PickUp;
            }
            set
            {
                _PickUp = value;
                OnPropertyChanged("PickUp");
            }
        }

        /// <summary>
        /// True after DefaultSetting (new order) and false after ExorderSetting (existing order);
        /// raises change notification so bindings can react to the mode.
        /// </summary>
        private bool _IsRegisterMode;
        public bool IsRegisterMode
        {
            get
            {
                return _IsRegisterMode;
            }
            set
            {
                _IsRegisterMode = value;
                OnPropertyChanged("IsRegisterMode");
            }
        }

        /// <summary>
        /// The order being edited, handed to UpdateExternOrder by btnEdit_Click; it stays null when
        /// the form was built with the parameterless constructor.
        /// </summary>
        private ExternOrder _selectedExternOrder;
        private ExternOrder SelectedExternOrder
        {
            get
            {
                return _selectedExternOrder;
            }
            set
            {
                _selectedExternOrder = value;
                OnPropertyChanged("SelectedExternOrder");
            }
        }

        /// <summary>
        /// Register mode: the form starts as an empty delivery order stamped with the current time.
        /// </summary>
        public UCOrder_ExternOrderAddPopup()
        {
            InitializeComponent();
            this.DefaultSetting();
        }

        /// <summary>
        /// Edit mode: the order is stored here and stored again inside ExorderSetting, which then
        /// copies its values into the fields.
        /// </summary>
        public UCOrder_ExternOrderAddPopup(int seq, ExternOrder externOrder)
        {
            InitializeComponent();
            this.SelectedExternOrder = externOrder;
            this.ExorderSetting(seq, externOrder);
        }
        /// <summary>
        /// Resets the form to a delivery order with the current time and a zero-priced product row,
        /// writing each inner TextBox directly. The time uses the same yyyy-MM-dd HH:mm:ss layout
        /// the save handlers validate, so an untouched time passes their check.
        /// </summary>
        private void UCOrder_ExternOrderAddPopup_Loaded(object sender, RoutedEventArgs e)
        {
            this.rbdelivery.IsChecked = true;
            this.rbpickup.IsChecked = false;
            this.ucOrderTime.tbInput.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            this.ucitemproductitem.txt_product.Text = "배달상품";
            this.ucitemproductitem.txt_cost.Text = "0";
            this.ucitemproductitem.txt_count.Text = "1";
            this.ucitemproductitem.txt_total.Text = "0";
            this.ucTotal.tbInput.Text = "0";
        }
        /// <summary>
        /// The delivery fee field shows only for delivery; hiding it for pickup keeps its text, and
        /// that text is still read on save.
        /// </summary>
        private void TypeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.rbdelivery.IsChecked.GetValueOrDefault())
            {
                this.ucDeliveryAmount.Visibility = Visibility.Visible;
            }
            else if (this.rbpickup.IsChecked.GetValueOrDefault())
            {
                this.ucDeliveryAmount.Visibility = Visibility.Collapsed;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The pattern has no anchors, so the check passes when such a stamp appears anywhere
            // in the text. It tests digit counts only, so "2024-13-45 99:99:99" also passes.
            string pattern = @"\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}";

            if (Regex.Match(this.ucOrderTime.InputText, pattern).Success)
            {
                if (string.IsNullOrEmpty(this.ucPayAmount.tbInput.Text))
                {
                    var win = Window.GetWindow(this);
                    var popup = new CommonPopup("확인",
                        "결제금액 창이 공란일 수 없습니다.\n 다시 입력해주세요.")
                    {
                        Owner = win,
                    };
                    popup.ShowDialog();
                    return;
                }
                else
                {
                    int payAmount;
                    // int.TryParse rejects thousands separators and values outside the int range,
                    // so "1,000" or "3000000000" gets the same zero-amount message as "0".
                    // Negative numbers parse and pass this check.
                    if (!int.TryParse(this.ucPayAmount.tbInput.Text, out payAmount) || payAmount == 0)
                    {
                        var win = Window.GetWindow(this);
                        var popup = new CommonPopup("확인",
                            "결제금액이 0 일 수 없습니다.\n 다시 입력해주세요.")
                        {
                            Owner = win,
                        };
                        popup.ShowDialog();
                        return;
                    }
                }

                // Contact and address are required only for delivery; a pickup order may be saved
                // with both blank.
                if (rbdelivery.IsChecked.GetValueOrDefault())
                {
                    if (string.IsNullOrEmpty(this.ucCallNum.tbInput.Text))
                    {
                        var win = Window.GetWindow(this);
                        var popup = new CommonPopup("확인",
                            "배달 주문은\n 연락처 정보가 공란일 수 없습니다.\n 다시 입력해주세요.")
                        {
                            Owner = win,
                        };
                        popup.ShowDialog();
                        return;
                    }

                    if (string.IsNullOrEmpty(this.ucAddresss.tbInput.Text))
                    {
                        var win = Window.GetWindow(this);
                        var popup = new CommonPopup("확인",
                            "배달 주문은\n 주소 정보가 공란일 수 없습니다.\n 다시 입력해주세요.")
                        {
                            Owner = win,
                        };
                        popup.ShowDialog();
                        return;
                    }
                }

                // All values go to the page as raw text; only the delivery fee is normalised
                // below.
                var mainPage = this.DataContext as ExternOrderListPage;
                int tmpordertype = 0;
                string tmporderTime = this.ucOrderTime.tbInput.Text;
                string tmpcallnum = this.ucCallNum.tbInput.Text;
                string tmpaddress = this.ucAddresss.tbInput.Text;
                string tmpmemo = this.ucRequest.tbInput.Text;
                string tmppayamount = this.ucPayAmount.tbInput.Text;
                // Fixed product name, the same one the form shows in the product row.
                string tmpProductName = "배달상품";
                string tmpdeliverymamount = this.ucDeliveryAmount.tbInput.Text;
                // Only an exactly empty fee becomes "0"; whitespace or other text passes through
                // unchanged.
                if (tmpdeliverymamount == "")
                {
                    tmpdeliverymamount = "0";
                }

                // Order type coding is 1 for delivery and 0 for pickup; if neither button is
                // checked, the type stays 0. ExorderSetting reads the same coding back.
                if (rbdelivery.IsChecked.GetValueOrDefault())
                {
                    tmpordertype = 1;
                }
                else if (rbpickup.IsChecked.GetValueOrDefault())
                {
                    tmpordertype = 0;
                }

                // InsertExternOrder runs before AddAndRefresh, and SaveClicked is raised last, so
                // a listener that closes the popup does so after both page calls have returned.
                mainPage.InsertExternOrder(tmpordertype, tmporderTime, tmpcallnum, tmpaddress, tmpmemo, tmppayamount, tmpProductName, tmpdeliverymamount, "", "");
                mainPage.AddAndRefresh();

                SaveClicked?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                // A time that fails the pattern stops the save before any other check runs, with
                // an example of the expected layout.
                var win = Window.GetWindow(this);
                var popup = new CommonPopup("확인",
                    "날짜 형식이 맞지 않습니다.\n 시간 형식을 맞춰주세요.\n ex)2024-11-11 10:10:10")
                {
                    Owner = win,
                };
                popup.ShowDialog();
            }
        }

        /// <summary>
        /// Repeats btnSave_Click's checks and field gathering, but updates the stored order instead
        /// of inserting a new one and sends no product name.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            string pattern = @"\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}";

            if (Regex.Match(this.ucOrderTime.InputText, pattern).Success)
            {
                if (string.IsNullOrEmpty(this.ucPayAmount.tbInput.Text))
                {
                    var win = Window.GetWindow(this);
                    var popup = new CommonPopup("확인",
                        "결제금액 창이 공란일 수 없습니다.\n 다시 입력해주세요.")
                    {
                        Owner = win,
                    };
                    popup.ShowDialog();
                    return;
                }
                else
                {
                    int payAmount;
                    if (!int.TryParse(this.ucPayAmount.tbInput.Text, out payAmount) || payAmount == 0)
                    {
                        var win = Window.GetWindow(this);
                        var popup = new CommonPopup("확인",
                            "결제금액이 0 일 수 없습니다.\n 다시 입력해주세요.")
                        {
                            Owner = win,
                        };
                        popup.ShowDialog();
                        return;
                    }
                }

                if (rbdelivery.IsChecked.GetValueOrDefault())
                {
                    if (string.IsNullOrEmpty(this.ucCallNum.tbInput.Text))
                    {
                        var win = Window.GetWindow(this);
                        var popup = new CommonPopup("확인",
                            "배달 주문은\n 연락처 정보가 공란일 수 없습니다.\n 다시 입력해주세요.")
                        {
                            Owner = win,
                        };
                        popup.ShowDialog();
                        return;
                    }

                    if (string.IsNullOrEmpty(this.ucAddresss.tbInput.Text))
                    {
                        var win = Window.GetWindow(this);
                        var popup = new CommonPopup("확인",
                            "배달 주문은\n 주소 정보가 공란일 수 없습니다.\n 다시 입력해주세요.")
                        {
                            Owner = win,
                        };
                        popup.ShowDialog();
                        return;
                    }
                }

                var mainPage = this.DataContext as ExternOrderListPage;
                int tmpordertype = 0;
                string tmporderTime = this.ucOrderTime.tbInput.Text;
                string tmpcallnum = this.ucCallNum.tbInput.Text;
                string tmpaddress = this.ucAddresss.tbInput.Text;
                string tmpmemo = this.ucRequest.tbInput.Text;
                string tmppayamount = this.ucPayAmount.tbInput.Text;
                string tmpdeliverymamount = this.ucDeliveryAmount.tbInput.Text;
                if (tmpdeliverymamount == "")
                {
                    tmpdeliverymamount = "0";
                }

                if (rbdelivery.IsChecked.GetValueOrDefault())
                {
                    tmpordertype = 1;
                }
                else if (rbpickup.IsChecked.GetValueOrDefault())
                {
                    tmpordertype = 0;
                }

                // SelectedExternOrder identifies the row to update; after the parameterless
                // constructor it is null.
                mainPage.UpdateExternOrder(this.SelectedExternOrder, tmpordertype, tmporderTime, tmpcallnum , tmpaddress, tmpmemo, tmppayamount, tmpdeliverymamount);
                mainPage.AddAndRefresh();

                SaveClicked?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                var win = Window.GetWindow(this);
                var popup = new CommonPopup("확인",
                    "날짜 형식이 맞지 않습니다.\n 시간 형식을 맞춰주세요.\n ex)2024-11-11 10:10:10")
                {
                    Owner = win,
                };
                popup.ShowDialog();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel only notifies the owner; fields and page data are left as they are.
            this.CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        #region Add Setting

        /// <summary>
        /// Sets the inner inputs through InputText, unlike the Loaded handler, which writes
        /// tbInput.Text.
        /// </summary>
        public void DefaultSetting()
        {
            this.IsRegisterMode = true;
            this.Delivery = true;
            this.PickUp = false;
            this.rbdelivery.IsChecked = true;
            this.rbpickup.IsChecked = false;
            this.ucOrderTime.InputText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            this.ucitemproductitem.txt_product.Text = "배달상품";
            this.ucitemproductitem.txt_cost.Text = "0";
            this.ucitemproductitem.txt_count.Text = "1";
            this.ucitemproductitem.txt_total.Text = "0";
            this.ucTotal.InputText = "0";
        }
        #endregion

        #region Edit Setting
        /// <summary>
        /// An Ordertype of 0 selects pickup and any other value selects delivery. The stored pay
        /// amount fills the cost, the line total and the overall total, with a count fixed at 1.
        /// </summary>
        public void ExorderSetting(int seq, ExternOrder exorderItem)
        {
            this.IsRegisterMode = false;
            if (exorderItem.Ordertype == 0)
            {
                this.Delivery = false;
                this.PickUp = true;
                this.rbdelivery.IsChecked = false;
                this.rbpickup.IsChecked = true;
            }
            else
            {
                this.Delivery = true;
                this.PickUp = false;
                this.rbdelivery.IsChecked = true;
                this.rbpickup.IsChecked = false;
            }
            this.SelectedExternOrder = exorderItem;
            this.ucOrderTime.InputText = exorderItem.Ordertime;
            this.ucCallNum.InputText = exorderItem.Callnum;
            this.ucAddresss.InputText = exorderItem.Address;
            this.ucRequest.InputText = exorderItem.Requestmemo;
            this.ucPayAmount.InputText = exorderItem.Payamount;
            this.ucDeliveryAmount.InputText = exorderItem.Deliveryamount;
            this.ucTotal.InputText  = exorderItem.Payamount;
            this.ucitemproductitem.txt_product.Text = exorderItem.Products;
            this.ucitemproductitem.txt_cost.Text = exorderItem.Payamount;
            this.ucitemproductitem.txt_count.Text = "1";
            this.ucitemproductitem.txt_total.Text = exorderItem.Payamount;
        }
        #endregion

        /// <summary>
        /// Runs before the TextBox accepts the typed text, so the new value is rebuilt as current
        /// text plus e.Text. This assumes the caret is at the end. For example, "1234" plus "5"
        /// gives 12345, which shows as "12,345" in cost, line total and total.
        /// </summary>
        private void ucPayAmount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string pattern = @"^[0-9]+$";

            if (Regex.IsMatch(e.Text, pattern))
            {
                string resultAmountstr = this.ucPayAmount.tbInput.Text + e.Text;
                int resultAmounint = 0;
                // If the combined digits exceed the int range, TryParse leaves 0.
                int.TryParse(resultAmountstr,out resultAmounint);

                // The "#,#" custom format prints nothing for 0, so a zero value shows as an empty
                // field rather than "0".
                this.ucitemproductitem.txt_cost.Text= string.Format(string.Format("{0:#,#}", resultAmounint));
                this.ucitemproductitem.txt_total.Text = string.Format(string.Format("{0:#,#}", resultAmounint));
                this.ucTotal.tbInput.Text = string.Format(string.Format("{0:#,#}", resultAmounint));
            }
            else
            {
                // Marking the input handled drops any non-digit before it reaches the field.
                e.Handled = true;
                return;
            }
        }
        private void ucDeliveryAmount_PreviewTextInput(object sender,TextCompositionEventArgs e)
        {
            // The pattern checks only the first character of the incoming text.
            string pattern = @"^[0-9]";

            if (!Regex.IsMatch(e.Text, pattern))
            {
                e.Handled = true;
            }
        }
        private void ucCallNum_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same first-character digit filter as the delivery fee, so the contact field accepts
            // only digit-led input.
            string pattern = @"^[0-9]";

            if (!Regex.IsMatch(e.Text, pattern))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Backspace removes the last character before the TextBox applies the key, so the mirrored
        /// value is recomputed here from the text without its final character. For example, "1234"
        /// becomes 123; a single digit becomes empty, which parses to 0 and shows as an empty
        /// field.
        /// </summary>
        private void ucPayAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                if (this.ucPayAmount.tbInput.Text.Length > 0)
                {
                    string resultAmountstr = this.ucPayAmount.tbInput.Text;
                    string tmpStr = resultAmountstr.Substring(0, resultAmountstr.Length - 1);
                    int resultAmounint = 0;
                    int.TryParse(tmpStr, out resultAmounint);

                    this.ucitemproductitem.txt_cost.Text = string.Format(string.Format("{0:#,#}", resultAmounint));
                    this.ucitemproductitem.txt_total.Text = string.Format(string.Format("{0:#,#}", resultAmounint));
                    this.ucTotal.tbInput.Text = string.Format(string.Format("{0:#,#}", resultAmounint));
                }
            }
            else if(e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }
    }
}
