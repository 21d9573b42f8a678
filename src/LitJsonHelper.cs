/*
 * Adapts LitJson's JsonMapper to the framework's IJsonHelper interface.
 */
using System;
using LitJson;
using IJsonHelper = GameFramework.Utility.Json.IJsonHelper;

namespace ValneVio
{
    internal class LitJsonHelper :IJsonHelper
    {
        public string ToJson(object obj)
        {
            return JsonMapper.ToJson(obj);
        }

        public T ToObject<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }

        public object ToObject(Type objectType, string json)
        {
            // Only the generic overload deserializes; this Type-based overload always throws
            // NotSupportedException.
            throw new NotSupportedException("ToObject(Type objectType, string json)");
        }
    }
}
