using System;
using System.Runtime.InteropServices;

namespace MPOSUploader.API
{
    /// <summary>
    /// COPYDATASTRUCT uses IntPtr for dwData and lpData so its layout matches the native structure
    /// in both 32- and 64-bit processes. SendMessage blocks until the target window has handled the
    /// message, so the memory behind lpData only has to stay valid until the call returns.
    /// </summary>
    public static class WinApi
    {
        /// <summary>
        /// The fixed Windows message number; the receiving window has to handle this exact value.
        /// </summary>
        public const int WM_COPYDATA = 0x004A; // WM_COPYDATA 메시지 ID

        // --- 프로세스 핸들 찾기 ---

        /// <summary>
        /// 창 클래스 이름 또는 창 제목으로 최상위 창의 핸들을 찾습니다.
        /// </summary>
        /// <param name="lpClassName">창 클래스 이름 (null 가능)</param>
        /// <param name="lpWindowName">창 제목 (null 가능)</param>
        /// <returns>찾은 창의 핸들 (IntPtr), 찾지 못했으면 IntPtr.Zero</returns>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// 프로세스 이름으로 창 핸들 찾기 (C# 래퍼)
        /// </summary>
        public static IntPtr GetWindowHandleByProcessName(string processName)
        {
            // 1. 대상 프로세스 이름으로 실행 중인 프로세스 객체(Process) 찾기
            System.Diagnostics.Process[] p = System.Diagnostics.Process.GetProcessesByName(processName);

            // 프로세스가 실행 중이지 않으면 IntPtr.Zero 반환
            if (p.Length == 0)
            {
                // No process with that name is running, so there is no window to look up.
                return IntPtr.Zero;
            }

            // 2. 프로세스 ID 얻기 (첫 번째 프로세스)
            int targetPid = p[0].Id;

            // Only the first process returned by GetProcessesByName is matched; other instances
            // with the same name are ignored. foundHwnd is captured by the callback and stays Zero
            // if no top-level window belongs to that process.
            IntPtr foundHwnd = IntPtr.Zero;

            // 3. EnumWindows로 창 핸들을 찾고 PID 매칭
            EnumWindows((IntPtr hWnd, IntPtr lParam) =>
            {
                // 창을 소유한 프로세스 ID 가져오기
                GetWindowThreadProcessId(hWnd, out uint pid);

                // pid is uint and targetPid is int; both convert to long for the comparison, so
                // the ids compare by value.
                if (pid == targetPid)
                {
                    foundHwnd = hWnd;
                    // The first matching top-level window wins, even if it is hidden. Returning
                    // false ends the enumeration early.
                    return false; // 찾았으면 EnumWindows 중지
                }
                return true; // 계속 진행
            }, IntPtr.Zero);

            return foundHwnd;
        }


        // --- WM_COPYDATA 구조체 (데이터 교환) ---

        /// <summary>
        /// WM_COPYDATA 메시지에 담겨 전송되는 데이터 구조체
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// 사용자 정의 식별 번호
            /// </summary>
            public IntPtr dwData;
            /// <summary>
            /// lpData의 바이트 크기
            /// </summary>
            public int cbData;
            /// <summary>
            /// 실제 공유할 데이터의 시작 주소
            /// </summary>
            public IntPtr lpData;
        }

        // --- 윈도우 메시지 전송 ---

        /// <summary>
        /// 지정된 창에 메시지를 보냅니다.
        /// </summary>
        /// <param name="hWnd">메시지를 보낼 창 핸들</param>
        /// <param name="msg">보낼 메시지 ID</param>
        /// <param name="wParam">추가 정보</param>
        /// <param name="lParam">추가 정보 (여기서는 COPYDATASTRUCT 구조체)</param>
        /// <returns>메시지 처리 결과</returns>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
        // ref 키워드를 사용하여 구조체 포인터를 넘김

        // --- 창 핸들 찾기 보조 함수 ---

        // 콜백 함수를 위한 대리자(Delegate)
        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// 화면의 모든 최상위 창을 열거하는 함수 (Window 핸들 찾기에 사용)
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// 창을 소유한 스레드의 ID와 프로세스 ID를 가져옴
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);


    }
}
