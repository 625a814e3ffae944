/*
 * Holds the fixed SSH login the tests connect with and hands out empty, uniquely named folders so
 * that test runs never share output.
 */
using Renci.SshNet;
using SP_CMD;

namespace Tests
{
    /// <summary>
    /// Login of the stand-in firewall that ./run.sh test starts (stubs/firewall/start.sh).
    /// </summary>
    internal static class StandIn
    {
        public const string Host = "127.0.0.1";
        public const int Port = 2222;
        public const string User = "admin";
        public const string Password = "fw-admin";

        public static ConnectionInfo Connection() => SpTask.CreateConnectionInfo(Host, Port, User, Password);

        public static string NewFolder()
        {
            // A GUID in "N" form (32 hex digits, no dashes) under temp/fw-tests makes each call a
            // new folder; nothing deletes them afterwards.
            string path = Path.Combine(Path.GetTempPath(), "fw-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
