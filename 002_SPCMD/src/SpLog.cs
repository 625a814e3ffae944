/*
 * Appends log lines to text files under a logs folder, one file per day, optionally inside a
 * subfolder for each host. Each write opens, appends to and closes the file, creating folders as
 * needed. The SshCommand overload puts exit code, command, output and error into one message and
 * writes it through the host overload.
 */
using System;
using System.IO;
using Renci.SshNet;

namespace SP_CMD
{
    public class SpLog
    {
        public string LogPath { get; private set; }

        public SpLog(string logPath, bool CreateHostDir = false)
        {
            LogPath = logPath;
            createHostDir = CreateHostDir;
        }

        /// <summary>
        /// When true, each host gets its own folder under LogPath.
        /// </summary>
        private bool createHostDir;

        internal void LogDebug(SshCommand cmd, string name)
        {
            Log(cmd, LogLevel.Debug, name);
        }

        public void Log(string host, string logMsg, LogLevel logLevel = LogLevel.Info)
        {
            string logPathCombined;
            if (createHostDir)
                logPathCombined = Path.Combine(LogPath, host);
            else
                logPathCombined = LogPath;
            // Appends "logs" unless the path already ends in \logs, so it is not nested twice.
            if (!logPathCombined.EndsWith(@"\logs"))
                logPathCombined = Path.Combine(logPathCombined, "logs");

            Directory.CreateDirectory(logPathCombined);
            // The file name carries the local date as day, month and year, so a new file starts
            // each day.
            string fileFullPath = Path.Combine(logPathCombined, "log_" + DateTime.Now.ToString("dd_MM_yyyy") + ".txt");
            using (var w = new StreamWriter(fileFullPath, true))
            {
                w.WriteLine($"[{DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss")}];[{logLevel.ToString()}];[{host}];" + logMsg + ";");
            }
        }

        public void Log(SshCommand cmd, LogLevel logLevel, string Host)
        {
            var logMsg = $"[{DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss")}];[{logLevel.ToString()}];Name: {Host} ExitCode: {cmd.ExitStatus} Command: {cmd.CommandText} Result:{cmd.Result} Error:{cmd.Error};";
            Log(Host, logMsg, logLevel);
        }
    }
}
