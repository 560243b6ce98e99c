/*
 * Writes messages to the Unity console at info, warning or error level, each prefixed with the
 * sender's runtime type name and "=>".
 */
using UnityEngine;

namespace ValvaRex.Framework
{
    public static class Log
    {
        public static void Info(object sender, string message)
        {
            // A null sender is shown as "editor", e.g. Info(null, "x") logs "editor=>x".
            var className = sender != null ? sender.GetType().Name : "editor";
            Debug.Log(className + "=>" + message);
        }

        public static void Warning(object sender, string message)
        {
            var className = sender != null ? sender.GetType().Name : "editor";
            Debug.LogWarning(className + "=>" + message);
        }

        public static void Error(object sender, string message)
        {
            var className = sender != null ? sender.GetType().Name : "editor";
            Debug.LogError(className + "=>" + message);
        }
    }
}
