/*
 * Runs an external program without a console window or shell and blocks until it ends.
 */
using System.Diagnostics;

namespace Zalnovel.Platform
{
    public class BackgroundProcess:Process
    {
        public BackgroundProcess()
        {
            StartInfo.CreateNoWindow = true;
            StartInfo.UseShellExecute = false;
        }


        public int ExecuteAndWait()
        {
            // Returns -1 when Start reports that no process was started; otherwise waits and
            // returns the exit code.
            if (!Start()) return -1;
            WaitForExit();
            return ExitCode;
        }
    }
}
