/*
 * Provides reflection helpers that turn an object's properties into form fields or a log listing,
 * a lookup from an RCNAME value to its server result code, and a multi-substring test for strings.
 * ToNameValueCollection builds the POST body for APICaller.SendCallAsync, and GetCode reads the
 * same Api_ResultCode ResourceManager that APICaller exposes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using EVTELIN.Common.Utility;
using Newtonsoft.Json;

namespace EVTELIN.Common
{
    public static class Extensions
    {

        /// <summary>
        /// Properties come from TypeDescriptor for the object's runtime type, not for T; null
        /// values are skipped, strings are used as they are, and anything else is written as JSON,
        /// e.g. an int 3 becomes "3", true becomes "true" and a list becomes a JSON array.
        /// </summary>
        public static NameValueCollection ToNameValueCollection<T>(this T dynamicObject)
        {
            var result = new NameValueCollection();

            // Refelection의 PropertyDesriptor 를 이용해 속성키-값 획득

            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(dynamicObject))
            {
                if (property.GetValue(dynamicObject) != null)
                {
                    object propertyVal = property.GetValue(dynamicObject);

                    string resultString = string.Empty;


                    if (propertyVal is string)
                    {
                        resultString = property.GetValue(dynamicObject).ToString();
                    }
                    else
                    {
                        resultString = JsonConvert.SerializeObject(propertyVal);
                    }

                    string name = property.Name;

                    // Only the class and property names are logged, never the value.
                    Util.consoleLog("CLASS :: " + dynamicObject.GetType().Name + " / PROPERTY :: " + name);
                    result.Add(name, resultString);
                }
            }

            return result;
        }

        public static string GetCode(this RCNAME code)
        {
            // The enum member's name is the resource key, e.g. RCNAME.SUCCESS reads the SUCCESS
            // entry; a key absent from the resources yields null.
            return APICaller.resultCode.GetString(code.ToString());
        }

        /// <summary>
        /// Builds one line per non-null property, e.g. "CLASS :: CancelOrderInfo / PROPERTY ::
        /// Amount / VALUE :: 1000"; ints use ToString and other non-strings are written as JSON.
        /// </summary>
        public static string ToStringValue<T>(this T dynamicObject)
        {
            #region Using String Builder
            var result = new StringBuilder();

            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(dynamicObject))
            {
                if (property.GetValue(dynamicObject) != null)
                {
                    object propertyVal = property.GetValue(dynamicObject);

                    string resultString = string.Empty;

                    if (propertyVal is string)
                    {
                        resultString = property.GetValue(dynamicObject).ToString();
                    }
                    else if(propertyVal is int)
                    {
                        resultString = propertyVal.ToString();
                    }
                    else
                    {
                        resultString = JsonConvert.SerializeObject(propertyVal);
                    }

                    string name = property.Name;

                    string log = "CLASS :: " + dynamicObject.GetType().Name + " / PROPERTY :: " + name + " / VALUE :: " + resultString;

                    result.AppendLine(log);
                }
            }

            return result.ToString();

            #endregion
        }
        
        /// <summary>
        /// Returns true at the first needle found by an ordinal, case-sensitive Contains; no
        /// needles gives false, an empty needle always matches, and a null haystack throws.
        /// </summary>
        public static bool ContainsAny(this string haystack, params string[] needles)
        {
            foreach (string needle in needles)
            {
                if (haystack.Contains(needle))
                    return true;
            }

            return false;
        }
    }
}
