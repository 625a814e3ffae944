/*
 * Runs firewall commands through an SSH client and wraps each outcome in an FwQueryResult. Every
 * command goes through RunSshCommand, which runs it, logs it through the shared SpLog, decides
 * success and appends the result to AllQueryResults. The string helpers take the same path but
 * turn a failure into empty text. Most getters build a shell pipeline that filters a
 * pipe-separated table with awk, grep, tail and xargs. Config export writes /tmp/<name>.utm on the
 * firewall, and the SFTP download and the cleanup use that same path, so they must be given the
 * same name.
 */
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SP_CMD
{
    public class SpCmd
    {
        public static readonly string Version = "1.011";
        /// <summary>
        /// When true, every command is logged at Debug level, in addition to the error logging on a
        /// non-zero exit.
        /// </summary>
        public bool DebugLog = false;
        internal SpLog spLog;

        /// <summary>
        /// Grows by one entry for each RunSshCommand call, including calls made by the string
        /// helpers, and is never cleared here.
        /// </summary>
        internal List<FwQueryResult> AllQueryResults { get; private set; }

        /// <summary>
        /// Uses the logger passed in, so several instances can write to the same log location.
        /// </summary>
        public SpCmd(bool Debug, SpLog _spLog)
        {
            DebugLog = Debug;
            spLog = _spLog;
            AllQueryResults = new List<FwQueryResult>();
        }

        /// <summary>
        /// Creates its own logger for the path, without per-host subfolders.
        /// </summary>
        public SpCmd(bool Debug, string logPath)
        {
            DebugLog = Debug;
            spLog = new SpLog(logPath);
            AllQueryResults = new List<FwQueryResult>();
        }

        /// <summary>
        /// Runs the command synchronously and logs it at Debug level when DebugLog is set, and at
        /// Error level whenever the exit status is non-zero.
        /// </summary>
        private SshCommand RunSshCommandBasic(SshClient client, string command)
        {
            using (var cmd = client.RunCommand(command))
            {
                if (DebugLog) spLog.LogDebug(cmd, client.ConnectionInfo.Host);
                if (cmd.ExitStatus != 0)
                    spLog.Log(cmd, LogLevel.Error, client.ConnectionInfo.Host);

                return cmd;
            }
        }

        /// <summary>
        /// Returns empty text when the command fails, so callers can trim or split without a
        /// check and never take the error output for the value.
        /// </summary>
        private String RunSshCommandString(SshClient client, String command)
        {
            // Success here already takes a non-zero exit status into account, and the empty-output
            // rule is off.
            var queryResult = RunSshCommand(client, command, false);
            if (queryResult.Success)
            {
                return queryResult.Result;
            }
            return string.Empty;
        }

        internal FwQueryResult RunSshCommand(SshClient Client, string Command, bool ResultHasToBeEmpty)
        {
            // The time is taken before the command runs, so the stored date marks its start rather
            // than its end.
            var dateTime = DateTime.Now;
            var sshCommand = RunSshCommandBasic(Client, Command);
            FwQueryResult res = CreateResultFromSshCommand(sshCommand, Client.ConnectionInfo.Host, ResultHasToBeEmpty, dateTime);
            AllQueryResults.Add(res);
            return res;
        }

        /// <summary>
        /// Logs the message and returns a failed result whose Command field holds the message text,
        /// with Result left empty.
        /// </summary>
        internal FwQueryResult CreateErrorFwQueryResult(string msg, string host, FwHealthState fwHealthState)
        {
            spLog.Log(host, msg, LogLevel.Error);
            return new FwQueryResult(false, msg, fwHealthState);
        }

        internal FwQueryResult CreateResultFromSshCommand(SshCommand cmd, string host, bool ResultHasToBeEmpty, DateTime dateTime)
        {
            FwQueryResult fwQueryResult;
            // A command fails on a non-zero exit status, or, when ResultHasToBeEmpty is set, on
            // any output that is not whitespace; a save that exits 0 but prints a warning
            // therefore still counts as failed.
            if (cmd.ExitStatus != 0 || (ResultHasToBeEmpty && !string.IsNullOrWhiteSpace(cmd.Result)))
            {
                spLog.Log(cmd, LogLevel.Error, host);
                // Standard output and error are joined with a newline, so both reach the caller.
                fwQueryResult = new FwQueryResult(false, cmd.CommandText, cmd.Result + "\n" + cmd.Error, FwHealthState.Error);
            }
            else
            {
                fwQueryResult = new FwQueryResult(true, cmd.CommandText, cmd.Result, FwHealthState.Healthy);
            }
            fwQueryResult.SetDate(dateTime);
            return fwQueryResult;
        }

        internal string CorrectExportConfigName(string currentConfigName)
        {
            // Turns "cfg:2\r\n" into "cfg_2": each colon becomes an underscore and all line breaks
            // are removed.
            currentConfigName = currentConfigName.Replace(":", "_");
            currentConfigName = currentConfigName.ReplaceLineEndings("");
            return currentConfigName;
        }

        internal FwQueryResult ExportCurrentConfigToTmp(SshClient client, string configName, string exportName)
        {
            // The remote shell redirects the export output into /tmp/<exportName>.utm, the same
            // path that DownloadConfigFromFw reads and CleanUpExportedFile removes.
            string cmd = $"spcli system config export name \"{configName}\" > \"/tmp/{exportName}.utm\"";
            // Strips newlines from the whole command, so a name that ends in a line break cannot
            // split it into two shell commands.
            cmd = cmd.Replace("\n", "");
            return RunSshCommand(client, cmd, false);
        }

        internal FwQueryResult ConfigSaveSsh(SshClient client)
        {
            string cmd = $"spcli system config save";
            // This command is expected to print nothing, so any output makes the result a failure.
            return RunSshCommand(client, cmd, true);
        }

        internal FwQueryResult RunFirmwareUpgradeDryRun(SshClient client)
        {
            spLog.Log(client.ConnectionInfo.Host, $"Starting firmware upgrade (dryun)", LogLevel.Info);
            return RunSshCommand(client, "spcli system upgrade dryrun", false);
        }

        internal FwQueryResult RunFirmwareRollback(SshClient client)
        {
            spLog.Log(client.ConnectionInfo.Host, $"Starting firmware rollback", LogLevel.Info);
            return RunSshCommand(client, "spcli system upgrade rollback", false);
        }

        internal FwQueryResult RunFirmwareUpgradeFinalize(SshClient client)
        {
            // As with the confirm calls below, any output marks this step as failed.
            return RunSshCommand(client, "spcli system upgrade finalize", true);
        }

        internal FwQueryResult RunAcceptEula(SshClient client)
        {
            spLog.Log(client.ConnectionInfo.Host, $"Accepting Eula", LogLevel.Info);
            return RunSshCommand(client, "spcli system upgrade confirm eula", true);
        }

        internal FwQueryResult RunAcceptPrivacy(SshClient client)
        {
            spLog.Log(client.ConnectionInfo.Host, $"Accepting Privacy Agreement", LogLevel.Info);
            return RunSshCommand(client, "spcli system upgrade confirm privacy", true);
        }

        internal FwQueryResult UserRunSearchForNewFirmware(SshClient client)
        {
            string cmd = "spcli system upgrade forceupdate";
            return RunSshCommand(client, cmd, true);
        }

        internal FwQueryResult UserRunCustomCommand(SshClient client, string Command, bool ResultHasToBeEmpty)
        {
            // Passes the caller's text unchanged to the remote shell, and the caller chooses the
            // empty-output rule.
            return RunSshCommand(client, Command, ResultHasToBeEmpty);
        }

        internal FwQueryResult RestartService(SshClient sshClient, string service)
        {
            string cmd = $"spcli appmgmt restart application {service}";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetSyslog(SshClient sshClient)
        {
            string cmd = "spcli syslog get ";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetFwSyslog(SshClient sshClient)
        {
            string cmd = "syslog 'firewall' ";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetConfigSystem(SshClient sshClient)
        {
            string cmd = "spcli system info ";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetConfigRules(SshClient sshClient)
        {
            string cmd = "spcli rule get ";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetConfigOpenVpn(SshClient sshClient)
        {
            string cmd = "spcli openvpn get ";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetConfigInterface(SshClient sshClient)
        {
            string cmd = "spcli interface get ";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetConfigInterfaceAddress(SshClient sshClient)
        {
            string cmd = "spcli interface address get ";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetConfigRoute(SshClient sshClient)
        {
            string cmd = "spcli route get ";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetConfigReverseProxySites(SshClient sshClient)
        {
            string cmd = "spcli rproxy site get";
            return RunSshCommand(sshClient, cmd, false);
        }

        public FwQueryResult GetAnyRule(SshClient sshClient)
        {
            // Cuts the pipe-separated rule table to columns 4, 5, 6 and 9 joined by semicolons. It
            // keeps lines containing "any" and "ACCEPT", drops lines containing "DISABLED", and
            // keeps only those that mention "internet" in any case.
            var cmd = "spcli rule get" + @" | awk 'BEGIN {FS = ""|"" }; " + @" {print $4 "";"" $5 "";"" $6 "";"" $9}' | grep any" + "| grep ACCEPT | grep -v DISABLED | grep -i internet";
            return RunSshCommand(sshClient, cmd, false);
        }

        internal FwQueryResult GetSysInfoFiltered(SshClient client)
        {
            // Keeps the first two pipe-separated columns of the system info table, separated by a
            // tab.
            string cmd = @"spcli system info | awk 'BEGIN {FS = ""|"" }; {print $1 ""\t"" $2}'";
            return RunSshCommand(client, cmd, false);
        }
        #region WebUI Config

        public string GetCurrentConfigName(SshClient client)
        {
            // Picks the row marked CURRENT, takes its first column and lets xargs trim the
            // surrounding spaces; the newline that remains is removed afterwards.
            var cmd = "spcli system config get" + @" |grep CURRENT |awk 'BEGIN {FS = ""|"" }; {print $1}' | xargs";
            return RunSshCommandString(client, cmd).ReplaceLineEndings("");
        }

        public string GetCurrentFirmware(SshClient client)
        {
            // grep -w matches "version" only as a whole word, and the second column holds the
            // value.
            var cmd = "spcli system info" + @" |grep -w version | awk 'BEGIN {FS = ""|"" }; {print $2}'";
            var result = RunSshCommandString(client, cmd);
            result = result.Trim();
            return result;
        }

        public List<string> GetPlainUsers(SshClient sshClient)
        {
            // Drops the rows starting with "name" and "---", and xargs joins the remaining names
            // onto one space-separated line.
            var cmd = "spcli user get" + @" |  awk 'BEGIN {FS = ""|"" }; {print $1}' | grep -v ""^name"" | grep  -v ""^---"" | xargs";
            var res = RunSshCommandString(sshClient, cmd);
            // When the command fails, the empty text splits into a list holding one empty string,
            // not into an empty list.
            return res.Split(" ").ToList();
        }

        public string GetUsers(SshClient sshClient)
        {
            var cmd = "spcli user get";
            var res = RunSshCommandString(sshClient, cmd);
            return res.Trim();
        }

        public List<string> GetUserAttributes(SshClient client)
        {
            var resultList = new List<string>();
            var names = GetPlainUsers(client);
            foreach (var name in names)
            {
                // Trims trailing whitespace left over from the split, such as the final newline
                // that xargs adds.
                var currentName = name.TrimEnd();
                string cmd = @"spcli user attribute get name """ + currentName + @"""";
                // Adds one entry per user name, in the same order; a failed lookup adds empty
                // text.
                resultList.Add(RunSshCommandString(client, cmd));
            }

            return resultList;
        }

        public string GetDhcpServer(SshClient client)
        {
            var cmd = "spcli dhcp get pool";
            var res = RunSshCommandString(client, cmd);
            return res.Trim();
        }

        public string GetDhcpServerParameter(SshClient client, string dhcpPoolName)
        {
            var cmd = $"spcli dhcp param get pool \"{dhcpPoolName}\"";
            var res = RunSshCommandString(client, cmd);
            return res.Trim();
        }

        public string GetDhcpServerOptions(SshClient client, string dhcpPoolName)
        {
            var cmd = $"spcli dhcp option get pool \"{dhcpPoolName}\"";
            var res = RunSshCommandString(client, cmd);
            return res.Trim();
        }


        public bool TransparentProxyEnabled(SshClient client)
        {
            // Reads the last line of the variable table, takes its third column and trims it.
            var cmd = "spcli extc value get application \"http_proxy\" variable ENABLE_TRANSPARENT " + @" | tail -1 | awk 'BEGIN {FS = ""|"" }; {print $3}' | xargs";
            var result = RunSshCommandString(client, cmd).Trim();
            // Only exactly "0" means disabled; any other text, including the empty text returned
            // on failure, counts as enabled.
            if (result == "0") return false;
            return true;
        }

        public string GetGlobalSysInfo(SshClient client)
        {
            // Returns the GLOB_HOSTNAME line plus the ten lines after it.
            var cmd = @"spcli extc global get | grep -w GLOB_HOSTNAME -A10";
            var res = RunSshCommandString(client, cmd);
            return res.Trim();
        }

        public string GetManagementServers(SshClient client)
        {
            // tail -n +3 starts at the third line, skipping the first two, and the third column
            // holds each value.
            var cmd = "spcli extc value get application \"spresolverd\" variable \"MANAGER_HOST_LIST\" | tail -n +3 |awk 'BEGIN {FS = \"|\" }; {print $3}'";
            var res = RunSshCommandString(client, cmd);
            return res.Trim();
        }

        public string GetTransparentRules(SshClient client)
        {
            var cmd = $"spcli rule transparent get";
            var res = RunSshCommandString(client, cmd);
            return res.Trim();
        }

        public string GetCloudBackupPassword(SshClient client)
        {
            // Reads a file on the firewall with cat; a failed read returns empty text.
            var cmd = "cat /data/securepoint/backup.passwd";
            var res = RunSshCommandString(client, cmd);
            return res.Trim();
        }

        public string GetCloudBackupTime(SshClient client)
        {
            // Takes the second column of the CLOUDBACKUP_TIME row, and xargs strips its padding.
            var cmd = @"spcli extc global get | grep CLOUDBACKUP_TIME |  awk 'BEGIN {FS = ""|"" }; {print $2}' | xargs";
            var res = RunSshCommandString(client, cmd);
            return res.Trim();
        }

        #endregion

        #region SFTP

        /// <summary>
        /// Returns a connected client or null. A failed connect, or one that throws, disposes the
        /// client first, and the caller must dispose a returned client.
        /// </summary>
        internal SftpClient CreateSftpClient(ConnectionInfo ci)
        {
            var sftp = new SftpClient(ci);
            try
            {
                sftp.Connect();
                if (sftp.IsConnected)
                    return sftp;
                else
                {
                    sftp.Dispose();
                    return null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                sftp.Dispose();
                return null;
            }
        }

        internal void DownloadConfigFromFw(SftpClient client, string exportConfigName, string fullPathLocal)
        {
            // This is the same remote path that ExportCurrentConfigToTmp writes for this name.
            var serverPath = $@"/tmp/{exportConfigName}.utm";
            // Creates the local target folder first, since File.Create fails when the directory
            // is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPathLocal));
            spLog.Log(client.ConnectionInfo.Host, $"Download config from firewall ({serverPath})", LogLevel.Info);
            using (Stream fileStream = File.Create(fullPathLocal))
            {
                // The using block closes the local file even when the download throws.
                client.DownloadFile(serverPath, fileStream);
            }
        }

        internal FwQueryResult CheckExportedConfigFile(string localPath, string hostName)
        {
            if (File.Exists(localPath))
            {
                // Removes every line that is exactly "data" or "----" and rewrites the file in
                // place before the size check.
                var contentLines = File.ReadAllLines(localPath).ToList();
                contentLines.RemoveAll(x => x == "data" || x == "----");
                File.WriteAllLines(localPath, contentLines);

                // The size is measured after that rewrite, and a file of 1024 bytes or less is
                // treated as an invalid export.
                if (new FileInfo(localPath).Length > 1024)
                    return new FwQueryResult(true, "Get Config via SFTP", "", FwHealthState.Healthy);
                else
                {
                    var error = $"File ({localPath}) seems to be invalid (< 1024Byte)";
                    return CreateErrorFwQueryResult(error, hostName, FwHealthState.Error);
                }
            }
            else
            {
                var msg = $"Could not find backup of config (exptected: {localPath})";
                return CreateErrorFwQueryResult(msg, hostName, FwHealthState.Error);
            }
        }

        internal void CleanUpExportedFile(SshClient client, string exportedConfig)
        {
            string path = $"/tmp/{exportedConfig}.utm";
            // The outcome is not returned; an error exit shows up only in the log and in
            // AllQueryResults.
            RunSshCommandString(client, $"rm \"{path}\"");
        }

        #endregion
    }
}
