/*
 * Edits the print layout rows (PrintForm) for the form type chosen in cbPrintFormType. Rows loaded
 * through DaoPrintForm become SettingBodyModel objects whose integer flags are shown as booleans
 * and whose font size becomes one of four exclusive flags. Detail types 5, 6 and 7 each go to
 * their own collection; every other type goes to the main list. Saving converts each model back
 * and writes it. PosMain then rebuilds its print form settings, the forms are uploaded, and a
 * confirmation is shown. The control is its own DataContext, so XAML binds directly to these
 * collections.
 */
using Veldevel.Database;
using Veldevel.Database.Dao;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel.Config;
using Veldevel.Views.Popups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Veldevel.Views.Pages.Configs
{
    /// <summary>
    /// UCPrintBodySetting.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class UCPrintBodySetting : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        string _selectedname;
        /// /////////////////////////////////////
        /// variables
        ///

        public string SelectedName
        {
            get { return _selectedname; }
            set
            {
                _selectedname = value;
                OnPropertyChanged(nameof(SelectedName));

            }
        }

        /// <summary>
        /// Rows whose detail type is anything other than 5, 6 or 7.
        /// </summary>
        private ObservableCollection<SettingBodyModel> _printbodysettingitemlist;
        public ObservableCollection<SettingBodyModel> PrintBodySettingItemList
        {
            get { return _printbodysettingitemlist; }
            set
            {
                _printbodysettingitemlist = value;
                OnPropertyChanged(nameof(PrintBodySettingItemList));
            }
        }

        /// <summary>
        /// Holds the detail type 5 row. Saving writes only the first item of this collection.
        /// </summary>
        private ObservableCollection<SettingBodyModel> _printcustomeritem;
        public ObservableCollection<SettingBodyModel> PrintCustomerItem
        {
            get { return _printcustomeritem; }
            set
            {
                _printcustomeritem = value;
                OnPropertyChanged(nameof(PrintCustomerItem));
            }
        }

        /// <summary>
        /// Holds the detail type 6 row. Saving writes only its first item, always with font size 0.
        /// </summary>
        private ObservableCollection<SettingBodyModel> _printvanitem;
        public ObservableCollection<SettingBodyModel> PrintVANItem
        {
            get { return _printvanitem; }
            set
            {
                _printvanitem = value;
                OnPropertyChanged(nameof(PrintVANItem));
            }
        }

        /// <summary>
        /// Holds the detail type 7 row. Saving writes only its first item, always with font size 0.
        /// </summary>
        private ObservableCollection<SettingBodyModel> _printkeepitem;
        public ObservableCollection<SettingBodyModel> PrintKeppReceiptItem
        {
            get { return _printkeepitem; }
            set
            {
                _printkeepitem = value;
                OnPropertyChanged(nameof(PrintKeppReceiptItem));
            }
        }



        private List<PrintForm>? printforms;

        /// <summary>
        /// Field initializers run before the constructor body, so the DAO is already set when
        /// InitializeComponent raises the first SelectionChanged.
        /// </summary>
        private DaoPrintForm temp = SQLite.Instance().DaoPrintForm;
        public UCPrintBodySetting()
        {
            InitializeComponent();
            // Binds the XAML to this control's own properties.
            this.DataContext = this;
            Loaded += UCPrintBodySetting_Loaded;
        }

        private void UCPrintBodySetting_Loaded(object sender, RoutedEventArgs e)
        {


            // Builds the rows for whatever form type the combo box shows when the control is
            // loaded.
            MakePrintBodySettingItems();
        }
        /// <summary>
        /// 인쇄양식에 들어갈 아이템 리스트생성
        /// </summary>
        public void MakePrintBodySettingItems()
        {

            // Each collection is cleared and then replaced by a new instance. The setters raise
            // PropertyChanged, so the bound lists switch to the new collections.
            if (PrintBodySettingItemList != null)
            {
                PrintBodySettingItemList.Clear();
            }
            this.PrintBodySettingItemList = new ObservableCollection<SettingBodyModel>();

            if (PrintCustomerItem != null)
            {
                PrintCustomerItem.Clear();
            }
            this.PrintCustomerItem = new ObservableCollection<SettingBodyModel>();

            if (PrintVANItem != null)
            {
                PrintVANItem.Clear();
            }
            this.PrintVANItem = new ObservableCollection<SettingBodyModel>();

            if (PrintKeppReceiptItem != null)
            {
                PrintKeppReceiptItem.Clear();
            }
            this.PrintKeppReceiptItem = new ObservableCollection<SettingBodyModel>();


            if (temp != null)
            {
                // The combo box index is passed to the DAO as the print form type.
                List<PrintForm> printitems = temp.GetPrintFormsInfo(cbPrintFormType.SelectedIndex);
                if (printitems != null && printitems.Count > 0)
                {
                    foreach (PrintForm printform in printitems)
                    {

                        // A font size of 0 to 3 sets exactly one of Normal, DoubleWidth,
                        // DoubleHeight or DoubleWidthHeight; for example, 2 sets only
                        // DoubleHeight. Any other value leaves all four false.
                        SettingBodyModel printitem = new SettingBodyModel()
                        {
                            Printformseq = printform.Printformseq,
                            Printformtype = printform.Printformtype,
                            PrintformtypeVisibility = PrintformtypeInttoVisibility(printform.Printformtype),
                            Printformdetailtype = printform.Printformdetailtype,
                            PrintformdetailtypeText = PrintformdetailtypeText(printform.Printformdetailtype),
                            Useflag = printform.Useflag == 1 ? true : false,
                            Boldflag = printform.Boldflag == 1 ? true : false,
                            Normal = printform.Fontsize == 0 ? true : false,
                            DoubleWidth = printform.Fontsize == 1 ? true : false,
                            DoubleHeight = printform.Fontsize == 2 ? true : false,
                            DoubleWidthHeight = printform.Fontsize == 3 ? true : false,

                        };
                        // Routes each row by detail type: 5, 6 and 7 go to their own lists and
                        // everything else goes to the main list.
                        if (printitem.Printformdetailtype == 5)
                        {
                            PrintCustomerItem.Add(printitem);
                        }
                        else if (printitem.Printformdetailtype == 6)
                        {
                            PrintVANItem.Add(printitem);
                        }
                        else if (printitem.Printformdetailtype == 7)
                        {
                            PrintKeppReceiptItem.Add(printitem);
                        }
                        else
                        {
                            PrintBodySettingItemList.Add(printitem);
                        }
                    }

                }
            }


        }


        /// <summary>
        /// Save handler. Every main-list row and the first item of each special list are written
        /// back through UpdatePrintFormData, matched by Printformseq.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            //SaveButton

            if (this.printforms != null)
            {
                printforms.Clear();
            }
            this.printforms = new List<PrintForm>();


            if (temp != null)
            {
                foreach (SettingBodyModel printitem in PrintBodySettingItemList)
                {
                    // Font size comes from the first true flag, in the order Normal, DoubleWidth,
                    // DoubleHeight, DoubleWidthHeight. For example, DoubleWidth alone gives 1. If
                    // no flag is true, the value stays 0.
                    var fontsize = 0;
                    if (printitem.Normal)
                    {
                        fontsize = 0;
                    }
                    else if (printitem.DoubleWidth)
                    {
                        fontsize = 1;
                    }
                    else if (printitem.DoubleHeight)
                    {
                        fontsize = 2;
                    }
                    else if (printitem.DoubleWidthHeight)
                    {
                        fontsize = 3;
                    }

                    PrintForm printform = new PrintForm()
                    {
                        Printformseq = printitem.Printformseq,
                        Printformtype = printitem.Printformtype,
                        Printformdetailtype = printitem.Printformdetailtype,
                        Useflag = printitem.Useflag == true ? 1 : 0,
                        Boldflag = printitem.Boldflag == true ? 1 : 0,
                        Fontsize = fontsize
                    };
                    temp.UpdatePrintFormData(printform);

                }

                // Only the first item is written; in this list the font size flags are converted
                // the same way as in the main list.
                if (PrintCustomerItem.Count > 0)
                {
                    SettingBodyModel printitem = PrintCustomerItem.FirstOrDefault();
                    var fontsize = 0;
                    if (printitem.Normal)
                    {
                        fontsize = 0;
                    }
                    else if (printitem.DoubleWidth)
                    {
                        fontsize = 1;
                    }
                    else if (printitem.DoubleHeight)
                    {
                        fontsize = 2;
                    }
                    else if (printitem.DoubleWidthHeight)
                    {
                        fontsize = 3;
                    }

                    PrintForm printform = new PrintForm()
                    {
                        Printformseq = printitem.Printformseq,
                        Printformtype = printitem.Printformtype,
                        Printformdetailtype = printitem.Printformdetailtype,
                        Useflag = printitem.Useflag == true ? 1 : 0,
                        Boldflag = printitem.Boldflag == true ? 1 : 0,
                        Fontsize = fontsize
                    };
                    temp.UpdatePrintFormData(printform);
                }

                if (PrintVANItem.Count > 0)
                {
                    SettingBodyModel printitem = PrintVANItem.FirstOrDefault();

                    // The VAN row always stores font size 0, whatever its flags show.
                    PrintForm printform = new PrintForm()
                    {
                        Printformseq = printitem.Printformseq,
                        Printformtype = printitem.Printformtype,
                        Printformdetailtype = printitem.Printformdetailtype,
                        Useflag = printitem.Useflag == true ? 1 : 0,
                        Boldflag = printitem.Boldflag == true ? 1 : 0,
                        Fontsize = 0
                    };
                    temp.UpdatePrintFormData(printform);
                }

                if (PrintKeppReceiptItem.Count > 0)
                {
                    SettingBodyModel printitem = PrintKeppReceiptItem.FirstOrDefault();

                    // The keep receipt row also always stores font size 0.
                    PrintForm printform = new PrintForm()
                    {
                        Printformseq = printitem.Printformseq,
                        Printformtype = printitem.Printformtype,
                        Printformdetailtype = printitem.Printformdetailtype,
                        Useflag = printitem.Useflag == true ? 1 : 0,
                        Boldflag = printitem.Boldflag == true ? 1 : 0,
                        Fontsize = 0
                    };
                    temp.UpdatePrintFormData(printform);
                }
                // Runs only after every row is written, so PosMain's settings and the upload both
                // follow the database update.
                PosMain.Instance().PrintformListSetting();
                ServerAPIHandler.UploadPOSPrintForm();
                // A failure while showing the confirmation is only logged, because the writes and
                // the upload have already happened.
                try
                {
                    Window window = Window.GetWindow(this);
                    CommonPopup commonPopup = new CommonPopup("출력물 양식", "저장되었습니다.");
                    commonPopup.Owner = window;
                    commonPopup.ShowDialog();
                }
                catch (Exception _e)
                {
                    global::EVTELIN.Common.Utility.Util.consoleLog(_e.ToString());
                };
            }
        }




        /// <summary>
        /// Index 0 shows the three special receipt lists; any other index hides them. Hidden keeps
        /// their layout space. The null checks cover the event firing before those named elements
        /// exist, as can happen while the XAML is still loading. The rows are then rebuilt for the
        /// new type.
        /// </summary>
        private void cbPrintFormType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (PrintBodySettingItemList != null)
            {
                PrintBodySettingItemList.Clear();
            }
            if (cbPrintFormType.SelectedIndex == 0)
            {
                if (lbPrintCustomerReceipt != null)
                {
                    lbPrintCustomerReceipt.Visibility = Visibility.Visible;
                }
                if (lbPrintVANReceipt != null)
                {
                    lbPrintVANReceipt.Visibility = Visibility.Visible;
                }
                if (lbPrintKeepReceipt != null)
                {
                    lbPrintKeepReceipt.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (lbPrintCustomerReceipt != null)
                {
                    lbPrintCustomerReceipt.Visibility = Visibility.Hidden;
                }
                if (lbPrintVANReceipt != null)
                {
                    lbPrintVANReceipt.Visibility = Visibility.Hidden;
                }
                if (lbPrintKeepReceipt != null)
                {
                    lbPrintKeepReceipt.Visibility = Visibility.Hidden;
                }
            }
            MakePrintBodySettingItems();
        }

        //출력문 아이템 이름가져오기
        public string PrintformdetailtypeText(int printformdetailtype)
        {
            // Maps detail types 0 to 7 to display labels. Any other value falls back to the same
            // label as type 0.
            string printformdetailtypetext = "상품내역";

            switch (printformdetailtype)
            {
                case 0:
                    printformdetailtypetext = "상품내역";
                    break;
                case 1:
                    printformdetailtypetext = "주문정보";
                    break;
                case 2:
                    printformdetailtypetext = "테이블번호";
                    break;
                case 3:
                    printformdetailtypetext = "주방요청사항";
                    break;
                case 4:
                    printformdetailtypetext = "원산지표시";
                    break;
                case 5:
                    printformdetailtypetext = "고객용 영수증";
                    break;
                case 6:
                    printformdetailtypetext = "신용카드 전표";
                    break;
                case 7:
                    printformdetailtypetext = "신용카드 보관용";
                    break;
            }

            return printformdetailtypetext;

        }

        /// <summary>
        /// Called with the row's Printformtype. Only 1 hides the element; 0 and every other value
        /// leave it visible.
        /// </summary>
        public Visibility PrintformtypeInttoVisibility(int printformdetailtype)
        {
            Visibility visible = Visibility.Visible;


            switch (printformdetailtype)
            {
                case 0:
                    visible = Visibility.Visible;

                    break;
                case 1:
                    visible = Visibility.Hidden;

                    break;
                default:
                    visible = Visibility.Visible;

                    break;

            }
            return visible;

        }
    }

}
