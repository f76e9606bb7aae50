namespace EVTELIN.Items
{
    /// <summary>취소내역 조회 응답(CancelList_Res)의 한 건</summary>
    public class CancelListItem
    {
    }

    /// <summary>멤버십 고객 조회 응답(MmbsCustList_Res)의 한 건</summary>
    public class CustomerItem
    {
    }
}
