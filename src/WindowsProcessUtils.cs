/*
 * Kills every running process whose name, without the .exe extension, matches; it does not wait
 * for them to exit.
 */
using System.Diagnostics;

namespace Utilities
{
    public class WindowsProcessutils
    {
        public static void StopAllProcesses(string processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            foreach (var process in processes)
            {
                process.Kill();
            }
        }
    }
}
