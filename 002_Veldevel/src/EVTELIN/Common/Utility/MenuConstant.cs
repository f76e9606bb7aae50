/*
 * Declares configuration keys, URL names, target hosts and order modes; all values are implicit
 * and start at 0.
 */
namespace EVTELIN.Common.Utility
{
    /// <summary>
    /// CONFIG_KEY, TargetHost and MenuOrderMode have no access modifier, so they are internal;
    /// URLName is public.
    /// </summary>
    enum CONFIG_KEY
	{
        oskAvailable,
        printerPort,
        baudRate,
        printerList,
        locale,
        fixedCode,
        isRegistered,
        appKeyID,
        sessionExtensionTickMinute,
        SerialForceClosable,// null:종료x, "true":종료 가능
	}

    public enum URLName
    {
        // 비밀번호 찾기 (홈페이지)
        URL_FIND_PASSWORD,

        // 회원가입 (홈페이지)
        URL_SIGN_UP
    }
    
    enum TargetHost
    {
        Menu_Target_Dev,
        Menu_Target_Test,
        Menu_Target_Run,
    }

    enum MenuOrderMode
    {
        MENU_ORDER_SHEET,
        MENU_POS_UI,
        MENU_ORDER_CANCEL
    }

}
