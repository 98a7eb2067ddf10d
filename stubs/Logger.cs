// Stand-in for the maker's logging library (Torritix.Asimov.Logger): the log goes to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Torritix.Asimov.Logger
{
    public interface ILog
    {
        void Error(string message, Exception exception = null);
        void Info(string message);
        void Warn(string message);
    }

    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            return new TraceLog(type.Name);
        }

        private sealed class TraceLog : ILog
        {
            private readonly string _name;

            public TraceLog(string name)
            {
                _name = name;
            }

            public void Error(string message, Exception exception = null)
            {
                Write("ERROR", exception == null ? message : message + Environment.NewLine + exception);
            }

            public void Info(string message)
            {
                Write("INFO", message);
            }

            public void Warn(string message)
            {
                Write("WARN", message);
            }

            private void Write(string level, string message)
            {
                Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {_name}: {message}");
            }
        }
    }
}
