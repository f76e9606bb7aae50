/*
 * Uses reflection to check that every public property marked with the Required attribute holds a
 * non-blank string on the given object. The check stops and returns false at the first empty one.
 */
using System;
using Veldevel.Globalization;
using System.Reflection;

namespace EVTELIN.Common.Utility
{
    internal class ValidationUtil
    {
        public static bool checkValidate(Object target)
        {
            PropertyInfo[] propInfos = target.GetType().GetProperties();
            string message = string.Empty;
            foreach (PropertyInfo propInfo in propInfos)
            {
                foreach (var attr in propInfo.GetCustomAttributes(false))
                {
                    if (attr is Required)
                    {
                        // The cast assumes every Required property is a string; any other type
                        // throws InvalidCastException.
                        string value = (string)propInfo.GetValue(target, null);
                        // Whitespace-only values count as missing.
                        value = (value == null) ? string.Empty : value.Trim();
                        if (!string.IsNullOrEmpty(value))
                        {
                            // Leaves only the attribute loop, so checking continues with the next
                            // property.
                            break;
                        }
                        var name = propInfo.Name;
                        message = string.Format(Message.MESSAGE_PARAMETER_REQUIRED, Message.ResourceManager.GetString("MESSAGE_VALID_" + name));
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
