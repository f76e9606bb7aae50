using System;

namespace Veldevel.Common
{
    /// <summary>
    /// "결제 CAT 처리" 중 발생한 오류를 통보해주는 이벤트 Argument입니다.
    /// </summary>
    public class CATErrorEventArgs : EventArgs
    {
        // 오류 메시지
        public string ErrorMessage { get; set; }

        // ToString
        public override string ToString()
        {
            // Returns the message itself, which is null if never assigned.
            return ErrorMessage;
        }
    }

}
