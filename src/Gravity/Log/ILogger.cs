using System;

namespace Gravity
{
    /// <summary>The game's logger, by level; UnityLogger writes it to the Unity console.</summary>
    public interface ILogger
    {
        void Trace(string format, params object[] args);
        void Debug(string format, params object[] args);
        void Info(string format, params object[] args);
        void Warn(string format, params object[] args);
        void Error(string format, params object[] args);
        void Error(Exception ex);
        void Fatal(string format, params object[] args);
        void Fatal(Exception ex);
    }
}
