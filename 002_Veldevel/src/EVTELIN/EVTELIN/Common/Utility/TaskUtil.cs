using System.Threading.Tasks;

namespace EVTELIN.Common.Utility
{
    /// <summary>
    /// 작업(Task) 도우미: 시리얼 포트에 다 쓴 뒤 잠시 기다릴 때 쓴다.
    /// </summary>
    public static class TaskUtil
    {
        /// <summary>milliseconds 뒤에 끝나는 작업</summary>
        public static Task Delay(int milliseconds)
        {
            // This does not block; the caller must await the task for the pause to happen.
            return Task.Delay(milliseconds);
        }
    }
}
