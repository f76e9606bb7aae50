namespace EVTELIN.Common.Printing
{
    /// <summary>
    /// 프린터로 보낼 출력물 한 장: 양식 종류와 ESC/POS 바이트.
    /// </summary>
    public class Prints
    {
        public PrintFormat format { get; set; }

        public byte[] data { get; set; }
    }
}
