/*
 * Supplies fixed sample data for the sales screens. Each of the four classes fills an
 * ObservableCollection of rows in its constructor and exposes it through public properties. Each
 * static Instance property builds a new object on every read, so nothing is cached or shared
 * between reads. SalesListDesignModel also serializes its option rows to JSON text stored on one
 * sales line, and points its source and target table data at one shared collection. None of the
 * classes implement change notification for their own properties, so bindings can observe only
 * edits made inside the collections.
 */
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Popups;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Veldevel.Views.Item.Sales
{
    /// <summary>
    /// Six receipt rows numbered 1 to 6. Row 3 is card-only at 99999 and the others are cash-only
    /// at 25000. Rows 2 and 5 carry non-empty Status text while the rest leave it empty, so both
    /// cases show up.
    /// </summary>
    public class ReceiptListDesignModel
    {
        /// <summary>
        /// This expression-bodied getter runs the constructor again on each access, so two reads of
        /// Instance give two separate objects with separate lists.
        /// </summary>
        public static ReceiptListDesignModel Instance => new ReceiptListDesignModel();
        public ObservableCollection<ReceiptModel> ReceiptList { get; set; }
        public ReceiptListDesignModel()
        {
            // Every row reuses the same ReceiptNo and Discount 0, so only Seq and PosName tell the
            // rows apart.
            ReceiptList = new ObservableCollection<ReceiptModel>
            {
                new ReceiptModel()
                {
                    Seq = 1,
                    PosName = "11111",
                    ReceiptNo = "123456",
                    Cash = 25000,
                    Card = 0,
                    Discount = 0,
                    Status = "",
                },
                new ReceiptModel()
                {
                    Seq = 2,
                    PosName = "22222" ,
                    ReceiptNo = "123456",
                    Cash = 25000,
                    Card = 0,
                    Discount = 0,
                    Status = "현금영수증",
                },
                new ReceiptModel()
                {
                    Seq = 3,
                    PosName = "33333" ,
                    ReceiptNo = "123456",
                    Cash = 0,
                    Card = 99999,
                    Discount = 0,
                    Status = "",
                },
                new ReceiptModel()
                {
                    Seq = 4,
                    PosName = "44444" ,
                    ReceiptNo = "123456",
                    Cash = 25000,
                    Card = 0,
                    Discount = 0,
                    Status = "",
                },
                new ReceiptModel()
                {
                    Seq = 5,
                    PosName = "55555" ,
                    ReceiptNo = "123456",
                    Cash = 25000,
                    Card = 0,
                    Discount = 0,
                    Status = "반품",
                },
                new ReceiptModel()
                {
                    Seq = 6,
                    PosName = "66666" ,
                    ReceiptNo = "123456",
                    Cash = 25000,
                    Card = 0,
                    Discount = 0,
                    Status = "",
                },
            };
        }
    }

    /// <summary>
    /// Six order rows, each with OrderPrice 25000 and ReceivedPrice 0, and a unique OrderCode on
    /// each row.
    /// </summary>
    public class KeepOrderDesignModel
    {
        /// <summary>
        /// Like the other Instance properties, this returns a freshly built object on every read.
        /// </summary>
        public static KeepOrderDesignModel Instance => new KeepOrderDesignModel();
        public ObservableCollection<KeepOrderModel> KeepOrderList { get; set; }
        public KeepOrderDesignModel()
        {
            // OrderDate is assigned as text rather than a date value, and only the last row's time
            // differs from the rest.
            KeepOrderList = new ObservableCollection<KeepOrderModel>
            {
                new KeepOrderModel()
                {
                    Seq = 1,
                    OrderCode = "11111",
                    OrderDate ="2023-05-10 10:25",
                    OrderPrice = 25000,
                    ReceivedPrice = 0,
                },
                new KeepOrderModel()
                {
                    Seq = 2,
                    OrderCode = "22222",
                    OrderDate ="2023-05-10 10:25",
                    OrderPrice = 25000,
                    ReceivedPrice = 0,
                },
                new KeepOrderModel()
                {
                    Seq = 3,
                    OrderCode = "33333",
                    OrderDate ="2023-05-10 10:25",
                    OrderPrice = 25000,
                    ReceivedPrice = 0,
                },
                new KeepOrderModel()
                {
                    Seq = 4,
                    OrderCode = "44444",
                    OrderDate ="2023-05-10 10:25",
                    OrderPrice = 25000,
                    ReceivedPrice = 0,
                },
                new KeepOrderModel()
                {
                    Seq = 5,
                    OrderCode = "55555",
                    OrderDate ="2023-05-10 10:25",
                    OrderPrice = 25000,
                    ReceivedPrice = 0,
                },
                new KeepOrderModel()
                {
                    Seq = 6,
                    OrderCode = "66666",
                    OrderDate ="2023-05-10 10:05",
                    OrderPrice = 25000,
                    ReceivedPrice = 0,
                },
                
            };
        }
    }

    /// <summary>
    /// Six summary rows numbered "0001" to "0006", and ReceiptNo is text, so the leading zeros
    /// survive. Row 3 is card-only at 99999 and the others are cash-only at 25000. ETCOther and
    /// Status stay zero and empty throughout.
    /// </summary>
    public class ReceiptSummaryDesignModel
    {
        public static ReceiptSummaryDesignModel Instance => new ReceiptSummaryDesignModel();
        public ObservableCollection<ReceiptSummaryModel> ReceiptSummaryList { get; set; }
        public ReceiptSummaryDesignModel()
        {
            ReceiptSummaryList = new ObservableCollection<ReceiptSummaryModel>
            {
                new ReceiptSummaryModel()
                {
                    Seq = 1,
                    ReceiptNo = "0001",
                    Cash = 25000,
                    Card = 0,
                    ETCOther = 0,
                    Status = "",
                },
                new ReceiptSummaryModel()
                {
                    Seq = 2,
                    ReceiptNo = "0002",
                    Cash = 25000,
                    Card = 0,
                    ETCOther=0,
                    Status = "",
                },
                new ReceiptSummaryModel()
                {
                    Seq = 3,
                    ReceiptNo = "0003",
                    Cash = 0,
                    Card = 99999,
                    ETCOther=0,
                    Status = "",
                },
                new ReceiptSummaryModel()
                {
                    Seq = 4,
                    ReceiptNo = "0004",
                    Cash = 25000,
                    Card = 0,
                    ETCOther=0,
                    Status = "",
                },
                new ReceiptSummaryModel()
                {
                    Seq = 5,
                    ReceiptNo = "0005",
                    Cash = 25000,
                    Card = 0,
                    ETCOther=0,
                    Status = "",
                },
                new ReceiptSummaryModel()
                {
                    Seq = 6,
                    ReceiptNo = "0006",
                    Cash = 25000,
                    Card = 0,
                    ETCOther=0,
                    Status = "",
                },
            };
        }
    }

    /// <summary>
    /// Sample order lines for a table, plus an option list attached to the first line and the data
    /// for a source side and a target side.
    /// </summary>
    public class SalesListDesignModel
    {
        public static SalesListDesignModel Instance => new SalesListDesignModel();
        public ObservableCollection<OrderMenuModel> SalesList { get; set; }
        public ObservableCollection<OrderMenuModel> SelectedOptionList1 { get; set; }
        /// <summary>
        /// After construction, SourceTableInfo and TargetTableInfo are two distinct objects whose
        /// SalesList is the same collection instance.
        /// </summary>
        public TableInfo SourceTableInfo { get; set; }
        public TableInfo TargetTableInfo { get; set; }
        public ObservableCollection<OrderMenuModel> SourceSalesList { get; set; }
        public ObservableCollection<OrderMenuModel> TargetSalesList { get; set; }

        public SalesListDesignModel()
        {
            // In these option rows Price equals Cost times Quantity: 8300 × 1 = 8300 and 12000 × 2
            // = 24000.
            SelectedOptionList1 = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel()
                {
                    ItemName = "옵션1",
                    Cost = 8300,
                    Price = 8300,
                    Quantity = 1,
                    Discount = 0,
                    Remark = "",
                },
                new OrderMenuModel()
                {
                    ItemName = "옵션2",
                    Cost = 12000,
                    Price = 24000,
                    Quantity = 2,
                    Discount = 0,
                    Remark = "",
                },
            };

            // The list is serialized once, before SalesList exists, and the first sales line
            // stores the JSON as a plain string, so later changes to SelectedOptionList1 do not
            // reach it.
            string serializedList = JsonConvert.SerializeObject(SelectedOptionList1);
            // Eight lines, where Price again equals Cost × Quantity, for example 10000 × 2 =
            // 20000. The row whose name starts with "> " is an option line with zero cost, price
            // and quantity and a non-empty Remark, listed right after the ICE drink line. Only the
            // first line carries a SelectedOptionList.
            SalesList = new ObservableCollection<OrderMenuModel>
            {
                new OrderMenuModel()
                {
                    ItemName = "제철 야채 모둠",
                    Cost = 8300,
                    Price = 8300,
                    Quantity = 1,
                    Discount = 0,
                    Remark = "",
                    SelectedOptionList = serializedList
                },
                new OrderMenuModel()
                {
                    ItemName = "한방 삼계탕",
                    Cost = 12000,
                    Price = 24000,
                    Quantity = 2,
                    Discount = 0,
                    Remark = "",
                },
                new OrderMenuModel()
                {
                    ItemName = "해물 파전",
                    Cost = 10000,
                    Price = 20000,
                    Quantity = 2,
                    Discount = 0,
                    Remark = "",
                },
 
                new OrderMenuModel()
                {
                    ItemName = "ICE 아메리카노",
                    Cost = 1500,
                    Price = 1500,
                    Quantity = 1,
                    Discount = 0,
                    Remark = "",
                },
                new OrderMenuModel()
                {
                    ItemName = "> 작은 얼음",
                    Cost = 0,
                    Price = 0,
                    Quantity = 0,
                    Discount = 0,
                    Remark = "옵션",
                },
                new OrderMenuModel()
                {
                    ItemName = "HOT 아메리카노",
                    Cost = 1500,
                    Price = 1500,
                    Quantity = 1,
                    Discount = 0,
                    Remark = "",
                },
                new OrderMenuModel()
                {
                    ItemName = "카페라떼",
                    Cost = 2500,
                    Price = 2500,
                    Quantity = 1,
                    Discount = 0,
                    Remark = "",
                },
                new OrderMenuModel()
                {
                    ItemName = "모카",
                    Cost = 2500,
                    Price = 2500,
                    Quantity = 1,
                    Discount = 0,
                    Remark = "",
                },
            };
            // Both TableInfo objects receive the same SalesList reference, so the source and
            // target sides show identical rows.
            SourceTableInfo = new TableInfo();
            SourceTableInfo.SalesList = SalesList;
            TargetTableInfo = new TableInfo();
            TargetTableInfo.SalesList = SalesList;
            SourceSalesList = new ObservableCollection<OrderMenuModel>();
            TargetSalesList = new ObservableCollection<OrderMenuModel>();
            // Both properties end up referring to SalesList itself rather than to copies, so
            // adding or removing a row through any of the three shows up in all of them.
            SourceSalesList = SalesList;
            TargetSalesList = SalesList;
        }
    }
}
