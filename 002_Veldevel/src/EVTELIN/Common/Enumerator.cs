/*
 * Declares the server API names, result names, target servers and request methods as enums with
 * implicit values.
 */
namespace EVTELIN.Common
{
    /// <summary>
    /// Server RequestAPI
    /// </summary>
    public enum APIName
	{
        /// <summary>
        /// Values count from 0 in declaration order, so inserting a member shifts the value of
        /// every member after it.
        /// </summary>
        API_GET_AUTHNUM,
        API_GET_CUST,
        API_GET_CUSTORDERLIST,
        API_GET_FIXEDCODELIST,
        API_GET_MMBSLIST,
        API_GET_NOTICE,
        API_GET_NOTICELIST,
        API_GET_ORDERFORCANCEL,
        API_GET_ORDERLIST,
        API_GET_SALESLIST,
        API_GET_MMBSCUSTLIST,
		API_GET_MENUORDERINFO,
		API_REQ_SAVEUSEMMBS,
        API_LOGIN,
        API_LOGOUT,
        API_REG_CUST,
        API_REQ_APPINFO,
        API_SEND_RECEIPT,
        API_UPD_CUSTTELNO,
        API_QR_CANCELLIST,
        API_GET_DETAILORDERINFO,
        API_REG_FIXEDCODE,
        API_GET_TERMSLIST,
        API_QR_CHECK,
        API_QR_OPENMERCHANT,
        API_QR_OPEN,
        API_QR_REOPEN,
        API_QR_MERCHANTFORGET,
        API_QR_MERCHANTSMS,
        API_PASSWORD_SEND,
        API_SMS_PASSWORDAUTH,
        API_PASSWORD_RESET,
        API_PASSWORD_CHANGE,
        API_CHANGE_SMARTORDER_STATUS,
        API_CHANGE_SALESTATUS
    };

    /// <summary>
    /// SUCCESS is 0, LOGIN_REQUIRED is 1 and LOGIND_DUPLICATED is 2.
    /// </summary>
    public enum RCNAME
	{
        SUCCESS,
		LOGIN_REQUIRED,
        LOGIND_DUPLICATED
	};

    // Target Server
    public enum TargetServer
	{
        /// <summary>
        /// Target_Dev is 0, Target_Test is 1 and Target_Run is 2.
        /// </summary>
        Target_Dev,
        Target_Test,
        Target_Run,
    }

    // Request Method
    public enum RequestMethod
	{
        /// <summary>
        /// GET is 0 and POST is 1.
        /// </summary>
        GET,
        POST
	}
}
