// Stands in for UnityEngine.Debug: each log line goes to Application.logMessageReceived, where the host (the start)
// prints it as Unity's player log would; the drawing calls draw nothing.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, object message) => Application.Report(message?.ToString() ?? "Null", "", type);
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
    }
}
