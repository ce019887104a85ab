// Stand-in for UnityEngine's Debug (Unity is not on this machine): the log goes to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// The context is dropped here; Unity uses it to select that object in the editor.
        /// </summary>
        public static void LogError(object message, Object context) => LogError(message);
    }
}
