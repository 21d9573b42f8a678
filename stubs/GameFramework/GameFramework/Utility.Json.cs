// Stand-in for GameFramework's Utility.Json: JSON through the helper the game sets.
using System;

namespace GameFramework
{
    public static partial class Utility
    {
        public static class Json
        {
            public interface IJsonHelper
            {
                string ToJson(object obj);

                T ToObject<T>(string json);

                object ToObject(Type objectType, string json);
            }

            private static IJsonHelper s_JsonHelper = null;

            public static void SetJsonHelper(IJsonHelper jsonHelper)
            {
                s_JsonHelper = jsonHelper;
            }

            public static string ToJson(object obj)
            {
                return Helper().ToJson(obj);
            }

            public static T ToObject<T>(string json)
            {
                return Helper().ToObject<T>(json);
            }

            public static object ToObject(Type objectType, string json)
            {
                return Helper().ToObject(objectType, json);
            }

            /// <summary>
            /// This stub throws InvalidOperationException when no helper is set, and it passes
            /// helper exceptions through unwrapped. GameFramework throws GameFrameworkException
            /// both when the helper is missing and when a conversion fails.
            /// </summary>
            private static IJsonHelper Helper()
            {
                if (s_JsonHelper == null)
                {
                    throw new InvalidOperationException("JSON helper is not set.");
                }

                return s_JsonHelper;
            }
        }
    }
}
