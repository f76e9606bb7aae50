using System;

namespace Veldevel.Common
{
    /// <summary>
    /// "결제 CAT 처리" 성공을 통보해주는 이벤트 Argument입니다.
    /// </summary>
    public class SuccessEventArgs : EventArgs
    {
        // 성공 일련번호
        public string SuccessSeq { get; set; }

        // ToString
        public override string ToString()
        {
            // Returns the sequence as is, null if never assigned.
            return SuccessSeq;
        }
    }

}
