/*
 * Bridges calls from the embedded web page into the POS: script calls these methods by name,
 * passing a JSON order string or nothing, and each call becomes a UI action or a print job. The
 * print and cancel methods share one pattern. They deserialize a MenuOrder using camel-case names,
 * normalise its order time, then branch on whether it is a delivery order. A non-delivery order is
 * first looked up in the local SQLite store by its order sequence; a stored order is reprinted
 * from its saved rows and payments, and otherwise the incoming data goes to PosMain. The methods
 * that parse JSON log and swallow every exception, so a bad payload does not propagate back to the
 * page.
 */
using Veldevel;
using Veldevel.ServerAPI;
using static Veldevel.ServerAPI.ServerAPIClass;
using Veldevel.Views.UserControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using EVTELIN.Common;
using EVTELIN.Common.Utility;
using EVTELIN.Dto;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;

namespace EVTELIN.Common.DllApi
{
    //JSHandler.cs에 있는 함수와 WebView에 있는 window.JSHandler.~~ 의 함수를 일치시켜야 한다.
    public class JSHandler
    {
        /// <summary>
        /// Set at construction. It decides which view closeWebView closes and whether
        /// closeWebViewCustom does anything.
        /// </summary>
        public OrderWindowMode _orderMode { get; set; }

        public JSHandler(OrderWindowMode ordermode)
        {
            this._orderMode = ordermode;
        }

        public void closeWebView()
        {
            // Invoke runs the delegate on the UI thread and blocks until it finishes, because
            // window methods must be called from the thread that owns the window.
            App.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate ()
            {
                // Only RECEIPT and CANCEL close a view; any other mode falls through and nothing
                // happens.
                switch (_orderMode)
                {
                    case OrderWindowMode.RECEIPT:
                        ((PosMain)App.Current.MainWindow).CloseReceiptView();
                        break;
                    case OrderWindowMode.CANCEL:
                        ((PosMain)App.Current.MainWindow).CloseOrderCancelView();
                        break;
                }
            });
        }

        public void closeWebViewCustom()
        {
            App.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate ()
            {
                // Only the receipt mode has a custom close; in any other mode the call does
                // nothing.
                if (_orderMode == OrderWindowMode.RECEIPT)
                {
                    ((PosMain)App.Current.MainWindow).CloseReceiptViewCustom();
                }
            });
        }

        public void printReceipt(string objectString)
        {
            try
            {
                EVTELIN.Common.Utility.Util.consoleLog("receipt" + objectString);
                // Property names are matched in camel case, so a JSON key orderSeq fills OrderSeq.
                MenuOrder menuOrder = JsonConvert.DeserializeObject<MenuOrder>(objectString
                    , new JsonSerializerSettings()
                    {
                        DateFormatString = "yyyy/mm/dd hh:mm:ss",
                        ContractResolver = new CamelCasePropertyNamesContractResolver()
                    });
                EVTELIN.Common.Utility.Util.consoleLog(menuOrder.ToStringValue());
                String srcOrderTime = menuOrder.OrderTime;

                try
                {
                    // Rewrites dotted text in the form 'yyyy.MM.dd HH:mm:ss' into 'yyyy-MM-dd
                    // HH:mm:ss'. Text in any other shape makes ParseExact throw; the error is only
                    // logged and OrderTime keeps its original text.
                    String orderTime = DateTime.ParseExact(menuOrder.OrderTime, "yyyy.MM.dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss");
                    menuOrder.OrderTime = orderTime;

                }
                catch (Exception se)
                {
                    EVTELIN.Common.Utility.Util.consoleLog(se);
                }

                // Delivery orders are printed straight from the payload and also registered on the
                // order page, without consulting the local database.
                if (menuOrder.IsDelivery)
                {
                    PosMain.MakeOrderReceiptPrint(menuOrder, false);
                    int OrderCategory = 1;
                    string OrderTime = menuOrder.OrderTime;
                    string OrderPhone = "";
                    string OrderAddr = "";
                    string OrderNickName = menuOrder.ToOwner;
                    string OrderPrice = menuOrder.ToTalPrice.ToString();
                    string OrderMenu = "배달상품";
                    string RiderPrice = "0";
                    // Without rider data the phone and address stay empty and the rider fee is
                    // sent as "0".
                    if (menuOrder.Rider != null)
                    {
                        OrderPhone = menuOrder.Rider.Phone;
                        OrderAddr = menuOrder.Rider.Address;
                        RiderPrice = menuOrder.Rider.RiderFee.ToString();
                    }
                    int OrderMenuCnt = 0;
                    // Builds the one-line menu label. Only items whose name starts with a digit or
                    // a Hangul syllable count, and their quantities are summed. Example: two
                    // matching items with counts 2 and 1 give OrderMenuCnt 3, so the label becomes
                    // the first item's name followed by " 외 2건".
                    foreach (EVTELIN.Dto.Menu dli in menuOrder.Menus)
                    {
                        if (Regex.IsMatch(dli.Name, @"^[0-9가-힣]"))
                        {
                            // The name is taken only while the running count is still zero, so it
                            // is normally the first matching item's; a matching item with count 0
                            // lets the next one replace it.
                            if (OrderMenuCnt == 0)
                            {
                                OrderMenu = dli.Name;
                            }

                            OrderMenuCnt += dli.Count;
                        }
                    }

                    // With a total of 1 or 0 the label is left as it is: either the single item's
                    // name, or "배달상품" when nothing matched.
                    if (OrderMenuCnt > 1)
                    {
                        OrderMenu = string.Format("{0} 외 {1}건", OrderMenu, OrderMenuCnt - 1);
                    }
                    Veldevel.App.OrderPage.InsertExternOrderData(OrderCategory, OrderTime, OrderPhone, OrderAddr, OrderNickName, OrderPrice, OrderMenu, RiderPrice, menuOrder.OrderSeq, menuOrder.OrderSeq, "모든오더");
                }
                else
                {
                    // Looks for orders already saved locally under this order sequence; the lookup
                    // can return several rows.
                    List<Veldevel.Database.Model.Order> orderList = Veldevel.Database.SQLite.Instance().DaoOrder.GetOrderDataUsingPayorderseq(menuOrder.OrderSeq.ToString(), 1);
                    if (orderList == null || orderList.Count == 0)
                    {
                        // Nothing stored yet, so the incoming order is passed to PosMain as new
                        // order data.
                        PosMain.Instance().SetOrderData(menuOrder);
                    }
                    else
                    {
                        // The latest stored row is reprinted from what was saved, not from the
                        // payload, using its saved print rows and payments. SettingPrintData runs
                        // first to load the handler with this order before the print call.
                        Veldevel.Database.Model.Order srcOrder = orderList.LastOrDefault();

                        List<Veldevel.Database.Model.OrderPrintRow> orderprint = Veldevel.Database.SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(srcOrder.Ordercode);
                        List<Veldevel.Database.Model.OrderPayment> orderpay = Veldevel.Database.SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(srcOrder.Ordercode);
                        PosMain.Instance().receiptPrintHandler.SettingPrintData(srcOrder, null, orderpay, orderprint, null);
                        PosMain.Instance().receiptPrintHandler.CallMakeEvdanorOrderPrintReceiptWithDataSave();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as malformed JSON or a null Menus list, is logged and the rest
                // of the method is skipped.
                Util.consoleLog(e);
            }
        }

        public void printOrderReceipt(string objectString)
        {
            //미사용
        }

        public void printOrderSheet(string objectString)
        {
            try
            {
                Util.consoleLog("sheet" + objectString);
                // Uses the same deserialization settings and the same time rewrite as
                // printReceipt.
                MenuOrder menuOrder = JsonConvert.DeserializeObject<MenuOrder>(objectString
                    , new JsonSerializerSettings()
                    {
                        DateFormatString = "yyyy/mm/dd hh:mm:ss",
                        ContractResolver = new CamelCasePropertyNamesContractResolver()
                    });

                String srcOrderTime = menuOrder.OrderTime;

                try
                {
                    String orderTime = DateTime.ParseExact(menuOrder.OrderTime, "yyyy.MM.dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss");
                    menuOrder.OrderTime = orderTime;

                }
                catch (Exception se)
                {
                    Util.consoleLog(se);
                }

                // Delivery orders print an order sheet from the payload and stop there.
                if (menuOrder.IsDelivery)
                {
                    PosMain.MakeOrderSheetPrint(menuOrder, false);
                    return;
                }
                else
                {
                    List<Veldevel.Database.Model.Order> orderList = Veldevel.Database.SQLite.Instance().DaoOrder.GetOrderDataUsingPayorderseq(menuOrder.OrderSeq.ToString(), 1);
                    if (orderList == null || orderList.Count == 0)
                    {
                        // A table number of the form 'X_Y' is split at the underscore and looked
                        // up with the second part first and the first part second. Any other
                        // value, including one with more than one underscore, is looked up whole,
                        // with an empty second argument. A null TableNo throws here and ends in
                        // the outer catch.
                        List<Veldevel.Database.Model.Table> table = null;
                        string[] tableNoParts = new string[0];
                        if (menuOrder.TableNo.Contains("_"))
                        {
                            tableNoParts = menuOrder.TableNo.Split(new string[] { "_" }, StringSplitOptions.None);
                        }

                        if (tableNoParts.Length == 2)
                        {
                            table = Veldevel.Database.SQLite.Instance().DaoTable.GetTablesByTableName(tableNoParts[1], tableNoParts[0]);
                        }
                        else
                        {
                            table = Veldevel.Database.SQLite.Instance().DaoTable.GetTablesByTableName(menuOrder.TableNo, "");
                        }

                        // The sheet prints only if a matching table exists locally; otherwise
                        // nothing happens and nothing is logged.
                        if (table != null && table.Count > 0)
                        {
                            PosMain.MakeOrderSheetPrint(menuOrder, false);
                        }
                    }
                    else
                    {
                        // When the order is already stored, the order sheet is rebuilt from the
                        // latest saved row instead of from the payload.
                        Veldevel.Database.Model.Order srcOrder = orderList.LastOrDefault();

                        List<Veldevel.Database.Model.OrderPrintRow> orderprint = Veldevel.Database.SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(srcOrder.Ordercode);
                        List<Veldevel.Database.Model.OrderPayment> orderpay = Veldevel.Database.SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(srcOrder.Ordercode);
                        PosMain.Instance().receiptPrintHandler.SettingPrintData(srcOrder, null, orderpay, orderprint, null);
                        PosMain.Instance().receiptPrintHandler.CallMakeOrderSheetPrint(false);
                    }
                }
            }
            catch (Exception e)
            {
                Util.consoleLog(e);
            }
        }

        public void cancelOrder(string objectString)
        {
            try
            {
                EVTELIN.Common.Utility.Util.consoleLog("cancel" + objectString);
                // Only OrderSeq is used from this payload. The full order is fetched from the
                // server by fixedCode and orderSeq.
                MenuOrder info = JsonConvert.DeserializeObject<EVTELIN.Dto.MenuOrder>(objectString, new JsonSerializerSettings()
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                });
                EVTELIN.Common.Utility.Util.consoleLog(info.ToStringValue());

                ServerAPIHandler.ServerSendCallAsync<OrderInfo_Res>(ServerAPIHandler.SERVERAPIName.API_REQ_ORDERINFO, new OrderInfo_Req
                {
                    fixedCode = EVTELIN.Common.Utility.Util.PosInfo.FixedCode,
                    orderSeq = info.OrderSeq
                }, (res) =>
                {
                    // The callback acts only on a response that carries an order; a null response
                    // or a missing menuOrder is silently ignored.
                    if (res != null && res.menuOrder != null)
                    {
                        String orderTime = res.menuOrder.OrderTime;
                        DateTime ordDt;
                        try
                        {
                            // The server sends compact times, so text in the form 'yyyyMMddHHmmss'
                            // becomes 'yyyy-MM-dd HH:mm:ss'. TryParseExact does not throw, so on a
                            // mismatch the original text is kept.
                            if (DateTime.TryParseExact(res.menuOrder.OrderTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out ordDt))
                            {
                                orderTime = ordDt.ToString("yyyy-MM-dd HH:mm:ss");
                                res.menuOrder.OrderTime = orderTime;
                            }

                           
                        }
                        catch (Exception se)
                        {
                            Util.consoleLog(se);
                        }

                        // A missing approval date falls back to the order time, whether or not it
                        // was reformatted.
                        if (string.IsNullOrEmpty(res.menuOrder.ApprovalDate))
                                res.menuOrder.ApprovalDate = orderTime;

                        if (res.menuOrder.IsDelivery)
                        {
                            // A delivery cancel prints from the server copy, with the flag set to
                            // true.
                            PosMain.MakeOrderReceiptPrint(res.menuOrder, true);
                        }
                        else
                        {
                            // The local lookup uses the sequence from the page payload, not the
                            // one in the server response.
                            List<Veldevel.Database.Model.Order> orderList = Veldevel.Database.SQLite.Instance().DaoOrder.GetOrderDataUsingPayorderseq(info.OrderSeq.ToString(), 1);
                            // If nothing is stored, the server copy is printed. If exactly one row
                            // is stored, the response goes to SetMinusOrderData. Two or more rows
                            // reprint the latest stored one.
                            if (orderList == null || orderList.Count == 0)
                            {
                                PosMain.MakeOrderReceiptPrint(res.menuOrder, true);
                                return;
                            }
                            else if (orderList.Count == 1)
                            {
                                PosMain.Instance().SetMinusOrderData(res);
                                return;
                            }
                            else
                            {
                                Veldevel.Database.Model.Order srcOrder = orderList.LastOrDefault();

                                List<Veldevel.Database.Model.OrderPrintRow> orderprint = Veldevel.Database.SQLite.Instance().DaoOrderPrintRow.GetReceiptPrintRowList(srcOrder.Ordercode);
                                List<Veldevel.Database.Model.OrderPayment> orderpay = Veldevel.Database.SQLite.Instance().DaoOrderPayment.GetOrderPaymentListOrdercode(srcOrder.Ordercode);
                                PosMain.Instance().receiptPrintHandler.SettingPrintData(srcOrder, null, orderpay, orderprint, null);
                                PosMain.Instance().receiptPrintHandler.CallMakeEvdanorOrderPrintReceiptWithDataSave();
                            }
                        }

                    }
                }, null, true, true);
            }
            catch (Exception e)
            {
                // Deserialization errors in the page payload are logged here.
                EVTELIN.Common.Utility.Util.consoleLog(e);
            }
        }

        public void cancelOrderRenewal(string objectString)
        {
        }

        public void printReceiptDelivery(string objectString)
        {
            try
            {
                Util.consoleLog("receiptDelivery" + objectString);
                MenuOrder menuOrder = JsonConvert.DeserializeObject<MenuOrder>(objectString
                    , new JsonSerializerSettings()
                    {
                        DateFormatString = "yyyy/mm/dd hh:mm:ss",
                        ContractResolver = new CamelCasePropertyNamesContractResolver()
                    });
                Util.consoleLog(menuOrder.ToStringValue());

                String srcOrderTime = menuOrder.OrderTime;

                try
                {
                    String orderTime = DateTime.ParseExact(menuOrder.OrderTime, "yyyy.MM.dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss");
                    menuOrder.OrderTime = orderTime;

                }
                catch (Exception se)
                {
                    Util.consoleLog(se);
                }

                // Only OrderType 2 produces a customer print; for any other type the payload is
                // parsed and nothing is printed.
                if (menuOrder.OrderType == 2)
                {
                    PosMain.MakeOrderCustomerPrint(menuOrder);
                }
            }
            catch (Exception e)
            {
                Util.consoleLog(e);
            }
        }

        public void printDeliveryRider(string objectString)
        {
            try
            {
                EVTELIN.Common.Utility.Util.consoleLog("receiptDelivery" + objectString);
                MenuOrder menuOrder = JsonConvert.DeserializeObject<MenuOrder>(objectString
                    , new JsonSerializerSettings()
                    {
                        DateFormatString = "yyyy/mm/dd hh:mm:ss",
                        ContractResolver = new CamelCasePropertyNamesContractResolver()
                    });
                EVTELIN.Common.Utility.Util.consoleLog(menuOrder.ToStringValue());

                String srcOrderTime = menuOrder.OrderTime;

                try
                {
                    String orderTime = DateTime.ParseExact(menuOrder.OrderTime, "yyyy.MM.dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss");
                    menuOrder.OrderTime = orderTime;

                }
                catch (Exception se)
                {
                    EVTELIN.Common.Utility.Util.consoleLog(se);
                }

                // Same OrderType 2 filter as printReceiptDelivery, but this prints the rider
                // sheet.
                if (menuOrder.OrderType == 2)
                {
                    PosMain.MakeRiderSheetPrint(menuOrder);
                }
            }
            catch (Exception e)
            {
                EVTELIN.Common.Utility.Util.consoleLog(e);
            }
        }
    }
}
