/*
 * Contract for writing information messages, and errors with an optional exception.
 */
using System;

namespace CADConnect.Interfaces
{
    interface ILogger
    {
        void LogInfo(string message);
        void LogError(Exception ex = null, string message = null);
    }
}
