/*
 * Newtonsoft.Json contract resolver that keeps what the default resolver would serialize, except
 * that a member named ItemClickAction and any property typed as a WPF Style are never written out.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;
using System.Windows;

namespace Veldevel.Views.Pages
{
    public class CustomContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            // The base resolver builds the property first, so only its ShouldSerialize predicate
            // is replaced and every other setting stays at its default.
            var property = base.CreateProperty(member, memberSerialization);

            // "ItemClickAction" 프로퍼티만 직렬화를 건너뜁니다
            if (member.Name == "ItemClickAction")
            {
                property.ShouldSerialize = _ => false;
            }

            // 스타일이 WPF에서 유효하지 않은 형식으로 직렬화되는 것을 방지
            if (property.PropertyType == typeof(Style))
            {
                property.ShouldSerialize = instance => false;
            }

            return property;
        }
    }
}
