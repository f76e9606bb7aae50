/*
 * OrderMenuType and SalesRemark share names such as Discount, but the values differ: Discount is 6
 * in OrderMenuType and 2 in SalesRemark.
 */
namespace Veldevel.ViewModel.Sales
{
    public enum OrderMenuType
    {
        Normal,
        Toggle,
        EmptySlot,
        Navigator,
        HorizontalDivide,
        VerticalDivide,
        Discount,
        Option,
        PrePaid
    }

    public enum SalesRemark
    {
        Normal,
        Option,
        Discount,
        Service,
        PrePaid
    }
}
