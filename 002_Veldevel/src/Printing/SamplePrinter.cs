namespace EVTELIN.Common.Printing
{
    /// <summary>
    /// 출력물 양식(tbl_printform)의 종류와 항목. DaoPrintForm의 기본 행과 같은 번호.
    /// </summary>
    public static class SamplePrinter
    {
        public enum PrintFormType
        {
            Receipt,
            Order
        }

        public enum PrintFormDetailType
        {
            Product,
            Selected,
            TableNumber,
            KitchenRequest,
            FoodSource
        }
    }
}
