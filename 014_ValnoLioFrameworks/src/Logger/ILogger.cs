using System;

namespace ValnoLio.Frameworks.Logger
{
    /// <summary>
    /// A named log that the parts write to: one file per name (see LoggerFileFactory).
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);
        void Debug(string message, Exception ex);
        void Info(string message);
        void Warn(string message);
        void Warn(string message, Exception ex);
        void Error(string message);
        void Error(Exception ex);
        void Error(string message, Exception ex);
    }
}
