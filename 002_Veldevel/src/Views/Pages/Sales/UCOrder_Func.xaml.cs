/*
 * Handles the order-screen buttons that edit the sale lines of the OrderPage set as this control's
 * DataContext. Each handler first returns if page.isNowPaying() is true. It then takes the line
 * selected in page.ucOrderList.lbSales and checks that the line is still in page.SalesList by
 * ItemID. Where a menu type is tested, Discount and PrePaid lines are refused. Most edits ask
 * page.CancelAbleCheck about the proposed line total, rebuild TotalPrice, Discount and Price,
 * raise PriceText and call page.SaleListDataChange. Quantity and cost changes read their number
 * from page.tbInput.
 */
using Veldevel.ViewModel.Sales;
using Veldevel.Common;
using Veldevel.Views.Popups;
using Veldevel.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using Veldevel.Database;
using Newtonsoft.Json;
using Veldevel.Database.Model;

namespace Veldevel.Views.Pages.Sales
{
    /// <summary>
    /// UCOrder_Func.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UCOrder_Func : UserControl
    {
        public UCOrder_Func()
        {
            InitializeComponent();
        }

        #region # 주문기능
        /// <summary>
        /// Empties the whole sale list and turns off the per-line edit flags, since no line remains
        /// to edit. It calls App.OrderPage.SaleListDeleteAll and only after both clears runs
        /// SaleListDataChange.
        /// </summary>
        private void DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            if(this.DataContext is OrderPage page)
            {
                if (page.isNowPaying())
                    return;

                page.SalesList.Clear();
                page.CanDiscount = page.CanCost = page.CanQuantity = page.CanPlus = page.CanMinus = false;

                App.OrderPage.SaleListDeleteAll();
                page.SaleListDataChange();
            }
        }

        /// <summary>
        /// Removes the selected line. A line with remark "선결제" is refused through
        /// ShowSelectedItemPrePaidPopup. CancelAbleCheck is asked with a new total of 0 because the
        /// line would disappear entirely.
        /// </summary>
        private void DeleteOne_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is OrderPage page)
            {
                if (page.isNowPaying())
                    return;

                var selectedItem = page.ucOrderList.lbSales?.SelectedItem;
                if (selectedItem is OrderMenuModel omm)
                {
                    if (page.SalesList.Any(x => x.ItemID == omm.ItemID))
                    {
                        if(omm.Remark == "선결제")
                        {
                            page.ShowSelectedItemPrePaidPopup();
                            return;
                        }
                        if (!page.CancelAbleCheck(omm, 0))
                        {
                            page.ShowChangeAbleErrorPopup();
                            return;
                        }

                        page.SalesList.Remove(omm);
                        // The removed line can no longer be edited, so these flags are turned off;
                        // CanCost is left as it was.
                        page.CanQuantity = page.CanDiscount = page.CanPlus = page.CanMinus = false;
                    }
                }

                // Runs even when nothing was selected or removed, so the totals are refreshed on
                // every click that passes the payment check.
                page.SaleListDataChange();
            }
        }
        /// <summary>
        /// Lowers the selected line's quantity by one but never below 1: a line at quantity 1 keeps
        /// its values, though SaleListDataChange still runs.
        /// </summary>
        private void MinusOne_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is OrderPage page)
            {
                if (page.isNowPaying())
                    return;

                // Focus moves to tbInput before any checks, so it lands there even when the change
                // is refused.
                page.tbInput.Focus();

                var selectedItem = page.ucOrderList.lbSales?.SelectedItem;
                if (selectedItem is OrderMenuModel omm)
                {
                    if(omm.MenuType == OrderMenuType.Discount)
                    {
                        ShowErrorPopup("할인상품은\n 수량 변경이 불가능 합니다");
                        return;
                    }
                    else if (omm.MenuType == OrderMenuType.PrePaid)
                    {
                        ShowErrorPopup("선결제 상품은\n 수량 변경이 불가능 합니다");
                        return;
                    }

                    if (page.SalesList.Any(x => x.ItemID == omm.ItemID))
                    {
                        if (omm.Quantity > 1)
                        {
                            // For a fixed-amount discount (DiscountPer <= 0) on a line that is not
                            // "서비스", the new total must still cover the discount. Example:
                            // Quantity 2, Cost 1000, Discount 1500 gives (2-1)*1000 = 1000 < 1500,
                            // so the change is refused.
                            if(omm.DiscountPer <= 0 && omm.Remark != "서비스" && (omm.Quantity - 1) * omm.Cost < omm.Discount)
                            {
                                ShowErrorPopup("할인금액이 더 커지므로\n 수량 변경이 불가능 합니다");
                                return;
                            }

                            // CancelAbleCheck receives the line total the change would produce; a
                            // false result leaves the line untouched.
                            if (!page.CancelAbleCheck(omm, (omm.Quantity - 1) * omm.Cost))
                            {
                                page.ShowChangeAbleErrorPopup();
                                return;
                            }

                            // A percentage discount is recomputed from the new total and truncated
                            // by the int cast; a fixed discount is kept. Example: Quantity 3 to 2,
                            // Cost 1000, DiscountPer 10 gives TotalPrice 2000, Discount 200, Price
                            // 1800.
                            omm.Quantity -= 1;
                            omm.TotalPrice = omm.Quantity * omm.Cost;
                            if(omm.DiscountPer > 0)
                            {
                                omm.Discount = (int)(omm.TotalPrice  * (omm.DiscountPer / 100.0));
                            }                            
                            omm.Price = omm.Quantity * omm.Cost - omm.Discount;
                            // A "서비스" line overrides the values above: Discount becomes Quantity *
                            // (Cost + OptionTotalPrice). With OptionTotalPrice 0, Quantity 2 and
                            // Cost 1000 give Discount 2000 and Price 0.
                            if (omm.Remark == "서비스")
                            {
                                omm.TotalPrice = omm.Quantity * omm.Cost;
                                omm.Discount = omm.Quantity * (omm.Cost + omm.OptionTotalPrice);
                                omm.Price = omm.Cost * omm.Quantity - omm.Discount;
                            }

                            // The PriceText notification is raised here, after every price field
                            // has its final value.
                            omm.OnPropertyChanged(nameof(OrderMenuModel.PriceText));                            
                        }
                        if (omm.Quantity < 1)
                        {
                            return;
                        }

                        page.SaleListDataChange();
                    }
                }
            }
        }

        /// <summary>
        /// Raises the selected line's quantity by one. Unlike the decrease, it makes no
        /// CancelAbleCheck or discount-cover check.
        /// </summary>
        private void PlusOne_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is OrderPage page)
            {
                if (page.isNowPaying())
                    return;
                page.tbInput.Focus();

                var selectedItem = page.ucOrderList.lbSales?.SelectedItem;
                if (selectedItem is OrderMenuModel omm)
                {
                    if (omm.MenuType == OrderMenuType.Discount)
                    {
                        ShowErrorPopup("할인상품은\n 수량 변경이 불가능 합니다");
                        return;
                    }else if (omm.MenuType == OrderMenuType.PrePaid)
                    {
                        ShowErrorPopup("선결제 상품은\n 수량 변경이 불가능 합니다");
                        return;
                    }

                    if (page.SalesList.Any(x => x.ItemID == omm.ItemID))
                    {
                        // Same rebuild as MinusOne_Click: quantity 2 to 3 at Cost 1000 with
                        // DiscountPer 10 gives TotalPrice 3000, Discount 300, Price 2700.
                        omm.Quantity += 1;
                        omm.TotalPrice = omm.Quantity * omm.Cost;
                        if (omm.DiscountPer > 0)
                        {
                            omm.Discount = (int)(omm.TotalPrice * (omm.DiscountPer / 100.0));
                        }
                        omm.Price = omm.Quantity * omm.Cost - omm.Discount;
                        if (omm.Remark == "서비스")
                        {
                            omm.TotalPrice = omm.Quantity * omm.Cost;
                            omm.Discount = omm.Quantity * (omm.Cost + omm.OptionTotalPrice);
                            omm.Price = omm.Cost * omm.Quantity - omm.Discount;
                        }
                        // Adding a unit to a line marked "취소" clears that remark.
                        if(omm.Remark == "취소")
                        {
                            omm.Remark = null;
                        }

                        omm.OnPropertyChanged(nameof(OrderMenuModel.PriceText));
                        page.SaleListDataChange();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the selected line's unit price from tbInput through CostTexttoPrice. A Discount
        /// line only has its input cleared and refocused, with no popup; a PrePaid line is refused.
        /// </summary>
        private void CostChangeOne_Click(object sender, RoutedEventArgs e)
        {
            var page = DataContext as OrderPage;
            if (page != null)
            {
                if (page.isNowPaying())
                    return;

                var selectedItem = page.ucOrderList.lbSales?.SelectedItem;
                if (selectedItem is OrderMenuModel omm)
                {
                    if (omm.MenuType == OrderMenuType.Discount)
                    {
                        page.tbInput.Text = "";
                        page.tbInput.Focus();
                        return;
                    }else if (omm.MenuType == OrderMenuType.PrePaid)
                    {
                        ShowErrorPopup("선결제 상품은\n 단가 변경이 불가능 합니다");
                        return;
                    }

                    if (page.SalesList.Any(x => x.ItemID == omm.ItemID))
                    {
                        // The proposed total, Quantity times the parsed input, must not fall below
                        // the current Discount. Both checks run before omm.Cost is changed.
                        if (omm.Quantity * page.tbInput.Text.CostTexttoPrice() < omm.Discount)
                        {
                            ShowErrorPopup("할인금액이 더 커지므로\n 단가 변경이 불가능 합니다");
                            page.tbInput.Text = "";
                            page.tbInput.Focus();
                            return;
                        }

                        if (!page.CancelAbleCheck(omm, omm.Quantity * page.tbInput.Text.CostTexttoPrice()))
                        {
                            page.ShowChangeAbleErrorPopup();
                            return;
                        }

                        // Cost is assigned only after both checks pass; the totals are then
                        // rebuilt with the same rules as the quantity handlers.
                        omm.Cost = page.tbInput.Text.CostTexttoPrice();
                        omm.TotalPrice = omm.Quantity * omm.Cost;
                        if (omm.DiscountPer > 0)
                        {
                            omm.Discount = (int)(omm.TotalPrice * (omm.DiscountPer / 100.0));
                        }
                        omm.Price = omm.Quantity * omm.Cost - omm.Discount;
                        if (omm.Remark == "서비스")
                        {
                            omm.TotalPrice = omm.Quantity * omm.Cost;
                            omm.Discount = omm.Quantity * (omm.Cost + omm.OptionTotalPrice);
                            omm.Price = omm.Cost * omm.Quantity - omm.Discount;
                        }

                        omm.OnPropertyChanged(nameof(OrderMenuModel.PriceText));
                        page.SaleListDataChange();
                    }
                }
            }
            // Paths that reach the end clear and refocus the input, including after a successful
            // change.
            page.tbInput.Text = "";
            page.tbInput.Focus();
        }

        /// <summary>
        /// Sets the selected line's quantity to the whole number typed in tbInput.
        /// </summary>
        private void QuantityOne_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is OrderPage page)
            {
                if (page.isNowPaying())
                    return;

                // A failed parse leaves qty at 0. The qty > 0 test then skips the change, and the
                // method returns at qty <= 0 without clearing the input.
                int.TryParse(page.tbInput.Text, out int qty);

                var selectedItem = page.ucOrderList.lbSales?.SelectedItem;
                if (selectedItem is OrderMenuModel omm)
                {
                    if (omm.MenuType == OrderMenuType.PrePaid)
                    {
                        ShowErrorPopup("선결제상품은\n 수량 변경이 불가능 합니다");
                        page.tbInput.Text = "";
                        page.tbInput.Focus();
                        return;
                    }
                    else if(omm.MenuType == OrderMenuType.Discount)
                    {
                        ShowErrorPopup("할인상품은\n 수량 변경이 불가능 합니다");
                        page.tbInput.Text = "";
                        page.tbInput.Focus();
                        return;
                    }

                    if (page.SalesList.Any(x => x.ItemID == omm.ItemID))
                    {

                        if (qty > 0)
                        {
                            // Same fixed-discount cover rule as MinusOne_Click, but against the
                            // typed quantity. Example: Cost 1000, Discount 2500 and qty 2 give
                            // 2000 < 2500, so the change is refused.
                            if(omm.DiscountPer <= 0 && omm.Remark != "서비스" && qty * omm.Cost < omm.Discount)
                            {
                                ShowErrorPopup("할인금액이 더 커지므로\n 수량 변경이 불가능 합니다");
                                return;
                            }

                            if (!page.CancelAbleCheck(omm, qty * omm.Cost))
                            {
                                page.ShowChangeAbleErrorPopup();
                                return;
                            }

                            omm.Quantity = qty;
                            omm.TotalPrice = omm.Quantity * omm.Cost;
                            if (omm.DiscountPer > 0)
                            {
                                omm.Discount = (int)(omm.TotalPrice * (omm.DiscountPer / 100.0));
                            }
                            omm.Price = omm.Quantity * omm.Cost - omm.Discount;
                            if (omm.Remark == "서비스")
                            {
                                omm.TotalPrice = omm.Quantity * omm.Cost;
                                omm.Discount = omm.Quantity * (omm.Cost + omm.OptionTotalPrice);
                                omm.Price = omm.Cost * omm.Quantity - omm.Discount;
                            }

                            omm.OnPropertyChanged(nameof(OrderMenuModel.PriceText));
                            // A positive quantity clears a "취소" remark, as PlusOne_Click does.
                            if (omm.Remark == "취소")
                            {
                                omm.Remark = null;
                            }
                        }
                        if (qty <= 0)
                        {
                            return;
                        }

                        page.SaleListDataChange();
                    }
                }
                // Reached after a successful change or when the selection is not an
                // OrderMenuModel. The discount-cover and CancelAbleCheck refusals return earlier
                // and keep the typed text.
                page.tbInput.Text = "";
                page.tbInput.Focus();
            }
        }

        /// <summary>
        /// Finds the sale list's ScrollViewer by searching lbSales' visual tree and moves it up by
        /// one unit of vertical offset. Nothing happens if no ScrollViewer is found.
        /// </summary>
        private void SalesList_ScrollUp(object sender, RoutedEventArgs e)
        {
            if (DataContext is OrderPage page)
            {
                var scr = ViewHelper.GetDescendantByType(page.ucOrderList.lbSales, typeof(ScrollViewer)) as ScrollViewer;
                if (scr != null)
                {
                    scr.ScrollToVerticalOffset(scr.VerticalOffset - 1);
                }
            }
        }

        /// <summary>
        /// Mirror of SalesList_ScrollUp, moving one unit down.
        /// </summary>
        private void SalesList_ScrollDown(object sender, RoutedEventArgs e)
        {
            if (DataContext is OrderPage page)
            {
                var scr = ViewHelper.GetDescendantByType(page.ucOrderList.lbSales, typeof(ScrollViewer)) as ScrollViewer;
                if (scr != null)
                {
                    scr.ScrollToVerticalOffset(scr.VerticalOffset + 1);
                }
            }
        }
        #endregion

        #region # ShowPopup
        /// <summary>
        /// Every error popup in this control goes through here, and the cast expects the
        /// DataContext to be an OrderPage.
        /// </summary>
        public void ShowErrorPopup(string message)
        {
            (this.DataContext as OrderPage).ShowErrorMessagePopup(message);
        }
        #endregion
    }
}
