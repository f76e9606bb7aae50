using System;

namespace EVTELIN.Common.Utility
{
    /// <summary>
    /// 요청 전문에서 값이 꼭 있어야 하는 항목. ValidationUtil.checkValidate가 검사한다.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Required : Attribute
    {
    }
}
