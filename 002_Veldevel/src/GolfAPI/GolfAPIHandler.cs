/*
 * Builds a JSON body for each golf room request and posts it to a URL made of the golf target
 * server address plus a path for that request, then reduces the reply to true or false. Each of
 * the three public methods reads the store code from PosMain and passes an anonymous object to
 * Send. Send reports exceptions to Sentry and, on any failure, shows an error popup on the main
 * window before returning false.
 */
using Newtonsoft.Json;
using System;
using System.Windows;
using Veldevel.ServerAPI;
using static Veldevel.ServerAPI.ServerAPIClass;

namespace Veldevel.GolfAPI
{
    /// <summary>
    /// 골프연습장 서버 API: 룸 잠금해제, 연습게임 시간 추가, 룸 이동을 매장코드·룸번호(테이블순번)로 요청하고 성공 여부를 돌려준다.
    /// 주소는 Api_Resources의 Golf_Target_Run과 API 이름별 경로.
    /// </summary>
    public static class GolfAPIHandler
    {
        // 룸 잠금해제
        public static bool UnlockRoom(int storeRoomNo)
        {
            return Send(GolfAPIName.GOLFAPI_UNLOCK, new
            {
                storeCode = PosMain.Instance().GolfStoreCode,
                storeRoomNo = storeRoomNo
            });
        }

        // 연습게임 시작(분)
        public static bool AddPracticeGame(int storeRoomNo, int practiceTime)
        {
            return Send(GolfAPIName.GOLFAPI_PRACTICE, new
            {
                storeCode = PosMain.Instance().GolfStoreCode,
                storeRoomNo = storeRoomNo,
                practiceTime = practiceTime
            });
        }

        // 룸 이동: storeRoomNo의 게임을 targetRoomNo로 옮긴다
        public static bool MoveRoom(int storeRoomNo, int targetRoomNo)
        {
            return Send(GolfAPIName.GOLFAPI_ROOMMOVE, new
            {
                storeCode = PosMain.Instance().GolfStoreCode,
                storeRoomNo = storeRoomNo,
                targetRoomNo = targetRoomNo
            });
        }

        private static bool Send(GolfAPIName name, object req)
        {
            // Both parts come from the same resource lookup, keyed by enum member names: the
            // server by Golf_Target_Run and the path by the GolfAPIName value, so renaming an enum
            // member needs a matching resource key.
            string url = ServerAPIHandler.apiSource.GetString(TargetServer.Golf_Target_Run.ToString())
                + ServerAPIHandler.apiSource.GetString(name.ToString());

            RESSA result = null;
            try
            {
                string response = ServerAPIHandler.callServerWebRequest(JsonConvert.SerializeObject(req), url, false);
                result = JsonConvert.DeserializeObject<RESSA>(response);
            }
            catch (Exception ex)
            {
                App.CallSentryMessageSend(name.ToString(), ex.ToString());
            }

            // A null result covers both a thrown exception and a reply that deserialised to null;
            // in those cases the popup falls back to the connection-failed message and an empty
            // code, otherwise the server's own message and code are shown.
            if (result != null && result.isSuccess())
            {
                return true;
            }

            ((PosMain)Application.Current.MainWindow).showErrorPopup(
                result?.resultMsg ?? Veldevel.Globalization.Message.ERROR_SERVERCONNECTIONFAILED, result?.resultCode ?? "");
            return false;
        }
    }
}
