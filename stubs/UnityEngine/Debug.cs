// Stand-in for the Unity engine: the log, kept in Host.Log (thread-safe) and echoed when Host.Echo is set.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        /// <summary>Host.Log gets the message as written; the echo shows its level.</summary>
        static void Write(string level, object message)
        {
            string line = message == null ? "Null" : message.ToString();
            lock (Host.Log)
            {
                Host.Log.Add(line);
                if (Host.Echo)
                    Console.WriteLine(level + line);
            }
        }
    }
}
