/*
 * Result fields shared by the API responses here: a code, a message, an optional field name and
 * value, and a nested cause. isSuccess compares the code with the success code.
 */
using EVTELIN.Common;
using System;

namespace EVTELIN.ApiModel.Res
{
    public class Common_Res
    {
        /// <summary>
        /// 응답코드
        /// </summary>
        public string resultCode
        {
            get; set;
        }
        /// <summary>
        /// 응답메시지
        /// </summary>
        public string resultMsg
        {
            get; set;
        }

        public string fieldName
        {
            get;set;
        }
        public string fieldValue
        {
            get;set;
        }

        public Cause cause
        {
            get;set;
        }

        /// <summary>
        /// The check uses the code, not the message; a null resultCode gives false.
        /// </summary>
        public bool isSuccess()
        {
            return RCNAME.SUCCESS.GetCode().Equals(resultCode);
        }
    }

    /// <summary>
    /// Nested code and message pair carried in the cause field.
    /// </summary>
    public class Cause
    {
        public string code
        {
            get; set;
        }
        public string message
        {
            get; set;
        }
    }
}
