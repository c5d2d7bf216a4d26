// Stand-in for Unity (UnityEngine): Debug, the logger and its replaceable handler.
using System;
using System.Diagnostics;
using System.Globalization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(LogType logType, string tag, object message, Object context);
        void Log(object message);
        void Log(string tag, object message);
        void Log(string tag, object message, Object context);
        void LogWarning(string tag, object message);
        void LogWarning(string tag, object message, Object context);
        void LogError(string tag, object message);
        void LogError(string tag, object message, Object context);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        private const string TagFormat = "{0}: {1}";

        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }

        public bool IsLogTypeAllowed(LogType logType)
        {
            if (!logEnabled) return false;
            if (logType == LogType.Exception) return true;
            // the lower the value, the more severe (Error=0 ... Log=3)
            return filterLogType != LogType.Exception && logType <= filterLogType;
        }

        private static string Text(object message) => message == null ? "Null" : message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();

        public void Log(LogType logType, object message)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Text(message));
        }

        public void Log(LogType logType, object message, Object context)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Text(message));
        }

        public void Log(LogType logType, string tag, object message)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, TagFormat, tag, Text(message));
        }

        public void Log(LogType logType, string tag, object message, Object context)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, TagFormat, tag, Text(message));
        }

        public void Log(object message) => Log(LogType.Log, message);
        public void Log(string tag, object message) => Log(LogType.Log, tag, message);
        public void Log(string tag, object message, Object context) => Log(LogType.Log, tag, message, context);
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag, message);
        public void LogWarning(string tag, object message, Object context) => Log(LogType.Warning, tag, message, context);
        public void LogError(string tag, object message) => Log(LogType.Error, tag, message);
        public void LogError(string tag, object message, Object context) => Log(LogType.Error, tag, message, context);

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args);
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception)
        {
            if (logEnabled) logHandler.LogException(exception, null);
        }

        public void LogException(Exception exception, Object context)
        {
            if (logEnabled) logHandler.LogException(exception, context);
        }
    }

    // The default handler: writes to the console and feeds Application.logMessageReceived.
    internal sealed class ConsoleLogHandler : ILogHandler
    {
        private static readonly object gate = new object();

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string text;
            try { text = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args); }
            catch (FormatException) { text = format; }
            // the stack is taken only when someone listens for it
            Write(logType, text, logType == LogType.Log || !Application.HasLogListeners ? "" : new StackTrace(2, false).ToString());
        }

        public void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        private static void Write(LogType type, string text, string stack)
        {
            lock (gate)
            {
                string prefix = type == LogType.Log ? "" : "[" + type + "] ";
                if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(prefix + text);
                else Console.Error.WriteLine(prefix + text);
                if (type == LogType.Exception && stack.Length > 0) Console.Error.WriteLine(stack);
            }
            Application.RaiseLog(text, stack, type, PlayerLoop.MainThreadId == -1 || System.Threading.Thread.CurrentThread.ManagedThreadId == PlayerLoop.MainThreadId);
        }
    }

    public static class Debug
    {
        private static readonly ILogger defaultLogger = new Logger(new ConsoleLogHandler());

        public static ILogger unityLogger => defaultLogger;

        public static void Log(object message) => defaultLogger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => defaultLogger.Log(LogType.Log, message, context);
        public static void LogFormat(string format, params object[] args) => defaultLogger.LogFormat(LogType.Log, format, args);
        public static void LogFormat(Object context, string format, params object[] args) => defaultLogger.LogFormat(LogType.Log, context, format, args);
        public static void LogWarning(object message) => defaultLogger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => defaultLogger.Log(LogType.Warning, message, context);
        public static void LogError(object message) => defaultLogger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => defaultLogger.Log(LogType.Error, message, context);
        public static void LogException(Exception exception) => defaultLogger.LogException(exception, null);
        public static void LogException(Exception exception, Object context) => defaultLogger.LogException(exception, context);
        internal static void LogAssertion(object message) => defaultLogger.Log(LogType.Assert, message);

        public static void Assert(bool condition) { if (!condition) defaultLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) defaultLogger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) defaultLogger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) { if (!condition) defaultLogger.Log(LogType.Assert, message, context); }

        // Drawing helpers of the editor's scene view: nothing to draw here.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        private readonly string userMessage;
        public AssertionException(string message, string userMessage) : base(message) { this.userMessage = userMessage; }
        public override string Message => userMessage == null ? base.Message : base.Message + "\n" + userMessage;
    }

    public static class Assert
    {
        public static bool raiseExceptions = true;

        private static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(message + (userMessage == null ? "" : "\n" + userMessage));
        }

        public static void IsTrue(bool condition) => IsTrue(condition, null);
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Assertion failure. Value was False\nExpected: True", message); }
        public static void IsFalse(bool condition) => IsFalse(condition, null);
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Assertion failure. Value was True\nExpected: False", message); }

        public static void IsNull<T>(T value) where T : class => IsNull(value, null);
        public static void IsNull<T>(T value, string message) where T : class { if (!IsNullValue(value)) Fail("Assertion failure. Value was not Null\nExpected: Null", message); }
        public static void IsNotNull<T>(T value) where T : class => IsNotNull(value, null);
        public static void IsNotNull<T>(T value, string message) where T : class { if (IsNullValue(value)) Fail("Assertion failure. Value was Null\nExpected: Value was not Null", message); }

        private static bool IsNullValue(object value) => value is Object o ? o == null : value == null;
    }
}
