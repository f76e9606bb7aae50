namespace EVTELIN.Common.Printing
{
    /// <summary>
    /// CAT 종류(tbl_cat.cattype): 0 일체형 CAT(시리얼 포트), 1 합체형 V-CAT(USB).
    /// </summary>
    public enum CATType
    {
        CAT,
        VCAT
    }
}
