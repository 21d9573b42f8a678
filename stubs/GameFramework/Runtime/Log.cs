// Stand-in for UnityGameFramework's Log: writes each message to the console with its level.
using System;

namespace UnityGameFramework.Runtime
{
    public static class Log
    {
        public static void Info(object message)
        {
            Console.WriteLine("[Info] " + message);
        }

        public static void Warning(object message)
        {
            Console.WriteLine("[Warning] " + message);
        }

        public static void Error(object message)
        {
            Console.WriteLine("[Error] " + message);
        }
    }
}
