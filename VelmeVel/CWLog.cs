using System;
using System.Diagnostics;

namespace VelmeVel
{
    /// <summary>
    /// Log output of the modules: messages go to standard error, debug information to the debug
    /// listeners.
    /// </summary>
    public class CWLog
    {
        public static void Log(string strMessage)
        {
            Console.Error.WriteLine("CWLog: " + strMessage);
        }

        public static void LogDebugInfo(string strMessage)
        {
            Debug.WriteLine("CWLog: " + strMessage);
        }
    }
}
