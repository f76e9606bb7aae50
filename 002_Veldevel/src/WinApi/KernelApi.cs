using System;
using System.Runtime.InteropServices;

namespace WinApiNet
{
    /// <summary>
    /// kernel32 호출: 내려받은 장치 DLL을 미리 올린다 (DllHandler.LoadDll).
    /// </summary>
    public static class KernelApi
    {
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadLibrary(string lpFileName);
    }
}
