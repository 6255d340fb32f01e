/*
 * Implements the uploader's log interface by writing to standard output with a [log], [warning] or
 * [error] prefix; the exception overload prints only the exception's Message, without its type or
 * stack trace.
 */
using System;
using UMUploadFormalizedData.Core.Models.Interfaces;

namespace UMUploadFormalizedData.Example
{
    /// <summary>
    /// The caller's log: writes each message to the console with its kind.
    /// </summary>
    public class ConsoleLog : ILogTransmitter
    {
        public void LogMessage(string message)
        {
            Console.WriteLine("[log] " + message);
        }

        public void LogException(string exceptionText)
        {
            Console.WriteLine("[error] " + exceptionText);
        }

        public void LogException(Exception exception, string message)
        {
            Console.WriteLine("[error] " + message + " " + exception.Message);
        }

        public void LogWarning(string message)
        {
            Console.WriteLine("[warning] " + message);
        }
    }
}
