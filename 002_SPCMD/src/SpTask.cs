/*
 * Bundles what one firewall job needs: an SpQuery, connection details, a log path and, depending
 * on the constructor, a path and a command. Each constructor creates its own SpWrap from the log
 * path and debug flag, so tasks do not share one. CreateConnectionInfo builds the password-based
 * connection details that a task is given.
 */
using Renci.SshNet;

namespace SP_CMD
{
    public class SpTask
    {
        public string LogPath { get; private set; }
        public SpQuery SpQuery;
        public ConnectionInfo ConnectionInfo;
        public string Path;
        public string Command;
        public SpWrap SpWrap;


        public SpTask(SpQuery spQuery, ConnectionInfo connectionInfo, string logPath, bool debug = false)
        {
            SpQuery = spQuery;
            ConnectionInfo = connectionInfo;
            LogPath = logPath;
            SpWrap = new SpWrap(logPath, debug);
        }

        public SpTask(SpQuery spQuery, ConnectionInfo connectionInfo, string logPath, string path, bool debug = false)
        {
            SpQuery = spQuery;
            ConnectionInfo = connectionInfo;
            LogPath = logPath;
            Path = path;
            SpWrap = new SpWrap(logPath, debug);
        }

        public SpTask(SpQuery spQuery, ConnectionInfo connectionInfo, string logPath, string path, string command, bool debug)
        {
            SpQuery = spQuery;
            ConnectionInfo = connectionInfo;
            Path = path;
            Command = command;
            SpWrap = new SpWrap(logPath, debug);
            LogPath = logPath;
        }

        public static ConnectionInfo CreateConnectionInfo(string Host, int Port, string User, string Password)
        {
            // Returns null when the host, user or password is null or empty; the port is passed
            // through without a check.
            if (!string.IsNullOrEmpty(Host) && !string.IsNullOrEmpty(User) && !string.IsNullOrEmpty(Password))
            {
                var AuthPassword = new PasswordAuthenticationMethod(User, Password);
                var Authentications = new[] { AuthPassword };
                var ConInfo = new ConnectionInfo(Host, Port, User, Authentications);
                // Connection attempts give up after five seconds; the TimeSpan arguments are
                // hours, minutes and seconds.
                ConInfo.Timeout = new System.TimeSpan(0, 0, 5);
                return ConInfo;
            }
            else return null;

        }
    }
}
