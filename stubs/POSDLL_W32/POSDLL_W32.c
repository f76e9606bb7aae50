/* Stand-in for the vendor's POSDLL_W32.dll (the POS server's MQ messages and 모든페이 payments), which can't be had.
   Exports, cdecl and undecorated, only what DllHandler reaches, with its DllImport signatures. Text goes into the
   caller's wide-character buffers, its length in characters into the int before each buffer.
   No MQ broker exists here, so the callback is kept and no message arrives; init, connect, disconnect and the order
   reset answer success ("0000000"); the 모든페이 order request and payment cancel answer that no service is reachable.
   Built into the POS's resource Resources/POSDLL_W32_prod.dll by build.sh (i686 mingw-w64). */
#include <wchar.h>

#define EXPORT __declspec(dllexport)
#define SUCCESS_CODE L"0000000"
#define FAILURE_CODE L"9999999"
#define FAILURE_MSG L"모든페이 서비스에 연결할 수 없습니다."

typedef void (__cdecl *MQCallback)(const wchar_t *topic, const wchar_t *payload, int length);

static MQCallback mqCallback;

static void put(int *length, wchar_t *buffer, const wchar_t *text)
{
    *length = (int)wcslen(text);
    wmemcpy(buffer, text, *length);
}

static int answer(int *causeLength, wchar_t *cause, int *resultCodeLength, wchar_t *resultCode,
                  int *resultMsgLength, wchar_t *resultMsg, int ok)
{
    put(causeLength, cause, L"");
    put(resultCodeLength, resultCode, ok ? SUCCESS_CODE : FAILURE_CODE);
    put(resultMsgLength, resultMsg, ok ? L"" : FAILURE_MSG);
    return ok ? 0 : -1;
}

EXPORT void __cdecl PP_SetMQCallback(MQCallback callback) { mqCallback = callback; }

EXPORT void __cdecl PP_UnsetMQCallback(void) { mqCallback = 0; }

EXPORT int __cdecl PP_InitForExe3(const wchar_t *fixedCode, int *causeLength, wchar_t *cause,
                                  int *resultCodeLength, wchar_t *resultCode, int *resultMsgLength, wchar_t *resultMsg)
{
    return answer(causeLength, cause, resultCodeLength, resultCode, resultMsgLength, resultMsg, 1);
}

EXPORT int __cdecl PP_ConnectMQ(const wchar_t *topic) { return 0; }

EXPORT int __cdecl PP_DisconnectMQ(void) { return 0; }

EXPORT int __cdecl PP_ResetOrder3(const wchar_t *orderSeq, const wchar_t *fixedCode, int *causeLength, wchar_t *cause,
                                  int *resultCodeLength, wchar_t *resultCode, int *resultMsgLength, wchar_t *resultMsg)
{
    return answer(causeLength, cause, resultCodeLength, resultCode, resultMsgLength, resultMsg, 1);
}

EXPORT int __cdecl PP_ReqOrderInfoForExe3(const wchar_t *installment, const wchar_t *amount, const wchar_t *orderSequence,
                                          int *orderSeqLength, wchar_t *orderSeq, int *qrStringLength, wchar_t *qrString,
                                          int *causeLength, wchar_t *cause, int *resultCodeLength, wchar_t *resultCode,
                                          int *resultMsgLength, wchar_t *resultMsg)
{
    put(orderSeqLength, orderSeq, L"");
    put(qrStringLength, qrString, L"");
    return answer(causeLength, cause, resultCodeLength, resultCode, resultMsgLength, resultMsg, 0);
}

EXPORT int __cdecl PP_PayCancelForExe3(const wchar_t *orderSeq, const wchar_t *orderApprovalInfo, const wchar_t *payDate,
                                       const wchar_t *amount, const wchar_t *isRetryCancel, const wchar_t *custSeq,
                                       int *isRetryCancelRespLength, wchar_t *isRetryCancelResp,
                                       int *stuffListLength, wchar_t *stuffList, int *tranDateLength, wchar_t *tranDate,
                                       int *causeLength, wchar_t *cause, int *resultCodeLength, wchar_t *resultCode,
                                       int *resultMsgLength, wchar_t *resultMsg)
{
    put(isRetryCancelRespLength, isRetryCancelResp, L"");
    put(stuffListLength, stuffList, L"");
    put(tranDateLength, tranDate, L"");
    return answer(causeLength, cause, resultCodeLength, resultCode, resultMsgLength, resultMsg, 0);
}
