/*
 * Turns an external order into local records and reverses one when it is cancelled. Rows go to the
 * SQLite store through the DAO calls, the receipt print handler gets the print data, and changed
 * orders are uploaded to the server. A new order comes in through MakeTellezaOrderData:
 * CallMakeEvdanorOrderData creates or updates plusorder, and then print rows, products, options
 * and option details are inserted from the sales list. A cancellation goes through
 * MakeMinusTellezaOrderData: the stored rows of the origin order are loaded by order code and
 * copied with negated amounts under a new minusorder. All flows share the instance properties,
 * which ClearDataObjects or ClearMinusDataObjects reset afterwards, so an instance carries one
 * order at a time; the Temp methods build print rows only in memory.
 */
using LiveCharts;
using Microsoft.Win32;
using Veldevel.Common;
using Veldevel.Database;
using Veldevel.Database.Model;
using Veldevel.ServerAPI;
using Veldevel.ViewModel;
using Veldevel.ViewModel.Sales;
using Veldevel.Views.Pages;
using Newtonsoft.Json;
using EVTELIN.Common.Utility;
using EVTELIN.Dto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;

namespace Veldevel.ViewModel
{
    public class OrderDataHandleModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Uses the null-conditional invoke, so raising a notification with no subscribers does
        /// nothing; the auto-properties below do not call it themselves.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Decides whether ClearDataObjects and ClearMinusDataObjects upload before resetting.
        /// MakeTellezaOrderData and MakeMinusPrint set it to true, and both clear methods set it
        /// back to false.
        /// </summary>
        public bool isnormal { get; set; }
        /// <summary>
        /// The positive order being built. Null means no row exists yet, and
        /// CallMakeEvdanorOrderData uses that to choose between insert and update.
        /// </summary>
        public Order plusorder { get; set; }       
        public TableInfo SelectTableInfo { get; set; }
        /// <summary>
        /// This list and the four below stay null until their first row is added, and both clear
        /// methods set them back to null.
        /// </summary>
        public List<OrderPayment> OrderPaymentitems { get; set; }
        public List<OrderPrintRow> OrderPrintRowitems { get; set; }
        public List<OrderProduct> OrderProductitems { get; set; }
        public List<OrderOption> Orderoptionitems { get; set; }
        public List<OrderOptionDetail> Orderoptiondetailitems { get; set; }
        public string strTemp { get; set; } = string.Empty;
        /////////////////////////////////////////////////////////////////////////////////////////
        //취소용
        public Order originorder { get; set; }
        /// <summary>
        /// The negated copy of originorder, created by CallMakeMinusOrderRow. It carries Status 0
        /// and keeps the origin's key in Originorderseq.
        /// </summary>
        public Order minusorder { get; set; }
        /// <summary>
        /// These five lists hold the origin order's stored rows, loaded by its Ordercode in
        /// MakeMinusTellezaOrderData. Neither clear method resets them.
        /// </summary>
        public List<OrderPayment> orderPaymentsOrdercode { get; set; }
        public List<OrderPrintRow> orderPrintRowOrdercode { get; set; }
        public List<OrderProduct> orderProductsOrdercode { get; set; }
        public List<OrderOption> orderOptionOrdercode { get; set; }
        public List<OrderOptionDetail> orderOptionDetailOrdercode { get; set; }
        /// <summary>
        /// These five lists hold the negated rows inserted for minusorder. MakeMisnuOrderSubDataAll
        /// returns early while OrderMinusPrintRowitems still has rows.
        /// </summary>
        public List<OrderPayment> OrderMinusPaymentitems { get; set; }
        public List<OrderPrintRow> OrderMinusPrintRowitems { get; set; }
        public List<OrderProduct> OrderMinusProductitems { get; set; }
        public List<OrderOption> OrderMinusOptionitems { get; set; }
        public List<OrderOptionDetail> OrderMinusOptiondetailitems { get; set; }
        /// <summary>
        /// MakeTellezaOrderData replaces this with the caller's collection, and both
        /// MakeOrderSubDataAll and CallInsertOrUpdateOrderPrintRowList iterate it. Only
        /// ClearDataObjects resets it to an empty collection.
        /// </summary>
        ObservableCollection<OrderMenuModel> SalesList = new ObservableCollection<OrderMenuModel>();
        /// <summary>
        /// Orders queued for UploadPOSOrderPart. MakeTellezaOrderData adds the plus order;
        /// MakeMinusPrint adds the origin order and then the minus order.
        /// </summary>
        public List<Order> ChangedOrderListForUpload { get; set; } = new List<Order>();
        /// <summary>
        /// Maps an option item ID to its option group name. On a repeated ID the first name stays,
        /// and neither clear method empties the map, so entries build up across orders.
        /// </summary>
        public Dictionary<int, string> orderoptionstring { get; set; } = new Dictionary<int, string>();
        /////////////////////////////////////////////////////////////////////////////////////////
        public OrderDataHandleModel()
        {

        }
        /// <summary>
        /// Records an incoming paid order. It returns at once if a stored order already has this
        /// OrderSeq as its Payorderseq, so a repeated delivery of the same order adds nothing.
        /// Otherwise it creates the order row, queues it for upload and builds a type-6 payment. It
        /// then prints and saves through CallPrintFuctionAll when the table has a nonzero TableSeq,
        /// or inserts the rows without printing when TableSeq is 0.
        /// </summary>
        public void MakeTellezaOrderData(ObservableCollection<OrderMenuModel> saleslist, TableInfo tableInfo
            ,MenuOrder menuOrder)
        {
            // Exceptions are logged and reported through App.CallSentryMessageSend, not rethrown,
            // so the caller never sees a failure.
            try
            {
                List<Order> originorders = Veldevel.Database.SQLite.Instance().DaoOrder.GetOrderDataUsingPayorderseq(menuOrder.OrderSeq, 1);
                if(originorders != null && originorders.Count > 0)
                {
                    return;
                }
                isnormal = true;
                SalesList = (ObservableCollection<OrderMenuModel>)saleslist;
                SelectTableInfo = tableInfo;

                // ToTalPrice becomes Ordertotalprice, OrderSeq becomes Payorderseq and ToOwner
                // becomes Deliveryrequest on the order row.
                CallMakeEvdanorOrderData(menuOrder.ToTalPrice, menuOrder.OrderSeq, menuOrder.ToOwner);
                // Added once the row has its Orderseq; the upload itself happens in
                // ClearDataObjects.
                ChangedOrderListForUpload.Add(plusorder);
                string userno = PosMain.Instance()._currentUserInfo.Userno;
                string username = PosMain.Instance()._currentUserInfo.Name;
                string confirmno = "";
                // A null or empty approval number or date is stored as an empty string.
                if (!String.IsNullOrEmpty(menuOrder.ApprovalNo))
                {
                    confirmno = menuOrder.ApprovalNo;
                }
                string confirmdate = "";
                if (!String.IsNullOrEmpty(menuOrder.ApprovalDate))
                {
                    confirmdate = menuOrder.ApprovalDate;
                }
                // The payment price is OrderPrice, while the order row above got ToTalPrice. Both
                // Cardname and Payorderseq take the external OrderSeq, and ChangeEmptytoZero turns
                // an empty installment into zero. The payment is only added to the list here.
                OrderPayment paymentitem6 = new OrderPayment
                {
                    Orderseq = plusorder.Orderseq,
                    Ordercode = plusorder.Ordercode,
                    Paymenttype = 6,
                    Paymentstring = "",
                    Paymentprice = menuOrder.OrderPrice,
                    Paymentinstallment = CommonUtil.ChangeEmptytoZero(menuOrder.Installment),
                    Paymentconfirmno = confirmno,
                    Paymentconfirmdate = confirmdate,
                    Getprice = 0,
                    Originconfirmno = "",
                    Originconfirmdate = "",
                    Confirmuserno = userno,
                    Confirmusername = username,
                    Cardname = menuOrder.OrderSeq,
                    Cardno = "",
                    Catid = "",
                    Status = 1,
                    Payorderseq = menuOrder.OrderSeq,
                    Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                };
                if(OrderPaymentitems == null)
                {
                    OrderPaymentitems = new List<OrderPayment>();
                }
                OrderPaymentitems.Add(paymentitem6);

                // With a nonzero TableSeq, CallPrintFuctionAll inserts the sub-rows, prints and
                // clears, and this method does not insert the payment itself. With TableSeq 0, the
                // payment is inserted through App.OrderPage, then the sub-rows are inserted and
                // the state is cleared without printing.
                if(tableInfo.TableSeq != 0)
                {
                    CallPrintFuctionAll(menuOrder,saleslist);
                }
                else
                {
                    App.OrderPage.CallMakeOrderPayMentRow(paymentitem6);
                    MakeOrderSubDataAll();
                    ClearDataObjects();
                }
                

            }
            catch (Exception ex)
            {
                Util.consoleLog(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }
        }
        /// <summary>
        /// Reverses a stored order matched by res.menuOrder.OrderSeq. It first inserts a minus
        /// order with negated rows and a negated payment. It then marks the origin order and its
        /// first payment through App.OrderPage, prints the minus receipt and uploads both orders.
        /// As with MakeTellezaOrderData, exceptions are logged and reported, not rethrown.
        /// </summary>
        public void MakeMinusTellezaOrderData(TableInfo tableInfo,ServerAPIClass.OrderInfo_Res res)
        {
            try
            {
                List<Order> originorders = Veldevel.Database.SQLite.Instance().DaoOrder.GetOrderDataUsingPayorderseq(res.menuOrder.OrderSeq, 1);
                // Only an exact single match is used. No match or several matches end the method
                // before any row is written.
                if (originorders != null && originorders.Count == 1)
                {
                    originorder = originorders[0];
                }
                if (originorder == null || originorders.Count > 1)
                {
                    return;
                }
                
                // Orders with status 0 or 2 are not reversed. Minus orders are created with status
                // 0, so a minus order can never be reversed here.
                if (originorder.Status == 0 || originorder.Status == 2)
                {
                    return;
                }
                // Has to run after originorder is set, because CallMakeMinusOrderRow copies its
                // table, type and total. If minusorder already exists, the call does nothing.
                CallMakeMinusOrderRow();
                // The row was already inserted with the origin's section and table. These
                // assignments change only the in-memory minusorder that is later printed and
                // uploaded.
                minusorder.Sectioncode = tableInfo.SectionCode;
                minusorder.Sectionname = tableInfo.SectionName;
                minusorder.Tablecode = tableInfo.TableCode;
                minusorder.Tablename = tableInfo.TableName;
                // All five lists are read by the origin's Ordercode, and MakeMisnuOrderSubDataAll
                // clones them. The payment list is read here so its first row can be reversed
                // below.
                orderPrintRowOrdercode = GetPrintRowitems(originorder.Ordercode);
                orderProductsOrdercode = GetProductitems(originorder.Ordercode);
                orderOptionOrdercode = GetOptionitems(originorder.Ordercode);
                orderOptionDetailOrdercode = GetOptionDetailitems(originorder.Ordercode);
                orderPaymentsOrdercode = Veldevel.Database.SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(originorder.Ordercode);

                string userno = PosMain.Instance()._currentUserInfo.Userno;
                string username = PosMain.Instance()._currentUserInfo.Name;
                // Reverses only the origin's first payment row, for example a Paymentprice of
                // 15000 becomes -15000. The confirm number and date are copied into both the
                // current and Origin fields. If the origin has no payment rows, indexing [0]
                // throws and the outer catch logs it.
                OrderPayment paymentitem6 = new OrderPayment
                {
                    Orderseq = minusorder.Orderseq,
                    Ordercode = minusorder.Ordercode,
                    Paymenttype = 6,
                    Paymentstring = "",
                    Paymentprice = orderPaymentsOrdercode[0].Paymentprice * -1,
                    Paymentinstallment = 0,
                    Paymentconfirmno = orderPaymentsOrdercode[0].Paymentconfirmno,
                    Paymentconfirmdate = orderPaymentsOrdercode[0].Paymentconfirmdate,
                    Getprice = 0,
                    Originconfirmno = orderPaymentsOrdercode[0].Paymentconfirmno,
                    Originconfirmdate = orderPaymentsOrdercode[0].Paymentconfirmdate,
                    Confirmuserno = userno,
                    Confirmusername = username,
                    Cardname = orderPaymentsOrdercode[0].Cardname,
                    Cardno = orderPaymentsOrdercode[0].Cardno,
                    Catid = orderPaymentsOrdercode[0].Catid,
                    Payorderseq = orderPaymentsOrdercode[0].Payorderseq,
                    Status = 0,
                    Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                };
                if (OrderMinusPaymentitems == null)
                {
                    OrderMinusPaymentitems = new List<OrderPayment>();
                }
                // Only collected here. The payment goes to the printer and the upload through
                // OrderMinusPaymentitems.
                OrderMinusPaymentitems.Add(paymentitem6);

                MakeMisnuOrderSubDataAll();

                // The order matters: the origin order row is marked first and then its first
                // payment row. MakeMinusPrint comes last because it clears originorder and all
                // minus lists.
                ChangeOriginOrderDataStatus();
                ChangeOriginOrderPayMentStatus(orderPaymentsOrdercode[0].Paymentseq);
                MakeMinusPrint();
            }
            catch (Exception ex)
            {
                Util.consoleLog(ex.ToString());
                App.CallSentryMessageSend(this, ex.ToString());
            }
        }
        /// <summary>
        /// Inserts a new order row when none exists yet and updates the existing one otherwise, so
        /// a second call on the same instance keeps the same Orderseq and Ordercode.
        /// </summary>
        public void CallMakeEvdanorOrderData(int totalprice, string payorderseq,string deliveryrequest)
        {
            if (plusorder == null)
            {
                CallMakeEvdanorOrderRow(totalprice, payorderseq,deliveryrequest);
            }
            else
            {
                CallUpdateEvdanorOrderRow(totalprice,payorderseq,deliveryrequest);
            }
        }        
        /// <summary>
        /// Inserts a new positive order row. It takes the current sale, increments the shared
        /// receipt counter for Ordersort, and builds Ordercode as Saledate, then "-01-", then
        /// Ordersort padded to five digits. For example, Ordersort 37 gives Saledate followed by
        /// "-01-00037".
        /// </summary>
        public void CallMakeEvdanorOrderRow(int totalprice,string payorderseq, string deliveryrequest)
        {
            if (plusorder != null) return;
            int Saleseq = PosMain.Instance()._currentPosSale.SaleSeq;
            string Salecode = PosMain.Instance()._currentPosSale.SaleCode;

            // The counter is incremented before use, so each inserted order takes the next number.
            // CallDeleteOrderRow decrements it again.
            int Ordersort = ++PosMain.Instance().Receiptno;
            string sectioncode = "";
            string sectionname = "";
            string tablecode = "";
            string tablename = "";
            // Without a selected table, the section and table fields are stored as empty strings.
            if (SelectTableInfo != null)
            {
                sectioncode = SelectTableInfo.SectionCode;
                sectionname = SelectTableInfo.SectionName;
                tablecode = SelectTableInfo.TableCode;
                tablename = SelectTableInfo.TableName;
            }
            string userno = PosMain.Instance()._currentUserInfo.Userno;
            string username = PosMain.Instance()._currentUserInfo.Name;

            plusorder = new Order
            {
                Saleseq = Saleseq,
                Salecode = Salecode,
                Ordersort = Ordersort,
                Ordercode = PosMain.Instance().Saledate + "-01-" + string.Format("{0:D5}", Ordersort),
                Orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = totalprice,
                Userno = userno,
                Username = username,
                Status = 1,
                OrderType = 1,
                Payorderseq = payorderseq,
                ExternalType = 1,
                Originorderseq = 0,
                Deliveryrequest = deliveryrequest
            };
            // The insert returns the new row key, and every child row built afterwards references
            // it through Orderseq.
            plusorder.Orderseq = Veldevel.Database.SQLite.Instance().DaoOrder.InsertOrderData(plusorder.Saleseq, plusorder.Salecode, plusorder.Ordersort, plusorder.Ordercode, plusorder.Orderdate,
                plusorder.Sectioncode, plusorder.Sectionname, plusorder.Tablecode, plusorder.Tablename, plusorder.Ordertotalprice, plusorder.Userno, plusorder.Username, plusorder.Status
                , plusorder.OrderType, plusorder.Payorderseq, plusorder.ExternalType, plusorder.Originorderseq, plusorder.Deliveryrequest);
        }
        /// <summary>
        /// Rewrites the existing order row. It keeps Orderseq, sale, Ordersort and Ordercode from
        /// plusorder and refreshes the date, table, total, user and request. UpdateOrderData is not
        /// passed Payorderseq, OrderType, ExternalType or Deliveryrequest, so those change only in
        /// the in-memory order that replaces plusorder.
        /// </summary>
        public void CallUpdateEvdanorOrderRow(int totalprice, string payorderseq, string deliveryrequest)
        {
            string sectioncode = "";
            string sectionname = "";
            string tablecode = "";
            string tablename = "";
            if (SelectTableInfo != null)
            {
                sectioncode = SelectTableInfo.SectionCode;
                sectionname = SelectTableInfo.SectionName;
                tablecode = SelectTableInfo.TableCode;
                tablename = SelectTableInfo.TableName;
            }
            string userno = PosMain.Instance()._currentUserInfo.Userno;
            string username = PosMain.Instance()._currentUserInfo.Name;

            Order updateorder = new Order
            {
                Orderseq = plusorder.Orderseq,
                Saleseq = plusorder.Saleseq,
                Salecode = plusorder.Salecode,
                Ordersort = plusorder.Ordersort,
                Ordercode = plusorder.Ordercode,
                Orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = totalprice,
                Userno = userno,
                Username = username,
                Status = 1,
                OrderType = plusorder.OrderType,
                Payorderseq = payorderseq,
                ExternalType = plusorder.ExternalType,
                Originorderseq = plusorder.Originorderseq,
                Deliveryrequest = deliveryrequest
            };

            Veldevel.Database.SQLite.Instance().DaoOrder.UpdateOrderData(updateorder.Orderseq, updateorder.Saleseq,updateorder.Salecode,
                updateorder.Ordersort,updateorder.Ordercode, updateorder.Orderdate,updateorder.Sectioncode, updateorder.Sectionname,
                updateorder.Tablecode, updateorder.Tablename,updateorder.Ordertotalprice, updateorder.Userno,updateorder.Username, 
                updateorder.Originorderseq,updateorder.Status);

            plusorder = updateorder;
        }
        /// <summary>
        /// Writes the order's child rows for the current SalesList. Print rows come first. Then,
        /// for each sales item, a product row is written, and for each of its option sub-items an
        /// option row and one option detail row. plusorder must already hold a stored Orderseq.
        /// </summary>
        public void MakeOrderSubDataAll()
        {
            CallInsertOrUpdateOrderPrintRowList();

            // Only the product list is emptied before the rebuild. The option and option detail
            // lists keep earlier entries until a clear method runs.
            if (OrderProductitems != null)
            {
                OrderProductitems.Clear();
            }
            foreach (OrderMenuModel model in SalesList)
            {
                // Cost maps to the unit price, Quantity to the count, Price to the total, Discount
                // to the discount price, and the Remark text goes through RemarkStringToInt to
                // become the product state.
                OrderProduct orderproduct = new OrderProduct
                {
                    Orderseq = plusorder.Orderseq,
                    Ordercode = plusorder.Ordercode,
                    Productcode = model.ProductItem.ProductCode,
                    Productname = model.ProductItem.ProductName,
                    Categorycode = model.ProductItem.CategoryCode,
                    Orderproductprice = model.Cost,
                    Orderproductcount = model.Quantity,
                    Orderproducttotalprice = model.Price,
                    Orderproductdiscountprice = model.Discount,
                    Orderproductstate = CommonUtil.RemarkStringToInt(model.Remark),
                    Taxstatus = model.ProductItem.TaxStatus,
                    Menurequest = model.MenuRequest
                };

                // orderproductseq update
                orderproduct.Orderproductseq = CallMakeOrderProductRow(orderproduct);

                if (OrderProductitems == null)
                {
                    OrderProductitems = new List<OrderProduct>();
                }
                if (orderproduct != null)
                {
                    OrderProductitems.Add(orderproduct);
                }

                // Each sub-item is an option chosen for this product. An option with no stored
                // option info still gets a print row but no option row here.
                ObservableCollection<OrderMenuModel> subitems = model.ToOrderMenuModel();
                foreach (OrderMenuModel optionitem in subitems)
                {
                    List<ProductOptionModel> options = Veldevel.Database.SQLite.Instance().DaoOption.GetSelectedOptionInfo(optionitem.ItemID);
                    if (options != null && options.Count >= 1)
                    {
                        // Only the first returned option and its first detail are recorded. An
                        // option that has no details throws at OptionDetails[0].
                        ProductOptionModel option = options[0];

                        OrderOption orderoption = new OrderOption
                        {
                            Orderproductseq = orderproduct.Orderproductseq,
                            Optioncode = option.OptionCode,
                            Optionname = option.OptionName,
                            Optiontype = option.OptionType
                        };

                        if (Orderoptionitems == null)
                        {
                            Orderoptionitems = new List<OrderOption>();
                        }

                        // The option row is inserted first because the detail row needs the
                        // Orderoptionseq it returns.
                        orderoption.Orderoptionseq = CallMakeOrderOptionRow(orderoption);
                        Orderoptionitems.Add(orderoption);

                        OrderOptionDetail orderoptiondetail = new OrderOptionDetail
                        {
                            Orderoptionseq = orderoption.Orderoptionseq,
                            Optiondetailcode = option.OptionDetails[0].OptionDetailCode,
                            Optiondetailname = option.OptionDetails[0].OptionDetailName,
                            Orderoptiondetailprice = option.OptionDetails[0].OptionDetailPrice
                        };

                        if (Orderoptiondetailitems == null)
                        {
                            Orderoptiondetailitems = new List<OrderOptionDetail>();
                        }

                        orderoptiondetail.Orderoptiondetailseq = CallMakeOrderOptionDetailRow(orderoptiondetail);
                        Orderoptiondetailitems.Add(orderoptiondetail);

                    }
                }
            }
        }
        /// <summary>
        /// Inserts the print rows that make up the receipt body. An empty SalesList returns before
        /// anything is cleared or inserted. Item rows get Typeflag 1, option rows Typeflag 0 and
        /// request rows Typeflag 2. Item and option rows share one running Receiptrowno. For
        /// example, an item with two options followed by a plain item gives 0, 1, 2 and then 3,
        /// while request rows always get 0 and do not advance the counter.
        /// </summary>
        public void CallInsertOrUpdateOrderPrintRowList()
        {
            if (SalesList.Count == 0) return;
            int receiptrowno = 0;
            if (OrderPrintRowitems != null)
            {
                OrderPrintRowitems.Clear();
            }
            foreach (OrderMenuModel model in SalesList)
            {
                OrderPrintRow orderrow = new OrderPrintRow
                {
                    Printrowseq = model.PrintRowSeq,
                    Orderseq = plusorder.Orderseq,
                    Ordercode = plusorder.Ordercode,
                    Receiptrowno = receiptrowno++,
                    Typeflag = 1,
                    Rowseq = model.ItemID,
                    Rowcode = model.ItemID.ToString(),
                    Rowname = model.ItemName,
                    Rowcost = model.Cost,
                    Rowcount = model.Quantity,
                    Rowprice = model.Price,
                    Status = 1
                };

                if (OrderPrintRowitems == null)
                {
                    OrderPrintRowitems = new List<OrderPrintRow>();
                }
                // The model's PrintRowSeq is replaced by the key the insert returns.
                orderrow.Printrowseq = Veldevel.Database.SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(orderrow.Orderseq, orderrow.Ordercode, orderrow.Receiptrowno, orderrow.Typeflag, orderrow.Rowseq, orderrow.Rowcode, orderrow.Rowname, orderrow.Rowcost, orderrow.Rowcount, orderrow.Rowprice, orderrow.Status);
                OrderPrintRowitems.Add(orderrow);


                ObservableCollection<OrderMenuModel> subitems = model.ToOrderMenuModel();
                foreach (OrderMenuModel optionitem in subitems)
                {
                    // Option rows carry the option's cost but count and price 0, so they add
                    // nothing to row totals, and Rowcode is left unset.
                    OrderPrintRow optionorderrow = new OrderPrintRow
                    {
                        Printrowseq = optionitem.PrintRowSeq,
                        Orderseq = plusorder.Orderseq,
                        Ordercode = plusorder.Ordercode,
                        Receiptrowno = receiptrowno++,
                        Typeflag = 0,
                        Rowseq = optionitem.ItemID,
                        Rowname = optionitem.ItemName,
                        Rowcost = optionitem.Cost,
                        Rowcount = 0,
                        Rowprice = 0,
                        Status = 1
                    };

                    if (!orderoptionstring.ContainsKey(optionitem.ItemID))
                    {
                        orderoptionstring.Add(optionitem.ItemID, optionitem.OptionGroupName);
                    }
                    optionorderrow.Printrowseq = Veldevel.Database.SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(optionorderrow.Orderseq, optionorderrow.Ordercode, optionorderrow.Receiptrowno, optionorderrow.Typeflag, optionorderrow.Rowseq, optionorderrow.Rowcode, optionorderrow.Rowname, optionorderrow.Rowcost, optionorderrow.Rowcount, optionorderrow.Rowprice, optionorderrow.Status);
                    OrderPrintRowitems.Add(optionorderrow);

                }

                //메뉴 요청 
                if(model.MenuRequest != null && model.MenuRequest != "")
                {
                    // A non-empty menu request becomes an extra text row with status 3, placed
                    // after the item's option rows.
                    OrderPrintRow optionorderrow = new OrderPrintRow
                    {
                        Printrowseq = -1,
                        Orderseq = plusorder.Orderseq,
                        Ordercode = plusorder.Ordercode,
                        Receiptrowno = 0,
                        Typeflag = 2,
                        Rowseq = -1,
                        Rowcode = "",
                        Rowname = "*요청 : "+ model.MenuRequest,
                        Rowcost = 0,
                        Rowcount = 0,
                        Rowprice = 0,
                        Status = 3
                    };

                    optionorderrow.Printrowseq = Veldevel.Database.SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(optionorderrow.Orderseq, optionorderrow.Ordercode, optionorderrow.Receiptrowno, optionorderrow.Typeflag, optionorderrow.Rowseq, optionorderrow.Rowcode, optionorderrow.Rowname, optionorderrow.Rowcost, optionorderrow.Rowcount, optionorderrow.Rowprice, optionorderrow.Status);
                    OrderPrintRowitems.Add(optionorderrow);
                }
            }
        }
        /// <summary>
        /// Writes the child rows and then prints. When IsDirectReceiption is set, an order sheet
        /// prints first. The receipt-with-save print always follows, and print data is set from the
        /// current lists before each print call. Both print calls use the stored plusorder, so
        /// MakeOrderSubDataAll has to run first.
        /// </summary>
        public void CallPrintFuctionAll(MenuOrder menuOrder, ObservableCollection<OrderMenuModel> saleslist)
        {
            // The table info receives the sales list so the print handler can read the items from
            // it.
            SelectTableInfo.SalesList = saleslist;
            MakeOrderSubDataAll();

            if (menuOrder.IsDirectReceiption)
            {
                PosMain.Instance().receiptPrintHandler.SettingPrintData(plusorder, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, menuOrder);
                PosMain.Instance().receiptPrintHandler.CallMakeOrderSheetPrint(false);
            }

            PosMain.Instance().receiptPrintHandler.SettingPrintData(plusorder, SelectTableInfo, OrderPaymentitems, OrderPrintRowitems, menuOrder);
            PosMain.Instance().receiptPrintHandler.CallMakeEvdanorOrderPrintReceiptWithDataSave();
            // Clearing uploads the order data when isnormal is true and then empties the state for
            // the next order.
            ClearDataObjects();
        }
        /// <summary>
        /// Uploads the plus order lists when isnormal is set. An upload failure is logged and
        /// reported, so the reset below always runs. It also resets the minus state and SalesList,
        /// but it leaves orderoptionstring and the origin lists untouched.
        /// </summary>
        public void ClearDataObjects()
        {
            if (isnormal)
            {
                try
                { 
                    ServerAPIHandler.UploadPOSOrderPart(
                   ChangedOrderListForUpload,OrderProductitems, Orderoptionitems, Orderoptiondetailitems, OrderPaymentitems, OrderPrintRowitems);
                }
                catch (Exception ex)
                {
                    Util.consoleLog(ex.ToString());
                    App.CallSentryMessageSend(this, ex.ToString());
                }
            }
            plusorder = null;
            originorder = null;
            minusorder = null;
            Orderoptionitems = null;
            Orderoptiondetailitems = null;
            OrderPaymentitems = null;
            OrderPrintRowitems = null;
            OrderProductitems = null;
            OrderMinusOptionitems = null;
            OrderMinusOptiondetailitems = null;
            OrderMinusPaymentitems = null;
            OrderMinusPrintRowitems = null;
            OrderMinusProductitems = null;
            SalesList = new ObservableCollection<OrderMenuModel>();
            isnormal = false;
            ChangedOrderListForUpload = new List<Order>();
        }
        /// <summary>
        /// Prints the minus receipt without table info or a menu order. It then marks the in-memory
        /// origin order with status 3, queues the origin and minus orders for upload, clears the
        /// minus state and resets the receipt search view. Because it clears originorder and
        /// minusorder, it must run last in a cancellation.
        /// </summary>
        public void MakeMinusPrint()
        {
            PosMain.Instance().receiptPrintHandler.SettingPrintData(
                minusorder,
                null,
                OrderMinusPaymentitems,
                OrderMinusPrintRowitems,
                null);
            PosMain.Instance().receiptPrintHandler.CallMakeEvdanorOrderPrintReceiptWithDataSave();
            isnormal = true;
            // Only the in-memory copy that is uploaded changes here; the stored origin row was
            // updated by ChangeOriginOrderDataStatus.
            originorder.Status = 3;
            ChangedOrderListForUpload.Add(originorder);
            ChangedOrderListForUpload.Add(minusorder);
            ClearMinusDataObjects();
            App.UCOrder_ReceiptSearch.MakeDefaultUI();
        }
        /// <summary>
        /// Inserts the minus order row. It copies the origin's table, Payorderseq, OrderType,
        /// ExternalType and Deliveryrequest, negates the total (15000 becomes -15000), sets Status
        /// 0 and keeps the origin's key in Originorderseq. Ordersort and Ordercode take the next
        /// receipt number in the same way as a plus order, and an existing minusorder makes the
        /// call do nothing.
        /// </summary>
        public void CallMakeMinusOrderRow()
        {
            if (minusorder != null) return;
            int Saleseq = PosMain.Instance()._currentPosSale.SaleSeq;
            string Salecode = PosMain.Instance()._currentPosSale.SaleCode;

            int Ordersort = ++PosMain.Instance().Receiptno;
            string sectioncode = originorder.Sectioncode;
            string sectionname = originorder.Sectionname;
            string tablecode = originorder.Tablecode;
            string tablename = originorder.Tablename;

            string userno = PosMain.Instance()._currentUserInfo.Userno;
            string username = PosMain.Instance()._currentUserInfo.Name;
            string payorderseq = originorder.Payorderseq;
            int ordertype = originorder.OrderType;
            int external_type = originorder.ExternalType;
            minusorder = new Order
            {
                Saleseq = Saleseq,
                Salecode = Salecode,
                Ordersort = Ordersort,
                Ordercode = PosMain.Instance().Saledate + "-01-" + string.Format("{0:D5}", Ordersort),
                Orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = originorder.Ordertotalprice * -1,
                Userno = userno,
                Username = username,
                Status = 0,
                OrderType = ordertype,
                Payorderseq = payorderseq,
                ExternalType = external_type,
                Originorderseq = originorder.Orderseq,
                Deliveryrequest = originorder.Deliveryrequest
            };
            minusorder.Orderseq = Veldevel.Database.SQLite.Instance().DaoOrder.InsertOrderData(minusorder.Saleseq, minusorder.Salecode, minusorder.Ordersort, minusorder.Ordercode, minusorder.Orderdate,
                minusorder.Sectioncode, minusorder.Sectionname, minusorder.Tablecode, minusorder.Tablename, minusorder.Ordertotalprice, minusorder.Userno, minusorder.Username, minusorder.Status
                , minusorder.OrderType, minusorder.Payorderseq, minusorder.ExternalType, minusorder.Originorderseq, minusorder.Deliveryrequest);
        }
        /// <summary>
        /// Clones the origin order's stored child rows under minusorder with amounts negated. Print
        /// rows keep Rowcost but negate count and price. Products negate price, count, total and
        /// discount, so a count of 2 becomes -2. Options follow their product and details follow
        /// their option. Inserts go through App.OrderPage. If minus print rows already exist, the
        /// method returns so the rows are not written twice.
        /// </summary>
        public void MakeMisnuOrderSubDataAll()
        {
            if (OrderMinusPrintRowitems != null && OrderMinusPrintRowitems.Count > 0)
            {
                return;
            }
            if (OrderMinusPrintRowitems != null)
            {
                OrderMinusPrintRowitems.Clear();
            }
            foreach (OrderPrintRow row in orderPrintRowOrdercode)
            {
                OrderPrintRow orderrow = new OrderPrintRow
                {
                    Orderseq = minusorder.Orderseq,
                    Ordercode = minusorder.Ordercode,
                    Receiptrowno = row.Receiptrowno,
                    Typeflag = row.Typeflag,
                    Rowseq = row.Rowseq,
                    Rowcode = row.Rowcode,
                    Rowname = row.Rowname,
                    Rowcost = row.Rowcost,
                    Rowcount = row.Rowcount * -1,
                    Rowprice = row.Rowprice * -1,
                    Status = row.Status
                };

                if (OrderMinusPrintRowitems == null)
                {
                    OrderMinusPrintRowitems = new List<OrderPrintRow>();
                }
                orderrow.Printrowseq = Veldevel.Database.SQLite.Instance().DaoOrderPrintRow.InsertOrderPrintRowData(orderrow.Orderseq, orderrow.Ordercode, orderrow.Receiptrowno, orderrow.Typeflag, orderrow.Rowseq, orderrow.Rowcode, orderrow.Rowname, orderrow.Rowcost, orderrow.Rowcount, orderrow.Rowprice, orderrow.Status);
                OrderMinusPrintRowitems.Add(orderrow);
            }
            foreach (OrderProduct product in orderProductsOrdercode)
            {
                OrderProduct orderproduct = new OrderProduct
                {
                    Orderseq = minusorder.Orderseq,
                    Ordercode = minusorder.Ordercode,
                    Productcode = product.Productcode,
                    Productname = product.Productname,
                    Categorycode = product.Categorycode,
                    Orderproductprice = product.Orderproductprice * -1,
                    Orderproductcount = product.Orderproductcount * -1,
                    Orderproducttotalprice = product.Orderproducttotalprice * -1,
                    Orderproductdiscountprice = product.Orderproductdiscountprice * -1,
                    Orderproductstate = product.Orderproductstate,
                    Menurequest = product.Menurequest,
                    Taxstatus = product.Taxstatus
                };

                if (OrderMinusProductitems == null)
                {
                    OrderMinusProductitems = new List<OrderProduct>();
                }

                orderproduct.Orderproductseq = App.OrderPage.CallMakeOrderProductRow(orderproduct);
                OrderMinusProductitems.Add(orderproduct);

                // Links are matched by the origin's keys and rewritten to the new ones. For
                // example, origin product 10 with option 20 gives a minus option under the new
                // product key, and 20's details go under the new option key.
                foreach (OrderOption option in orderOptionOrdercode)
                {
                    if (product.Orderproductseq == option.Orderproductseq)
                    {

                        OrderOption orderoption = new OrderOption
                        {
                            Orderproductseq = orderproduct.Orderproductseq,
                            Optioncode = option.Optioncode,
                            Optionname = option.Optionname,
                            Optiontype = option.Optiontype
                        };

                        if (OrderMinusOptionitems == null)
                        {
                            OrderMinusOptionitems = new List<OrderOption>();
                        }

                        orderoption.Orderoptionseq = App.OrderPage.CallMakeOrderOptionRow(orderoption);
                        OrderMinusOptionitems.Add(orderoption);

                        foreach (OrderOptionDetail detail in orderOptionDetailOrdercode)
                        {
                            if (option.Orderoptionseq == detail.Orderoptionseq)
                            {
                                OrderOptionDetail orderoptiondetail = new OrderOptionDetail
                                {
                                    Orderoptionseq = orderoption.Orderoptionseq,
                                    Optiondetailcode = detail.Optiondetailcode,
                                    Optiondetailname = detail.Optiondetailname,
                                    Orderoptiondetailprice = detail.Orderoptiondetailprice * -1
                                };

                                if (OrderMinusOptiondetailitems == null)
                                {
                                    OrderMinusOptiondetailitems = new List<OrderOptionDetail>();
                                }

                                orderoptiondetail.Orderoptiondetailseq = App.OrderPage.CallMakeOrderOptionDetailRow(orderoptiondetail);
                                OrderMinusOptiondetailitems.Add(orderoptiondetail);

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// These four readers return the origin order's print rows, products, options and option
        /// details for one order code. MakeMinusTellezaOrderData uses them to choose which rows get
        /// negated.
        /// </summary>
        public List<OrderPrintRow> GetPrintRowitems(string ordercode)
        {
            strTemp = string.Empty;
            return Database.SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(ordercode);
        }
        public List<OrderProduct> GetProductitems(string ordercode)
        {
            strTemp = string.Empty;
            return Database.SQLite.Instance().DaoOrderProduct.GetReceiptProdcuctList(ordercode);
        }
        public List<OrderOption> GetOptionitems(string ordercode)
        {
            strTemp = string.Empty;
            return Database.SQLite.Instance().DaoOrderOption.GetReceiptOptionList(ordercode);
        }
        public List<OrderOptionDetail> GetOptionDetailitems(string ordercode)
        {
            strTemp = string.Empty;
            return Database.SQLite.Instance().DaoOrderOptionDetail.GetReceiptOptionDetailList(ordercode);
        }
        /// <summary>
        /// Marks the stored origin order row through the order page, by its Orderseq.
        /// </summary>
        public void ChangeOriginOrderDataStatus()
        {
  
            App.OrderPage.CallUpdateOrderRowStatusCanceled(originorder.Orderseq);            
        }

        /// <summary>
        /// Receives the Paymentseq of the origin's first payment row, the same row that was negated
        /// in MakeMinusTellezaOrderData.
        /// </summary>
        public void ChangeOriginOrderPayMentStatus(int paymentseq)
        {
            strTemp = string.Empty;
            App.OrderPage.CallUpdateStatusOrderPayMentRow(paymentseq);
        }
        /// <summary>
        /// Uploads the minus lists when isnormal is set. Unlike ClearDataObjects, it has no try
        /// here, so an upload failure skips the reset and reaches the caller's catch. SalesList is
        /// not reset here.
        /// </summary>
        public void ClearMinusDataObjects()
        {
            if (isnormal)
            {
                ServerAPIHandler.UploadPOSOrderPart(
                    ChangedOrderListForUpload,OrderMinusProductitems, OrderMinusOptionitems, OrderMinusOptiondetailitems, OrderMinusPaymentitems, OrderMinusPrintRowitems);
            }
            plusorder = null;
            originorder = null;
            minusorder = null;
            Orderoptionitems = null;
            Orderoptiondetailitems = null;
            OrderPaymentitems = null;
            OrderPrintRowitems = null;
            OrderProductitems = null;
            OrderMinusOptionitems = null;
            OrderMinusOptiondetailitems = null;
            OrderMinusPaymentitems = null;
            OrderMinusPrintRowitems = null;
            OrderMinusProductitems = null;
            isnormal = false;
            ChangedOrderListForUpload = new List<Order>();
        }
        /// <summary>
        /// Inserts a product row and returns the new key. The key is also written into the passed
        /// product, so assigning the result again changes nothing.
        /// </summary>
        public int CallMakeOrderProductRow(OrderProduct orderProduct)
        {
            strTemp = string.Empty;
            return orderProduct.Orderproductseq = Database.SQLite.Instance().DaoOrderProduct.InsertOrderProductData(
                orderProduct.Orderseq, orderProduct.Ordercode, orderProduct.Categorycode, orderProduct.Productcode, orderProduct.Productname
                , orderProduct.Orderproductprice, orderProduct.Orderproductcount, orderProduct.Orderproducttotalprice, orderProduct.Orderproductdiscountprice, orderProduct.Orderproductstate
                , orderProduct.Menurequest,orderProduct.Taxstatus);
        }
        /// <summary>
        /// Inserts an option row under its Orderproductseq, then stores and returns the new
        /// Orderoptionseq.
        /// </summary>
        public int CallMakeOrderOptionRow(OrderOption orderoption)
        {
            strTemp = string.Empty;
            return orderoption.Orderoptionseq = Database.SQLite.Instance().DaoOrderOption.InsertOrderOptionData(orderoption.Orderproductseq
                , orderoption.Optioncode, orderoption.Optionname, orderoption.Optiontype);
        }
        /// <summary>
        /// Inserts an option detail row under its Orderoptionseq, then stores and returns the new
        /// key.
        /// </summary>
        public int CallMakeOrderOptionDetailRow(OrderOptionDetail orderoptiondetail)
        {
            strTemp = string.Empty;
            return orderoptiondetail.Orderoptiondetailseq = Database.SQLite.Instance().DaoOrderOptionDetail.InsertOrderOptionDetailData(orderoptiondetail.Orderoptionseq
                , orderoptiondetail.Optiondetailcode, orderoptiondetail.Optiondetailname, orderoptiondetail.Orderoptiondetailprice);
        }
        /// <summary>
        /// Inserts a payment row and writes the returned key into item.Paymentseq, which the
        /// cancellation flow later passes to the status update.
        /// </summary>
        public void CallMakeOrderPayMentRow(OrderPayment item)
        {
            strTemp = string.Empty;
            item.Paymentseq = Database.SQLite.Instance().DaoOrderPayment.InsertOrderPaymentData(item.Orderseq, item.Ordercode, item.Paymenttype,
                item.Paymentstring, item.Paymentprice, item.Paymentinstallment, item.Paymentconfirmno, item.Paymentconfirmdate,
                item.Getprice, item.Originconfirmno, item.Originconfirmdate, item.Confirmuserno, item.Confirmusername, item.Cardname,
                item.Cardno, item.Status, item.Payorderseq, item.Catid, item.Acquirecode, item.Add_date);
        }
        public void CallUpdateStatusOrderPayMentRow(int paymentseq)
        {
            strTemp = string.Empty;
            Database.SQLite.Instance().DaoOrderPayment.UpdateStautsOrderPaymentData(paymentseq);
        }
        /// <summary>
        /// Deletes the plus order row and decrements the receipt counter, undoing the increment
        /// from CallMakeEvdanorOrderRow. It does nothing when no plus order exists, and it deletes
        /// no child rows.
        /// </summary>
        public void CallDeleteOrderRow()
        {
            if (plusorder != null)
            {
                Database.SQLite.Instance().DaoOrder.DeleteOrderData(plusorder.Orderseq);
                PosMain.Instance().Receiptno--;
                plusorder = null;
            }
        }
        /// <summary>
        /// Deletes the payment rows stored under the current plus order's Orderseq, so plusorder
        /// must not be null.
        /// </summary>
        public void CallDeletePayMentItemsList()
        {
            Database.SQLite.Instance().DaoOrderPayment.DeleteOrderPaymentData(plusorder.Orderseq);
        }
        /// <summary>
        /// Saves a table's pending items. The sales list is serialized to JSON with
        /// CustomContractResolver and encrypted with PosMain.getAESEncString. An existing wait
        /// entry is updated only for a nonzero TableSeq; TableSeq 0 always inserts a new entry.
        /// </summary>
        public void fnSaveWaitList(TableInfo ti)
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.ContractResolver = new CustomContractResolver();
            string salelistString = PosMain.getAESEncString(JsonConvert.SerializeObject(ti.SalesList, setting));

            if (SQLite.Instance().DaoOrderWait.GetWaitSalesListByTableSeq(ti).Count > 0 && ti.TableSeq != 0)
            {
                SQLite.Instance().DaoOrderWait.UpdateOrderWaitInfo(ti, "0", salelistString);
            }
            else
            {
                SQLite.Instance().DaoOrderWait.InsertOrderWaitInfo(ti, salelistString);
            }
        }
        /// <summary>
        /// Builds an order for reprinting that is never stored. Saleseq, Ordersort and Orderseq
        /// stay zero and Ordercode is empty. The table name comes from TableNo. When isminus is
        /// set, the total is negated, so 12000 becomes -12000.
        /// </summary>
        public Order MakeTempOrder(MenuOrder menuOrder,bool isminus)
        {
            int Saleseq = 0;
            string Salecode = "";

            int Ordersort = 0;

            string sectioncode = "";
            string sectionname = "";
            string tablecode = "";
            string tablename = menuOrder.TableNo;
            string userno = PosMain.Instance()._currentUserInfo.Userno;
            string username = PosMain.Instance()._currentUserInfo.Name;
            string payorderseq = menuOrder.OrderSeq;
            int ordertype = 1;
            int external_type = 1;
            Order tempOrder = new Order
            {
                Saleseq = Saleseq,
                Salecode = Salecode,
                Ordersort = Ordersort,
                Ordercode = "",
                Orderdate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                Sectioncode = sectioncode,
                Sectionname = sectionname,
                Tablecode = tablecode,
                Tablename = tablename,
                Ordertotalprice = menuOrder.ToTalPrice,
                Userno = userno,
                Username = username,
                Status = 0,
                OrderType = ordertype,
                Payorderseq = payorderseq,
                ExternalType = external_type,
                Originorderseq = 0,
                Deliveryrequest = menuOrder.ToOwner              
            };

            if (isminus)
            {
                tempOrder.Ordertotalprice = tempOrder.Ordertotalprice * -1;
            }

            return tempOrder;
        }
        /// <summary>
        /// Builds print rows and a type-6 payment in memory for a reprint and hands them to the
        /// print handler without printing. The rows are appended to OrderPrintRowitems without
        /// clearing it first. Every Receiptrowno is 0 and no database insert happens here, so every
        /// Orderseq is 0.
        /// </summary>
        public void MakeTempOrderSubDataAll(MenuOrder menuOrder,bool isminus)
        {
            Order tempOrder = MakeTempOrder(menuOrder, isminus);
            ObservableCollection<OrderMenuModel> tempSaleslist = PosMain.Instance().MakeNewSaleList(menuOrder, isminus);
            foreach (OrderMenuModel model in tempSaleslist)
            {
                OrderPrintRow orderrow = new OrderPrintRow
                {
                    Printrowseq = model.PrintRowSeq,
                    Orderseq = tempOrder.Orderseq,
                    Ordercode = tempOrder.Ordercode,
                    Receiptrowno = 0,
                    Typeflag = 1,
                    Rowseq = model.ItemID,
                    Rowcode = model.ItemID.ToString(),
                    Rowname = model.ItemName,
                    Rowcost = model.Cost,
                    Rowcount = model.Quantity,
                    Rowprice = model.Price,
                    Status = 1
                };

                if(isminus)
                {
                    // Only positive counts are negated, so rows that already come back negative
                    // from MakeNewSaleList are not flipped back. For example, count 2 with price
                    // 9000 becomes -2 and -9000, while a count of -2 stays as it is.
                    if(orderrow.Rowcount > 0)
                    {
                        orderrow.Rowcount = orderrow.Rowcount * -1;
                        orderrow.Rowprice = orderrow.Rowprice * -1;
                    }                    
                }
                if (OrderPrintRowitems == null)
                {
                    OrderPrintRowitems = new List<OrderPrintRow>();
                }
                OrderPrintRowitems.Add(orderrow);


                ObservableCollection<OrderMenuModel> subitems = model.ToOrderMenuModel();
                foreach (OrderMenuModel optionitem in subitems)
                {
                    OrderPrintRow optionorderrow = new OrderPrintRow
                    {
                        Printrowseq = optionitem.PrintRowSeq,
                        Orderseq = tempOrder.Orderseq,
                        Ordercode = tempOrder.Ordercode,
                        Receiptrowno = 0,
                        Typeflag = 0,
                        Rowseq = optionitem.ItemID,
                        Rowname = optionitem.ItemName,
                        Rowcost = optionitem.Cost,
                        Rowcount = 0,
                        Rowprice = 0,
                        Status = 1
                    };
                    if (!orderoptionstring.ContainsKey(optionitem.ItemID))
                    {
                        orderoptionstring.Add(optionitem.ItemID, optionitem.OptionGroupName);
                    }
                    OrderPrintRowitems.Add(optionorderrow);

                }

                //메뉴 요청 
                if (model.MenuRequest != null && model.MenuRequest != "")
                {
                    OrderPrintRow optionorderrow = new OrderPrintRow
                    {
                        Printrowseq = -1,
                        Orderseq = tempOrder.Orderseq,
                        Ordercode = tempOrder.Ordercode,
                        Receiptrowno = 0,
                        Typeflag = 2,
                        Rowseq = -1,
                        Rowcode = "",
                        Rowname = "*요청 : " + model.MenuRequest,
                        Rowcost = 0,
                        Rowcount = 0,
                        Rowprice = 0,
                        Status = 3
                    };
                    OrderPrintRowitems.Add(optionorderrow);
                }
            }

            int installment = 0;
            // Strips the "개월" suffix and parses the rest: "3개월" gives 3. The suffix alone, or text
            // without it, leaves 0. A non-numeric remainder throws from Convert.ToInt32, which is
            // not caught here.
            if (menuOrder.Installment.Contains("개월"))
            {
                string installmentString = menuOrder.Installment.Replace("개월", "");
                if(installmentString != "")
                {
                    installment = Convert.ToInt32(installmentString);
                }
            }
            string paymentconfirmno = "";
            if (!String.IsNullOrEmpty(menuOrder.ApprovalNo))
            {
                paymentconfirmno = menuOrder.ApprovalNo;
            }
            string paymentconfirmdate = "";
            if (!String.IsNullOrEmpty(menuOrder.ApprovalDate))
            {
                paymentconfirmdate = menuOrder.ApprovalDate;
                try
                {
                    // Reformats "yyyy-MM-dd HH:mm:ss" to "yyyyMMddHHmmss". If parsing fails, the
                    // original text is kept and the error is logged.
                    paymentconfirmdate = DateTime.ParseExact(paymentconfirmdate, "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture).ToString("yyyyMMddHHmmss");
                }
                catch (Exception ex)
                {
                    Common.MakeLog.consoleLog("parseint error : paymentconfirmdate : " + paymentconfirmdate);
                    Common.MakeLog.consoleLog(ex.ToString());
                }
            }

            // Unlike MakeTellezaOrderData, this payment uses ToTalPrice, leaves the user fields
            // and Payorderseq empty, and takes a fixed card name literal.
            OrderPayment paymentitem6 = new OrderPayment
            {
                Orderseq = tempOrder.Orderseq,
                Ordercode = tempOrder.Ordercode,
                Paymenttype = 6,
                Paymentstring = "",
                Paymentprice = menuOrder.ToTalPrice,
                Paymentinstallment = installment,
                Paymentconfirmdate = paymentconfirmdate,
                Paymentconfirmno = paymentconfirmno,
                Getprice = 0,
                Originconfirmno = "",
                Originconfirmdate = "",
                Confirmuserno = "",
                Confirmusername = "",
                Cardname = "예시페이",
                Cardno = "",
                Catid = "",
                Status = 1,
                Add_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
            };
            if (isminus)
            {
                paymentitem6.Paymentprice = paymentitem6.Paymentprice * -1;
            }
            if (OrderPaymentitems == null)
            {
                OrderPaymentitems = new List<OrderPayment>();
            }
            OrderPaymentitems.Add(paymentitem6);

            // The temporary table info carries the rebuilt sales list, so the print handler reads
            // the same items as the print rows.
            TableInfo tableinfo = PosMain.Instance().MakeTempTableInfo(menuOrder);
            tableinfo.SalesList = tempSaleslist;
            PosMain.Instance().receiptPrintHandler.SettingPrintData(tempOrder, tableinfo, OrderPaymentitems, OrderPrintRowitems, menuOrder);
        }
        /// <summary>
        /// Reprints a customer receipt (argument 2), negated when isminus is set, and then clears.
        /// The clear uploads only if isnormal was left true.
        /// </summary>
        public void CallTempReceiptPrint(MenuOrder menuOrder,bool isminus)
        {
            MakeTempOrderSubDataAll(menuOrder, isminus);
            PosMain.Instance().receiptPrintHandler.CallMakeOrderCustomerPrint(2);
            ClearDataObjects();
        }
        /// <summary>
        /// Reprints an order sheet from the rebuilt rows and then clears the state.
        /// </summary>
        public void CallTempSheetPrint(MenuOrder menuOrder, bool isminus)
        {
            MakeTempOrderSubDataAll(menuOrder, isminus);
            PosMain.Instance().receiptPrintHandler.CallMakeOrderSheetPrint(false);
            ClearDataObjects();
        }
        /// <summary>
        /// Reprints a customer sheet (argument 0), always with positive amounts, and then clears
        /// the state.
        /// </summary>
        public void CallTempCustomerSheetPrint(MenuOrder menuOrder)
        {
           
            MakeTempOrderSubDataAll(menuOrder, false);
            PosMain.Instance().receiptPrintHandler.CallMakeOrderCustomerPrint(0);
            ClearDataObjects();
        }
    }
}
