/*
 * Collects declarations for a native terminal-request DLL and its integer operation codes as
 * static members of one class, so callers invoke the native functions directly. Every parameter is
 * an int or a byte array. Byte arrays are marshaled as pointers to the managed buffers, so each
 * receive buffer must already be large enough for whatever the native side writes into it.
 */
using System.Runtime.InteropServices;

namespace Veldevel.Common
{
    // NICE 監製DLL 項目
    public class NiceCommon
    {
        /// <summary>
        /// The Unicode character set setting has no effect on these signatures, because none of
        /// them declares a string or char parameter. Text reaches the DLL only as bytes that the
        /// caller has already encoded.
        /// </summary>
        [DllImport("PosToCatReq.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false)]
        public static extern int ReqToCat(int Port, int Baud, byte[] SendBuf, byte[] RecvBuf);

        [DllImport("PosToCatReq.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false)]
        public static extern int ReqStop();

        [DllImport("PosToCatReq.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false)]
        public static extern int SetBmpFile(byte[] SignData, int SignLen, byte[] Dir);

        [DllImport("PosToCatReq.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false)]
        public static extern void base64e(byte[] inData, byte[] outData, int inLen);

        [DllImport("PosToCatReq.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false)]
        public static extern void base64d(byte[] inData, byte[] outData);

        [DllImport("PosToCatReq.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false)]
        public static extern int ReqToCat_TCP(byte[] IP, byte[] PORT, byte[] SendBuf, byte[] RecvBuf, byte[] SendBuf2, byte[] RecvBuf2);

        [DllImport("PosToCatReq.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false)]
        public static extern int ReqToCat_MoneyDraw(int Port, int Baud, byte[] SendBuf, byte[] RecvBuf);

        [DllImport("PosToCatReq.dll", SetLastError = false, CharSet = CharSet.Unicode, ExactSpelling = false)]
        public static extern int ReqStop_TCP();
        /// <summary>
        /// The operation codes run from 1 to 7, and each cancel code is one above its approval
        /// code, for example CREDIT_APP 1 and CREDIT_APP_CAN 2.
        /// </summary>
        public const int CREDIT_APP = 1;
        public const int CREDIT_APP_CAN = 2;
        //借記卡扣款
        public const int CHECKCARD_APP = 3;
        //借記卡扣款取消
        public const int CHECKCARD_APP_CAN = 4;
        public const int CASHRECEIPT_APP = 5;
        public const int CASHRECEIPT_APP_CAN = 6;
        //設備通信檢查
        public const int DEVICE_CHECK = 7;
    }
}
